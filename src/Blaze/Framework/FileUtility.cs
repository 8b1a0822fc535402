using System.IO;

namespace Blaze.Framework
{
    public static class FileUtility
    {
        /// <summary>
        /// Creates the folder, with its parents, when it is missing.
        /// </summary>
        public static void EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
