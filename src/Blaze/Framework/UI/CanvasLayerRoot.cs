/*
 * Wraps a Unity Canvas as a UI layer root; each group it creates is a full-stretch child of the
 * canvas transform.
 */
using UnityEngine;

namespace Blaze.Framework.UI
{
    public class CanvasLayerRoot : UILayerRoot
    {
        private readonly Transform mCachedRoot;

        public CanvasLayerRoot(Canvas canvas)
        {
            Canvas = canvas;
            mCachedRoot = canvas.transform;
        }

        public Canvas Canvas { get; private set; }

        /// <summary>
        /// The order is set on the group after construction, so the group's GameObject is already
        /// parented under the canvas.
        /// </summary>
        public override UILayerGroup CreateGroup(int order, string name)
        {
            return new RectTransformLayerGroup(mCachedRoot, name) {Order = order};
        }
    }
}
