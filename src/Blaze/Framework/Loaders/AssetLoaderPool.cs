/*
 * Shares loaders through one static list, matching them by exact runtime type and ResUrl. Each
 * entry is tagged with the frame count at which Get created it. Get hands out a reference-counted
 * loader, Put drops one reference, and CleanupAll cleans up and dereferences every entry, removing
 * those marked ReleaseOnPool.
 */
using System;
using System.Collections.Generic;

namespace Blaze.Framework.Loaders
{
    public class AssetLoaderPool
    {
        public static float CleanupInterval = 1f;
        public static readonly object Locker = new object();
        /// <summary>
        /// Only Get adds entries, so a loader made by Create alone never lands here.
        /// </summary>
        private static readonly List<KeyValuePair<long, AssetLoaderBase>> _loaders;

        static AssetLoaderPool()
        {
            _loaders = new List<KeyValuePair<long, AssetLoaderBase>>();
        }

        #region API

        public static void CleanupAll()
        {
            lock (Locker)
            {
                // The loop walks backwards so that RemoveAt(i) shifts only entries already
                // visited. With three entries, removing index 2 and then index 1 still reaches
                // index 0.
                for (var i = _loaders.Count - 1; i >= 0; i--)
                {
                    var kLoader = _loaders[i].Value;
                    kLoader.Cleanup();
                    kLoader.Dereference();
                    if (kLoader.ReleaseOnPool)
                    {
                        _loaders.RemoveAt(i);
                    }                    
                }
            }
        }

        public static AssetLoaderBase Create(Type type, string resUrl)
        {
            var loader = (AssetLoaderBase) Activator.CreateInstance(type);
            loader.Reference();
            loader.WithResUrl(resUrl);
            return loader;
        }

        public static AssetLoaderBase Get(Type type, string resUrl)
        {
            AssetLoaderBase loader = null;
            lock (Locker)
            {
                foreach (var kPair in _loaders)
                {
                    // GetType() == type needs the exact class, so an instance of a subclass of
                    // type never matches.
                    if (kPair.Value.GetType() == type && kPair.Value.ResUrl == resUrl)
                    {
                        loader = kPair.Value;
                        break;
                    }
                }
            }

            // A new loader starts with the single reference taken in Create, while a found one
            // gains another reference below.
            if (loader == null)
            {
                loader = Create(type, resUrl);
                lock (Locker)
                {
                    _loaders.Add(new KeyValuePair<long, AssetLoaderBase>(BlazeDebugger.FrameCount, loader));
                }
            }
            else
            {
                loader.Reference();
                loader.WithResUrl(resUrl);
            }

            return loader;
        }

        public static void Initialize()
        {
        }

        /// <summary>
        /// Put only drops a reference and leaves the entry in the list; only CleanupAll removes
        /// entries.
        /// </summary>
        public static void Put(AssetLoaderBase loader)
        {
            loader.Dereference();
        }

        #endregion
    }
}
