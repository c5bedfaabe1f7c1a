namespace Assets.Script
{
    /// <summary>
    /// A normal stage's battle: the single-player battle as SingleBattleLogicScript plays it, with
    /// the normal combat type.
    /// </summary>
    public class NormalLogicScript : SingleBattleLogicScript
    {
        protected override CombatType GetCombatType()
        {
            return CombatType.Normal;
        }
    }
}
