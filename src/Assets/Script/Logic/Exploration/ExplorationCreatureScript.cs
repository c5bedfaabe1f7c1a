/*
 * Spawn point that turns its m_prefab into a live creature through the parent
 * ExplorationRespawnManagerScript. Spawn obtains the instance from the manager and resolves its
 * level. It then resets the instance, builds a CreatureInfo, and calls InitCreature, Spawn,
 * Validate and InitAI in that order. Finally it sets the start position and the monster-way
 * destination. The respawn count is kept in the engine's CreatureRepository under this object's
 * NetID rather than in a field.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Logic.Exploration
{
    public class ExplorationCreatureScript : NetIDScript
    {
        public GameObject m_prefab;

        /// <summary>
        /// Reads and writes the engine's CreatureRepository keyed by NetID instead of storing the
        /// value on the component.
        /// </summary>
        public int RespawnCount
        {
            get
            {
                return Engine.Engine.Instance.CreatureRepository.GetRespawnCount(NetID);
            }
            set
            {
                Engine.Engine.Instance.CreatureRepository.SetRespawnCount(NetID, value);
            }
        }

        public Level CreatureLevel { get; set; }
        public Vector3 Position
        {
            get
            {
                return transform.position;
            }
        }

        public float RotationY
        {
            get
            {
                return transform.eulerAngles.y;
            }
        }

        /// <summary>
        /// CreatureScript on the prefab asset itself, read only for its ExplorationCreatureID. It
        /// is null when m_prefab is unset.
        /// </summary>
        private CreatureScript m_prefabCreature;
        private ExplorationRespawnManagerScript m_manager;

        private void Awake()
        {
            m_manager = GetComponentInParent<ExplorationRespawnManagerScript>();
            m_prefabCreature = (null != m_prefab ? m_prefab.GetComponent<CreatureScript>() : null);
        }

        /// <summary>
        /// Returns without changes when the manager yields no creature. position and rotationY
        /// place the instance, while the placeholder's own Position is used for the navmesh check
        /// and the start position.
        /// </summary>
        public void Spawn(bool isHost, int respawnCount, int hpCoverageValue, bool hpCoverageManPercent, Vector3 position, float rotationY, bool spawnDoNotSendPacket, bool spawnStandAnimation)
        {
            var creature = m_manager.SpawnMonster(m_prefab, NetID, position, rotationY);
            if (creature == null)
            {
                return;
            }

            creature.name = "[ExplorationCreature]" + m_prefab.name;

            // Level priority: the table entry for this map and creature ID if it is not Invalid.
            // Otherwise, if the current level is Zero or Invalid, the map's CreatureLevel is used,
            // and the level stays Invalid when the map has no info. Any other level assigned
            // earlier is kept.
            if (ExploreCreatureLvTable.Get(Engine.Engine.Instance.MapID.RawValue,
                        m_prefabCreature.ExplorationCreatureID) != Level.Invalid)
            {
                CreatureLevel = ExploreCreatureLvTable.Get(Engine.Engine.Instance.MapID.RawValue,
                            m_prefabCreature.ExplorationCreatureID);
            }
            else if (CreatureLevel == Level.Zero || CreatureLevel == Level.Invalid)
            {
                CreatureLevel = Level.Invalid;

                // 레벨 정보로 보정한다.
                var mapInfo = MapTable.Get(Engine.Engine.Instance.MapID);
                if (mapInfo != null)
                {
                    CreatureLevel = mapInfo.CreatureLevel;
                }
            }

            {
                // Respawn 상태로 활성화 한다.
                creature.Respawn = true;
                creature.Activate = true;

                // 기본 설정
                creature.Position = position;
                creature.RotationY = rotationY;
                // The state is reset before InitCreature so initialization starts from no state.
                creature.ForceNullState();
                creature.MarkDisabled = false;
                creature.HideIndicator = false;
                creature.ShouldShowHpGauge = true;

                // 생성 애니메이션을 출력하지 않을 시 스폰 연출을 하지 않도록 설정
                var doNotSpawn = !spawnDoNotSendPacket && !spawnStandAnimation;

                // 게임 초기화
                var info = new CreatureInfo(creature.CreatureType, "", NameTable.Get(creature.m_nameID), creature.ClassID, NetID,
                    creature.Stat.m_maxHp, CreatureLevel, new Exp(0L), null, new SkillGrownID[0], new TimeOptionInfo[0], ElementalType.None, new ElementalInfo[0]);

                // ExplorationCreature가 있는 층은 MonsterWay 에서 체크
                NavMeshHit navMeshHit;
                // Samples the navmesh within 0.2 units of the placeholder's position with area
                // mask 8; monster-way movement is enabled only when a hit is found.
                var hasNavMesh = NavMesh.SamplePosition(Position, out navMeshHit, .2f, 8);
                if (hasNavMesh)
                {
                    // 몬스터웨이를 설정해준다.
                    creature.EnableMonsterWay();
                }

                // InitCreature consumes the info built above. The Spawn call that follows passes
                // DealsWhenSpawn only if spawnDoNotSendPacket or spawnStandAnimation is true; with
                // both false it passes null.
                creature.InitCreature(info, isHost, false, !CreatureTypeHelper.IsEnemyType(creature.CreatureType), true, CreatureShaderUtil.LightQuality.OnePixelLight, true, false, false, -1, null, true, KillChildrenOption.None, false);

                // 스폰 동작을 수행한다.
                creature.Spawn(creature.Position, creature.RotationY, doNotSpawn ? null : creature.DealsWhenSpawn, null, spawnDoNotSendPacket, spawnStandAnimation);
                // Applies the HP coverage arguments after spawning, before the AI is initialized.
                creature.Validate(hpCoverageValue, hpCoverageManPercent);

                // 인공 지능을 초기화한다.
                creature.InitAI();

                // 리젠 카웃트를 설정한다.
                creature.RespawnCount = respawnCount;

                // 최초 위치를 세팅해준다.
                var validStartPosition = Position;
                // The start point is snapped with GetValidPosition only when the creature is on a
                // valid navmesh; otherwise the raw placeholder position is used.
                if (creature.IsOnValidNavMesh())
                {
                    validStartPosition = creature.GetValidPosition(validStartPosition);
                }

                creature.SetStartPosition(validStartPosition);
                // Without a WalkTarget, the monster-way destination falls back to the manager's
                // own position.
                if (m_manager.WalkTarget == null)
                {
                    creature.ExplorationMonsterWayPosition = m_manager.transform.position;
                }
                else
                {
                    creature.ExplorationMonsterWayPosition = m_manager.WalkTarget.position;
                }
            }
        }
    }
}
