/// <summary>
/// Store product ids of the four in-app packs.
/// </summary>
public static class AppConfigs
{
    public const string Iapid_Full = "com.game.full";
    public const string Iapid_Tools = "com.game.tools";
    public const string Iapid_Levels = "com.game.levels";
    public const string Iapid_Ads = "com.game.ads";
}
