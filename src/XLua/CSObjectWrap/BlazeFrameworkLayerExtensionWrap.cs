/*
 * Registers Blaze.Framework.LayerExtension with a Lua state so that scripts can see the type. It
 * exposes no instance members and only a New entry, and New always raises an error.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using XLua;
using Blaze.Framework;

namespace XLua.CSObjectWrap
{
    public class BlazeFrameworkLayerExtensionWrap 
    {
		
		public static void __Register(RealStatePtr L)
		{
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            System.Type type = typeof(Blaze.Framework.LayerExtension);
            
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // The count of 1 matches the single New registration below.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "New", __CreateInstance); 
            
            Utils.EndClassRegister(type, L, translator);
		}

        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            // Any Lua attempt to construct the type ends in this Lua error.
            return LuaDLL.Lua.luaL_error(L, "Blaze.Framework.LayerExtension does not have a constructor!");
        }
        
		
		
	}
}
