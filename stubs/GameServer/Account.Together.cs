// Stands in for the game's servers: what an account keeps of playing together (its battle room, its points of the abyss defence).
namespace GameServerStandIn
{
	public partial class Account
	{
		// The room of the battle of several players it is in, or null.
		public BattleRoom Room;
		// What the abyss defence's wins have given (MapTable StrategyPoint).
		public int StrategyPoint;
	}
}
