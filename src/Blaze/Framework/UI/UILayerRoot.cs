/*
 * Abstract root that creates named, ordered layer groups for concrete UI back ends.
 */
namespace Blaze.Framework.UI
{
    public abstract class UILayerRoot
    {
        public abstract UILayerGroup CreateGroup(int order, string name);
    }
}
