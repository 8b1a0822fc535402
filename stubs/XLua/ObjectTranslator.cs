// Stand-in for xLua's ObjectTranslator: moves values between Lua and C#, serving C# objects and types by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using XLua.LuaDLL;
using static XLua.LuaDLL.Lua;

namespace XLua
{
    public class ObjectTranslator
    {
        private static readonly Dictionary<string, Type> sTypes = new();
        private static readonly Dictionary<(Type, string, bool), MemberInfo[]> sMembers = new();
        private static readonly Dictionary<Type, Func<LuaFunction, Delegate>> sFactories = new();
        private static readonly MethodInfo sInvoke = typeof(LuaFunction).GetMethod("Invoke", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly string[] sTypeNames = { "no value", "nil", "boolean", "userdata", "number", "string", "table", "function", "userdata", "thread" };

        internal readonly LuaEnv Env;
        internal int Helpers;
        private readonly List<lua_CSFunction> mFuncs = new();
        private readonly List<object> mObjects = new();
        private readonly Stack<int> mFree = new();
        private readonly Dictionary<object, int> mReverse = new(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<object, object> mEnums = new();
        private readonly Dictionary<Type, int> mMetas = new();
        private readonly Dictionary<Type, int> mClasses = new();
        private readonly Dictionary<(IntPtr, Type), WeakReference<Delegate>> mDelegates = new();

        internal ObjectTranslator(LuaEnv env)
        {
            Env = env;
        }

        /// <summary>The value at index as type; null (or the default) when nil or not convertible.</summary>
        public object GetObject(IntPtr L, int index, Type type)
        {
            return Conv(L, index, type, true, out object v) > 0 ? v : Default(type);
        }

        public void Push(IntPtr L, object o)
        {
            switch (o)
            {
                case null: lua_pushnil(L); return;
                case bool b: lua_pushboolean(L, b); return;
                case string s: lua_pushstring(L, s); return;
                case LuaBase lb when lb.Env == Env: lua_rawgeti(L, REGISTRY, lb.Ref); return;
                case Enum _: PushObject(L, o); return;
            }
            TypeCode c = Type.GetTypeCode(o.GetType());
            if (c >= TypeCode.Char && c <= TypeCode.UInt64)
            {
                lua_pushinteger(L, c == TypeCode.UInt64 ? unchecked((long)(ulong)o) : Convert.ToInt64(o));
            }
            else if (c >= TypeCode.Single && c <= TypeCode.Decimal)
            {
                lua_pushnumber(L, Convert.ToDouble(o));
            }
            else
            {
                PushObject(L, o);
            }
        }

        /// <summary>The C# object of a userdata this translator made, else null.</summary>
        public object FastGetCSObj(IntPtr L, int index)
        {
            if (lua_type(L, index) != TUSERDATA || lua_getmetatable(L, index) == 0)
            {
                return null;
            }
            bool ours = lua_rawgetp(L, -1, Marker) == TBOOLEAN;
            lua_settop(L, -3);
            return ours ? mObjects[Marshal.ReadInt32(lua_touserdata(L, index))] : null;
        }

        /// <summary>Converts like GetObject, but nil gives the default and a value that doesn't convert throws.</summary>
        internal object Get(IntPtr L, int i, Type t)
        {
            if (Conv(L, i, t, true, out object v) > 0)
            {
                return v;
            }
            if (lua_type(L, i) <= TNIL)
            {
                return Default(t);
            }
            throw new InvalidCastException("cannot convert a Lua " + sTypeNames[lua_type(L, i) + 1] + " to " + t);
        }

        /// <summary>How well the value at i converts to t: 0 not at all, 1 loosely, up to 3 exactly; makes it when asked.</summary>
        private int Conv(IntPtr L, int i, Type t, bool make, out object v)
        {
            v = null;
            t = t.IsByRef ? t.GetElementType() : t;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            int type = lua_type(L, i);
            switch (type)
            {
                case -1:
                case TNIL:
                    return t.IsValueType && u == t ? 0 : 1;
                case TBOOLEAN:
                    v = lua_toboolean(L, i);
                    return Fit(u, typeof(bool));
                case TNUMBER:
                    return Number(L, i, t, u, out v);
                case TSTRING:
                    v = lua_tostring(L, i);
                    return Fit(t, typeof(string));
                // Beyond arrays filled from keys 1..n, a table converts only to LuaTable or a type
                // it is assignable to, such as object; xLua also fills List, Dictionary and
                // classes or structs field by field from a table, which here scores 0, so Get
                // throws and GetObject gives the default.
                case TTABLE when t.IsArray:
                    v = make ? ToArray(L, lua_absindex(L, i), t.GetElementType()) : null;
                    return 1;
                case TFUNCTION when t.BaseType == typeof(MulticastDelegate):
                    v = make ? MakeDelegate(L, i, t) : null;
                    return 2;
                case TTABLE:
                case TFUNCTION:
                    int fit = Fit(t, type == TTABLE ? typeof(LuaTable) : typeof(LuaFunction));
                    if (make && fit > 0)
                    {
                        v = type == TTABLE ? new LuaTable(Ref(L, i), Env) : new LuaFunction(Ref(L, i), Env);
                    }
                    return fit;
                case TUSERDATA:
                    v = FastGetCSObj(L, i);
                    return v == null ? 0 : v.GetType() == u ? 3 : t.IsInstanceOfType(v) ? 2 : 0;
            }
            return 0;
        }

        private static int Fit(Type t, Type have)
        {
            return t == have ? 3 : t.IsAssignableFrom(have) ? 1 : 0;
        }

        private static int Number(IntPtr L, int i, Type t, Type u, out object v)
        {
            bool isInt = lua_isinteger(L, i) != 0;
            double d = lua_tonumberx(L, i, IntPtr.Zero);
            long l = isInt ? lua_tointegerx(L, i, IntPtr.Zero) : (long)d;
            bool whole = isInt || d == Math.Floor(d) && Math.Abs(d) < 9.2e18;
            v = isInt ? (object)l : d;
            if (u.IsEnum)
            {
                v = whole ? Enum.ToObject(u, l) : null;
                return whole ? 2 : 0;
            }
            TypeCode c = Type.GetTypeCode(u);
            if (c < TypeCode.Char || c > TypeCode.Decimal)
            {
                return Fit(t, v.GetType());
            }
            try
            {
                if (c >= TypeCode.Single)
                {
                    v = Convert.ChangeType(d, u);
                    return c == TypeCode.Double ? (isInt ? 2 : 3) : c == TypeCode.Single ? 2 : 1;
                }
                if (!whole)
                {
                    return 0;
                }
                v = Convert.ChangeType(l, u);
                return c == TypeCode.Int64 ? (isInt ? 3 : 1) : c == TypeCode.Int32 ? 2 : 1;
            }
            catch (OverflowException)
            {
                return 0;
            }
        }

        private Array ToArray(IntPtr L, int i, Type e)
        {
            Array a = Array.CreateInstance(e, (int)lua_rawlen(L, i));
            lua_checkstack(L, 2);
            for (int k = 0; k < a.Length; k++)
            {
                lua_rawgeti(L, i, k + 1);
                a.SetValue(Get(L, -1, e), k);
                lua_settop(L, -2);
            }
            return a;
        }

        /// <summary>One delegate per Lua function and delegate type while it lives, so RemoveListener finds it.</summary>
        private Delegate MakeDelegate(IntPtr L, int i, Type t)
        {
            var key = (lua_topointer(L, i), t);
            if (mDelegates.TryGetValue(key, out var w) && w.TryGetTarget(out Delegate d))
            {
                return d;
            }
            Func<LuaFunction, Delegate> factory;
            lock (sFactories)
            {
                if (!sFactories.TryGetValue(t, out factory))
                {
                    sFactories[t] = factory = Factory(t);
                }
            }
            d = factory(new LuaFunction(Ref(L, i), Env));
            mDelegates[key] = new WeakReference<Delegate>(d);
            return d;
        }

        private static Func<LuaFunction, Delegate> Factory(Type t)
        {
            MethodInfo invoke = t.GetMethod("Invoke");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            ParameterExpression fn = Expression.Parameter(typeof(LuaFunction));
            Expression body = Expression.Call(fn, sInvoke, Expression.Constant(invoke.ReturnType),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void))
            {
                body = Expression.Convert(body, invoke.ReturnType);
            }
            return Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Lambda(t, body, ps), fn).Compile();
        }

        private static object Default(Type t)
        {
            return t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
        }

        private static int Ref(IntPtr L, int i)
        {
            lua_pushvalue(L, i);
            return luaL_ref(L, REGISTRY);
        }

        private void PushObject(IntPtr L, object o)
        {
            Type type = o.GetType();
            bool cached = !type.IsValueType || type.IsEnum;
            if (type.IsEnum)
            {
                // One box per enum value, so that the same value is the same userdata and == holds in Lua.
                o = mEnums.TryGetValue(o, out object box) ? box : mEnums[o] = o;
            }
            int id;
            if (cached && mReverse.TryGetValue(o, out id))
            {
                PushHelper(L, "cache");
                bool hit = lua_rawgeti(L, -1, id) == TUSERDATA;
                lua_rotate(L, -2, 1);
                lua_settop(L, hit ? -2 : -3);
                if (hit)
                {
                    return;
                }
            }
            if (!mMetas.ContainsKey(type))
            {
                Register(L, type);
            }
            if (mFree.Count > 0)
            {
                mObjects[id = mFree.Pop()] = o;
            }
            else
            {
                mObjects.Add(o);
                id = mObjects.Count - 1;
            }
            Marshal.WriteInt32(lua_newuserdatauv(L, (UIntPtr)4, 0), id);
            lua_rawgeti(L, REGISTRY, mMetas[type]);
            lua_setmetatable(L, -2);
            if (cached)
            {
                mReverse[o] = id;
                PushHelper(L, "cache");
                lua_pushvalue(L, -2);
                lua_rawseti(L, -2, id);
                lua_settop(L, -2);
            }
        }

        internal void PushClass(IntPtr L, Type type)
        {
            if (!mClasses.ContainsKey(type))
            {
                Register(L, type);
            }
            lua_rawgeti(L, REGISTRY, mClasses[type]);
        }

        /// <summary>Pushes f wrapped in the Lua guard, which raises the error a C# function reports by luaL_error.</summary>
        internal unsafe void PushFunction(IntPtr L, lua_CSFunction f)
        {
            PushHelper(L, "guard");
            lua_pushinteger(L, mFuncs.Count);
            mFuncs.Add(f);
            lua_pushcclosure(L, (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int>)&Dispatch, 1);
            Exec(L, 1, 1);
        }

        /// <summary>The one native entry of every C# function; upvalue 1 holds its number. Nothing may escape it.</summary>
        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static int Dispatch(IntPtr L)
        {
            try
            {
                ObjectTranslator t = ObjectTranslatorPool.Instance.Find(L);
                // Room for the registrations that a first touch of a type nests.
                lua_checkstack(L, 40);
                return t == null ? 0 : t.mFuncs[(int)lua_tointegerx(L, REGISTRY - 1, IntPtr.Zero)](L);
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                // xLua's generated wrappers follow "c# exception:" with the whole exception text,
                // stack trace included, for every exception; here only the short type name and
                // message follow, and a LuaException's message goes through bare.
                return luaL_error(L, e is LuaException ? e.Message : "c# exception:" + e.GetType().Name + ": " + e.Message);
            }
        }

        internal void PushHelper(IntPtr L, string name)
        {
            lua_rawgeti(L, REGISTRY, Helpers);
            lua_pushstring(L, name);
            lua_rawget(L, -2);
            lua_rotate(L, -2, 1);
            lua_settop(L, -2);
        }

        internal static void Exec(IntPtr L, int nargs, int nresults)
        {
            if (lua_pcallk(L, nargs, nresults, 0, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                throw Error(L);
            }
        }

        internal static LuaException Error(IntPtr L)
        {
            string message = lua_tostring(L, -1) ?? "(error object is a " + sTypeNames[lua_type(L, -1) + 1] + " value)";
            lua_settop(L, -2);
            return new LuaException(message);
        }

        /// <summary>Calls the function above top with nargs arguments; all results as objects, or the first
        /// as single (null or the default when it doesn't convert, as xLua's delegates).</summary>
        internal object[] PCall(IntPtr L, int top, int nargs, Type single = null)
        {
            Env.Depth++;
            try
            {
                Exec(L, nargs, MULTRET);
                int n = lua_gettop(L) - top;
                if (single != null)
                {
                    return new[] { n > 0 ? GetObject(L, top + 1, single) : Default(single) };
                }
                var results = new object[n];
                for (int i = 0; i < n; i++)
                {
                    results[i] = Get(L, top + 1 + i, typeof(object));
                }
                return results;
            }
            finally
            {
                lua_settop(L, top);
                Env.Leave();
            }
        }

        internal unsafe int Load(IntPtr L, byte[] chunk, string name)
        {
            int skip = chunk.Length >= 3 && chunk[0] == 0xEF && chunk[1] == 0xBB && chunk[2] == 0xBF ? 3 : 0;
            fixed (byte* p = chunk)
            {
                return luaL_loadbufferx(L, p + skip, (UIntPtr)(chunk.Length - skip), name, null);
            }
        }

        internal void Setup(IntPtr L, params lua_CSFunction[] fs)
        {
            int top = lua_gettop(L);
            PushHelper(L, "setup");
            foreach (lua_CSFunction f in fs.Concat(new lua_CSFunction[] { Import, Collect, ToText }))
            {
                PushFunction(L, f);
            }
            PCall(L, top, fs.Length + 3);
        }

        internal void NewMeta(IntPtr L, Type type)
        {
            // The metatable gets only __gc, __tostring and, from Finish, __index and __newindex:
            // C# operator overloads do not become metamethods such as __add or __eq as in xLua, so
            // arithmetic or comparison on two C# values fails in Lua.
            PushHelper(L, "meta");
            Exec(L, 0, 1);
            lua_pushvalue(L, -1);
            mMetas[type] = luaL_ref(L, REGISTRY);
        }

        internal void SetClass(IntPtr L, Type type)
        {
            lua_pushvalue(L, -4);
            mClasses[type] = luaL_ref(L, REGISTRY);
        }

        /// <summary>Hands the four tables on top to the Lua helper that makes __index/__newindex, then pops them.</summary>
        internal void Finish(IntPtr L, Type type, bool isStatic)
        {
            int top = lua_gettop(L);
            PushHelper(L, isStatic ? "cls" : "obj");
            for (int k = 3; k >= 0; k--)
            {
                lua_pushvalue(L, top - k);
            }
            PushFunction(L, l => Index(l, type, isStatic));
            PushFunction(L, l => SetMember(l, type, isStatic));
            if (isStatic)
            {
                Push(L, type);
            }
            PCall(L, top, isStatic ? 7 : 6);
            lua_settop(L, top - 4);
        }

        private void Register(IntPtr L, Type type)
        {
            string wrap = "XLua.CSObjectWrap." + (type.FullName ?? type.Name).Replace(".", "").Replace("+", "") + "Wrap";
            MethodInfo register = FindType(wrap)?.GetMethod("__Register", BindingFlags.Public | BindingFlags.Static);
            if (register != null)
            {
                register.Invoke(null, new object[] { L });
                return;
            }
            Utils.BeginObjectRegister(type, L, this, 0, 0, 0, 0);
            Utils.EndObjectRegister(type, L, this, null, null, null, null, null);
            Utils.BeginClassRegister(type, L, l => Construct(l, type), 0, 0, 0);
            Utils.EndClassRegister(type, L, this);
        }

        internal static Type FindType(string name)
        {
            lock (sTypes)
            {
                Type t = null;
                if (name == null || sTypes.TryGetValue(name, out t))
                {
                    return t;
                }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if ((t = a.GetType(name, false)) != null)
                    {
                        return sTypes[name] = t;
                    }
                }
                return null;
            }
        }

        private int Import(IntPtr L)
        {
            Type t = FindType(lua_tostring(L, 1));
            if (t == null)
            {
                return 0;
            }
            PushClass(L, t);
            return 1;
        }

        private int Collect(IntPtr L)
        {
            int id = Marshal.ReadInt32(lua_touserdata(L, 1));
            object o = mObjects[id];
            if (o != null && mReverse.TryGetValue(o, out int current) && current == id)
            {
                mReverse.Remove(o);
            }
            mObjects[id] = null;
            mFree.Push(id);
            return 0;
        }

        private int ToText(IntPtr L)
        {
            lua_pushstring(L, FastGetCSObj(L, 1)?.ToString() ?? "null");
            return 1;
        }

        /// <summary>Member lookup (self, key) or static (key): returns (true, function) for methods, which Lua caches,
        /// (false, value) for the rest, nothing when absent.</summary>
        private int Index(IntPtr L, Type type, bool isStatic)
        {
            int k = isStatic ? 1 : 2;
            object o = isStatic ? null : FastGetCSObj(L, 1);
            if (lua_type(L, k) == TNUMBER && o is IList list)
            {
                lua_pushboolean(L, false);
                Push(L, list[(int)lua_tointegerx(L, k, IntPtr.Zero)]);
                return 2;
            }
            string name = lua_type(L, k) == TSTRING ? lua_tostring(L, k) : null;
            if (name == null)
            {
                return 0;
            }
            Type nested = isStatic ? type.GetNestedType(name) : null;
            if (nested != null)
            {
                lua_pushboolean(L, true);
                PushClass(L, nested);
                return 2;
            }
            MemberInfo[] ms = Members(type, name, isStatic);
            if (ms.Length == 0)
            {
                return 0;
            }
            lua_pushboolean(L, ms[0] is MethodInfo);
            if (ms[0] is MethodInfo)
            {
                MethodBase[] methods = ms.Cast<MethodBase>().ToArray();
                PushFunction(L, l => Call(l, methods, k));
            }
            else
            {
                Push(L, ms[0] is PropertyInfo p ? p.GetValue(o) : ((FieldInfo)ms[0]).GetValue(o));
            }
            return 2;
        }

        private int SetMember(IntPtr L, Type type, bool isStatic)
        {
            int k = isStatic ? 1 : 2;
            object o = isStatic ? null : FastGetCSObj(L, 1);
            // A key that is not a string, such as an index into an array, finds no member and ends
            // in the error below, whereas xLua also writes array elements through __newindex.
            string name = lua_type(L, k) == TSTRING ? lua_tostring(L, k) : null;
            MemberInfo m = name == null ? null : Members(type, name, isStatic).FirstOrDefault(x => !(x is MethodInfo));
            if (m is PropertyInfo p)
            {
                p.SetValue(o, Get(L, k + 1, p.PropertyType));
            }
            else if (m is FieldInfo f)
            {
                f.SetValue(o, Get(L, k + 1, f.FieldType));
            }
            else
            {
                return luaL_error(L, "no such " + (isStatic ? "static " : "") + "member " + name + " to set in " + type);
            }
            return 0;
        }

        private static MemberInfo[] Members(Type type, string name, bool isStatic)
        {
            lock (sMembers)
            {
                if (!sMembers.TryGetValue((type, name, isStatic), out MemberInfo[] ms))
                {
                    // Events are filtered out below, so xLua's obj:Event('+', f) form finds
                    // nothing here; the add_ and remove_ accessors are ordinary public methods and
                    // can still be called by name.
                    BindingFlags flags = BindingFlags.Public | BindingFlags.FlattenHierarchy | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
                    sMembers[(type, name, isStatic)] = ms = type.GetMember(name, flags).Where(m => m is MethodInfo mi
                        ? !mi.IsGenericMethodDefinition
                        : m is PropertyInfo p ? p.GetIndexParameters().Length == 0 : m is FieldInfo).ToArray();
                }
                return ms;
            }
        }

        private int Construct(IntPtr L, Type type)
        {
            if (type.IsValueType && lua_gettop(L) == 1)
            {
                Push(L, Activator.CreateInstance(type));
                return 1;
            }
            return Call(L, type.GetConstructors(), 2);
        }

        /// <summary>Calls the overload whose parameters best take the arguments from index first on.</summary>
        private int Call(IntPtr L, MethodBase[] ms, int first)
        {
            int n = lua_gettop(L) - first + 1, best = -1;
            MethodBase m = null;
            foreach (MethodBase c in ms)
            {
                int s = Score(L, c.GetParameters(), first, n);
                if (s > best)
                {
                    best = s;
                    m = c;
                }
            }
            if (m == null)
            {
                return luaL_error(L, "invalid arguments to " + (ms.Length > 0 ? ms[0].DeclaringType + "." + ms[0].Name : "constructor"));
            }
            ParameterInfo[] ps = m.GetParameters();
            var args = new object[ps.Length];
            for (int k = 0; k < ps.Length; k++)
            {
                if (IsParams(ps, k))
                {
                    Type e = ps[k].ParameterType.GetElementType();
                    Array rest = Array.CreateInstance(e, Math.Max(0, n - k));
                    for (int j = 0; j < rest.Length; j++)
                    {
                        rest.SetValue(Get(L, first + k + j, e), j);
                    }
                    args[k] = rest;
                }
                else
                {
                    args[k] = k < n ? Get(L, first + k, ps[k].ParameterType) : ps[k].DefaultValue;
                }
            }
            // Only the return value goes back to Lua: what the method writes into ref or out
            // parameters is dropped, and an out parameter still needs a Lua argument to pass
            // Score. xLua skips out parameters in the argument list and returns ref and out values
            // as extra results.
            object r = m is ConstructorInfo ci ? ci.Invoke(args) : m.Invoke(m.IsStatic ? null : FastGetCSObj(L, 1), args);
            if (m is MethodInfo mi && mi.ReturnType == typeof(void))
            {
                return 0;
            }
            Push(L, r);
            return 1;
        }

        private int Score(IntPtr L, ParameterInfo[] ps, int first, int n)
        {
            int total = 1;
            for (int k = 0; k < Math.Max(n, ps.Length); k++)
            {
                if (k < ps.Length && IsParams(ps, k))
                {
                    for (Type e = ps[k].ParameterType.GetElementType(); k < n; k++)
                    {
                        int s = Conv(L, first + k, e, false, out _);
                        if (s == 0)
                        {
                            return -1;
                        }
                        total += s;
                    }
                    return total - 1;
                }
                if (k >= ps.Length || k >= n && !ps[k].IsOptional)
                {
                    return -1;
                }
                int score = k < n ? Conv(L, first + k, ps[k].ParameterType, false, out _) : 1;
                if (score == 0)
                {
                    return -1;
                }
                total += score;
            }
            return total;
        }

        private static bool IsParams(ParameterInfo[] ps, int k)
        {
            return k == ps.Length - 1 && ps[k].IsDefined(typeof(ParamArrayAttribute), false);
        }
    }

    /// <summary>The translator of each Lua state, found from any of its threads.</summary>
    public class ObjectTranslatorPool
    {
        public static readonly ObjectTranslatorPool Instance = new();
        private readonly Dictionary<IntPtr, ObjectTranslator> mTranslators = new();

        internal void Add(IntPtr L, ObjectTranslator translator)
        {
            lock (mTranslators)
            {
                mTranslators[L] = translator;
            }
        }

        public ObjectTranslator Find(IntPtr L)
        {
            lock (mTranslators)
            {
                if (mTranslators.TryGetValue(L, out ObjectTranslator t))
                {
                    return t;
                }
                lua_rawgeti(L, REGISTRY, 1);
                IntPtr main = lua_tothread(L, -1);
                lua_settop(L, -2);
                return mTranslators.TryGetValue(main, out t) ? t : null;
            }
        }

        public void Remove(IntPtr L)
        {
            lock (mTranslators)
            {
                mTranslators.Remove(L);
            }
        }
    }
}
