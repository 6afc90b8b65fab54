// Stand-in for the Unity engine's Transform and RectTransform: only what the game's scripts call.
// Positions add up along the parent chain; rotation and scale are local only (no inheritance).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 pos, scale = Vector3.one;
        Quaternion rot = Quaternion.identity;

        public Vector3 localPosition { get => pos; set => pos = value; }
        public Vector3 position
        {
            get => parentField is null ? pos : parentField.position + pos;
            set => pos = parentField is null ? value : value - parentField.position;
        }
        public Quaternion localRotation { get => rot; set => rot = value; }
        public Quaternion rotation { get => rot; set => rot = value; }
        public Vector3 eulerAngles { get => rot.eulerAngles; set => rot = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => rot.eulerAngles; set => rot = Quaternion.Euler(value); }
        public Vector3 localScale { get => scale; set => scale = value; }

        public Vector3 right
        {
            // Only z counts here, unlike Unity, where right is the full rotation applied to the x
            // axis.
            get { float z = rot.eulerAngles.z * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(z), Mathf.Sin(z), 0f); }
            set { var e = rot.eulerAngles; e.z = Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg; rot = Quaternion.Euler(e); }
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        /// <summary>
        /// relativeTo is ignored and the angles are simply added to the Euler angles, unlike Unity,
        /// which composes quaternions about local or world axes.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo) => rot = Quaternion.Euler(rot.eulerAngles + eulers);

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root => parentField is null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            Attach(p);
            if (worldPositionStays) position = world;
            if (p != null) EngineLoop.Adopt(go, p.go);
            EngineLoop.Refresh(go);
        }

        internal void Attach(Transform p)
        {
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }
        internal void CopyFrom(Transform s) { pos = s.pos; rot = s.rot; scale = s.scale; }
    }

    public class RectTransform : Transform { }
}
