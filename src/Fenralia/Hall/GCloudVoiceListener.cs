/*
 * Bridges the GCloud voice engine to Lua scripts. Awake fetches the engine and subscribes a
 * handler to each of its fourteen events. Init then sets the app credentials, initializes the
 * engine and stores the Lua table, and from then on Update polls the engine every frame. Each
 * handler wraps its arguments in a closure passed to MainThreadFiber.Execute; the closure looks up
 * a Lua function named GCloudVoice_ plus the event name in the stored table and calls it with the
 * table as its first argument. Clear stops polling and drops the table but leaves the event
 * subscriptions in place.
 */
using UnityEngine;
using gcloud_voice;
using System;
using Blaze.Framework;
using XLua;

namespace Fenralia.Hall {
    public class GCloudVoiceListener : MonoBehaviour {
        /// <summary>
        /// Points at whichever instance ran Awake last.
        /// </summary>
        public static GCloudVoiceListener Instance { get; private set; }

        public IGCloudVoice Engine { get; private set; }

        /// <summary>
        /// Gates Update, so the engine is polled only between Init and Clear.
        /// </summary>
        private bool mInited = false;
        /// <summary>
        /// Lua table whose named functions receive every engine event; it must be non-null by the
        /// time any handler's closure runs, since each closure dereferences it.
        /// </summary>
        private LuaTable mSdkInterface = null;

        /// <summary>
        /// Returns to the pre-Init state so Update stops polling; the engine handlers attached in
        /// Awake stay subscribed.
        /// </summary>
        public void Clear() {
            mInited = false;
            mSdkInterface = null;
        }

        /// <summary>
        /// Needs Awake to have run so that Engine is set. App info is applied before Engine.Init,
        /// and mInited is set only after both calls return, so polling starts on the next Update
        /// after setup.
        /// </summary>
        public void Init(LuaTable sdkInterface, string appId, string appKey, string openId) {
            Engine.SetAppInfo(appId, appKey, openId);
            this.Engine.Init();

            mSdkInterface = sdkInterface;
            mInited = true;
        }

        /// <summary>
        /// The engine is obtained and every handler attached here, so Init and Clear only switch
        /// polling and the Lua target on and off.
        /// </summary>
        private void Awake() {
            Instance = this;
            Engine = GCloudVoice.GetEngine();
            Engine.OnApplyMessageKeyComplete += onApplyMessageKeyComplete;
            Engine.OnEvent += onEvent;
            Engine.OnJoinRoomComplete += onJoinRoomComplete;
            Engine.OnMemberVoice += onMemberVoice;
            Engine.OnMuteSwitchState += onMuteSwitchState;
            Engine.OnPlayRecordFilComplete += onPlayRecordFilComplete;
            Engine.OnQuitRoomComplete += onQuitRoomComplete;
            Engine.OnRoleChangeComplete += onRoleChangeComplete;
            Engine.OnRoomMemberVoice += onRoomMemberVoice;
            Engine.OnSpeechToText += onSpeechToText;
            Engine.OnStreamSpeechToText += onStreamSpeechToText;
            Engine.OnDownloadRecordFileComplete += onDownloadRecordFileComplete;
            Engine.OnStatusUpdate += onStatusUpdate;
            Engine.OnUploadReccordFileComplete += onUploadReccordFileComplete;
        }
        
        /// <summary>
        /// Before Init and after Clear the engine is not polled at all.
        /// </summary>
        private void Update() {
            if (!mInited)
                return;
            Engine.Poll();
        }

        /// <summary>
        /// Unlike the other handlers, this one forwards the int error instead of the completion
        /// code, so the Lua function receives (table, error, result, voicepath).
        /// </summary>
        private void onStreamSpeechToText(IGCloudVoice.GCloudVoiceCompleteCode code, int error, string result, string voicepath) {
            MainThreadFiber.Execute(() => {
                // The function is looked up by name when the closure runs, not when the event
                // arrives, so a function replaced on the table is picked up by later events.
                mSdkInterface.Get<LuaFunction>("GCloudVoice_StreamSpeechToText").Action(mSdkInterface, error, result, voicepath);
            });
        }

        private void onApplyMessageKeyComplete(IGCloudVoice.GCloudVoiceCompleteCode code) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_ApplyMessageKeyComplete").Action(mSdkInterface, code);
            });
        }

        private void onEvent(GCloudVoiceEvent code, string info) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_Event").Action(mSdkInterface, code, info);
            });
        }

        private void onJoinRoomComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string roomname, int memberid) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_JoinRoomComplete").Action(mSdkInterface, code, roomname, memberid);
            });
        }

        private void onMemberVoice(int[] members, int count) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_MemberVoice").Action(mSdkInterface, members, count);
            });
        }

        private void onMuteSwitchState(int result) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_MuteSwitchState").Action(mSdkInterface, result);
            });
        }

        private void onPlayRecordFilComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_PlayRecordFilComplete").Action(mSdkInterface, code, filepath);
            });
        }

        private void onQuitRoomComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string roomname, int memberid) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_QuitRoomComplete").Action(mSdkInterface, code, roomname, memberid);
            });
        }

        private void onRoleChangeComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string roomname, int memberid, int role) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_RoleChangeComplete").Action(mSdkInterface, code, roomname, memberid, role);
            });
        }

        private void onRoomMemberVoice(string roomname, int member, int status) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_RoomMemberVoice").Action(mSdkInterface, roomname, member, status);
            });
        }

        private void onSpeechToText(IGCloudVoice.GCloudVoiceCompleteCode code, string fileid, string result) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_SpeechToText").Action(mSdkInterface, code, fileid, result);
            });
        }

        private void onDownloadRecordFileComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_DownloadRecordFileComplete").Action(mSdkInterface, code, filepath, fileid);
            });
        }
        private void onStatusUpdate(IGCloudVoice.GCloudVoiceCompleteCode code, string roomname, int memberid) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_StatusUpdate").Action(mSdkInterface, code, roomname, memberid);
            });
        }

        /// <summary>
        /// The Lua function names keep the engine's own event spellings (Reccord, Fil), so renaming
        /// either side breaks the lookup.
        /// </summary>
        private void onUploadReccordFileComplete(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("GCloudVoice_UploadReccordFileComplete").Action(mSdkInterface, code, filepath, fileid);
            });
        }
    }
}
