/*
 * Draws an empty mesh, so this Graphic renders nothing but still takes part in UI raycasting.
 */
using UnityEngine.UI;

namespace Blaze.UI
{
    public class RaycastBlocker : Graphic
    {
        protected RaycastBlocker()
        {
            this.useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
