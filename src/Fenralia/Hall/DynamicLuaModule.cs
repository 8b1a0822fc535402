using System;
using Blaze.Framework;
using Blaze.Framework.Logging;
using XLua;

namespace Fenralia.Hall
{
    /// <summary>
    /// The hall's module, and the module of the game that runs in it. Games reach the hall through
    /// InvokeHall.
    /// </summary>
    public class DynamicLuaModule : ILuaModule
    {
        private static readonly Blaze.Framework.Logging.Logger mLogger = LogManager.GetLogger(typeof (DynamicLuaModule));
        private readonly ILuaModule mHall;

        public DynamicLuaModule(ILuaModule hall)
        {
            mHall = hall;
        }

        #region Implemented from Blaze.Framework.ILuaModule

        public event Action Reloading
        {
            add { mHall.Reloading += value; }
            remove { mHall.Reloading -= value; }
        }

        public LuaEnv Env
        {
            get { return mHall.Env; }
        }

        public object[] DoString(string script)
        {
            return mHall.DoString(script);
        }

        public void Initialize()
        {
            mHall.Initialize();
        }

        public void Reload()
        {
            mHall.Reload();
        }

        public LuaTable Require(string path)
        {
            return mHall.Require(path);
        }

        #endregion Implemented from Blaze.Framework.ILuaModule

        /// <summary>
        /// The module of the game that runs now; null before LoadGame.
        /// </summary>
        public GameLuaModule Game { get; private set; }

        /// <summary>
        /// Hands a game's JSON request to the hall's FenraliaHall_FromGame(json).
        /// </summary>
        public void InvokeHall(string json)
        {
            var handler = Env.Global.Get<LuaFunction>("FenraliaHall_FromGame");
            if (handler == null)
            {
                mLogger.WarningFormat("[DynamicLuaModule]FenraliaHall_FromGame is missing, request dropped -> {0}", json);
                return;
            }

            handler.Call(json);
        }

        /// <summary>
        /// Creates and initializes the module of the named game, disposing the one before.
        /// </summary>
        public GameLuaModule LoadGame(string name)
        {
            if (Game != null)
            {
                Game.Dispose();
            }

            Game = new GameLuaModule(name);
            Game.Initialize();
            return Game;
        }
    }
}
