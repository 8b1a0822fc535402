// Stand-in for the game's native Lua modules: rapidjson.encode works (System.Text.Json writes); ai_xiangqi and ai_weiqi are plain stand-ins opening empty modules.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using static XLua.LuaDLL.Lua;

namespace XLua
{
    public static class LuaDll
    {
        public static int LoadRapidJson(IntPtr L)
        {
            // Only encode is set, so rapidjson.decode, which lua-rapidjson also provides, is nil
            // here.
            lua_createtable(L, 0, 1);
            lua_pushstring(L, "encode");
            ObjectTranslatorPool.Instance.Find(L).PushFunction(L, Encode);
            lua_rawset(L, -3);
            return 1;
        }

        public static int LoadAIXiangQi(IntPtr L)
        {
            lua_createtable(L, 0, 0);
            return 1;
        }

        public static int LoadAIWeiQi(IntPtr L)
        {
            lua_createtable(L, 0, 0);
            return 1;
        }

        /// <summary>encode(value): tables keyed 1..n become arrays, other tables objects (keys sorted); other values null.</summary>
        private static int Encode(IntPtr L)
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                // Only argument 1 is read: an options table, which lua-rapidjson's encode takes
                // second (pretty, sort_keys), is ignored, so the output is always compact with
                // object keys sorted.
                Write(L, writer, 1, 0);
            }
            lua_pushlstring(L, buffer.WrittenSpan.ToArray(), (UIntPtr)buffer.WrittenCount);
            return 1;
        }

        private static void Write(IntPtr L, Utf8JsonWriter w, int i, int depth)
        {
            switch (lua_type(L, i))
            {
                case TBOOLEAN:
                    w.WriteBooleanValue(lua_toboolean(L, i));
                    break;
                case TNUMBER:
                    if (lua_isinteger(L, i) != 0)
                    {
                        w.WriteNumberValue(lua_tointegerx(L, i, IntPtr.Zero));
                    }
                    else
                    {
                        w.WriteNumberValue(lua_tonumberx(L, i, IntPtr.Zero));
                    }
                    break;
                case TSTRING:
                    w.WriteStringValue(lua_tostring(L, i));
                    break;
                case TTABLE:
                    if (depth > 64)
                    {
                        throw new InvalidOperationException("rapidjson.encode: tables nested too deep");
                    }
                    WriteTable(L, w, i, depth + 1);
                    break;
                default:
                    w.WriteNullValue();
                    break;
            }
        }

        private static void WriteTable(IntPtr L, Utf8JsonWriter w, int i, int depth)
        {
            lua_checkstack(L, 4);
            var keys = new List<object>();
            bool array = true;
            long max = 0;
            lua_pushnil(L);
            while (lua_next(L, i) != 0)
            {
                if (lua_type(L, -2) == TNUMBER && lua_isinteger(L, -2) != 0)
                {
                    long k = lua_tointegerx(L, -2, IntPtr.Zero);
                    keys.Add(k);
                    array &= k >= 1;
                    max = Math.Max(max, k);
                }
                else
                {
                    if (lua_type(L, -2) == TSTRING)
                    {
                        keys.Add(lua_tostring(L, -2));
                    }
                    array = false;
                }
                lua_settop(L, -2);
            }
            if (array && keys.Count > 0 && max == keys.Count)
            {
                w.WriteStartArray();
                for (long k = 1; k <= max; k++)
                {
                    lua_rawgeti(L, i, k);
                    Write(L, w, lua_gettop(L), depth);
                    lua_settop(L, -2);
                }
                w.WriteEndArray();
                return;
            }
            w.WriteStartObject();
            foreach (object k in keys.OrderBy(k => k.ToString(), StringComparer.Ordinal))
            {
                w.WritePropertyName(k.ToString());
                if (k is long n)
                {
                    lua_rawgeti(L, i, n);
                }
                else
                {
                    lua_pushstring(L, (string)k);
                    lua_rawget(L, i);
                }
                Write(L, w, lua_gettop(L), depth);
                lua_settop(L, -2);
            }
            w.WriteEndObject();
        }
    }
}
