/*
 * Battle outcomes; Lose is another name for Fail, so both equal 1.
 */
namespace Assets.Script.Engine
{
	public enum BattleResultType
	{
		Win,
		Fail,
		Dead,
		Lose = Fail,
	}
}
