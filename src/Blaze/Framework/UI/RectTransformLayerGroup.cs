/*
 * Creates an empty, full-screen RectTransform under a root and parents each added layer's
 * transform beneath it. Layer orders are offset by the group's own Order.
 */
using UnityEngine;

namespace Blaze.Framework.UI
{
    public class RectTransformLayerGroup : UILayerGroup
    {
        private readonly RectTransform mGroupTransform;

        public RectTransformLayerGroup(Transform rootTransform, string name)
        {
            mGroupTransform = new GameObject(name).AddComponent<RectTransform>();

            mGroupTransform.SetParent(rootTransform, false);
            // Anchors at 0 and 1 with zero offsets make the group stretch to fill its parent
            // exactly.
            mGroupTransform.anchorMin = Vector2.zero;
            mGroupTransform.anchorMax = Vector2.one;
            mGroupTransform.offsetMin = Vector2.zero;
            mGroupTransform.offsetMax = Vector2.zero;
        }

        protected override int GetNextLayerOrder()
        {
            // For example, with Order 100 and a base value of 3, the next layer order is 103.
            return Order + base.GetNextLayerOrder();
        }

        protected override void OnAddUILayer(UILayer layer)
        {
            // Any layer that is not a RectTransformLayer throws InvalidCastException here.
            var rectTransformLayer = (RectTransformLayer) layer;
            rectTransformLayer.SetParent(mGroupTransform);
        }
    }
}
