/*
 * Warps the local player to the linked respawn manager's warp target, chosen by the player's
 * SpawnIndex, and keeps the current Y rotation; without a linked manager the event does nothing.
 */
namespace Assets.Script.Logic.Exploration
{
    public class ExplorationWarpEventScript : ExplorationEventScript
    {
        public ExplorationRespawnManagerScript m_respawnManager = null;

        public override void ActionEvent(ExploreEventActionTable exploreEventActionTable)
        {
            if (m_respawnManager == null)
            {
                return;
            }

            Assets.Script.Engine.Engine.Instance.Player.Spawn(m_respawnManager.WarpTargets[Assets.Script.Engine.Engine.Instance.Player.SpawnIndex].position, Assets.Script.Engine.Engine.Instance.Player.RotationY);
        }
    }
}
