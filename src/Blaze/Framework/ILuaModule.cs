using System;
using XLua;

namespace Blaze.Framework
{
    /// <summary>
    /// A Lua environment with its loaders; Initialize comes before Require and DoString.
    /// </summary>
    public interface ILuaModule
    {
        event Action Reloading;

        LuaEnv Env { get; }

        object[] DoString(string script);

        void Initialize();

        void Reload();

        LuaTable Require(string path);
    }
}
