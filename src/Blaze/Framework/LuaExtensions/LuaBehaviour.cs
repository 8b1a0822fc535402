using UnityEngine;
using XLua;

namespace Blaze.Framework.LuaExtensions
{
    /// <summary>
    /// Runs a Lua script as a behaviour: the script's table gets Awake, Start, Update and OnDestroy
    /// calls, where it defines them, with itself and this behaviour as arguments.
    /// </summary>
    public class LuaBehaviour : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// The module that the script is required from.
        /// </summary>
        public string ScriptName;

        private LuaTable mScript;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The app's module, registered by the start.
        /// </summary>
        public static ILuaModule AppLuaModule { get; set; }

        protected virtual ILuaModule LuaModule
        {
            get { return AppLuaModule; }
        }

        #endregion Properties

        #region Methods

        private void Awake()
        {
            mScript = LuaModule.Require(ScriptName);
            call("Awake");
        }

        private void Start()
        {
            call("Start");
        }

        private void Update()
        {
            call("Update");
        }

        private void OnDestroy()
        {
            call("OnDestroy");
        }

        private void call(string functionName)
        {
            var function = mScript.Get<LuaFunction>(functionName);
            if (function != null)
            {
                function.Call(mScript, this);
            }
        }

        #endregion Methods
    }
}
