/*
 * Hosts a single xLua environment. Initialize creates it, registers the file loaders and the
 * rapidjson builtin, caches Lua's require, runs Main, and starts a per-frame tick coroutine.
 * Reload raises the Reloading event, disposes the environment over later frames, then initializes
 * again. Require goes through the cached Lua function, so it fails between the start of a reload
 * and the next Initialize.
 */
using System;
using System.Collections;
using Blaze.Framework.LuaExtensions;
using Blaze.Framework.LuaExtensions.FileLoaders;
using Blaze.Framework.Logging;
using UnityEngine;
using XLua;

namespace Blaze.Framework
{
    public class XLuaModule : ILuaModule
    {
        private static readonly Logging.Logger mLogger = LogManager.GetLogger(typeof(XLuaModule));
        /// <summary>
        /// Static, so the initialized state is shared by every instance even though Env is held per
        /// instance.
        /// </summary>
        private static bool mIsInitialized;
        private Func<string, LuaTable> mRequire;
        private Coroutine mTickCoroutine;

        public event Action Reloading;

        public LuaEnv Env { get; private set; }

        public object[] DoString(string script)
        {
            return Env.DoString(script);
        }

        public void Initialize()
        {
            if (mIsInitialized)
            {
                return;
            }

            Env = new LuaEnv();

            // xLua tries loaders in the order they are added, so the lua subfolder of persistent
            // data wins over its root, then over streaming assets.
            Env.AddLoader(new LuaEnv.CustomLoader(new FromDirectory(PathUtility.GetPersistentDataPath("lua")).ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromDirectory(PathUtility.PersistentDataPath).ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromStreamingAssets("lua").ReadFile));
            Env.AddLoader(new LuaEnv.CustomLoader(new FromStreamingAssets().ReadFile));

            Env.AddBuildin("rapidjson", LuaDll.LoadRapidJson);

            mRequire = Env.Global.Get<Func<string, LuaTable>>("require");

            Env.DoString("require \"Main\"\r\nMain()");
            mIsInitialized = true;

            // The tick coroutine survives reloads; it skips ticking while Env is null and keeps
            // running after the reload.
            if (mTickCoroutine == null)
            {
                mTickCoroutine = CoroutineManager.StartNew(tick());
            }
        }

        public void Reload()
        {
            if (Env == null)
            {
                return;
            }

            CoroutineManager.StartNew(reloadLua());
        }

        public LuaTable Require(string path)
        {
            return mRequire(path);
        }

        private IEnumerator reloadLua()
        {
            try
            {
                if (Reloading != null)
                {
                    Reloading();
                }
            }
            catch (Exception ex)
            {
                mLogger.WarningFormat("[XLuaModule]raise reloading event exception -> " + ex.Message);
            }

            mRequire = null;
            // Yielding a frame lets Reloading handlers finish releasing Lua references before the
            // environment is disposed.
            yield return null;

            try
            {
                Env.Dispose();
            }
            catch (Exception ex)
            {
                mLogger.WarningFormat("[XLuaModule]reloading lua exception -> " + ex.Message);

                // If Dispose throws, the translator for this Lua state is removed from the pool by
                // hand so that the state is not left registered.
                ObjectTranslatorPool.Instance.Remove(Env.L);
            }

            Env = null;

            yield return null;

            // The flag is cleared first, otherwise Initialize would return at once without
            // building a new environment.
            mIsInitialized = false;
            Initialize();
        }

        private IEnumerator tick()
        {
            while (true)
            {
                if (Env != null)
                {
                    Env.Tick();
                }

                yield return null;
            }
        }
    }
}
