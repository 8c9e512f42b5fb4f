// Stand-in for the Unity engine's Object, Component, Behaviour and MonoBehaviour (plain, for running the game's scripts outside Unity).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>
        /// The object, its child objects and its components are taken out of the engine's lists at
        /// once, while Unity delays the actual destruction until after the current update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                g.SetActive(false);
                for (int i = g.transform.childCount - 1; i >= 0; i--)
                    Destroy(g.transform.GetChild(i).gameObject);
                g.transform.SetParent(null, false);
                foreach (Component c in g.comps)
                    c.destroyed = true;
                Engine.all.RemoveAll(c => c.go == g);
                Engine.objects.Remove(g);
            }
            else if (o is Component c)
            {
                Engine.Deactivate(c);
                c.gameObject.comps.Remove(c);
                Engine.all.Remove(c);
            }
            if (o is Component || o is GameObject)
                Engine.routines.RemoveAll(r => r.owner == o || r.owner != null && r.owner.gameObject == o);
            o.destroyed = true;
        }

        /// <summary>
        /// This stub does nothing here, while Unity keeps the object's root alive when a new scene
        /// is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(src, map);
            copy.name = src.name + "(Clone)";
            Engine.FillClone(map);
            copy.SetActive(src.activeSelf);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type t)
        {
            foreach (Object o in Engine.Found(t))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.Found(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, live;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (!value)
                    Engine.Deactivate(this);
                else if (awoken)
                    Engine.Activate(this);
            }
        }

        public bool isActiveAndEnabled { get { return on && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.routines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menu) { }
    }
}
