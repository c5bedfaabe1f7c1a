/*
 * A reward box that stays hidden and inert until ActionEvent arms it. Arming shows the box and
 * spawns its start effect. A gold box also moves next to the player and is registered as an
 * auto-move point. When the local player's collider enters the trigger, Open runs as a coroutine.
 * It marks the box opened and grants the reward by type, recording an item or gold, or applying a
 * buff locally. It then sends a pickup request carrying the event ID and waits on it. Only after
 * that does it play the open effects and sound, wind down the start effect and hide the box again.
 */
using System.Collections;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationRewardboxScript : MonoBehaviour
    {
        public GameObject m_startEffect = null;
        public GameObject m_openEffect = null;
        public GameObject m_openPcEffect = null;

        public string m_openAudioId = "goldbox_open";
        /// <summary>
        /// The start effect instance spawned on arming; DisposeEffect returns it to the pool.
        /// </summary>
        private GameObject m_effectHandle = null;

        /// <summary>
        /// Overwritten by each ActionEvent and sent in the pickup request, so it identifies the
        /// event that armed the box.
        /// </summary>
        public int m_eventID = 0;
        public RewardBoxType m_rewardBoxType = RewardBoxType.Gold;

        /// <summary>
        /// True means inert: trigger entries are ignored and ActionEvent may arm the box. It starts
        /// true, so a box does nothing until it is armed.
        /// </summary>
        private bool m_opened = true;

        /// <summary>
        /// Set only on gold arming from the row's Value, and recorded on open.
        /// </summary>
        private int m_rewardGold = 0;

        [When("m_rewardBoxType", (int)RewardBoxType.Item)]
        public ExplorationRewardItem m_rewardItem = null;

        [When("m_rewardBoxType", (int)RewardBoxType.Buff)]
        public ExplorationRewardBuff m_rewardBuff = null;

        private void Awake()
        {
            gameObject.layer = LayerMask.NameToLayer("Trigger");
            gameObject.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (m_opened)
            {
                return;
            }

            // CharacterController colliders are skipped, so only other collider types can open the
            // box.
            if (other is CharacterController)
            {
                return;
            }
            var creature = Util.GetExplorationPcFromCollider(other);

            if (creature == null)
            {
                return;
            }

            if (creature.IsMySelf == false)
            {
                return;
            }

            // A coroutine runs synchronously up to its first yield, so Open sets m_opened before
            // StartCoroutine returns, and a second trigger entry cannot start a second open.
            StartCoroutine(Open());
        }

        private IEnumerator Open()
        {
            var logic = FindObjectOfType<ExplorationLogicScript>();
            if (logic != null)
            {
                logic.RemoveAutoMovePoint(transform);
            }

            if (GetComponent<Animation>() != null)
            {
                GetComponent<Animation>().Play();
            }

            m_opened = true;
            switch (m_rewardBoxType)
            {
                case RewardBoxType.Item:
                    {
                        if (m_rewardItem != null && m_rewardItem.IsValidItem())
                        {
                            Assets.Script.Engine.Engine.Instance.CombatRecorder.AppendExplorationItems(m_rewardItem);
                            // The item ID and count come from the configured reward; gold and buff
                            // boxes send -1 for both and rely on the event ID alone.
                            var packet = new ExplorationPickUpItemRequestPacket(new StackItemTableID(m_rewardItem.ItemID), m_rewardItem.Count, m_eventID);
                            var boomerang = new PacketBoomerangForGameServer<ExplorationPickUpItemRequestPacket, ExplorationPickUpItemConfirmPacket>(packet);
                            yield return boomerang.Go(this, recievePacket =>
                            {
                            }, false, result =>
                            {
                            }, false);
                        }
                    }
                    break;
                case RewardBoxType.Gold:
                    {
                        Assets.Script.Engine.Engine.Instance.CombatRecorder.AppendGoldReward(new Gold(m_rewardGold));
                        var packet = new ExplorationPickUpItemRequestPacket(new StackItemTableID(-1), -1, m_eventID);
                        var boomerang =
                            new PacketBoomerangForGameServer<ExplorationPickUpItemRequestPacket, ExplorationPickUpItemConfirmPacket>(packet);
                        yield return boomerang.Go(this, recievePacket =>
                        {
                        }, false, result =>
                        {
                        }, false);
                    }
                    break;
                case RewardBoxType.Buff:
                    {
                        if (m_rewardBuff != null && m_rewardBuff.IsValidItem())
                        {
                            // The buff is applied locally to the player before the request is
                            // sent, and it does not depend on the server's reply.
                            BuffApplyer.CombinateStart();
                            BuffApplyer.ApplyFrom(new BuffTypeID(m_rewardBuff.TypeID), m_rewardBuff.Level, 10000, BuffTarget.From, 0,
                                float.MaxValue, Assets.Script.Engine.Engine.Instance.Player, 0, false);
                            BuffApplyer.CombinateEnd();
                        }

                        var packet = new ExplorationPickUpItemRequestPacket(new StackItemTableID(-1), -1, m_eventID);
                        var boomerang =
                            new PacketBoomerangForGameServer<ExplorationPickUpItemRequestPacket, ExplorationPickUpItemConfirmPacket>(packet);
                        yield return boomerang.Go(this, recievePacket =>
                        {
                        }, false, result =>
                        {
                        }, false);
                    }
                    break;
            }

            if (m_openPcEffect != null)
            {
                var player = Assets.Script.Engine.Engine.Instance.Player;
                Assets.Script.Engine.GameObjectPool.Instantiate(m_openPcEffect,
                    player.Transform.position, player.Transform.rotation);
            }
            if (m_openEffect != null)
            {
                Assets.Script.Engine.GameObjectPool.Instantiate(m_openEffect, transform.position, transform.rotation);
            }
            if (Util.IsNullOrEmpty(m_openAudioId) == false)
            {
                AudioController.Play(m_openAudioId);
            }

            // The object is hidden only after the start effect has been dealt with, which can take
            // up to three seconds.
            yield return DisposeEffect();
            gameObject.SetActive(false);
        }


        /// <summary>
        /// If the start effect has particle systems, they are stopped and given three seconds to
        /// fade before the instance goes back to the pool; otherwise it is returned at once.
        /// Without a start effect this only waits one frame.
        /// </summary>
        private IEnumerator DisposeEffect()
        {
            if (m_effectHandle != null)
            {
                var particleSystems = m_effectHandle.GetComponentsInChildren<ParticleSystem>();
                if (particleSystems == null || particleSystems.Length == 0)
                {
                    Assets.Script.Engine.GameObjectPool.Destroy(m_effectHandle);
                    m_effectHandle = null;
                }
                else
                {
                    foreach (var particle in particleSystems)
                    {
                        particle.Stop();
                    }

                    yield return new WaitForSeconds(3);

                    Assets.Script.Engine.GameObjectPool.Destroy(m_effectHandle);
                    m_effectHandle = null;
                }

            }

            yield return null;
        }

        public void ActionEvent(ExploreEventActionTable exploreEventActionTable)
        {
            // The event ID is stored before the armed check, so a repeated event on an armed box
            // still replaces the ID that the pickup request will send.
            m_eventID = exploreEventActionTable.EventID;
            if (m_opened == false)
            {
                return;
            }

            // Only gold boxes are repositioned and become auto-move points; item and buff boxes
            // stay where they were placed.
            switch (m_rewardBoxType)
            {
                case RewardBoxType.Gold:
                    m_rewardGold = exploreEventActionTable.Value;
                    RandomPosition();
                    var logic = FindObjectOfType<ExplorationLogicScript>();
                    if (logic != null)
                    {
                        logic.AddAutoMovePoint(transform);
                    }

                    break;
                default:
                    break;
            }

            m_opened = false;
            if (m_startEffect != null)
            {
                m_effectHandle = Assets.Script.Engine.GameObjectPool.Instantiate(m_startEffect,
                    transform.position, transform.rotation);
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Picks a spot for a gold box around the player: the eight corners and edge midpoints of a
        /// square 3 units out on each side, such as player plus (-3, 0, +3). They are shuffled by
        /// swapping each slot with a random one. The first point that samples onto the navmesh
        /// within 3 units under the first area mask wins, then the same is tried with the second
        /// mask, and the player's own position is the last fallback.
        /// </summary>
        private void RandomPosition()
        {
            var playerPosition = Assets.Script.Engine.Engine.Instance.Player.Position;
            var positions = new[] {
                playerPosition + new Vector3(-3, 0, +3), playerPosition + new Vector3(0, 0, +3), playerPosition + new Vector3(3, 0, +3),
                playerPosition + new Vector3(+3, 0, 0), playerPosition + new Vector3(+3, 0, -3), playerPosition + new Vector3(0, 0, -3), playerPosition + new Vector3(-3, 0, -3), playerPosition + new Vector3(-3, 0, 0)
            };

            for (var i = 0; i < positions.Length; i++)
            {
                var swap = UnityEngine.Random.Range(0, positions.Length);
                if (i == swap)
                    continue;

                var swapPos = positions[i];
                positions[i] = positions[swap];
                positions[swap] = swapPos;
            }

            for (var i = 0; i < positions.Length; i++)
            {
                NavMeshHit hit;
                if (NavMesh.SamplePosition(positions[i], out hit, 3, 32) == false)
                    continue;

                transform.position = hit.position;
                return;
            }

            for (var i = 0; i < positions.Length; i++)
            {
                NavMeshHit hit;
                if (NavMesh.SamplePosition(positions[i], out hit, 3, 65) == false)
                    continue;

                transform.position = hit.position;
                return;
            }

            transform.position = playerPosition;
        }

        /// <summary>
        /// Open switches on these values, and the field attributes above cast them to int, so their
        /// order fixes Gold as 0, Buff as 1 and Item as 2.
        /// </summary>
        public enum RewardBoxType
        {
            Gold,
            Buff,
            Item,
        }
    }
}
