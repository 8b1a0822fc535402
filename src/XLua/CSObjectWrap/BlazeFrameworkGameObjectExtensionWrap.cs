/*
 * Exposes the static pooling functions of Blaze.Framework.GameObjectExtension to Lua scripts.
 * __Register must run against a Lua state before scripts can reach these functions. It builds an
 * empty instance table and a class table holding New and four static functions. Each function
 * wrapper finds the ObjectTranslator for the calling Lua state and reads its arguments from stack
 * positions 1 and 2. It then calls the matching C# method and pushes any result, returning how
 * many values Lua receives. Any C# exception is turned into a Lua error instead of escaping to the
 * native caller.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using XLua;
using Blaze.Framework;

namespace XLua.CSObjectWrap
{
    public class BlazeFrameworkGameObjectExtensionWrap 
    {
		
		public static void __Register(RealStatePtr L)
		{
            
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            System.Type type = typeof(Blaze.Framework.GameObjectExtension);
            
            // All four member counts are zero because no instance members are added between this
            // call and EndObjectRegister.
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // The count of 5 matches the five RegisterFunc calls that follow: New plus the four
            // pooling functions.
            Utils.BeginClassRegister(type, L, __CreateInstance, 5, 0, 0);
			// New is bound to __CreateInstance, so a Lua call to New raises an error instead of
			// building an object.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "New", __CreateInstance); 
			Utils.RegisterFunc(L, Utils.CLS_IDX, "GetFromPool", _m_GetFromPool_xlua_st_); 
			Utils.RegisterFunc(L, Utils.CLS_IDX, "ReturnToPool", _m_ReturnToPool_xlua_st_); 
			Utils.RegisterFunc(L, Utils.CLS_IDX, "CreatePool", _m_CreatePool_xlua_st_); 
			Utils.RegisterFunc(L, Utils.CLS_IDX, "DeletePool", _m_DeletePool_xlua_st_); 
            
            Utils.EndClassRegister(type, L, translator);
		}

        
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            // luaL_error raises the message as a Lua error, so a Lua construction attempt fails at
            // once.
            return LuaDLL.Lua.luaL_error(L, "Blaze.Framework.GameObjectExtension does not have a constructor!");
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetFromPool_xlua_st_(RealStatePtr L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Argument 1 is converted from its Lua value into a UnityEngine.Object and handed
                // to GetFromPool as the prefab.
                UnityEngine.Object prefab = (UnityEngine.Object)translator.GetObject(L, 1, typeof(UnityEngine.Object));
                
                
                    UnityEngine.GameObject gen_ret = Blaze.Framework.GameObjectExtension.GetFromPool( prefab );
                    translator.Push(L, gen_ret);
                // Returning 1 tells Lua that exactly one value, the pushed GameObject, is the
                // result.
                return 1;
            } catch(System.Exception gen_e) {
                // The exception text is appended to the message, so a Lua caller sees the C# error
                // as a Lua error.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ReturnToPool_xlua_st_(RealStatePtr L) {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                UnityEngine.GameObject go = (UnityEngine.GameObject)translator.GetObject(L, 1, typeof(UnityEngine.GameObject));
                
                
                    Blaze.Framework.GameObjectExtension.ReturnToPool( go );
                // Returning 0 means the Lua call gives back no values.
                return 0;
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CreatePool_xlua_st_(RealStatePtr L) {
            try {
            
                {
                    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                    UnityEngine.Object prefab = (UnityEngine.Object)translator.GetObject(L, 1, typeof(UnityEngine.Object));
                    // Argument 2 is read as an integer, so a Lua call CreatePool(prefab, 10)
                    // passes 10 as preallocation.
                    int preallocation = LuaAPI.xlua_tointeger(L, 2);
                    
                        int gen_ret = Blaze.Framework.GameObjectExtension.CreatePool( prefab, preallocation );
                        // The integer that CreatePool returns goes back to Lua as the call's
                        // single result.
                        LuaAPI.xlua_pushinteger(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_DeletePool_xlua_st_(RealStatePtr L) {
            try {
            
                {
                    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                    UnityEngine.Object prefab = (UnityEngine.Object)translator.GetObject(L, 1, typeof(UnityEngine.Object));
                    
                    Blaze.Framework.GameObjectExtension.DeletePool( prefab );
                    
                    
                    
                    // Nothing is pushed, so the Lua caller receives no return values.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
	}
}
