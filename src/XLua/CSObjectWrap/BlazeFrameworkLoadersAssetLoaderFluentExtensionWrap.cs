/*
 * Exposes the static fluent-extension class to Lua as a class table with no instance members. Its
 * only entry, New, raises a Lua error because the class can never be instantiated. The extension
 * methods themselves are not registered here.
 */
using System;
using XLua;
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    public class BlazeFrameworkLoadersAssetLoaderFluentExtensionWrap
    {
        public static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            Type type = typeof(Blaze.Framework.Loaders.AssetLoaderFluentExtension);
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "New", __CreateInstance);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int __CreateInstance(IntPtr L)
        {
            // luaL_error raises this message as a Lua error rather than handing back a result.
            return LuaAPI.luaL_error(L, "Blaze.Framework.Loaders.AssetLoaderFluentExtension does not have a constructor!");
        }
    }
}
