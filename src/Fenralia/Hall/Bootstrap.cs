using Blaze.Framework;
using Blaze.Framework.LuaExtensions;
using UnityEngine;

namespace Fenralia.Hall
{
    /// <summary>
    /// The start of the hall: migrates persistent data, adds the listeners that the platform and
    /// Lua talk to, and runs the hall's Lua.
    /// </summary>
    public class Bootstrap : MonoBehaviour
    {
        public static Bootstrap Instance { get; private set; }

        public DynamicLuaModule LuaModule { get; private set; }

        private void Awake()
        {
            Instance = this;

            IDataMigrator migrator = new HallDataMigrator();
            if (migrator.Detect())
            {
                migrator.Execute();
            }

            // Made here on the main thread, before platform threads queue work on it.
            Singleton.GetInstance<MainThreadFiber>();

            gameObject.AddComponent<HallListener>();
            gameObject.AddComponent<GCloudVoiceListener>();
            gameObject.AddComponent<ToutiaoListener>();
            gameObject.AddComponent<FenraliaSdkListener>();
            gameObject.AddComponent<UmengManager>();

            LuaModule = new DynamicLuaModule(new XLuaModule());
            LuaBehaviour.AppLuaModule = LuaModule;
            LuaModule.Initialize();
        }
    }
}
