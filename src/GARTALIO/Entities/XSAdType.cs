/*
 * Names the two ad kinds passed as ShowAd's type argument.
 */
namespace GARTALIO.Entities
{
    public static class XSAdType
    {
        public const string FullVideo = "full_video";
        public const string RewardVideo = "reward_video";
    }
}
