// Stand-in for xLua's Utils: the registration calls of the generated wraps, with xLua's stack layout.
using System;
using XLua.LuaDLL;
using static XLua.LuaDLL.Lua;

namespace XLua
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    public static class Utils
    {
        // Between BeginObjectRegister and EndObjectRegister: the objects' metatable, methods, getters, setters.
        public const int OBJ_META_IDX = -4, METHOD_IDX = -3, GETTER_IDX = -2, SETTER_IDX = -1;
        // Between BeginClassRegister and EndClassRegister: the class table, its metatable, static getters, setters.
        public const int CLS_IDX = -4, CLS_META_IDX = -3, CLS_GETTER_IDX = -2, CLS_SETTER_IDX = -1;

        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count,
            int getter_count, int setter_count, int type_id = -1)
        {
            translator.NewMeta(L, type);
            lua_createtable(L, 0, method_count);
            lua_createtable(L, 0, getter_count);
            lua_createtable(L, 0, setter_count);
        }

        /// <summary>Members the wrap didn't register (those of base types too) are served by reflection.</summary>
        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer,
            lua_CSFunction csNewIndexer, Type base_type, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
            translator.Finish(L, type, false);
        }

        /// <summary>Calling the class table (CS.A.T(...)) calls creator with the class table first.</summary>
        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int class_field_count,
            int static_getter_count, int static_setter_count)
        {
            lua_createtable(L, 0, class_field_count + 1);
            lua_createtable(L, 0, 3);
            lua_pushstring(L, "__call");
            ObjectTranslatorPool.Instance.Find(L).PushFunction(L, creator);
            lua_rawset(L, -3);
            lua_createtable(L, 0, static_getter_count);
            lua_createtable(L, 0, static_setter_count);
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            translator.SetClass(L, type);
            translator.Finish(L, type, true);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            idx = lua_absindex(L, idx);
            lua_pushstring(L, name);
            ObjectTranslatorPool.Instance.Find(L).PushFunction(L, func);
            lua_rawset(L, idx);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            idx = lua_absindex(L, idx);
            lua_pushstring(L, name);
            translator.Push(L, obj);
            lua_rawset(L, idx);
        }
    }
}
