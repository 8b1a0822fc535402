// Stand-in for Unity's engine (UnityEngine): objects, Unity null, GameObjects and their components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int mNextId;
        private int mId = ++mNextId;
        private string mName;

        internal bool Destroyed { get; set; }

        public virtual string name { get { return mName; } set { mName = value; } }

        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.mId = ++mNextId;
            return copy;
        }

        public int GetInstanceID()
        {
            return mId;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed, bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.Destroyed;
        }

        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o) || o is null && Destroyed;
        }

        public override int GetHashCode()
        {
            return mId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Immediate here: OnDisable and OnDestroy run now, children too, and the object is detached.</summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }

            var gameObject = obj as GameObject;
            var component = obj as Component;
            // A Transform matches none of the branches below, so it is left as it is with no
            // message, whereas Unity logs an error that a Transform can't be destroyed.
            if (gameObject != null)
            {
                gameObject.DestroyHierarchy();
                gameObject.transform.SetParentRaw(null);
            }
            else if (component != null && !(component is Transform) && !(component.gameObject is null))
            {
                component.gameObject.RemoveComponent(component);
            }
            else if (!(component is Transform))
            {
                obj.Destroyed = true;
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        /// <summary>There are no scene loads here, so every object survives them already; Unity's warning for non-roots.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = target is GameObject g ? g.transform : (target as Component)?.transform;
            if (!(t is null) && !(t.parent is null))
            {
                Debug.LogWarning("DontDestroyOnLoad keeps root objects only: this one is a child.");
            }
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> mComponents = new List<Component>();
        private bool mActiveSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.Objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform { get; private set; }

        internal List<Component> Components { get { return mComponents; } }

        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && !Destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }

            mActiveSelf = value;
            Lifecycle.SyncTree(transform);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    transform.ReplaceBy(new RectTransform());
                }
                return transform;
            }

            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.Type) == null)
                {
                    AddComponent(require.Type);
                }
            }

            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Lifecycle.Sync(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                transform = t;
                mComponents.Insert(0, t);
            }
            else
            {
                mComponents.Add(component);
            }
        }

        public T GetComponent<T>()
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return mComponents.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default(T);
            }

            var own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }

            foreach (var child in transform.Children)
            {
                var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            // Walks up through inactive objects too, whereas Unity's GetComponentInParent without
            // includeInactive returns only components on active GameObjects.
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the method of that name on every behaviour here; an error is logged when none has it and one is required.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }

            var received = false;
            foreach (var behaviour in mComponents.OfType<MonoBehaviour>().ToArray())
            {
                received |= Lifecycle.Invoke(behaviour, methodName, value, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal void RemoveComponent(Component component)
        {
            Lifecycle.Kill(component);
            mComponents.Remove(component);
        }

        internal void DestroyHierarchy()
        {
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.DestroyHierarchy();
            }
            foreach (var component in mComponents.ToArray())
            {
                Lifecycle.Kill(component);
            }
            Destroyed = true;
            EngineHost.Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject is null ? null : gameObject.transform; } }

        public override string name
        {
            get { return gameObject is null ? base.name : gameObject.name; }
            set
            {
                if (gameObject is null)
                {
                    base.name = value;
                }
                else
                {
                    gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        internal bool Awoken;
        internal bool Live;
        internal bool Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }

                m_Enabled = value;
                Lifecycle.Sync(this);
            }
        }

        public bool isActiveAndEnabled { get { return Live; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }

            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }
    }

    /// <summary>Finds and calls the lifecycle methods by name, private ones too, as Unity does.</summary>
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string, Type), MethodInfo> mMethods = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            MethodInfo method;
            if (mMethods.TryGetValue(key, out method))
            {
                return method;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && fits(m.GetParameters(), argType))
                         ?? (argType == null ? null : t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0));
            }
            mMethods[key] = method;
            return method;
        }

        private static bool fits(ParameterInfo[] parameters, Type argType)
        {
            return argType == null ? parameters.Length == 0 : parameters.Length == 1 && (parameters[0].ParameterType.IsAssignableFrom(argType)
                || argType == typeof(object) && !parameters[0].ParameterType.IsValueType);
        }

        /// <summary>Calls the method when the behaviour has it; says whether it had. What it throws is logged, as Unity does.</summary>
        internal static bool Invoke(Component component, string name, object arg = null, bool withArg = false)
        {
            var method = Find(component.GetType(), name, withArg ? (arg == null ? typeof(object) : arg.GetType()) : null);
            if (method == null)
            {
                return false;
            }

            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Runs Awake on the first activation, then OnEnable/OnDisable as active and enabled change.</summary>
        internal static void Sync(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour == null || behaviour.Destroyed || behaviour.gameObject is null)
            {
                return;
            }

            var active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Invoke(behaviour, "Awake");
                if (behaviour.Destroyed)
                {
                    return;
                }
            }

            var live = active && behaviour.enabled;
            if (live != behaviour.Live)
            {
                behaviour.Live = live;
                Invoke(behaviour, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void SyncTree(Transform root)
        {
            foreach (var component in root.gameObject.Components.ToArray())
            {
                Sync(component);
            }
            foreach (var child in root.Children.ToArray())
            {
                SyncTree(child);
            }
        }

        internal static void Kill(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour != null && !behaviour.Destroyed)
            {
                if (behaviour.Live)
                {
                    behaviour.Live = false;
                    Invoke(behaviour, "OnDisable");
                }
                if (behaviour.Awoken)
                {
                    Invoke(behaviour, "OnDestroy");
                }
                Coroutines.StopAll(behaviour);
            }
            component.Destroyed = true;
        }
    }
}
