using System.IO;
using UnityEngine;

namespace Blaze.Framework.LuaExtensions.FileLoaders
{
    /// <summary>
    /// An xLua loader over the streaming assets, or a folder under them.
    /// </summary>
    public class FromStreamingAssets : FromDirectory
    {
        public FromStreamingAssets(string subDirectory = null)
            : base(subDirectory == null
                ? Application.streamingAssetsPath
                : Path.Combine(Application.streamingAssetsPath, subDirectory))
        {
        }
    }
}
