/*
 * Gives a streaming-assets location, computed once and cached.
 */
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
                    // On Android the assets live inside the application archive, so the path is
                    // built as a jar URL ending in "!/assets" from dataPath.
                    mStreamingAssets = Application.platform == RuntimePlatform.Android
                        ? "jar:file://" + Application.dataPath + "!/assets"
                        : Application.streamingAssetsPath;
                }

                return mStreamingAssets;
            }
        }
    }
}
