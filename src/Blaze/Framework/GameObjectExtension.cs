using System.Collections.Generic;
using UnityEngine;

namespace Blaze.Framework
{
    /// <summary>
    /// Component lookup and pools of inactive copies, one pool per prefab.
    /// </summary>
    public static class GameObjectExtension
    {
        #region Fields

        private static readonly Dictionary<Object, Stack<GameObject>> mPools = new Dictionary<Object, Stack<GameObject>>();
        private static readonly Dictionary<GameObject, Object> mPrefabsByCopy = new Dictionary<GameObject, Object>();

        #endregion Fields

        #region API

        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }

            return component;
        }

        /// <summary>
        /// Makes preallocation inactive copies of the prefab and returns how many wait in its pool.
        /// </summary>
        public static int CreatePool(Object prefab, int preallocation)
        {
            var pool = getPool(prefab);
            for (var i = 0; i < preallocation; i++)
            {
                var copy = instantiate(prefab);
                copy.SetActive(false);
                pool.Push(copy);
            }

            return pool.Count;
        }

        /// <summary>
        /// Destroys the copies that wait in the prefab's pool; copies in use stay.
        /// </summary>
        public static void DeletePool(Object prefab)
        {
            Stack<GameObject> pool;
            if (!mPools.TryGetValue(prefab, out pool))
            {
                return;
            }

            foreach (var copy in pool)
            {
                mPrefabsByCopy.Remove(copy);
                Object.Destroy(copy);
            }

            mPools.Remove(prefab);
        }

        /// <summary>
        /// Reuses a waiting copy, else instantiates one, and activates it.
        /// </summary>
        public static GameObject GetFromPool(Object prefab)
        {
            var pool = getPool(prefab);
            var copy = pool.Count > 0 ? pool.Pop() : instantiate(prefab);
            copy.SetActive(true);
            return copy;
        }

        /// <summary>
        /// Deactivates a pooled copy and keeps it for reuse; an object from no pool is destroyed.
        /// </summary>
        public static void ReturnToPool(GameObject gameObject)
        {
            Object prefab;
            if (!mPrefabsByCopy.TryGetValue(gameObject, out prefab) || !mPools.ContainsKey(prefab))
            {
                mPrefabsByCopy.Remove(gameObject);
                Object.Destroy(gameObject);
                return;
            }

            gameObject.SetActive(false);
            mPools[prefab].Push(gameObject);
        }

        #endregion API

        #region Utility

        private static Stack<GameObject> getPool(Object prefab)
        {
            Stack<GameObject> pool;
            if (!mPools.TryGetValue(prefab, out pool))
            {
                pool = new Stack<GameObject>();
                mPools.Add(prefab, pool);
            }

            return pool;
        }

        private static GameObject instantiate(Object prefab)
        {
            var clone = Object.Instantiate(prefab);
            var copy = clone as GameObject ?? ((Component) clone).gameObject;
            mPrefabsByCopy.Add(copy, prefab);
            return copy;
        }

        #endregion Utility
    }
}
