// Stand-in for the ByteDance ad SDK (ByteDance.Union): plain, the service has a reward video for every slot.
using UnityEngine;

namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }

        public static void RequestPermissionIfNecessary()
        {
            EngineHost.Calls.Add("SDK.RequestPermissionIfNecessary");
        }
    }

    public class AdNative
    {
        /// <summary>Hands the listener at once an ad that keeps the slot.</summary>
        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot));
        }
    }

    public class RewardVideoAd
    {
        public RewardVideoAd(AdSlot adSlot)
        {
            AdSlot = adSlot;
        }

        public AdSlot AdSlot { get; }

        public IRewardAdInteractionListener InteractionListener { get; private set; }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            InteractionListener = listener;
        }
    }

    /// <summary>Only a type in the listener's callbacks: the stand-in never loads express ads.</summary>
    public class ExpressRewardVideoAd
    {
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);

        void OnRewardVideoAdLoad(RewardVideoAd ad);

        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);

        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();

        void OnAdVideoBarClick();

        void OnAdClose();

        void OnVideoComplete();

        void OnVideoError();

        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }
}
