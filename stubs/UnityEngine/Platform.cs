// Stand-in for Unity's engine (UnityEngine): resources, JSON, the device's Java side (recorded) and the attributes.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class AssetBundle : Object
    {
    }

    public static class Resources
    {
        /// <summary>Reads &lt;dataPath&gt;/Resources/&lt;path&gt;.* as a TextAsset; null when absent.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(Application.dataPath ?? "", "Resources", path);
            var dir = Path.GetDirectoryName(file);
            var match = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault()
                : null;
            // Whatever file matches is read as text into a TextAsset, so asking for any other type
            // gives null here, while Unity loads the asset of the asked type from its built
            // resources.
            return match == null ? null : new TextAsset(File.ReadAllText(match)) { name = Path.GetFileName(path) } as T;
        }

        public static void UnloadUnusedAssets()
        {
            EngineHost.Record("Resources.UnloadUnusedAssets");
        }
    }

    /// <summary>Hands on to System.Text.Json with public fields; a missing key leaves its default; null or empty JSON gives default, as Unity.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions mOptions = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            // Private fields marked SerializeField are not filled here, unlike Unity, while public
            // properties with setters are, which Unity skips.
            return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, mOptions);
        }
    }

    /// <summary>The device's Java side: every constructor and call is recorded in EngineHost.JavaCalls; generic ones return default.</summary>
    public class AndroidJavaObject
    {
        private readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args)
            : this(className, args, false)
        {
        }

        internal AndroidJavaObject(string className, object[] args, bool isClass)
        {
            mClassName = className;
            record("new", args, isClass);
        }

        public void Call(string methodName, params object[] args)
        {
            record(methodName, args, false);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            record(methodName, args, false);
            // Nothing reaches Java: the result is always default, where Unity returns what the
            // Java method gives.
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            record(methodName, args, true);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            record(methodName, args, true);
            return default(T);
        }

        /// <summary>Recorded as method "get_&lt;field&gt;".</summary>
        public T Get<T>(string fieldName)
        {
            record("get_" + fieldName, null, false);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            record("get_" + fieldName, null, true);
            return default(T);
        }

        private void record(string method, object[] args, bool isStatic)
        {
            EngineHost.JavaCalls.Add(new JavaCall
            {
                ClassName = mClassName,
                Method = method,
                Args = args == null ? new object[0] : (object[])args.Clone(),
                IsStatic = isStatic
            });
        }
    }

    /// <summary>Its "new" is recorded as static.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className, null, true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
            Type = type;
        }

        internal Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
