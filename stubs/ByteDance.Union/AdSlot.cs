// Stand-in for the ByteDance ad SDK's ad slot (ByteDance.Union): the request's values, set through its builder.
namespace ByteDance.Union
{
    /// <summary>The SDK's ad type numbers, cast from the request; the stand-in names none of them.</summary>
    public enum AdSlotType
    {
    }

    /// <summary>The SDK's orientation numbers, cast from the request; the stand-in names none of them.</summary>
    public enum AdOrientation
    {
    }

    public class AdSlot
    {
        public string CodeId { get; private set; }
        public int ImageWidth { get; private set; }
        public int ImageHeight { get; private set; }
        public bool SupportDeepLink { get; private set; }
        public int AdCount { get; private set; }
        public AdSlotType NativeAdType { get; private set; }
        public string RewardName { get; private set; }
        public int RewardAmount { get; private set; }
        public string UserID { get; private set; }
        public AdOrientation Orientation { get; private set; }
        public string MediaExtra { get; private set; }

        public class Builder
        {
            private readonly AdSlot mSlot = new();

            public Builder SetCodeId(string codeId)
            {
                mSlot.CodeId = codeId;
                return this;
            }

            public Builder SetImageAcceptedSize(int width, int height)
            {
                mSlot.ImageWidth = width;
                mSlot.ImageHeight = height;
                return this;
            }

            public Builder SetSupportDeepLink(bool support)
            {
                mSlot.SupportDeepLink = support;
                return this;
            }

            public Builder SetAdCount(int count)
            {
                mSlot.AdCount = count;
                return this;
            }

            public Builder SetNativeAdType(AdSlotType type)
            {
                mSlot.NativeAdType = type;
                return this;
            }

            public Builder SetRewardName(string name)
            {
                mSlot.RewardName = name;
                return this;
            }

            public Builder SetRewardAmount(int amount)
            {
                mSlot.RewardAmount = amount;
                return this;
            }

            public Builder SetUserID(string userId)
            {
                mSlot.UserID = userId;
                return this;
            }

            public Builder SetOrientation(AdOrientation orientation)
            {
                mSlot.Orientation = orientation;
                return this;
            }

            public Builder SetMediaExtra(string extra)
            {
                mSlot.MediaExtra = extra;
                return this;
            }

            public AdSlot Build()
            {
                return mSlot;
            }
        }
    }
}
