// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and local/world placement.
// World values follow the parents' position, rotation and scale (scale is taken per axis, without skew).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentField;
            set => SetParent(value);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentField)) return;
            for (Transform t = p; t != null; t = t.parentField)
                if (t == this) return;
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Divide(ws, p.lossyScale);
            }
            if (go.activeInHierarchy != was) go.Propagate(!was);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentField == null ? q : parentField.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentField == null ? p : parentField.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRotation) * (q - localPosition), localScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }
        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }
        public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null) t = t.parentField;
                return t;
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentField)
                if (t == p) return true;
            return false;
        }
        public void DetachChildren()
        {
            foreach (var child in children.ToArray()) child.SetParent(null);
        }

        /// <summary>
        /// A transform without a parent reports sibling index 0 here, whereas Unity gives its place
        /// among the scene's root objects. SetSiblingIndex below likewise does nothing for such a
        /// transform, where Unity reorders the scene roots.
        /// </summary>
        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            var list = parentField.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // A copy, so the loop body may reparent or destroy children.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    // The UI rectangle: size and position relative to the anchors in the parent's rect.
    public sealed class RectTransform : Transform
    {
        internal Vector2 anchorMinField = new Vector2(0.5f, 0.5f), anchorMaxField = new Vector2(0.5f, 0.5f), pivotField = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchorMin { get => anchorMinField; set => KeepAnchored(() => anchorMinField = value); }
        public Vector2 anchorMax { get => anchorMaxField; set => KeepAnchored(() => anchorMaxField = value); }
        public Vector2 pivot { get => pivotField; set => KeepAnchored(() => pivotField = value); }

        void KeepAnchored(System.Action change)
        {
            Vector2 a = anchoredPosition;
            change();
            anchoredPosition = a;
        }

        Vector2 ParentSize()
        {
            var p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.width, r.height);
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = sizeDelta.x + ps.x * (anchorMaxField.x - anchorMinField.x);
                float h = sizeDelta.y + ps.y * (anchorMaxField.y - anchorMinField.y);
                return new Rect(-pivotField.x * w, -pivotField.y * h, w, h);
            }
        }

        // Where anchoredPosition (0,0) lies in the parent's local space.
        Vector2 AnchorPoint()
        {
            var p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect r = p.rect;
            float ax = anchorMinField.x + (anchorMaxField.x - anchorMinField.x) * pivotField.x;
            float ay = anchorMinField.y + (anchorMaxField.y - anchorMinField.y) * pivotField.y;
            return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint();
            set
            {
                Vector2 a = AnchorPoint();
                localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z);
            }
        }
    }
}
