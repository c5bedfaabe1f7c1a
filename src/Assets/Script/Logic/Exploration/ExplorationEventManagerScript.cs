/*
 * Forwards ActionEvent to every ExplorationEventScript on this same GameObject, in the order
 * GetComponents returns them. Child objects are not searched.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationEventManagerScript : MonoBehaviour
    {
        public int m_eventValue;
        public string m_eventName;

        public void ActionEvent(ExploreEventActionTable exploreEventActionTable)
        {
            var eventComponents = GetComponents<ExplorationEventScript>();
            foreach (var component in eventComponents)
            {
                component.ActionEvent(exploreEventActionTable);
            }
        }
    }
}
