// Stands in for the Unity engine's API: Transform (hierarchy, local and world position; rotation is kept but
// plays no part in positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        // As in Unity, worldPositionStays keeps the world position and scale (local values are recomputed).
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_) return;
            Vector3 world = position, scale = lossyScale;
            if (parent_ != null) parent_.children.Remove(this);
            else Runtime.roots.Remove(gameObject);
            parent_ = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.prefab) Runtime.roots.Add(gameObject);
            if (worldPositionStays)
            {
                localScale = Divide(scale, p == null ? Vector3.one : p.lossyScale, localScale);
                position = world;
            }
            Runtime.Refresh(gameObject);
        }

        internal Vector3 lossyScale
        {
            get { return parent_ == null ? localScale : Mul(parent_.lossyScale, localScale); }
        }

        // World position from the parents' positions and scales.
        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + Mul(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p) { return Divide(p - position, lossyScale, Vector3.zero); }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        // Component-wise a / b; where b is 0 the fallback's component is kept.
        static Vector3 Divide(Vector3 a, Vector3 b, Vector3 fallback)
        {
            return new Vector3(b.x != 0 ? a.x / b.x : fallback.x, b.y != 0 ? a.y / b.y : fallback.y, b.z != 0 ? a.z / b.z : fallback.z);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        // A child by name, active or not; "a/b" walks down.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
