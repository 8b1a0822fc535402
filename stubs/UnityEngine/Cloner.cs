// Stand-in for Unity's engine (UnityEngine): Instantiate's deep copy, by Unity's serialization rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject with its children and components. Fields are copied as Unity serializes them (public or
    /// [SerializeField], not static, readonly or [NonSerialized]); references into the copied hierarchy point at the
    /// copies; other fields keep what the constructor gave them.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            var component = original as Component;
            var source = component is null ? original as GameObject : component.gameObject;
            if (source is null)
            {
                return original is Material m ? new Material(m) : original.CloneShallow();
            }

            var map = new Dictionary<Object, Object>();
            var root = copyTree(source.transform, map);
            foreach (var pair in map.ToArray())
            {
                copyFields(pair.Key, pair.Value, map);
            }
            root.SetParentRaw(parent);
            root.gameObject.name = source.name + "(Clone)";
            Lifecycle.SyncTree(root);
            return component is null ? root.gameObject : (Object)map[component];
        }

        private static Transform copyTree(Transform source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.gameObject.name);
            if (source is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            map[source.gameObject] = copy;
            map[source] = copy.transform;
            foreach (var component in source.gameObject.Components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            copy.SetActive(source.gameObject.activeSelf);
            foreach (var child in source.Children)
            {
                copyTree(child, map).SetParentRaw(copy.transform);
            }
            return copy.transform;
        }

        private static void copyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            if (from is GameObject || depth > 7)
            {
                return;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = from.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags).Where(serialized))
                {
                    field.SetValue(to, copyValue(field.GetValue(from), field.GetValue(to), map, depth));
                }
            }
        }

        /// <summary>
        /// Unlike Unity, the field's type need not be serializable. Any class with a parameterless
        /// constructor is copied field by field.
        /// </summary>
        private static bool serialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                   && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
        }

        private static object copyValue(object value, object fresh, Dictionary<Object, Object> map, int depth)
        {
            Object mapped;
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(copyValue(array.GetValue(i), null, map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(copyValue(item, null, map, depth + 1));
                }
                return copy;
            }
            // Structs come back as they are, so object references inside them still point at the
            // originals. Unity's Instantiate points serialized references inside structs at the
            // copies.
            if (value.GetType().IsValueType)
            {
                return value;
            }

            var target = fresh ?? (value.GetType().GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(value.GetType()));
            if (target == null)
            {
                return value;
            }
            copyFields(value, target, map, depth + 1);
            return target;
        }
    }
}
