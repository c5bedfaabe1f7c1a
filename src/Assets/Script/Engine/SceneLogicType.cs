/*
 * Scene logic kinds; None is 7, not zero, and Field follows it at 8.
 */
namespace Assets.Script.Engine
{
    public enum SceneLogicType
    {
        Combat,
        Village,
        VillageBattle,
        Camp,
        Credit,
        PartyCamp,
        GuildAgit,
        None,
        Field,
    }
}
