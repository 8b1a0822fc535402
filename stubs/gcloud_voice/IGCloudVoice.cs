// Stand-in for the GCloudVoice SDK's engine interface (gcloud_voice): its enums and callbacks as the listener uses them.
using System;

namespace gcloud_voice
{
    public enum GCloudVoiceEvent
    {
        EVENT_NO_SEAT_AVAILABLE,
        EVENT_AUDIO_INTERRUPT_BEGIN,
        EVENT_AUDIO_INTERRUPT_END,
        EVENT_AUDIO_RECORDER_EXCEPTION,
        EVENT_AUDIO_RENDER_EXCEPTION,
        EVENT_PHONE_CALL_PICK_UP,
        EVENT_PHONE_CALL_HANG_UP
    }

    /// <summary>The callbacks are public delegate fields: the listener adds handlers, the host raises them as the SDK would.</summary>
    public abstract class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC = 1,
            GV_ON_JOINROOM_TIMEOUT,
            GV_ON_JOINROOM_SVR_ERR,
            GV_ON_JOINROOM_UNKNOWN,
            GV_ON_NET_ERR,
            GV_ON_QUITROOM_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_TIMEOUT,
            GV_ON_MESSAGE_KEY_APPLIED_SVR_ERR,
            GV_ON_MESSAGE_KEY_APPLIED_UNKNOWN,
            GV_ON_UPLOAD_RECORD_DONE,
            GV_ON_UPLOAD_RECORD_ERROR,
            GV_ON_DOWNLOAD_RECORD_DONE,
            GV_ON_DOWNLOAD_RECORD_ERROR,
            GV_ON_STT_SUCC,
            GV_ON_STT_TIMEOUT,
            GV_ON_STT_APIERR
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
