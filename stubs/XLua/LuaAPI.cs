// Stand-in for xLua's native API (XLua.LuaDLL): the Lua 5.4 C API of the library that the KeraLua package ships.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static unsafe class Lua
    {
        private const string DLL = "lua54";
        /// <summary>
        /// Fixed here at Lua 5.4's registry pseudo-index, which is -LUAI_MAXSTACK - 1000, so it
        /// holds only for a library built with the default stack limit of 1000000; xLua instead
        /// asks its native library for the index when a LuaEnv starts.
        /// </summary>
        internal const int REGISTRY = -1001000, MULTRET = -1;
        internal const int TNIL = 0, TBOOLEAN = 1, TNUMBER = 3, TSTRING = 4, TTABLE = 5, TFUNCTION = 6, TUSERDATA = 7;

        /// <summary>First of the two values a C# function returns to have the Lua-side guard raise an error.</summary>
        internal static readonly IntPtr Marker = Marshal.AllocHGlobal(1);

        /// <summary>Raises no error itself (a longjmp through managed frames hangs): leaves the marker and the
        /// message for the guard around every C# function, and returns their count.</summary>
        public static int luaL_error(IntPtr L, string message)
        {
            // The guard raises only when a function returns exactly these two values, marker
            // first, so the caller must return this count unchanged and push nothing after it;
            // otherwise the marker and message reach Lua as ordinary results and the script goes
            // on.
            lua_pushlightuserdata(L, Marker);
            lua_pushstring(L, message);
            return 2;
        }

        public static void lua_pushboolean(IntPtr L, bool value) => pushboolean(L, value ? 1 : 0);

        public static bool lua_toboolean(IntPtr L, int index) => toboolean(L, index) != 0;

        public static double lua_tonumber(IntPtr L, int index) => lua_tonumberx(L, index, IntPtr.Zero);

        public static string lua_tostring(IntPtr L, int index)
        {
            IntPtr p = lua_tolstring(L, index, out UIntPtr len);
            return p == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(p, (int)len);
        }

        public static void xlua_pushinteger(IntPtr L, int value) => lua_pushinteger(L, value);

        public static int xlua_tointeger(IntPtr L, int index) => (int)lua_tointegerx(L, index, IntPtr.Zero);

        internal static void lua_pushstring(IntPtr L, string s)
        {
            if (s == null)
            {
                lua_pushnil(L);
                return;
            }
            byte[] b = Encoding.UTF8.GetBytes(s);
            lua_pushlstring(L, b, (UIntPtr)b.Length);
        }

        [DllImport(DLL)] public static extern int lua_gettop(IntPtr L);
        [DllImport(DLL)] public static extern void lua_pushnumber(IntPtr L, double n);
        [DllImport(DLL)] internal static extern IntPtr luaL_newstate();
        [DllImport(DLL)] internal static extern void luaL_openlibs(IntPtr L);
        [DllImport(DLL)] internal static extern void lua_close(IntPtr L);
        [DllImport(DLL)] internal static extern void lua_settop(IntPtr L, int index);
        [DllImport(DLL)] internal static extern int lua_absindex(IntPtr L, int index);
        [DllImport(DLL)] internal static extern void lua_pushvalue(IntPtr L, int index);
        [DllImport(DLL)] internal static extern void lua_rotate(IntPtr L, int index, int n);
        [DllImport(DLL)] internal static extern int lua_checkstack(IntPtr L, int n);
        [DllImport(DLL)] internal static extern int lua_type(IntPtr L, int index);
        [DllImport(DLL)] internal static extern int lua_isinteger(IntPtr L, int index);
        [DllImport(DLL)] internal static extern double lua_tonumberx(IntPtr L, int index, IntPtr isnum);
        [DllImport(DLL)] internal static extern long lua_tointegerx(IntPtr L, int index, IntPtr isnum);
        [DllImport(DLL, EntryPoint = "lua_toboolean")] private static extern int toboolean(IntPtr L, int index);
        [DllImport(DLL)] private static extern IntPtr lua_tolstring(IntPtr L, int index, out UIntPtr len);
        [DllImport(DLL)] internal static extern IntPtr lua_touserdata(IntPtr L, int index);
        [DllImport(DLL)] internal static extern IntPtr lua_tothread(IntPtr L, int index);
        [DllImport(DLL)] internal static extern IntPtr lua_topointer(IntPtr L, int index);
        [DllImport(DLL)] internal static extern ulong lua_rawlen(IntPtr L, int index);
        [DllImport(DLL)] internal static extern void lua_pushnil(IntPtr L);
        [DllImport(DLL)] internal static extern void lua_pushinteger(IntPtr L, long n);
        [DllImport(DLL)] internal static extern IntPtr lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);
        [DllImport(DLL, EntryPoint = "lua_pushboolean")] private static extern void pushboolean(IntPtr L, int b);
        [DllImport(DLL)] internal static extern void lua_pushlightuserdata(IntPtr L, IntPtr p);
        [DllImport(DLL)] internal static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);
        [DllImport(DLL)] internal static extern void lua_createtable(IntPtr L, int narr, int nrec);
        [DllImport(DLL)] internal static extern IntPtr lua_newuserdatauv(IntPtr L, UIntPtr size, int nuvalue);
        [DllImport(DLL)] internal static extern int lua_getmetatable(IntPtr L, int index);
        [DllImport(DLL)] internal static extern int lua_setmetatable(IntPtr L, int index);
        [DllImport(DLL)] internal static extern int lua_rawget(IntPtr L, int index);
        [DllImport(DLL)] internal static extern int lua_rawgeti(IntPtr L, int index, long n);
        [DllImport(DLL)] internal static extern int lua_rawgetp(IntPtr L, int index, IntPtr p);
        [DllImport(DLL)] internal static extern void lua_rawset(IntPtr L, int index);
        [DllImport(DLL)] internal static extern void lua_rawseti(IntPtr L, int index, long n);
        [DllImport(DLL)] internal static extern int lua_next(IntPtr L, int index);
        [DllImport(DLL)] internal static extern int lua_pcallk(IntPtr L, int nargs, int nresults, int msgh, IntPtr ctx, IntPtr k);
        [DllImport(DLL)] internal static extern int luaL_loadbufferx(IntPtr L, byte* buff, UIntPtr size, string name, string mode);
        [DllImport(DLL)] internal static extern IntPtr lua_setupvalue(IntPtr L, int funcindex, int n);
        [DllImport(DLL)] internal static extern int luaL_ref(IntPtr L, int t);
        [DllImport(DLL)] internal static extern void luaL_unref(IntPtr L, int t, int reference);
    }
}
