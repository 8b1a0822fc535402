// Stand-in for xLua's LuaEnv: a Lua 5.4 state with the CS bridge, custom loaders and built-in modules.
using System;
using System.Collections.Generic;
using System.Text;
using XLua.LuaDLL;
using static XLua.LuaDLL.Lua;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public class LuaEnv : IDisposable
    {
        /// <summary>The Lua side: the guard that raises what C# functions report (marker, message), the metatable
        /// makers, CS, typeof, print and the searchers. Its only argument is the marker.</summary>
        private const string Bootstrap = @"
local M = ...
local rawequal, select, error, rawset, setmetatable, type, tostring = rawequal, select, error, rawset, setmetatable, type, tostring
local function check(...)
    if select('#', ...) == 2 and rawequal((...), M) then error(select(2, ...), 2) end
    return ...
end
local h = { cache = setmetatable({}, { __mode = 'v' }) }
function h.guard(f) return function(...) return check(f(...)) end end
function h.get(t, k) return t[k] end
function h.set(t, k, v) t[k] = v end
function h.obj(meta, methods, getters, setters, index, newindex)
    meta.__index = function(o, k)
        local v = methods[k]
        if v ~= nil then return v end
        v = getters[k]
        if v ~= nil then return v(o) end
        local m
        m, v = index(o, k)
        if m then methods[k] = v end
        return v
    end
    meta.__newindex = function(o, k, v)
        local s = setters[k]
        if s ~= nil then s(o, v) else newindex(o, k, v) end
    end
end
function h.cls(cls, meta, getters, setters, index, newindex, t)
    meta.__index = function(c, k)
        local g = getters[k]
        if g ~= nil then return g() end
        local m, v = index(k)
        if m then rawset(c, k, v) end
        return v
    end
    meta.__newindex = function(c, k, v)
        local s = setters[k]
        if s ~= nil then s(v) else newindex(k, v) end
    end
    rawset(cls, 'UnderlyingSystemType', t)
    setmetatable(cls, meta)
end
function h.setup(log, builtin, loaders, import, gc, str)
    function h.meta() return { [M] = true, __gc = gc, __tostring = str } end
    local function ns(path)
        return setmetatable({}, { __index = function(t, k)
            if type(k) ~= 'string' then return nil end
            local name = path and path .. '.' .. k or k
            local v = import(name) or ns(name)
            rawset(t, k, v)
            return v
        end })
    end
    CS = ns(nil)
    function typeof(c) return c.UnderlyingSystemType end
    function print(...)
        local s = {}
        for i = 1, select('#', ...) do s[i] = tostring((select(i, ...))) end
        log(table.concat(s, '\t'))
    end
    table.insert(package.searchers, 2, builtin)
    table.insert(package.searchers, 3, loaders)
end
return h";

        internal readonly ObjectTranslator Translator;
        private readonly List<CustomLoader> mLoaders = new();
        private readonly Dictionary<string, lua_CSFunction> mBuildins = new();
        private readonly List<int> mReleased = new();
        internal int Depth;
        private bool mDisposed;

        public delegate byte[] CustomLoader(ref string filepath);

        public LuaEnv()
        {
            L = luaL_newstate();
            luaL_openlibs(L);
            Translator = new ObjectTranslator(this);
            ObjectTranslatorPool.Instance.Add(L, Translator);
            if (Translator.Load(L, Encoding.UTF8.GetBytes(Bootstrap), "=xlua") != 0)
            {
                throw ObjectTranslator.Error(L);
            }
            lua_pushlightuserdata(L, Marker);
            ObjectTranslator.Exec(L, 1, 1);
            Translator.Helpers = luaL_ref(L, REGISTRY);
            Translator.Setup(L, Log, SearchBuildin, SearchLoaders);
            lua_rawgeti(L, REGISTRY, 2);
            Global = new LuaTable(luaL_ref(L, REGISTRY), this);
        }

        public IntPtr L { get; private set; }

        public LuaTable Global { get; }

        /// <summary>The chunk's results (an empty array when none); a Lua error becomes a LuaException.</summary>
        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            IntPtr L = Check();
            int top = lua_gettop(L);
            if (Translator.Load(L, Encoding.UTF8.GetBytes(chunk), chunkName) != 0)
            {
                throw ObjectTranslator.Error(L);
            }
            if (env != null)
            {
                lua_rawgeti(L, REGISTRY, env.Ref);
                if (lua_setupvalue(L, -2, 1) == IntPtr.Zero)
                {
                    lua_settop(L, -2);
                }
            }
            return Translator.PCall(L, top, 0);
        }

        /// <summary>require tries the loaders in the order added; the filepath a loader leaves names the chunk.</summary>
        public void AddLoader(CustomLoader loader)
        {
            mLoaders.Add(loader);
        }

        /// <summary>require(name) opens the module by calling initer, which leaves the module on the stack.</summary>
        public void AddBuildin(string name, lua_CSFunction initer)
        {
            mBuildins[name] = initer;
        }

        public LuaTable NewTable()
        {
            IntPtr L = Check();
            lua_createtable(L, 0, 0);
            return new LuaTable(luaL_ref(L, REGISTRY), this);
        }

        /// <summary>Releases the references that disposed or collected LuaTable/LuaFunction handles gave up.</summary>
        public void Tick()
        {
            lock (mReleased)
            {
                if (!mDisposed)
                {
                    foreach (int r in mReleased)
                    {
                        luaL_unref(L, REGISTRY, r);
                    }
                }
                mReleased.Clear();
            }
        }

        /// <summary>Closes the state; when Lua is running (a C# callback disposing), once the outermost call returns.</summary>
        public void Dispose()
        {
            mDisposed = true;
            // xLua's Dispose throws InvalidOperationException while delegates made from Lua
            // functions are still alive; here the state closes regardless, and such a delegate
            // called afterwards fails in Check with ObjectDisposedException.
            if (Depth == 0 && L != IntPtr.Zero)
            {
                ObjectTranslatorPool.Instance.Remove(L);
                lua_close(L);
                L = IntPtr.Zero;
            }
        }

        internal IntPtr Check()
        {
            if (mDisposed)
            {
                throw new ObjectDisposedException(nameof(LuaEnv));
            }
            return L;
        }

        internal void Leave()
        {
            if (--Depth == 0 && mDisposed)
            {
                Dispose();
            }
        }

        internal void Release(int reference)
        {
            lock (mReleased)
            {
                mReleased.Add(reference);
            }
        }

        private static int Log(IntPtr L)
        {
            // xLua's own print puts "LUA: " before the text; here the tab-joined text is logged as
            // it is.
            UnityEngine.Debug.Log(lua_tostring(L, 1));
            return 0;
        }

        private int SearchBuildin(IntPtr L)
        {
            string name = lua_tostring(L, 1);
            if (name != null && mBuildins.TryGetValue(name, out lua_CSFunction initer))
            {
                Translator.PushFunction(L, initer);
            }
            else
            {
                lua_pushstring(L, "no builtin '" + name + "'");
            }
            return 1;
        }

        private int SearchLoaders(IntPtr L)
        {
            string name = lua_tostring(L, 1);
            foreach (CustomLoader loader in mLoaders)
            {
                string path = name;
                byte[] chunk = loader(ref path);
                if (chunk == null)
                {
                    continue;
                }
                if (Translator.Load(L, chunk, "@" + path) != 0)
                {
                    return luaL_error(L, "error loading module '" + name + "' from '" + path + "':\n\t" + lua_tostring(L, -1));
                }
                lua_pushstring(L, path);
                return 2;
            }
            lua_pushstring(L, "no file '" + name + "' in the custom loaders");
            return 1;
        }
    }
}
