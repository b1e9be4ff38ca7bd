// Stand-in for Unity's Transform and RectTransform (UnityEngine): plain, just what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lpos = Vector3.zero, lscale = Vector3.one;
        Quaternion lrot = Quaternion.identity;

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // World pose from the parent chain.
        public Vector3 position
        {
            get { return parentT == null ? lpos : parentT.TransformPoint(lpos); }
            set { lpos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? lrot : parentT.rotation * lrot; }
            set { lrot = parentT == null ? value : Inverse(parentT.rotation) * value; }
        }
        /// <summary>
        /// Scales are multiplied axis by axis here and the parents' rotations are ignored, unlike
        /// Unity, which derives lossyScale from the whole world matrix, so rotated parents with
        /// uneven scale give other values there.
        /// </summary>
        public Vector3 lossyScale { get { return parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        internal Vector3 TransformPoint(Vector3 p)
        {
            var q = lpos + lrot * Vector3.Scale(lscale, p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            var q = Inverse(lrot) * (p - lpos);
            return new Vector3(Div(q.x, lscale.x), Div(q.y, lscale.y), Div(q.z, lscale.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (p != null && p.gameObject.asset) Engine.MakeAsset(gameObject);   // a child of a template is part of it
            if (!worldPositionStays) return;
            rotation = rot; position = pos;
            if (p != null) { var ps = p.lossyScale; lscale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z)); }
            else lscale = scale;
        }

        /// <summary>
        /// On a root transform both sibling calls do nothing in this stub, unlike Unity, which
        /// reorders the scene's root objects.
        /// </summary>
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { if (parentT != null) SetSiblingIndex(parentT.children.Count - 1); }
        void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }

        // Find("a/b"): a direct child named a, then its child named b.
        internal Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // A GameObject that gets a UI component swaps its Transform for a RectTransform (same pose, parent, children).
        internal static void MakeRect(GameObject g)
        {
            var old = g.transform;
            var r = new RectTransform();
            r.gameObject = g; r.lpos = old.lpos; r.lrot = old.lrot; r.lscale = old.lscale; r.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = r;
            foreach (var c in old.children) { c.parentT = r; r.children.Add(c); }
            g.components[0] = r;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// Here anchoredPosition is just the local x and y, with anchors and pivot ignored, unlike
        /// Unity, which measures it from the anchors' reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
