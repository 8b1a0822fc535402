// Stand-in for xLua's LuaBase, LuaTable and LuaFunction: C# handles on Lua values, released by LuaEnv.Tick.
using System;
using static XLua.LuaDLL.Lua;

namespace XLua
{
    public abstract class LuaBase : IDisposable
    {
        internal readonly int Ref;
        internal readonly LuaEnv Env;
        private bool mDisposed;

        internal LuaBase(int reference, LuaEnv env)
        {
            Ref = reference;
            Env = env;
        }

        ~LuaBase()
        {
            Dispose();
        }

        /// <summary>Gives the reference up; the next Tick releases it.</summary>
        public void Dispose()
        {
            if (!mDisposed)
            {
                mDisposed = true;
                Env.Release(Ref);
                GC.SuppressFinalize(this);
            }
        }
    }

    public class LuaTable : LuaBase
    {
        internal LuaTable(int reference, LuaEnv env) : base(reference, env)
        {
        }

        /// <summary>t[key] (metamethods honoured) as T: nil gives the default, a value that doesn't convert throws.</summary>
        public T Get<T>(object key)
        {
            IntPtr L = Env.Check();
            int top = lua_gettop(L);
            Env.Translator.PushHelper(L, "get");
            lua_rawgeti(L, REGISTRY, Ref);
            Env.Translator.Push(L, key);
            Env.Depth++;
            try
            {
                ObjectTranslator.Exec(L, 2, 1);
                return (T)Env.Translator.Get(L, -1, typeof(T));
            }
            finally
            {
                lua_settop(L, top);
                Env.Leave();
            }
        }

        public void Set(object key, object value)
        {
            IntPtr L = Env.Check();
            int top = lua_gettop(L);
            Env.Translator.PushHelper(L, "set");
            lua_rawgeti(L, REGISTRY, Ref);
            Env.Translator.Push(L, key);
            Env.Translator.Push(L, value);
            Env.Translator.PCall(L, top, 3);
        }

        public void SetMetaTable(LuaTable metaTable)
        {
            IntPtr L = Env.Check();
            lua_rawgeti(L, REGISTRY, Ref);
            lua_rawgeti(L, REGISTRY, metaTable.Ref);
            lua_setmetatable(L, -2);
            lua_settop(L, -2);
        }
    }

    public class LuaFunction : LuaBase
    {
        internal LuaFunction(int reference, LuaEnv env) : base(reference, env)
        {
        }

        /// <summary>All the function's results; a Lua error becomes a LuaException.</summary>
        public object[] Call(params object[] args)
        {
            return Run(args, null);
        }

        public void Action(params object[] args)
        {
            Run(args, null);
        }

        /// <summary>The body of the delegates made from Lua functions: the first result as ret.</summary>
        internal object Invoke(Type ret, object[] args)
        {
            return ret == typeof(void) ? Run(args, null) : Run(args, ret)[0];
        }

        private object[] Run(object[] args, Type single)
        {
            IntPtr L = Env.Check();
            int top = lua_gettop(L);
            args = args ?? new object[] { null };
            lua_checkstack(L, args.Length + 2);
            lua_rawgeti(L, REGISTRY, Ref);
            foreach (object a in args)
            {
                Env.Translator.Push(L, a);
            }
            return Env.Translator.PCall(L, top, args.Length, single);
        }
    }
}
