/*
 * Drives rewarded video ads from Lua and reports their lifecycle back. Init stores the Lua table,
 * calls the Android static method initToutiao with a JSON config and creates the AdNative loader.
 * LoadRewardVideoAd then turns a JSON request into an AdSlot and passes this object as the load
 * listener. The load, error and cache callbacks, and after OnRewardVideoAdLoad the show, click,
 * reward and close callbacks, come back to this object and are forwarded through
 * MainThreadFiber.Execute to Lua functions named Toutiao_ plus the callback name, with the table
 * as first argument.
 */
using System;
using ByteDance.Union;
using UnityEngine;
using XLua;
using Blaze.Framework;

namespace Fenralia.Hall {
    public class ToutiaoListener : MonoBehaviour, IRewardVideoAdListener, IRewardAdInteractionListener {
        /// <summary>
        /// Created together with the component, before Awake, and used only by Init.
        /// </summary>
        private readonly AndroidJavaClass mAppUtility = new AndroidJavaClass("com.fenralia.hall.AppUtility");
        private AdNative mAdNative;
        private LuaTable mSdkInterface = null;

        public static ToutiaoListener Instance { get; private set; }

        private void Awake() {
            Instance = this;
        }

        public void OnAdClose() {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnAdClose").Action(mSdkInterface);
            });
        }

        public void OnAdShow() {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnAdShow").Action(mSdkInterface);
            });
        }

        public void OnAdVideoBarClick() {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnAdVideoBarClick").Action(mSdkInterface);
            });
        }

        /// <summary>
        /// The verify flag, amount and name are passed to Lua unchanged; this method does not check
        /// them.
        /// </summary>
        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnRewardVerify").Action(mSdkInterface, rewardVerify, rewardAmount, rewardName);
            });
        }

        public void OnVideoComplete() {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnVideoComplete").Action(mSdkInterface);
            });
        }

        public void OnVideoError() {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnVideoError").Action(mSdkInterface);
            });
        }

        public void OnError(int code, string message) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnError").Action(mSdkInterface, code, message);
            });
        }

        public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad) {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnExpressRewardVideoAdLoad").Action(mSdkInterface, ad);
            });
        }

        public void OnRewardVideoAdLoad(RewardVideoAd ad) {
            // Registered at once, outside the queued closure, so the ad already reports show,
            // click, reward and close to this object before Lua receives it.
            ad.SetRewardAdInteractionListener(this);
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnRewardVideoAdLoad").Action(mSdkInterface, ad);
            });
        }

        public void OnRewardVideoCached() {
            MainThreadFiber.Execute(() => {
                mSdkInterface.Get<LuaFunction>("Toutiao_OnRewardVideoCached").Action(mSdkInterface);
            });
        }

        /// <summary>
        /// Drops only the Lua table; mAdNative and the Java-side setup done by Init remain.
        /// </summary>
        public void Clear() {
            mSdkInterface = null;
        }

        /// <summary>
        /// Must run before LoadRewardVideoAd, which uses mAdNative.
        /// </summary>
        public void Init(LuaTable sdkInterface, string json) {
            mSdkInterface = sdkInterface;

            mAppUtility.CallStatic("initToutiao", json);

            mAdNative = SDK.CreateAdNative();
        }

        public void LoadRewardVideoAd(string json) {
            // JsonUtility fills only public fields whose names match JSON keys; absent keys leave
            // defaults such as 0, false or null. nativeAdType and orientation are cast to their
            // enums without a range check.
            LoadAdRequest req = JsonUtility.FromJson<LoadAdRequest>(json);
            AdSlot adSlot = new AdSlot.Builder()
                .SetCodeId(req.codeId)
                .SetImageAcceptedSize(req.imageWidth, req.imageHeight)
                .SetSupportDeepLink(req.deepLink)
                .SetAdCount(req.adCount)
                .SetNativeAdType((AdSlotType)req.nativeAdType)
                .SetRewardName(req.rewardName)
                .SetRewardAmount(req.rewardAmount)
                .SetUserID(req.userId)
                .SetOrientation((AdOrientation)req.orientation)
                .SetMediaExtra(req.extra)
                .Build();

            mAdNative.LoadRewardVideoAd(adSlot, this);
        }

        public void RequestPermissionIfNecessary() {
            SDK.RequestPermissionIfNecessary();
        }

        /// <summary>
        /// JsonUtility needs the Serializable attribute and public fields to populate this type.
        /// </summary>
        [Serializable]
        public class LoadAdRequest {
            public string codeId;
            public int imageWidth;
            public int imageHeight;
            public bool deepLink;
            public int adCount;
            public int nativeAdType;
            public string rewardName;
            public int rewardAmount;
            public string userId;
            public int orientation;
            public string extra;
        }
    }
}
