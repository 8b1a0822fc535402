/*
 * Gives a mesh the material of a VirtualLightGroup, either shared or as a private copy when its
 * tint differs, and places a flat shadow under it. Setting VirtualLightGroup assigns the shared
 * material and reads its _Tint. Setting Tint then either returns the mesh to the shared material
 * or copies the group's material properties into a standalone material with the new tint. Also
 * runs in edit mode, and Awake must run before these setters because they use the cached
 * MeshRenderer.
 */
using UnityEngine;

namespace IXSAVEX.MahjongGames
{
    [ExecuteInEditMode]
    public class MahjongRenderer : MonoBehaviour
    {
        /// <summary>
        /// Initial tint only; assigning a group overwrites it without going through the Tint
        /// setter.
        /// </summary>
        private Color mTint = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        public Transform Shadow;
        private MeshRenderer mMeshRenderer;
        private Material mStandaloneMaterial;

        private Transform mTransform;

        private VirtualLightGroup mVirtualLightGroup;

        /// <summary>
        /// Multipliers from the mesh's half-extents to the shadow's x and y scale.
        /// </summary>
        public float x = 2.9f;
        public float y = 3.1f;

        #region 属性

        public Color Tint
        {
            get { return mTint; }
            set
            {
                if (mTint == value)
                {
                    return;
                }

                mTint = value;
                onTintColorChanged();
            }
        }

        public VirtualLightGroup VirtualLightGroup
        {
            get { return mVirtualLightGroup; }
            set
            {
                if (mVirtualLightGroup == value)
                {
                    return;
                }
                mVirtualLightGroup = value;
                onVirtualLightGroupChanged();
            }
        }

        #endregion 属性        

        #region 方法(公开)

        /// <summary>
        /// Needs a group. If the stored tint already equals the group's, the setter returns early
        /// and nothing changes.
        /// </summary>
        public void ResetTint()
        {
            Tint = VirtualLightGroup.Material.GetColor("_Tint");
        }

        #endregion 方法(公开)

        #region 方法(私有)

        [ContextMenu("刷新阴影")]
        public void UpdateShadow()
        {
            if (Shadow == null)
            {
                return;
            }

            // Re-centring the bounds at the origin keeps only their size, so max is half the size
            // and min.y is minus half the height. Example: a mesh 2 wide, 1 tall and 3 deep puts
            // the shadow 0.5 below the pivot, scaled 1 * 2.9 = 2.9 by 1.5 * 3.1 = 4.65.
            var bounds = mMeshRenderer.bounds;
            bounds = new Bounds(Vector3.zero, bounds.size);
            Shadow.forward = Vector3.up;
            var position = transform.position;
            position.y += bounds.min.y;
            Shadow.position = position;
            var scale = Shadow.localScale;
            scale.x = bounds.max.x * x;
            scale.y = bounds.max.z * y;
            Shadow.localScale = scale;
        }

        private void Awake()
        {
            mMeshRenderer = GetComponent<MeshRenderer>();
            mTransform = transform;
        }

        private void OnDestroy()
        {
            // Immediate, since this also runs in edit mode.
            if (mStandaloneMaterial != null)
            {
                DestroyImmediate(mStandaloneMaterial);
            }
        }

        private void onTintColorChanged()
        {
            if (shouldResetTint())
            {
                mMeshRenderer.material = VirtualLightGroup.Material;
            }
            else
            {
                if (mStandaloneMaterial == null)
                {
                    // Made once and refreshed from the group on each later change, so every tint
                    // change also picks up group edits.
                    mStandaloneMaterial = new Material(VirtualLightGroup.Material);
                }
                else
                {
                    mStandaloneMaterial.CopyPropertiesFromMaterial(VirtualLightGroup.Material);
                }
                mMeshRenderer.material = mStandaloneMaterial;
                mStandaloneMaterial.SetColor("_Tint", mTint);
            }
        }

        private void onVirtualLightGroupChanged()
        {
            mMeshRenderer.sharedMaterial = VirtualLightGroup.Material;
            // Reads the tint directly, bypassing the setter, so no standalone copy is made here.
            mTint = mMeshRenderer.sharedMaterial.GetColor("_Tint");
        }

        private bool shouldResetTint()
        {
            // Only r, g and b at 8-bit precision are compared; tints that differ just in alpha, or
            // by less than one step of 1/255, use the shared material.
            var virtualLightGroupColor = (Color32)VirtualLightGroup.Material.GetColor("_Tint");
            var selfColor = (Color32)mTint;
            return virtualLightGroupColor.r == selfColor.r &&
                   virtualLightGroupColor.g == selfColor.g &&
                   virtualLightGroupColor.b == selfColor.b;
        }
        
        private void Update()
        {

        }

        #endregion
    }
}
