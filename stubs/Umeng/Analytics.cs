// Stand-in for the Umeng analytics SDK: each call is recorded in EngineHost.Calls.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void onPause()
        {
            EngineHost.Calls.Add("Analytics.onPause");
        }

        public static void onResume()
        {
            EngineHost.Calls.Add("Analytics.onResume");
        }

        public static void onKillProcess()
        {
            EngineHost.Calls.Add("Analytics.onKillProcess");
        }
    }
}
