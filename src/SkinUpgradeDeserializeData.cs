/// <summary>
/// Two payloads for skin upgrades. One says whether an upgrade is possible and needs an ad; the
/// other gives the outcome. Each names a skin type and level.
/// </summary>
public class SkinUpgradeButtonSerialClass
{
    public bool can_upgrade;
    public int upgrade_skin_type;
    public int upgrade_skin_level;
    public bool need_watch_ad;

    public SkinUpgradeButtonSerialClass(bool canUpgrade, int skinType, int skinLevel,bool needWatchAd)
    {
        can_upgrade = canUpgrade;
        upgrade_skin_type = skinType;
        upgrade_skin_level = skinLevel;
        need_watch_ad = needWatchAd;
    }
   

}
public class SkinUpgradeResultSerialClass
{
    public bool success;
    public int upgrade_skin_type;
    public int upgrade_skin_level;

    /// <summary>
    /// The first argument is the success flag.
    /// </summary>
    public SkinUpgradeResultSerialClass(bool succeeded, int skinType, int skinLevel)
    {
        // Fields are set straight from the arguments, with no check on type or level.
        success = succeeded;
        upgrade_skin_type = skinType;
        upgrade_skin_level = skinLevel;
    }
}
