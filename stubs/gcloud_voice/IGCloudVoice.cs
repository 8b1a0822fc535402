// Stand-in for the GCloudVoice SDK's engine interface (gcloud_voice): its enums and callbacks as the listener uses them.
using System;

namespace gcloud_voice
{
    /// <summary>The SDK's event numbers; the stand-in names none of them.</summary>
    public enum GCloudVoiceEvent
    {
    }

    /// <summary>The callbacks are public delegate fields: the listener adds handlers, the host raises them as the SDK would.</summary>
    public abstract class IGCloudVoice
    {
        /// <summary>The SDK's result numbers; the stand-in names none of them.</summary>
        public enum GCloudVoiceCompleteCode
        {
        }

        public Action<GCloudVoiceCompleteCode> OnApplyMessageKeyComplete;
        public Action<GCloudVoiceEvent, string> OnEvent;
        public Action<GCloudVoiceCompleteCode, string, int> OnJoinRoomComplete;
        public Action<int[], int> OnMemberVoice;
        public Action<int> OnMuteSwitchState;
        public Action<GCloudVoiceCompleteCode, string> OnPlayRecordFilComplete;
        public Action<GCloudVoiceCompleteCode, string, int> OnQuitRoomComplete;
        public Action<GCloudVoiceCompleteCode, string, int, int> OnRoleChangeComplete;
        public Action<string, int, int> OnRoomMemberVoice;
        public Action<GCloudVoiceCompleteCode, string, string> OnSpeechToText;
        public Action<GCloudVoiceCompleteCode, int, string, string> OnStreamSpeechToText;
        public Action<GCloudVoiceCompleteCode, string, string> OnDownloadRecordFileComplete;
        public Action<GCloudVoiceCompleteCode, string, int> OnStatusUpdate;
        public Action<GCloudVoiceCompleteCode, string, string> OnUploadReccordFileComplete;

        public abstract void SetAppInfo(string appId, string appKey, string openId);

        public abstract void Init();

        public abstract void Poll();
    }
}
