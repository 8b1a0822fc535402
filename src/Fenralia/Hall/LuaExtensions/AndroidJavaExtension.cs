/*
 * Extension methods that wrap the generic AndroidJavaClass and AndroidJavaObject accessors, each
 * fixed to one return type, giving non-generic calls for object fields, object results and boolean
 * static results.
 */
using UnityEngine;
namespace Fenralia.Hall.LuaExtensions
{
    public static class AndroidJavaExtension
    {
        public static AndroidJavaObject GetStaticObjectField(this AndroidJavaClass javaClass, string fieldName)
        {
            return javaClass.GetStatic<AndroidJavaObject>(fieldName);
        }

        public static bool CallForBoolean(this AndroidJavaClass javaClass, string methodName, params object[] args)
        {
            return javaClass.CallStatic<bool>(methodName, args);
        }

        public static AndroidJavaObject CallForObject(this AndroidJavaObject obj, string methodName, params object[] args)
        {
            return obj.Call<AndroidJavaObject>(methodName, args);
        }

        public static AndroidJavaObject GetObjectField(this AndroidJavaObject obj, string fieldName)
        {
            return obj.Get<AndroidJavaObject>(fieldName);
        }

        /// <summary>
        /// On an object, reads a static field of that object's Java class.
        /// </summary>
        public static AndroidJavaObject GetStaticObjectField(this AndroidJavaObject obj, string fieldName)
        {
            return obj.GetStatic<AndroidJavaObject>(fieldName);
        }
    }
}
