/*
 * Creates shared UI materials lazily and caches them, three keyword variants for each of two
 * shaders. Each variant is built on first access, and the same instance is returned after that. A
 * change to one returned material therefore affects every user of that property.
 */
using UnityEngine;

namespace Blaze.UI
{ 
    public static class UIMaterialUtility
    {
        private static Material mStand_AlphaSplit;
        private static Material mStand_AlphaSplit_AutoETC1;
        private static Material mStand = null;

        /// <summary>
        /// Turns on the alpha-split keyword of the standard UI shader.
        /// </summary>
        public static Material Stand_AlphaSplit
        {
            get
            {
                // Unity's overloaded null check is also true after the material is destroyed, so a
                // destroyed material is created again on the next access.
                if (mStand_AlphaSplit == null)
                {
                    mStand_AlphaSplit = new Material(Shader.Find("Blaze/UI/Standard"));
                    mStand_AlphaSplit.EnableKeyword("BLAZE_UI_ALPHASPLIT");
                }
                return mStand_AlphaSplit;
            }
        }

        /// <summary>
        /// Same as Stand_AlphaSplit, plus the ETC1 keyword. The two keywords are turned on
        /// together.
        /// </summary>
        public static Material Stand_AplhaSplit_AutoETC1
        {
            get
            {
                if (mStand_AlphaSplit_AutoETC1 == null)
                {
                    mStand_AlphaSplit_AutoETC1 = new Material(Shader.Find("Blaze/UI/Standard"));
                    mStand_AlphaSplit_AutoETC1.EnableKeyword("BLAZE_UI_ALPHASPLIT");
                    mStand_AlphaSplit_AutoETC1.EnableKeyword("BLAZE_UI_ETC1COMPRESS");
                }
                return mStand_AlphaSplit_AutoETC1;
            }
        }

        /// <summary>
        /// The plain shader, with no keywords turned on.
        /// </summary>
        public static Material Stand
        {
            get
            {
                if (mStand == null)
                {
                    mStand = new Material(Shader.Find("Blaze/UI/Standard"));
                }
                return mStand;
            }
        }

        private static Material mFastStand_AlphaSplit;
        private static Material mFastStand_AlphaSplit_AutoETC1;
        private static Material mFastStand;

        /// <summary>
        /// The FastStandard shader set works like the Standard set above, with the same three
        /// keyword combinations.
        /// </summary>
        public static Material FastStand_AlphaSplit
        {
            get
            {
                if (mFastStand_AlphaSplit == null)
                {
                    mFastStand_AlphaSplit = new Material(Shader.Find("Blaze/UI/FastStandard"));
                    mFastStand_AlphaSplit.EnableKeyword("BLAZE_UI_ALPHASPLIT");
                }
                return mFastStand_AlphaSplit;
            }
        }

        public static Material FastStand_AlphaSplit_AutoETC1
        {
            get
            {
                if (mFastStand_AlphaSplit_AutoETC1 == null)
                {
                    mFastStand_AlphaSplit_AutoETC1 = new Material(Shader.Find("Blaze/UI/FastStandard"));
                    mFastStand_AlphaSplit_AutoETC1.EnableKeyword("BLAZE_UI_ALPHASPLIT");
                    mFastStand_AlphaSplit_AutoETC1.EnableKeyword("BLAZE_UI_ETC1COMPRESS");
                }
                return mFastStand_AlphaSplit_AutoETC1;
            }
        }

        public static Material FastStand
        {
            get
            {
                if (mFastStand == null)
                {
                    mFastStand = new Material(Shader.Find("Blaze/UI/FastStandard"));
                }
                return mFastStand;
            }
        }
    }
}
