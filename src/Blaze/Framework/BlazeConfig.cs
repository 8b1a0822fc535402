using System;
using System.IO;
using UnityEngine;

namespace Blaze.Framework
{
    /// <summary>
    /// The app's versions. The default ships as the resource BlazeConfig; the app keeps its own copy
    /// in the persistent save folder.
    /// </summary>
    [Serializable]
    public class BlazeConfig
    {
        private const string mResourceName = "BlazeConfig";

        public int AppVersionCode;
        public int ResVersionCode;

        private static string persistentPath
        {
            get { return PathUtility.GetPersistentDataPath("save/" + mResourceName + ".json"); }
        }

        /// <summary>
        /// Null when the app never saved its copy.
        /// </summary>
        public static BlazeConfig LoadFromPersistent()
        {
            if (!File.Exists(persistentPath))
            {
                return null;
            }

            return JsonUtility.FromJson<BlazeConfig>(File.ReadAllText(persistentPath));
        }

        public static BlazeConfig LoadFromResource()
        {
            return JsonUtility.FromJson<BlazeConfig>(Resources.Load<TextAsset>(mResourceName).text);
        }

        /// <summary>
        /// Writes the default over the app's copy.
        /// </summary>
        public static void Restore()
        {
            FileUtility.EnsureDirectory(Path.GetDirectoryName(persistentPath));
            File.WriteAllText(persistentPath, Resources.Load<TextAsset>(mResourceName).text);
        }
    }
}
