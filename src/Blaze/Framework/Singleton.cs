using System;
using System.Collections.Generic;
using UnityEngine;

namespace Blaze.Framework
{
    /// <summary>
    /// Marks a behaviour that lives once, on its own GameObject, reached through Singleton.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonAttribute : Attribute
    {
    }

    public static class Singleton
    {
        private static readonly Dictionary<Type, Component> mInstances = new Dictionary<Type, Component>();

        /// <summary>
        /// Finds the one instance of T, or creates a GameObject holding it that survives scene loads.
        /// A destroyed instance is replaced by a new one.
        /// </summary>
        public static T GetInstance<T>() where T : Component
        {
            Component instance;
            if (!mInstances.TryGetValue(typeof(T), out instance) || instance == null)
            {
                var gameObject = new GameObject(typeof(T).Name);
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<T>();
                mInstances[typeof(T)] = instance;
            }

            return (T) instance;
        }
    }
}
