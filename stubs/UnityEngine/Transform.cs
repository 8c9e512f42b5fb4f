// Stand-in for the Unity engine's Transform and RectTransform (plain, for running the game's scripts outside Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform par;
        internal List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
        public Vector3 position { get { return par == null ? lp : par.TransformPoint(lp); } set { lp = par == null ? value : par.InverseTransformPoint(value); } }
        public Quaternion rotation { get { return par == null ? lr : par.rotation * lr; } set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return kids.Count; } }
        public Transform parent { get { return par; } set { SetParent(value); } }
        public Transform root { get { return par == null ? this : par.root; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            p = lr * Vector3.Scale(ls, p) + lp;
            return par == null ? p : par.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (par != null)
                p = par.InverseTransformPoint(p);
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(p.x / ls.x, p.y / ls.y, p.z / ls.z);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, sc = lossyScale;
            Quaternion rot = rotation;
            Engine.ChangeActive(gameObject, () =>
            {
                if (par != null)
                    par.kids.Remove(this);
                par = p;
                if (p != null)
                    p.kids.Add(this);
            });
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(sc.x / ps.x, sc.y / ps.y, sc.z / ps.z);
            }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
            {
                t = t.kids.Find(k => k.name == n);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform GetChild(int index) { return kids[index]; }
        /// <summary>
        /// A root gives 0 in this stub, while Unity gives the root's index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return par == null ? 0 : par.kids.IndexOf(this); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Here anchoredPosition is just the x and y of localPosition. In Unity it is measured from
        /// the anchors' reference point, so the two agree only for some anchor and pivot settings.
        /// </summary>
        public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
        public Vector3 anchoredPosition3D { get { return lp; } set { lp = value; } }
    }
}
