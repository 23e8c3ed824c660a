public class SkinUpgradeButtonSerialClass
{
    public bool can_upgrade;
    public int upgrade_skin_type;
    public int upgrade_skin_level;
    public bool need_watch_ad;

    /// <summary>
    /// The argument order is can-upgrade, skin type, skin level, then whether an ad must be
    /// watched.
    /// </summary>
    public SkinUpgradeButtonSerialClass(bool up, int ty, int lel,bool ad)
    {
        can_upgrade = up;
        upgrade_skin_type = ty;
        upgrade_skin_level = lel;
        need_watch_ad = ad;
    }
   

}
public class SkinUpgradeResultSerialClass
{
    public bool success;
    public int upgrade_skin_type;
    public int upgrade_skin_level;

    /// <summary>
    /// b is the success flag.
    /// </summary>
    public SkinUpgradeResultSerialClass(bool b, int ty, int lel)
    {
        success = b;
        upgrade_skin_type = ty;
        upgrade_skin_level = lel;
    }
}
