/*
 * Overridable layer-creation hook; the base Create does nothing and never invokes the callback.
 */
using System;

namespace Blaze.Framework.UI
{
    public class UILayerFactory
    {
        public virtual void Create(int order, Action<UILayer> callback, params object[] args)
        {
        }
    }
}
