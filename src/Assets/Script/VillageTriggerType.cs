/*
 * Five village trigger zone kinds numbered 0 to 4.
 */
namespace Assets.Script
{
    public enum VillageTriggerType
    {
        BattleZone, CampFire, GuildZone, MarketPlace, Village
    }
}
