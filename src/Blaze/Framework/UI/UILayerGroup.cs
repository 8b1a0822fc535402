using System.Collections.Generic;

namespace Blaze.Framework.UI
{
    /// <summary>
    /// Holds layers; the layer added or brought to front last gets the highest order.
    /// </summary>
    public abstract class UILayerGroup
    {
        private readonly List<UILayer> mLayers = new List<UILayer>();
        private int mNextOrder;

        public int Order { get; set; }

        public void Add(UILayer layer)
        {
            if (layer.Group != null)
            {
                layer.Group.Remove(layer);
            }

            mLayers.Add(layer);
            layer.Group = this;
            OnAddUILayer(layer);
            layer.Order = GetNextLayerOrder();
        }

        public void BringToFront(UILayer layer)
        {
            if (!mLayers.Remove(layer))
            {
                return;
            }

            mLayers.Add(layer);
            layer.Order = GetNextLayerOrder();
        }

        public void Remove(UILayer layer)
        {
            if (mLayers.Remove(layer))
            {
                layer.Group = null;
            }
        }

        /// <summary>
        /// An order above every order given before, so the layer goes in front.
        /// </summary>
        protected virtual int GetNextLayerOrder()
        {
            return mNextOrder++;
        }

        protected virtual void OnAddUILayer(UILayer layer)
        {
        }
    }
}
