// Stand-in for Unity's engine (UnityEngine): Transform and RectTransform, the hierarchy and its geometry.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        internal List<Transform> Children { get; private set; } = new List<Transform>();

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }

        private Transform mParent;

        public int childCount { get { return Children.Count; } }

        public virtual Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return mParent is null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent is null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent is null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return mParent is null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return mParent is null ? local : mParent.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return localToWorldMatrix.MultiplyPoint3x4(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = mParent is null ? point : mParent.InverseTransformPoint(point);
            var s = localScale;
            var q = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public int GetSiblingIndex()
        {
            return mParent is null ? 0 : mParent.Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (mParent is null)
            {
                return;
            }

            var siblings = mParent.Children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>worldPositionStays keeps the world position, rotation and (roughly) scale.</summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, mParent))
            {
                return;
            }

            var oldPosition = position;
            var oldRotation = rotation;
            var oldScale = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
                var s = parent is null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(oldScale.x / s.x, oldScale.y / s.y, oldScale.z / s.z);
            }
            Lifecycle.SyncTree(this);
            OnRectChanged();
        }

        internal void SetParentRaw(Transform parent)
        {
            if (!(mParent is null))
            {
                mParent.Children.Remove(this);
            }
            mParent = parent;
            if (!(parent is null))
            {
                parent.Children.Add(this);
            }
        }

        /// <summary>Puts the given transform in this one's place, keeping the parent, children and local values.</summary>
        internal void ReplaceBy(Transform other)
        {
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
            other.mParent = mParent;
            if (!(mParent is null))
            {
                mParent.Children[mParent.Children.IndexOf(this)] = other;
            }
            other.Children = Children;
            foreach (var child in Children)
            {
                child.mParent = other;
            }
            gameObject.Components.Remove(this);
            gameObject.Attach(other);
            other.localPosition = m_LocalPosition;
            Destroyed = true;
        }

        /// <summary>Tells the behaviours here (and below, for stretching children) that the rect changed.</summary>
        internal void OnRectChanged()
        {
            if (!(this is RectTransform) || !gameObject.activeInHierarchy)
            {
                return;
            }

            foreach (var component in gameObject.Components.ToArray())
            {
                if (component is Behaviour)
                {
                    Lifecycle.Invoke(component, "OnRectTransformDimensionsChange");
                }
            }
            foreach (var child in Children.ToArray())
            {
                var rt = child as RectTransform;
                if (!(rt is null) && (rt.anchorMin.x != rt.anchorMax.x || rt.anchorMin.y != rt.anchorMax.y))
                {
                    rt.OnRectChanged();
                }
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchoredPosition;
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private float m_Z;

        public Vector2 anchorMin { get { return m_AnchorMin; } set { change(() => m_AnchorMin = value); } }

        public Vector2 anchorMax { get { return m_AnchorMax; } set { change(() => m_AnchorMax = value); } }

        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { change(() => m_SizeDelta = value); } }

        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                var offset = value - offsetMin;
                change(() =>
                {
                    m_SizeDelta -= offset;
                    m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
                });
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                var offset = value - offsetMax;
                change(() =>
                {
                    m_SizeDelta += offset;
                    m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
                });
            }
        }

        /// <summary>From the parent's rect; a root canvas covers the screen, any other root has only its sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                // Any Canvas with no RectTransform parent takes the screen size, as there is no
                // render mode to check, while Unity sizes a world-space root canvas by its own
                // sizeDelta.
                var size = !(parent is RectTransform) && !(gameObject is null) && gameObject.GetComponent<Canvas>() != null
                    ? new Vector2(Screen.width, Screen.height)
                    : m_SizeDelta + Vector2.Scale(parentRect.size, m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                var p = parentRect;
                var anchor = p.position + Vector2.Scale(p.size, m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot));
                var xy = anchor + m_AnchoredPosition;
                return new Vector3(xy.x, xy.y, m_Z);
            }
            set
            {
                m_AnchoredPosition += (Vector2)(value - localPosition);
                m_Z = value.z;
            }
        }

        private Rect parentRect
        {
            get
            {
                var p = parent as RectTransform;
                return p is null ? new Rect(0, 0, 0, 0) : p.rect;
            }
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0);
            corners[1] = new Vector3(r.xMin, r.yMax, 0);
            corners[2] = new Vector3(r.xMax, r.yMax, 0);
            corners[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        private void change(System.Action set)
        {
            var before = rect;
            set();
            if (!rect.Equals(before))
            {
                OnRectChanged();
            }
        }
    }
}
