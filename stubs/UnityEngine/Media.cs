// Stand-in for the Unity engine's camera, animation, rendering, sound and particle components and assets (plain, for running the game's scripts outside Unity).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;
        public bool orthographic;

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.Found(typeof(Camera)))
                    if (((Camera)c).enabled && c.CompareTag("MainCamera"))
                        return (Camera)c;
                return null;
            }
        }

        float Half { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 d = new Vector3((pos.x / Screen.width * 2 - 1) * Half * Aspect, (pos.y / Screen.height * 2 - 1) * Half, 1);
            if (orthographic)
                return new Ray(transform.position + transform.rotation * new Vector3(d.x, d.y, 0), transform.forward);
            // Both rays start in the camera's own plane, the perspective one at the camera's
            // position, while Unity starts the ray on the near clip plane.
            return new Ray(transform.position, transform.rotation * d);
        }

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
            float s = orthographic ? Half : Half * l.z;
            return new Vector3((l.x / (s * Aspect) + 1) / 2 * Screen.width, (l.y / s + 1) / 2 * Screen.height, l.z);
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class Animator : Behaviour
    {
        class Clip
        {
            public string state;
            public float length;
            public AnimationEvent[] events;
            public List<(float time, GameObject target, bool active)> keys = new List<(float, GameObject, bool)>();
        }

        List<Clip> clips = new List<Clip>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<(string name, bool value, string state)> transitions = new List<(string, bool, string)>();
        Clip cur;
        float t;

        public void AddClip(string state, float length, params AnimationEvent[] events)
        {
            clips.Add(new Clip { state = state, length = length, events = events });
        }

        public void Play(string stateName)
        {
            cur = clips.Find(c => c.state == stateName);
            t = 0;
        }

        // A key of the clip's "Is Active" curve: at that time of the state's clip the target object is set active or not.
        public void AddActiveKey(string state, float time, GameObject target, bool active)
        {
            clips.Find(c => c.state == state).keys.Add((time, target, active));
        }

        // A transition of the controller: setting the bool parameter to that value plays the state.
        public void AddTransition(string name, bool value, string state) { transitions.Add((name, value, state)); }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            foreach (var k in transitions)
                if (k.name == name && k.value == value)
                    Play(k.state);
        }

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        void OnEnable()
        {
            if (clips.Count > 0)
                Play(clips[0].state);
        }

        internal void Advance(float dt)
        {
            Clip c = cur;
            if (c == null)
                return;
            float from = t, to = t + dt;
            bool end = to >= c.length;
            t = to;
            if (end)
                cur = null;
            Func<float, bool> due = time => time >= from && (time < to || end && time <= c.length);
            foreach (AnimationEvent e in c.events)
                if (due(e.time))
                    gameObject.SendMessage(e.functionName);
            foreach (var k in c.keys)
                if (due(k.time))
                    k.target.SetActive(k.active);
        }
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class Renderer : Behaviour
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;

        /// <summary>
        /// No sound is played in this stub: it only writes a console line with the clip's name and
        /// volume times volumeScale when the source is active and enabled, where Unity plays the
        /// clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { Log(volumeScale, clip); }

        void Log(float scale, AudioClip c = null)
        {
            if (isActiveAndEnabled)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "audio: {0} volume {1:0.##}", (c ?? clip)?.name, volume * scale));
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop have empty bodies in this stub, so nothing is emitted or cleared, while in
        /// Unity they start and stop the system and, with withChildren, its child systems.
        /// </summary>
        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { }
    }
}
