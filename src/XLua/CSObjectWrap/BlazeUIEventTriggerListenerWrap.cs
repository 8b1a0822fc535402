/*
 * Exposes Blaze.UI.EventTriggerListener to Lua through xLua. __Register fills the object tables
 * with one getter per event member and fills the class table with New and Get, and each callback
 * then runs when Lua touches an instance or the class. Instance access goes only through getters,
 * because no setters are registered, so Lua can read these members but cannot assign them. Each
 * getter fetches the object at stack index 1 and pushes the member's current value. New builds a
 * listener with the parameterless constructor, and Get forwards a GameObject to the type's static
 * Get. Every callback looks up the translator for the calling state and turns any C# exception
 * into a Lua error carrying the exception text.
 */
using System;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds only static callbacks and keeps no state of its own between calls, because every
    /// callback finds its translator again from the state pointer it is given.
    /// </summary>
    public class BlazeUIEventTriggerListenerWrap
    {
        /// <summary>
        /// Each RegisterFunc writes into a table set up by the Begin call before it. Instance
        /// getters therefore have to sit between BeginObjectRegister and EndObjectRegister, and
        /// class functions between BeginClassRegister and EndClassRegister.
        /// </summary>
        public static void __Register(System.IntPtr L)
        {
            // The translator belongs to this Lua state and converts between C# objects and Lua
            // values; the registration helpers below use it too.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Blaze.UI.EventTriggerListener);
            // The last four counts are meta functions 0, methods 0, getters 17, setters 0,
            // followed by the type id. The getter count matches the seventeen GETTER_IDX
            // registrations that follow, so adding or removing one of them means changing the 17
            // as well.
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 17, 0, -1);
            // GETTER_IDX is the getter table opened by BeginObjectRegister, so indexing an instance
            // with this name calls the function instead of returning a method.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Scroll", _g_get_Scroll);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Select", _g_get_Select);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "UpdateSelected", _g_get_UpdateSelected);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Cancel", _g_get_Cancel);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Deselect", _g_get_Deselect);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Submit", _g_get_Submit);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PointerClick", _g_get_PointerClick);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PointerDown", _g_get_PointerDown);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PointerEnter", _g_get_PointerEnter);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PointerExit", _g_get_PointerExit);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "PointerUp", _g_get_PointerUp);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Move", _g_get_Move);
            // Registered like every other event name. Lua reads it with the same indexing syntax
            // as Scroll or Drop, with no call parentheses.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "InitializePotentialDrag", _g_get_InitializePotentialDrag);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Drag", _g_get_Drag);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "EndDrag", _g_get_EndDrag);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "BeginDrag", _g_get_BeginDrag);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Drop", _g_get_Drop);
            // Closes the object tables after the last getter is registered. The null arguments
            // pass no extra index handlers.
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

            // The count of 2 covers the two class-level functions, New and Get. It has to change
            // together with the RegisterFunc calls at CLS_IDX.
            Utils.BeginClassRegister(type, L, __CreateInstance, 2, 0, 0);
            // The same function is also handed to BeginClassRegister above as the creator, so both
            // routes share the single argument-count check inside __CreateInstance.
            Utils.RegisterFunc(L, Utils.CLS_IDX, "New", __CreateInstance);
            // Get is a static method, so its callback reads its GameObject from stack index 1 with
            // no instance in front of it.
            Utils.RegisterFunc(L, Utils.CLS_IDX, "Get", _m_Get_xlua_st_);
            
            
            
            // Ends class registration; New and Get must already be registered at CLS_IDX before
            // this point.
            Utils.EndClassRegister(type, L, translator);
        }
        /// <summary>
        /// Accepts a call only when the Lua stack holds exactly one value. For example, passing one
        /// extra argument makes lua_gettop return 2, the if is skipped, and control reaches the
        /// invalid-arguments error at the end.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    Blaze.UI.EventTriggerListener gen_ret = new Blaze.UI.EventTriggerListener();
                    // Push turns the new listener into a Lua value, and returning 1 tells Lua that
                    // one result is on the stack.
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // A constructor that throws ends here with the exception text, which is distinct
                // from the argument-count failure reported below.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when the argument check above failed without any exception being
            // thrown.
            return LuaAPI.luaL_error(L, "invalid arguments to Blaze.UI.EventTriggerListener constructor!");
            
        }
        
        /// <summary>
        /// Converts the Lua argument, calls the static Get and pushes whatever it returns as the
        /// single result.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Get_xlua_st_(System.IntPtr L)
        {
            try
            {
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The explicit cast throws if the converted value is not a GameObject, and the
                // catch below reports that as a Lua error.
                UnityEngine.GameObject go = (UnityEngine.GameObject)translator.GetObject(L, 1, typeof(UnityEngine.GameObject));
                    
                    // Get decides on its own what to return for this GameObject; this callback
                    // only forwards the argument and the result.
                    Blaze.UI.EventTriggerListener gen_ret = Blaze.UI.EventTriggerListener.Get( go );
                    translator.Push(L, gen_ret);
                    
                return 1;
            }
            
            }
            catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        /// <summary>
        /// Template for all seventeen getters, which differ only in the member they read. Each one
        /// resolves the instance, pushes one value and reports exactly one result.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Scroll(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Index 1 holds the instance that the Lua code indexed. If the stored object is
                // not an EventTriggerListener, the cast throws and the error path is taken.
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                // Push picks the Lua representation from the runtime type of the member's value,
                // so this wrapper does not need to know that type.
                translator.Push(L, gen_to_be_invoked.Scroll);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            // Reached only on success, after exactly one value has been pushed. The error path
            // returns through luaL_error instead.
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Select(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.Select);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_UpdateSelected(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.UpdateSelected);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Cancel(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.Cancel);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Deselect(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.Deselect);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Submit(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.Submit);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_PointerClick(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                // Same shape as the Scroll getter. A failure here, such as a non-listener at index
                // 1, is reported with the C# exception text rather than as a silent nil.
                translator.Push(L, gen_to_be_invoked.PointerClick);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_PointerDown(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.PointerDown);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_PointerEnter(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.PointerEnter);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_PointerExit(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.PointerExit);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_PointerUp(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.PointerUp);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Move(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.Move);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        /// <summary>
        /// Reads the member only at the moment Lua indexes it. Holding on to the returned value in
        /// Lua does not follow later changes made on the C# side.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_InitializePotentialDrag(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.InitializePotentialDrag);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Drag(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.Drag);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_EndDrag(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.EndDrag);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_BeginDrag(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.BeginDrag);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
        /// <summary>
        /// Last of the seventeen getters. Exposing a further event member takes a new getter like
        /// this one, a matching GETTER_IDX registration, and a higher getter count in
        /// BeginObjectRegister.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Drop(System.IntPtr L)
        {
            try
            {
                
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Blaze.UI.EventTriggerListener gen_to_be_invoked = (Blaze.UI.EventTriggerListener)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.Drop);
            }
            catch(System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            } 
            return 1;
        }
    }
}
