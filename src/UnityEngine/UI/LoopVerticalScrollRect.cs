/*
 * The vertical form of LoopScrollRect. It supplies the y axis for sizes and vectors, pins the
 * content to the top, and adds or removes items at either end as the viewport reaches or leaves
 * the content's edges.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    [RequireComponent(typeof(RectMask2D))]
    [DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // Spacing is added to each item. With a spacing of 10 and a cell height of 100, the
            // size is 110.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            if (content != null)
            {
                // A top pivot makes the content grow downward from its top edge.
                content.pivot = new Vector2(0.5f, 1);
            }
            base.Awake();
            // This is set after base.Awake, so it overrides whatever the base set there.
            directionSign = -1;
            var layout = content.GetComponent<GridLayoutGroup>();
            // Only a fixed column count works with vertical looping. Other settings are logged but
            // still run.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopVerticalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // Bounds use y-up. An item is added when the view's bottom is within 1 unit above the
            // content's bottom, or below it.
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
                // add content to end
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        // The threshold grows to 1.1 times the largest item added. With a size of
                        // 110 it becomes 121. This keeps a new item from being removed again on
                        // the next update.
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // remove content from end
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            // The top edge uses the same test in mirror image, and it is checked on its own, so
            // both ends can change in one call.
            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            // Returns true when any item was added or removed at either end.
            return changed;
        }
    }
}
