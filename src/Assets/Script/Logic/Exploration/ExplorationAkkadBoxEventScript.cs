/*
 * Adds the action table entry's Value to the combat recorder's exploration Akkad reward whenever
 * this exploration event runs.
 */
using Assets.Script.Engine;

namespace Assets.Script.Logic.Exploration
{
	public class ExplorationAkkadBoxEventScript : ExplorationEventScript 
	{
		public override void ActionEvent(ExploreEventActionTable exploreEventActionTable)
		{
			Engine.Engine.Instance.CombatRecorder.AppendExplorationAkkadReward(exploreEventActionTable.Value);
		}
	}
}
