/*
 * Hosts one game's xLua environment. The constructor registers file loaders and native builtins;
 * Initialize runs the Hall proxy script, caches Lua's require and starts a per-frame tick; Dispose
 * tears all of this down. Require works only between Initialize and Dispose, because it calls the
 * cached require delegate. In Lua, Hall.Service.Method(args) builds proxy tables on first access
 * and, when called, sends a JSON request with a running id, service, method and args to the hall
 * through InvokeHall. The id counter lives in the script, so it starts from zero in each new
 * module.
 */
using System;
using System.Collections;
using XLua;
using Blaze.Framework;
using Blaze.Framework.Logging;
using Blaze.Framework.LuaExtensions;
using Blaze.Framework.LuaExtensions.FileLoaders;
using UnityEngine;

namespace Fenralia.Hall
{
    public class GameLuaModule : ILuaModule
    {
        private static readonly Blaze.Framework.Logging.Logger mLogger = LogManager.GetLogger(typeof (GameLuaModule));
        /// <summary>
        /// Lua run by Initialize. The Hall, service-proxy and method-proxy tables use __index
        /// metamethods that build a proxy on first lookup and rawset it, so later lookups of the
        /// same name find the stored field without the metamethod. Example: the first call
        /// Hall.Shop.Buy({n=1}) encodes {id=1, service='Shop', method='Buy', args={n=1}}, and the
        /// next call of any proxy gets id 2.
        /// </summary>
        private const string mInjection = @"
            local rapidjson = require 'rapidjson'
            local rawget = rawget
            local setmetatable = setmetatable
            local idIncreasement = 0

            local methodProxyMT = {}
            function methodProxyMT:__call(args)
                idIncreasement = idIncreasement + 1
                local request = {
                    id = idIncreasement,
                    service = rawget(self,'serviceName'),
                    method = rawget(self,'methodName'),
                    args = args
                }
                local json = rapidjson.encode(request)
                CS.Fenralia.Hall.Bootstrap.Instance.LuaModule:InvokeHall(json)
            end

            local serviceProxyMT = {}
            function serviceProxyMT:__index(methodName)
                local methodProxy = rawget(self,'methodName')
                if methodProxy then
                    return methodProxy
                end
                methodProxy = {
                    serviceName = rawget(self,'serviceName'),
                    methodName = methodName
                }
                setmetatable(methodProxy,methodProxyMT)
                rawset(self,methodName,methodProxy)
                return methodProxy
            end

            local hallMT = {}
            function hallMT:__index(serviceName)
                local serviceProxy = rawget(self,'serviceName')
                if serviceProxy then
                    return serviceProxy
                end
                serviceProxy = {
                    serviceName = serviceName
                }
                setmetatable(serviceProxy,serviceProxyMT)
                rawset(self,serviceName,serviceProxy)
                return serviceProxy
            end

            Hall = {}
            setmetatable(Hall,hallMT)
        ";
        /// <summary>
        /// Lua's global require, fetched in Initialize; null before that and after Dispose.
        /// </summary>
        private Func<string, LuaTable> mRequire;
        /// <summary>
        /// Started at most once, by the first Initialize, and stopped in Dispose.
        /// </summary>
        private Coroutine mTickCoroutine;

        public GameLuaModule(string name)
        {
            Name = name;
            Env = new LuaEnv();
            //gameId 也是小写, gameName是大写
            var gameRoot = string.Format("games/{0}/lua", name.ToLower());
            var game = string.Format("games/{0}", name.ToLower());
            // xLua tries custom loaders in the order added. For a game named Chess the order is
            // games/chess/lua and then games/chess in persistent data, the same two in streaming
            // assets, then the shared lua folder and root of persistent data, and last those of
            // streaming assets.
            Env.AddLoader(new LuaEnv.CustomLoader(new FromDirectory(PathUtility.GetPersistentDataPath(gameRoot)).ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromDirectory(PathUtility.GetPersistentDataPath(game)).ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromStreamingAssets(gameRoot).ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromStreamingAssets(game).ReadFile));
            // lua 寻找顺序
            // 1 持久化目录
            // 2 stream目录
            Env.AddLoader(new LuaEnv.CustomLoader(new FromDirectory(PathUtility.GetPersistentDataPath("lua")).ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromDirectory(PathUtility.PersistentDataPath).ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromStreamingAssets("lua").ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromStreamingAssets(null).ReadFile));
            // Native libraries reachable through require under these names; rapidjson must be
            // present because the injection script in Initialize requires it.
            Env.AddBuildin("rapidjson", LuaDll.LoadRapidJson);
            Env.AddBuildin("ai_xiangqi", LuaDll.LoadAIXiangQi);
            Env.AddBuildin("ai_weiqi", LuaDll.LoadAIWeiQi);
        }

        #region Implemented from Blaze.Framework.ILuaModule

        public event EventHandler Disposed;
        public event Action Reloading;

        public LuaEnv Env { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Stops the tick before raising Disposed, then closes the LuaEnv; Require fails from here on.
        /// </summary>
        public void Dispose()
        {
            mRequire = null;
            if (mTickCoroutine != null)
            {
                CoroutineManager.Stop(mTickCoroutine);
            }
            if (Disposed != null)
            {
                Disposed(this, EventArgs.Empty);
            }
            Env.Dispose();
        }

        public object[] DoString(string script)
        {
            return Env.DoString(script);
        }

        /// <summary>
        /// Must run before Require. Calling it again reruns the script, which replaces the global
        /// Hall table and resets its id counter, but it does not start a second tick.
        /// </summary>
        public void Initialize()
        {
            var mtEnv = Env.NewTable();
            using (var mt = Env.NewTable())
            {
                mt.Set("__index", Env.Global);
                mtEnv.SetMetaTable(mt);
                Env.DoString(mInjection, "Injection");
            }
            mRequire = Env.Global.Get<Func<string, LuaTable>>("require");
            if (mTickCoroutine == null)
            {
                mTickCoroutine = CoroutineManager.StartNew(tick());
            }
        }

        public void Reload()
        {
        }

        #endregion Implemented from Blaze.Framework.ILuaModule

        /// <summary>
        /// Goes through Lua's require, so repeated paths return the module Lua already loaded;
        /// throws NullReferenceException before Initialize or after Dispose.
        /// </summary>
        public LuaTable Require(string path)
        {
            return mRequire(path);
        }

        #region Utility

        private IEnumerator tick()
        {
            while (true)
            {
                if (Env != null)
                {
                    // Runs once per frame until Dispose stops the coroutine.
                    Env.Tick();
                }
                yield return null;
            }
        }

        #endregion Utility
    }
}
