using UnityEngine;

namespace Blaze.Framework
{
    public static class UnityPath
    {
        private static string mStreamingAssets;

        public static string StreamingAssets
        {
            get
            {
                if (mStreamingAssets == null)
                {
                    mStreamingAssets = "jar:file://" + Application.dataPath + "!/assets";
                }

                return mStreamingAssets;
            }
        }
    }
}
