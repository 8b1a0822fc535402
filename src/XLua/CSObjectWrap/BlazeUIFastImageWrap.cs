/*
 * Exposes Blaze.UI.FastImage to Lua as a set of property accessors with no usable constructor.
 * __Register puts six getters and five setters into the object tables and only New into the class
 * table. defaultMaterial has a getter but no setter, so Lua can read it but not assign it. Getters
 * read the instance at stack index 1 and push one value: the four flags go out as plain Lua
 * booleans and the materials go through the translator. Setters take the new value from stack
 * index 2 and return no results, and any C# exception in a callback becomes a Lua error with its
 * text.
 */
using System;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    public class BlazeUIFastImageWrap
    {
        public static void __Register(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Blaze.UI.FastImage);
            // The counts 6 and 5 match the six GETTER_IDX and five SETTER_IDX registrations below.
            // A new property needs both its registrations and these counts raised together.
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 6, 5, -1);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "defaultMaterial", _g_get_defaultMaterial);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "material", _g_get_material);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "IsAlphaSplitEnabled", _g_get_IsAlphaSplitEnabled);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "IsAutoETC1Enabled", _g_get_IsAutoETC1Enabled);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "IsMaskEnabled", _g_get_IsMaskEnabled);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "IsPolygonEnabled", _g_get_IsPolygonEnabled);
            // SETTER_IDX is the setter table. The names here must also appear among the getters
            // above to be readable as well as writable.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "material", _s_set_material);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "IsAlphaSplitEnabled", _s_set_IsAlphaSplitEnabled);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "IsAutoETC1Enabled", _s_set_IsAutoETC1Enabled);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "IsMaskEnabled", _s_set_IsMaskEnabled);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "IsPolygonEnabled", _s_set_IsPolygonEnabled);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // A class-function count of 1 covers New alone; there is no static method to expose
            // here.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "New", __CreateInstance);
            
            
            
            Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Always raises an error, so Lua cannot create a FastImage through this wrapper. Both the
        /// New entry and the creator passed to BeginClassRegister end up here.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L)
        {
            return LuaAPI.luaL_error(L, "Blaze.UI.FastImage does not have a constructor!");
        }
        
        
        
        
        
        
        /// <summary>
        /// defaultMaterial has no matching setter, so an assignment to it from Lua does not reach
        /// this type.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_defaultMaterial(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.defaultMaterial);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_material(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.material);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_IsAlphaSplitEnabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                // The flag is pushed directly as a Lua boolean without going through the
                // translator, so Lua sees true or false rather than a wrapped object.
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.IsAlphaSplitEnabled);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_IsAutoETC1Enabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.IsAutoETC1Enabled);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_IsMaskEnabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.IsMaskEnabled);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_IsPolygonEnabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.IsPolygonEnabled);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_material(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                // Index 1 is the image and index 2 is the value on the right of the assignment. A
                // value that is not a Material makes the cast throw, and the catch reports that as
                // a Lua error.
                gen_to_be_invoked.material = (UnityEngine.Material)translator.GetObject(L, 2, typeof(UnityEngine.Material));
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Returns 0 because an assignment gives no results back to Lua.
            return 0;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_IsAlphaSplitEnabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truthiness: only nil and false give false. For
                // example, img.IsAlphaSplitEnabled = 0 sets the flag to true, because 0 is truthy
                // in Lua.
                gen_to_be_invoked.IsAlphaSplitEnabled = LuaAPI.lua_toboolean(L, 2);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_IsAutoETC1Enabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.IsAutoETC1Enabled = LuaAPI.lua_toboolean(L, 2);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_IsMaskEnabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.IsMaskEnabled = LuaAPI.lua_toboolean(L, 2);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_IsPolygonEnabled(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.FastImage gen_to_be_invoked = (Blaze.UI.FastImage)translator.FastGetCSObj(L, 1);
                // Last setter, with the same conversion as the other flags. Passing nil turns the
                // flag off, and any other non-false value turns it on.
                gen_to_be_invoked.IsPolygonEnabled = LuaAPI.lua_toboolean(L, 2);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        
    }
}
