// Stand-in for the third-party LoopScrollRect (base of the loop scroll rects): a small working replacement that keeps only the items near the view.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LoopScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        private const float DecelerationRate = 0.135f;

        public RectTransform content;
        /// <summary>The item template: each item is a copy of it.</summary>
        public GameObject prefab;
        public int totalCount;
        /// <summary>The gap a layout group would keep between items.</summary>
        public float contentSpacing;

        protected GridLayoutGroup m_GridLayout;
        protected float threshold;
        /// <summary>+1 when items follow each other towards +x/+y from the content's origin, -1 towards -x/-y.</summary>
        protected int directionSign;

        private readonly List<RectTransform> mItems = new List<RectTransform>();
        private bool mDragging;
        private Vector2 mPointerStart;
        private float mContentStart;
        private float mPrevPosition;
        private float mVelocity;

        /// <summary>The index of the first item that exists; the items are content's children in index order.</summary>
        public int itemTypeStart { get; private set; }
        /// <summary>One past the index of the last item that exists.</summary>
        public int itemTypeEnd { get; private set; }

        private int rowLength
        {
            get { return m_GridLayout != null ? Math.Max(1, m_GridLayout.constraintCount) : 1; }
        }

        protected abstract float GetSize(RectTransform item);

        protected abstract float GetDimension(Vector2 vector);

        protected abstract Vector2 GetVector(float value);

        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        #region Items

        /// <summary>Destroys the items, puts the content's start at the view's start and builds the items from offset on.</summary>
        public void RefillCells(int offset = 0)
        {
            foreach (var item in mItems)
            {
                Destroy(item.gameObject);
            }
            mItems.Clear();
            m_GridLayout = content.GetComponent<GridLayoutGroup>();
            offset = Mathf.Clamp(offset, 0, totalCount);
            itemTypeStart = itemTypeEnd = offset - offset % rowLength;
            mVelocity = 0;
            var view = ((RectTransform)transform).rect;
            move(GetDimension(view.min + Vector2.Scale(view.size, content.pivot) - contentOrigin));
            UpdateBounds();
        }

        protected float NewItemAtStart()
        {
            if (prefab == null || itemTypeStart <= 0)
            {
                return 0;
            }

            // The row that ends at itemTypeStart: a short last row when every item was deleted.
            float size = 0;
            for (var i = (itemTypeStart - 1) % rowLength; i >= 0; i--)
            {
                itemTypeStart--;
                size = Math.Max(size, GetSize(newItem(true)));
            }
            shift(GetVector(size));
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (prefab == null || itemTypeEnd >= totalCount)
            {
                return 0;
            }

            float size = 0;
            for (var i = rowLength - mItems.Count % rowLength; i > 0 && itemTypeEnd < totalCount; i--)
            {
                itemTypeEnd++;
                size = Math.Max(size, GetSize(newItem(false)));
            }
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if (mItems.Count == 0)
            {
                return 0;
            }

            float size = 0;
            for (var i = 0; i < rowLength && mItems.Count > 0; i++)
            {
                size = Math.Max(size, deleteItem(0));
                itemTypeStart++;
            }
            shift(-GetVector(size));
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            float size = 0;
            for (var i = (mItems.Count - 1) % rowLength; i >= 0 && mItems.Count > 0; i--)
            {
                size = Math.Max(size, deleteItem(mItems.Count - 1));
                itemTypeEnd--;
            }
            return size;
        }

        private RectTransform newItem(bool atStart)
        {
            var copy = Instantiate(prefab, content);
            copy.SetActive(true);
            var item = (RectTransform)copy.transform;
            if (atStart && mItems.Count > 0)
            {
                item.SetSiblingIndex(mItems[0].GetSiblingIndex());
            }
            mItems.Insert(atStart ? 0 : mItems.Count, item);
            copy.SendMessage("ScrollCellIndex", atStart ? itemTypeStart : itemTypeEnd - 1, SendMessageOptions.DontRequireReceiver);
            return item;
        }

        private float deleteItem(int index)
        {
            var item = mItems[index];
            var size = GetSize(item);
            mItems.RemoveAt(index);
            Destroy(item.gameObject);
            return size;
        }

        #endregion

        #region Bounds

        /// <summary>The content's pivot (its start) in the view's space.</summary>
        private Vector2 contentOrigin
        {
            get { return transform.InverseTransformPoint(content.position); }
        }

        /// <summary>Measures the view (own rect) and the content (its items from its origin) and lets UpdateItems add and remove items until it is done.</summary>
        protected void UpdateBounds()
        {
            if (content == null)
            {
                return;
            }

            m_GridLayout = content.GetComponent<GridLayoutGroup>();
            var view = ((RectTransform)transform).rect;
            var viewBounds = new Bounds(view.center, view.size);
            for (var pass = 0; pass < 2; pass++)
            {
                for (var i = 0; i <= 2 * totalCount && UpdateItems(viewBounds, contentBounds()); i++)
                {
                }
                if (!clamp(viewBounds))
                {
                    return;
                }
            }
        }

        private float extent
        {
            get
            {
                float sum = mItems.Count > 0 ? -contentSpacing : 0;
                for (var i = 0; i < mItems.Count; i += rowLength)
                {
                    sum += GetSize(mItems[i]);
                }
                return sum;
            }
        }

        private Bounds contentBounds()
        {
            var bounds = new Bounds(contentOrigin, Vector3.zero);
            bounds.Encapsulate(contentOrigin + axis * (directionSign * extent));
            return bounds;
        }

        /// <summary>Clamped movement: no gap before the first item or after the last (the start wins when all fit); says whether it moved.</summary>
        private bool clamp(Bounds viewBounds)
        {
            // Distances along the direction the items follow each other.
            float a = GetDimension(viewBounds.min) * directionSign, b = GetDimension(viewBounds.max) * directionSign;
            var start = GetDimension(contentOrigin) * directionSign;
            float d = 0;
            if (itemTypeEnd >= totalCount && start + extent < Math.Max(a, b))
            {
                d = Math.Max(a, b) - start - extent;
            }
            if (itemTypeStart == 0 && start + d > Math.Min(a, b))
            {
                d = Math.Min(a, b) - start;
            }
            if (d == 0)
            {
                return false;
            }
            move(d * directionSign);
            mVelocity = 0;
            return true;
        }

        #endregion

        #region Scrolling

        /// <summary>(1, 0) for a horizontal scroll rect, (0, 1) for a vertical one.</summary>
        private Vector2 axis
        {
            get
            {
                var v = GetVector(1);
                return new Vector2(Math.Abs(v.x), Math.Abs(v.y));
            }
        }

        private void move(float amount)
        {
            content.anchoredPosition += axis * amount;
        }

        /// <summary>Moves the content so the items that stay keep their place after an item came or went at the start.</summary>
        private void shift(Vector2 offset)
        {
            content.anchoredPosition += offset;
            mContentStart += GetDimension(offset);
            mPrevPosition += GetDimension(offset);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            mVelocity = 0;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            mDragging = true;
            mPointerStart = eventData.position;
            mContentStart = mPrevPosition = GetDimension(content.anchoredPosition);
        }

        /// <summary>The content follows the pointer along the axis from where the drag began.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!mDragging)
            {
                return;
            }

            move(mContentStart + GetDimension(eventData.position - mPointerStart) - GetDimension(content.anchoredPosition));
            UpdateBounds();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            mDragging = false;
        }

        /// <summary>As Unity's ScrollRect: wheel up moves the content down; the larger of the two deltas counts.</summary>
        public virtual void OnScroll(PointerEventData eventData)
        {
            var delta = new Vector2(eventData.scrollDelta.x, -eventData.scrollDelta.y);
            var along = GetDimension(delta);
            var across = delta.x + delta.y - along;
            move(Math.Abs(across) > Math.Abs(along) ? across : along);
            UpdateBounds();
        }

        /// <summary>Per frame: the velocity while dragging, the glide after it, then the items.</summary>
        private void Update()
        {
            if (content == null)
            {
                return;
            }

            var position = GetDimension(content.anchoredPosition);
            if (mDragging)
            {
                mVelocity = Mathf.Lerp(mVelocity, (position - mPrevPosition) / Time.deltaTime, Time.deltaTime * 10);
            }
            else if (mVelocity != 0)
            {
                mVelocity *= (float)Math.Pow(DecelerationRate, Time.deltaTime);
                mVelocity = Math.Abs(mVelocity) < 1 ? 0 : mVelocity;
                move(mVelocity * Time.deltaTime);
            }
            UpdateBounds();
            mPrevPosition = GetDimension(content.anchoredPosition);
        }

        #endregion
    }
}
