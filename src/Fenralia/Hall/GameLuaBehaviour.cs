/*
 * Points a Lua behaviour at the Game member of its base module; the cast throws if the base module
 * is not a DynamicLuaModule.
 */
using Blaze.Framework;
using Blaze.Framework.LuaExtensions;
using UnityEngine;

namespace Fenralia.Hall
{
    public class GameLuaBehaviour : LuaBehaviour
    {
        #region Implemented from Blaze.Framework.LuaExtensions.LuaBehaviour

        protected override ILuaModule LuaModule
        {
            get { return ((DynamicLuaModule)base.LuaModule).Game; }
        }

        #endregion Implemented from Blaze.Framework.LuaExtensions.LuaBehaviour
    }
}
