/*
 * Runs the party camp scene. It switches the UI to the camp HUD and places the local player at the
 * first of four tagged respawn points. It then keeps up to three other party members at the
 * remaining points as they join, leave or change equipment. The four creature slots line up by
 * index with the four respawn points, and slot 0 holds the local player once InitInherit has run.
 * InitInherit must run before any member is added, because adding reads the respawn array it
 * fills. No packets are handled here and fighting is disabled.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary;
using Assets.Script.Common;
using ResourceProcessScript;

namespace Assets.Script
{
    public class PartyCampLogicScript : BaseLogicScript
    {
        /// <summary>
        /// Four fixed slots: index i stands at respawn point i, and a null entry marks a free slot.
        /// </summary>
        private readonly CreatureScript[] m_creatures = new CreatureScript[4];
        /// <summary>
        /// Filled in InitInherit in tag order A to D, so index 0 is the player's point.
        /// </summary>
        private GameObject[] m_respawns;

        private PartyCampHUDScene m_partyCampScene;

        #region public methods
        public PartyCampLogicScript()
            : base()
        {
        }
        #endregion
        #region BaseLogicScript Methods
        protected override HUDScene InitUI()
        {
            Engine.Engine.Instance.UIContainer.SceneChange(UIContainer.SceneType.ScenePartyCamp);

            m_partyCampScene = Engine.Engine.Instance.UIContainer.GetComponentInChildren<PartyCampHUDScene>();
            // These subscriptions route the HUD's village-enter event and apply-all-time-options
            // event to this script's handlers.
            m_partyCampScene.OnVillageEnter += GoToVillage;
            m_partyCampScene.OnApplyAllTimeOption += OnApplyAllTimeOptions;

            return m_partyCampScene;
        }


        protected override void UpdateInherit()
        {
            CheckQuitButton();

            Engine.Engine.Instance.EventInfoManager.Update();
        }

        public override VillageUserState CurrentVillageUserState
        {
            get { return VillageUserState.CAMP; }
        }

        protected override SceneLogicType GetSceneLogicType()
        {
            return SceneLogicType.PartyCamp;
        }

        protected override void InitInherit()
        {
            Engine.Engine.Instance.HasToSync = SyncTo.GameServer;

            m_respawns = new GameObject[] { 
                            GameObject.FindGameObjectWithTag("RespawnA"), 
                            GameObject.FindGameObjectWithTag("RespawnB"), 
                            GameObject.FindGameObjectWithTag("RespawnC"), 
                            GameObject.FindGameObjectWithTag("RespawnD")};

            // 캐릭터 A위치에 플레이어캐릭터 생성
            Engine.Engine.Instance.CreateMyPlayer(m_respawns[0].transform.position,
                 m_respawns[0].transform.rotation.eulerAngles.y, 0, GetCharacterLightPrefab(), gameObject.GetComponent<CreatureEventScript>(), m_timeOptionManagerWrap);
            // Taking slot 0 here means the member-adding loop never places anyone at respawn A.
            // Removal and item changes start at index 1, so they never touch the player.
            m_creatures[0] = Engine.Engine.Instance.Player;
            Engine.Engine.Instance.InventoryManager.SetLogicScript(this);
        }

        protected override void OnEndGame()
        {
        }

        protected override bool ProcessPacketInherit(IPacket packet)
        {
            return false;
        }

        protected override void ProcessVillagePacketInherit(IPacket packet)
        {
        }

        protected override bool GetCanFight()
        {
            return false;
        }

        #endregion

        #region handlers

        public void GoToVillage()
        {
            Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
        }

        /// <summary>
        /// Puts the new member into the first null slot, at that slot's respawn point. With slot 0
        /// taken by the player, the first join lands at index 1 (respawn B). When all four slots
        /// are full, no creature is created.
        /// </summary>
        public void CreatePartyMember(CreatureInfo creatureInfo)
        {        
            for (int i = 0; i < m_creatures.Length; i++)
            {
                if (m_creatures[i] == null)
                {
                    // 2~4번째 캐릭에 멤버 추가
                    m_creatures[i] = CreatePartyMember(creatureInfo, m_respawns[i].transform.position, 
                            m_respawns[i].transform.rotation.eulerAngles.y);
                    break;
                }
            }
        }

        public void RemovePartyMember(UserID userID)
        {
            // Starts at 1 so the local player in slot 0 is never matched or destroyed.
            for (int i = 1; i < m_creatures.Length; i++)
            {
                if (m_creatures[i] == null)
                {
                    continue;
                }

                if (m_creatures[i].UserID == userID)
                {
                    var creature = m_creatures[i];
                    if (creature != null)
                    {
                        creature.DestroyNow(true);
                        AssetBundleUtil.FlushAssetsHeap();
                    }
                    // Clearing the slot lets a later CreatePartyMember call reuse it.
                    m_creatures[i] = null;
                    break;
                }
            }
        }
        #endregion
        /// <summary>
        /// Sets the member's user ID on the new creature so that removal and item changes can later
        /// find it by UserID. The creature shows a name mark but no HP bar.
        /// </summary>
        private CreatureScript CreatePartyMember(CreatureInfo playerInfo, Vector3 position, float rotateY)
        {
            AssetBundleUtil.FlushAssetsHeap();
            CreatureScript creature = Engine.Engine.Instance.InstantiateCreature(playerInfo.ClassID, position, rotateY);
            creature.SetUserID(playerInfo.UserID);
            creature.HasHpBar = false;
            creature.HasNameMark = true;

            creature.InitCreature(playerInfo, false, false, true);
            creature.GrabWeapon(false);
            return creature;
        }

        /// <summary>
        /// Re-dresses the matching member by unequipping everything and then equipping the given
        /// set with asynchronous asset loading. An unknown user ID changes nothing, and so does the
        /// player's own ID, since slot 0 is skipped.
        /// </summary>
        public void OnMemberItemChanged(UserID userId, InventoryItem[] equipItems)
        {
            for (int i = 1; i < m_creatures.Length; i++)
            {
                if (m_creatures[i] == null)
                {
                    continue;
                }

                if (m_creatures[i].UserID == userId)
                {
                    m_creatures[i].UnEquipAllItems();
                    m_creatures[i].EquipItems(equipItems, LoadPolicy.AsyncAsset);
                    AssetBundleUtil.FlushAssetsHeap();
                    break;
                }
            }
        }
        
        /// <summary>
        /// Applies the time options to the local player only, and does nothing while the wrapper is
        /// null.
        /// </summary>
        private void OnApplyAllTimeOptions()
        {
            if (TimeOptionManagerWrap != null)
            {
                TimeOptionManagerWrap.ApplyAll(Engine.Engine.Instance.Player);
            }
        }
    }
}
