// Stand-in for the GCloudVoice SDK's engine (gcloud_voice): plain, records its calls in EngineHost.Calls.
using UnityEngine;

namespace gcloud_voice
{
    public class GCloudVoiceEngine : IGCloudVoice
    {
        public override void SetAppInfo(string appId, string appKey, string openId)
        {
            EngineHost.Calls.Add("GCloudVoiceEngine.SetAppInfo " + appId + " " + appKey + " " + openId);
        }

        public override void Init()
        {
            EngineHost.Calls.Add("GCloudVoiceEngine.Init");
        }

        public override void Poll()
        {
            EngineHost.Calls.Add("GCloudVoiceEngine.Poll");
        }
    }
}
