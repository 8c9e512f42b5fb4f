// Stand-in for the MovementEffects coroutine package: a real scheduler ticked each frame by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public struct CoroutineHandle
    {
        internal int id;
    }

    public class Timing : MonoBehaviour
    {
        class Routine
        {
            public IEnumerator<float> co;
            public string tag;
            public int id;
            public float resumeAt;
            public float stepTime;
        }

        public const float WaitForOneFrame = float.NegativeInfinity;
        static Timing instance;
        static int lastId;
        readonly List<Routine> routines = new List<Routine>();
        static readonly Queue<KeyValuePair<string, byte[]>> posts = new Queue<KeyValuePair<string, byte[]>>();

        public static float DeltaTime { get { return Time.deltaTime; } }

        // The hidden object that runs the coroutines; other stand-ins use it as their host too.
        internal static Timing Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameObject("Timing").AddComponent<Timing>();
                return instance;
            }
        }

        // Posts to the stand-in server one at a time, so that messages keep their order.
        internal static void Post(string url, byte[] body)
        {
            posts.Enqueue(new KeyValuePair<string, byte[]>(url, body));
            if (posts.Count == 1)
                RunCoroutine(Posting());
        }

        static IEnumerator<float> Posting()
        {
            while (posts.Count > 0)
            {
                var www = new WWW(posts.Peek().Key, posts.Peek().Value);
                while (!www.isDone)
                    yield return WaitForOneFrame;
                posts.Dequeue();
            }
        }

        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> co, string tag = null)
        {
            var r = new Routine { co = co, tag = tag, id = ++lastId };
            if (Step(r) && r.co != null)
                Instance.routines.Add(r);
            return new CoroutineHandle { id = r.id };
        }

        public static void KillCoroutines(CoroutineHandle handle)
        {
            foreach (var r in Instance.routines)
                if (r.id == handle.id)
                    r.co = null;
        }

        public static void KillCoroutines(string tag)
        {
            foreach (var r in Instance.routines)
                if (r.tag == tag)
                    r.co = null;
        }

        // Runs one step; a routine is stepped at most once a frame.
        static bool Step(Routine r)
        {
            var co = r.co;
            r.stepTime = Time.time;
            try
            {
                if (!co.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return false;
            }
            r.resumeAt = co.Current;
            return true;
        }

        void Update()
        {
            int count = routines.Count;
            for (int i = 0; i < count; i++)
            {
                var r = routines[i];
                if (r.co != null && r.stepTime != Time.time && r.resumeAt <= Time.time + 0.0001f && !Step(r))
                    r.co = null;
            }
            routines.RemoveAll(r => r.co == null);
        }
    }
}
