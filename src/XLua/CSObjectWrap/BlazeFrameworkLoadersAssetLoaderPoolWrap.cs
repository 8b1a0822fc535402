/*
 * Binds the static pool to Lua. Each registered function reads its arguments from the Lua stack by
 * position, calls the matching pool member, pushes any result and returns how many values it
 * pushed. Every call is wrapped so that a C# exception becomes a Lua error carrying the exception
 * text. Locker is registered as the object itself, while CleanupInterval goes through a getter and
 * setter pair that reads or writes the static field on each access.
 */
using System;
using XLua;
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    public class BlazeFrameworkLoadersAssetLoaderPoolWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(Blaze.Framework.Loaders.AssetLoaderPool);
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // The numbers 7, 1 and 1 equal the counts of class-table entries (New, five methods
            // and Locker), getters and setters registered below.
            Utils.BeginClassRegister(type, L, __CreateInstance, 7, 1, 1);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "New", __CreateInstance);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "CleanupAll", _m_CleanupAll_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "Create", _m_Create_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "Get", _m_Get_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "Initialize", _m_Initialize_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "Put", _m_Put_xlua_st_);
            // RegisterObject takes the Locker value at registration time, and since Locker is
            // readonly, Lua holds the same lock instance that C# uses.
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Locker", Blaze.Framework.Loaders.AssetLoaderPool.Locker);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "CleanupInterval", _g_get_CleanupInterval);
            Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "CleanupInterval", _s_set_CleanupInterval);
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The attribute marks the method as a callback invoked from native Lua code, which
        /// ahead-of-time compiled builds need in order to call it.
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int __CreateInstance(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only exactly one value on the stack builds a pool, and any other count falls
                // through to the invalid-arguments error. An instance carries no state, because
                // every pool member is static.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    var pool = new Blaze.Framework.Loaders.AssetLoaderPool();
                    translator.Push(L, pool);
                    return 1;
                }
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to Blaze.Framework.Loaders.AssetLoaderPool constructor!");
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _m_CleanupAll_xlua_st_(IntPtr L)
        {
            try
            {
                Blaze.Framework.Loaders.AssetLoaderPool.CleanupAll();
                return 0;
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _m_Create_xlua_st_(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                var type = (Type)translator.GetObject(L, 1, typeof(Type));
                // lua_tostring turns a Lua number into its string form and yields null for other
                // non-string values, so ResUrl may become null.
                string resUrl = LuaAPI.lua_tostring(L, 2);
                // Create bypasses the list, so the loader returned here is never shared with later
                // Get calls.
                var loader = Blaze.Framework.Loaders.AssetLoaderPool.Create(type, resUrl);
                translator.Push(L, loader);
                return 1;
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _m_Get_xlua_st_(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                var type = (Type)translator.GetObject(L, 1, typeof(Type));
                string resUrl = LuaAPI.lua_tostring(L, 2);
                // Each call adds one reference to the loader it returns, whether the loader is new
                // or reused, and Put removes one.
                var loader = Blaze.Framework.Loaders.AssetLoaderPool.Get(type, resUrl);
                translator.Push(L, loader);
                return 1;
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _m_Initialize_xlua_st_(IntPtr L)
        {
            try
            {
                Blaze.Framework.Loaders.AssetLoaderPool.Initialize();
                return 0;
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _m_Put_xlua_st_(IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // If argument 1 converts to null, Dereference inside Put throws, and the catch
                // turns that into a Lua error.
                var loader = (Blaze.Framework.Loaders.AssetLoaderBase)translator.GetObject(L, 1, typeof(Blaze.Framework.Loaders.AssetLoaderBase));
                Blaze.Framework.Loaders.AssetLoaderPool.Put(loader);
                return 0;
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _g_get_CleanupInterval(IntPtr L)
        {
            try
            {
                // The float widens to a Lua number, so a value of 0.1 set from Lua reads back as
                // about 0.10000000149.
                LuaAPI.lua_pushnumber(L, Blaze.Framework.Loaders.AssetLoaderPool.CleanupInterval);
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _s_set_CleanupInterval(IntPtr L)
        {
            try
            {
                // Argument 1 is the assigned value. lua_tonumber yields 0 for anything that is not
                // a number or numeric string, and the cast to float keeps only about seven
                // significant digits.
                Blaze.Framework.Loaders.AssetLoaderPool.CleanupInterval = (float)LuaAPI.lua_tonumber(L, 1);
            }
            catch (Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // The setter returns 0 because it pushes no result.
            return 0;
        }
    }
}
