using System.IO;
using UnityEngine;

namespace Blaze.Framework
{
    public static class PathUtility
    {
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
        }

        /// <summary>
        /// A path under the persistent data folder.
        /// </summary>
        public static string GetPersistentDataPath(string path)
        {
            return Path.Combine(PersistentDataPath, path);
        }
    }
}
