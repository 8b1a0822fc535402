using System;
using UnityEngine;

namespace Blaze.Framework.Loaders
{
    /// <summary>
    /// Loads one asset by url; the pool shares loaders and counts who holds them.
    /// </summary>
    public class AssetLoaderBase
    {
        public AssetBundle AssetBundle { get; set; }

        public Action<AssetLoaderBase> OnComplete { get; set; }

        /// <summary>
        /// How many holders the loader has; never below 0.
        /// </summary>
        public int ReferenceCount { get; private set; }

        /// <summary>
        /// Whether AssetLoaderPool.CleanupAll drops this loader from the pool.
        /// </summary>
        public bool ReleaseOnPool { get; set; }

        public string ResUrl { get; set; }

        /// <summary>
        /// Lets go of what the loader loaded.
        /// </summary>
        public virtual void Cleanup()
        {
            AssetBundle = null;
            OnComplete = null;
        }

        public void Dereference()
        {
            if (ReferenceCount > 0)
            {
                ReferenceCount--;
            }
        }

        public void Reference()
        {
            ReferenceCount++;
        }
    }
}
