/*
 * Multi-battle outcomes, numbered from Win at zero to Draw at four.
 */
namespace Assets.Script.Common
{
    public enum MultiBattleResult {
        Win = 0,
        Lose,
        Cancel,
        Fail,
        Draw,
    }
}
