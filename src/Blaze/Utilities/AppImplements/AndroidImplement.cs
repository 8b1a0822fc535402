/*
 * Implements IAppUtility by calling static methods of a Java plugin class through Unity's JNI
 * bridge. Each method passes its arguments straight through and returns what Java returns. The
 * Java class is bound when the object is built, so an instance can only be built where that class
 * can be found.
 */
using UnityEngine;

namespace Blaze.Utilities.AppImplements
{

    public class AndroidImplement : IAppUtility
    {
        /// <summary>
        /// This one class handle is shared by every call the instance makes.
        /// </summary>
        private readonly AndroidJavaClass mAppUtility = new AndroidJavaClass("com.blaze.unityplugin.AppUtility");

        public virtual string GetClipboardText()
        {
            return mAppUtility.CallStatic<string>("getClipboardText");
        }

        public virtual void Install(string filePath)
        {
            mAppUtility.CallStatic("install", filePath);
        }

        public virtual bool IsInstalled(string bundleId)
        {
            return mAppUtility.CallStatic<bool>("isAppInstalled", bundleId);
        }

        public virtual void OpenUrl(string url)
        {
            mAppUtility.CallStatic("openUrl", url);
        }

        public virtual void SetClipboardText(string text)
        {
            mAppUtility.CallStatic("setClipboardText", text);
        }

        public virtual void Start(string bundleId)
        {
            mAppUtility.CallStatic("startActivity", bundleId);
        }
    }
}
