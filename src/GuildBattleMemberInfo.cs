using ServerLibrary.Packets;

/// <summary>
/// One guild battle or guild warfare team member as its team row shows it: who the member is,
/// from the creature info, and the scores the result screen puts in by NetID.
/// </summary>
public class GuildBattleMemberInfo
{
    public GuildBattleMemberInfo(CreatureInfo info)
    {
        NetID = info.NetID;
        ClassID = info.ClassID;
        Level = info.Level;
        CreatureName = info.CreatureName;
        ElementalType = info.ElementalType;
    }

    public NetID NetID { get; private set; }
    public int ClassID { get; private set; }
    public Level Level { get; private set; }
    public string CreatureName { get; private set; }
    public ElementalType ElementalType { get; private set; }

    public int KillCount { get; private set; }
    public int TankCount { get; private set; }
    public int RelicCount { get; private set; }

    public void SetResultScore(int killCount, int tankCount, int relicCount)
    {
        KillCount = killCount;
        TankCount = tankCount;
        RelicCount = relicCount;
    }
}
