// Stand-in for the studio's ads, billing and analytics SDK: the ad kinds it reports and shows.
public enum AdType
{
    CrossPromotion = 0,
    DailyReward = 1,
}
