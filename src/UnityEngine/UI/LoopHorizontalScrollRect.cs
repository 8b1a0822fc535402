/*
 * Horizontal version of LoopScrollRect: it supplies the x-axis sizes and vectors that the base
 * class uses, and decides from the view and content bounds when to add or remove items at either
 * end. Awake sets the content pivot to left-middle and logs an error for any GridLayoutGroup
 * constraint other than a fixed row count.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectMask2D))]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {

        /// <summary>
        /// 원소 크기 구하기
        /// </summary>
        protected override float GetSize(RectTransform item)
        {
            // Spacing is counted in each item's size. Example: spacing 10 with a 100-wide grid
            // cell gives 110; without a grid, the item's preferred width is used instead.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.x;
            }
            else
            {
                size += LayoutUtility.GetPreferredWidth(item);
            }
            return size;
        }


        /// <summary>
        /// Scroll rect 크기 구하기
        /// </summary>
        protected override float GetDimension(Vector2 vector)
        {
            return vector.x;
        }


        /// <summary>
        /// 벡터 위치
        /// </summary>
        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }


        protected override void Awake()
        {
            if (content != null)
            {
                content.pivot = new Vector2(0, 0.5f);
            }

            base.Awake();
            directionSign = 1;

            var grid = content.GetComponent<GridLayoutGroup>();
            if (grid != null && grid.constraint != GridLayoutGroup.Constraint.FixedRowCount)
            {
                // This only logs; Awake carries on with the unsupported grid.
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            var changed = false;
            // The end and the start are handled separately, so a single call can change both
            // sides.
            if (viewBounds.max.x > contentBounds.max.x)
            {
                var size = NewItemAtEnd();
                if (size > 0)
                {
                    // The threshold grows to 1.1 times the largest item added, so the item just
                    // created does not immediately fall into the removal branch. Example: adding a
                    // 110-wide item raises the threshold to 121.
                    if (threshold < size)
                    {
                        threshold = size * 1.1f; // avoid second calculation
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                // An item is removed only when the content overhangs the view by more than the
                // threshold.
                var size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            if (viewBounds.min.x < contentBounds.min.x)
            {
                var size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f; // avoid second calculation
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                var size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            // True when any item was added or removed on either side.
            return changed;
        }
    }
}
