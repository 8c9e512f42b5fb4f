// Stand-in for the Unity engine's GameObject (plain, for running the game's scripts outside Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool active = true;
        Transform tr;

        /// <summary>
        /// Any string can be stored as the tag in this stub, while Unity throws when a script sets
        /// a tag that is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            tr = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(tr);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (value != active)
                Engine.ChangeActive(this, () => active = value);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.all.Add(c);
        }

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            if (Engine.loaded && activeInHierarchy)
                Engine.Activate(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type t)
        {
            foreach (Component c in comps)
                if (t.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.ToArray();
        }

        // The object searched is always searched; below it, inactive objects are skipped unless asked for.
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list, bool root)
        {
            if (!includeInactive && !root && !g.activeSelf)
                return;
            foreach (Component c in g.comps)
                if (c is T t)
                    list.Add(t);
            foreach (Transform k in g.tr.kids)
                Collect(k.gameObject, includeInactive, list, false);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in comps.ToArray())
                Engine.Call(c, methodName, value);
        }
    }
}
