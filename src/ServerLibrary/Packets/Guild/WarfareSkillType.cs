/*
 * None is -1, TankAttack through GateDefense run 0 to 5, and Count is 6. The Defence spellings
 * alias the Defense members.
 */
namespace ServerLibrary.Packets.Guild
{
    public enum WarfareSkillType
    {
        None = -1,

        TankAttack,
        TankDefense,
        TankHP,
        TankSpeed,

        GateHP,
        GateDefense,

        Count,
        TankDefence = TankDefense,
        GateDefence = GateDefense,
    }
}
