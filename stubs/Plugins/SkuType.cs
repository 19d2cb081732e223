// Stand-in for the studio's ads, billing and analytics SDK: the store product kinds.
public enum SkuType
{
    Inapp = 0,
}
