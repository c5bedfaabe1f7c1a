/*
 * Holds an integer id and an event-code string set in the inspector, with no behaviour.
 */
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationEventCodeScript : MonoBehaviour
    {
        public int m_id;
        public string m_eventCode;
    }
}
