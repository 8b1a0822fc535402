/*
 * Owns a material cloned from Template and writes two light vectors into it whenever either light
 * transform moves. The primary light is this object's world position and the secondary is the
 * local position of its first child. Update compares both with the values last written and sets
 * _LightDir and _LightDir1 only when one differs. Also runs in edit mode.
 */
using UnityEngine;

namespace IXSAVEX.MahjongGames
{
    [ExecuteInEditMode]
    public class VirtualLightGroup : MonoBehaviour
    {
        public Material Template;
        private Material mMaterial;
        private Transform mSecondary;

        private Transform mPrimary;

        private Vector3 mLastPrimaryPosition;
        private Vector3 mLastSecondaryPosition;

        #region 属性

        /// <summary>
        /// Created lazily on first access, so Template must be set before anything reads it; each
        /// MahjongRenderer using this group shares this one instance.
        /// </summary>
        public Material Material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material(Template);
                }
                return mMaterial;
            }
        }

        #endregion 属性

        #region 方法(MonoBehaviour)

        private void Awake()
        {
            mPrimary = transform;
            // Needs at least one child; GetChild(0) throws otherwise.
            mSecondary = transform.GetChild(0);
        }

        private void OnDestroy()
        {
            // Immediate, since this also runs in edit mode.
            if (mMaterial != null)
            {
                DestroyImmediate(mMaterial);
            }
        }

        private bool checkIsDirty()
        {
            return mLastPrimaryPosition != mPrimary.position
                   || mSecondary.localPosition != mLastSecondaryPosition;
        }

        private void Update()
        {
            //如果和上次的方向没有变化, 则不需要重新计算
            if (!checkIsDirty())
            {
                return;
            }

            mLastPrimaryPosition = mPrimary.position;
            mLastSecondaryPosition = mSecondary.localPosition;
            Material.SetVector("_LightDir", mPrimary.position);
            Material.SetVector("_LightDir1", mSecondary.localPosition);
        }

        #endregion 方法(MonoBehaviour)
    }
}
