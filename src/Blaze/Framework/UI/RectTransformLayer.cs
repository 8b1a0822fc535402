/*
 * Backs a UI layer with one RectTransform. Active, visible and order state are read from and
 * written straight to that transform's GameObject and sibling position, so the layer keeps no copy
 * of its own.
 */
using UnityEngine;

namespace Blaze.Framework.UI
{
    public class RectTransformLayer : UILayer
    {
        public RectTransformLayer(RectTransform transform)
        {
            Root = transform;
        }

        /// <summary>
        /// The IsActive and IsVisible setters both toggle the same activeSelf flag. IsActive can
        /// still read false while IsVisible reads true when a parent is inactive.
        /// </summary>
        public override bool IsActive
        {
            get { return Root.gameObject.activeInHierarchy; }
            set { Root.gameObject.SetActive(value); }
        }

        public override bool IsVisible
        {
            get { return Root.gameObject.activeSelf; }
            set { Root.gameObject.SetActive(value); }
        }

        public override int Order
        {
            // Order is the sibling index within the parent, so it changes whenever siblings are
            // inserted or moved.
            get { return Root.GetSiblingIndex(); }
            internal set { Root.SetSiblingIndex(value); }
        }

        internal RectTransform Root { get; private set; }

        protected override void OnDestroy()
        {
            // The null check uses Unity's overloaded equality, so it also skips a transform whose
            // object was already destroyed.
            if (Root != null)
            {
                Object.Destroy(Root.gameObject);
            }
        }

        internal void SetParent(RectTransform transform)
        {
            Root.SetParent(transform, false);
        }
    }
}
