/*
 * Base for event handlers: ActionEvent does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public abstract class ExplorationEventScript : MonoBehaviour
    {
        public virtual void ActionEvent(ExploreEventActionTable exploreEventActionTable)
        {
        }
    } 
}
