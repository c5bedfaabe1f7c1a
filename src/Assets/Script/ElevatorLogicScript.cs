/*
 * Moves floor objects instead of an elevator car to fake a ride. MoveToNextFloor switches to the
 * Move phase and shows every floor. Each Update in that phase raises all floors by speed times the
 * engine delta time. Once one floor height has been covered, the current floor advances
 * cyclically, the phase returns to Stop and only the current floor stays visible. Each floor's
 * height comes from its cyclic offset below the current floor plus the distance travelled so far.
 */
using UnityEngine;

namespace Assets.Script
{
    public class ElevatorLogicScript : MonoBehaviour
    {
        private enum Phase
        {
            Stop,
            Move,
        }

        public GameObject[] m_floors;
        public float m_floorHeight;
        public float m_speed;

        private int m_currentFloor;
        private Phase m_phase;
        /// <summary>
        /// Distance climbed in the current move; it is reset to 0 on each arrival, so it stays
        /// below one floor height while moving.
        /// </summary>
        private float m_elpasedDistance = 0f;

        private void Awake()
        {
            ShowTopFloorOnly(true);
        }

        private void Update()
        {
            if (m_phase == Phase.Stop)
            {
                return;
            }

            m_elpasedDistance += Engine.Engine.Instance.DeltaTime * m_speed;
            if (m_elpasedDistance >= m_floorHeight)
            {
                // Resetting before the placement loop below makes the arrival frame snap every
                // floor to an exact multiple of the floor height.
                m_elpasedDistance = 0;
                ++m_currentFloor;
                // Wraps past the last floor, e.g. with 3 floors the index goes 2 → 3 → 0.
                m_currentFloor %= m_floors.Length;

                m_phase = Phase.Stop;
                ShowTopFloorOnly(true);
            }
            for (int i=0; i < m_floors.Length; i++)
            {
                Vector3 position = m_floors[i].transform.position;
                int offset = i - m_currentFloor;
                // Turns a negative offset into its cyclic distance, e.g. 4 floors with current
                // floor 1: floor 0 gives -1 → 3, so it sits three floor heights below.
                if (offset < 0)
                {
                    offset = m_floors.Length + offset;
                }
                // The current floor sits at height 0 plus the travelled distance; floor i sits
                // offset floor heights lower, e.g. height 5 with offset 2 and 1.5 travelled gives
                // -8.5.
                position.y = -offset * m_floorHeight + m_elpasedDistance;
                m_floors[i].transform.position = position;
            }
        }

        public void MoveToNextFloor()
        {
            // With no floors there is nothing to move, so the phase stays Stop.
            if (m_floors.Length == 0)
            {
                return;
            }
            m_phase = Phase.Move;
            ShowTopFloorOnly(false);
        }

        private void ShowTopFloorOnly(bool showTopFloorOnly)
        {
            for (int i=0; i < m_floors.Length; i++)
            {
                if (IsTopFloor(i))
                {
                    continue;
                }
                m_floors[i].SetActive(!showTopFloorOnly);
            }
            // The current floor is forced active in both modes, because the loop above skips it.
            m_floors[m_currentFloor].SetActive(true);
        }

        private bool IsTopFloor(int index)
        {
            return m_currentFloor == index;
        }
    }
}
