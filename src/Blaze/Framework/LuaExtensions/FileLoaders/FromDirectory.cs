using System.IO;

namespace Blaze.Framework.LuaExtensions.FileLoaders
{
    /// <summary>
    /// An xLua loader over one folder: module "a.b" is the file a/b.lua under it.
    /// </summary>
    public class FromDirectory
    {
        private readonly string mDirectory;

        public FromDirectory(string directory)
        {
            mDirectory = directory;
        }

        /// <summary>
        /// Null when the folder has no such file, so the next loader is tried; else the file's
        /// bytes, and filepath names the file.
        /// </summary>
        public byte[] ReadFile(ref string filepath)
        {
            var path = Path.Combine(mDirectory, filepath.Replace('.', '/') + ".lua");
            if (!File.Exists(path))
            {
                return null;
            }

            filepath = path;
            return File.ReadAllBytes(path);
        }
    }
}
