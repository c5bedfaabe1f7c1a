/*
 * Runs the village duel zone scene through the base logic hooks. InitUI builds a CombatUI in
 * village battle mode, and InitInherit syncs to the village server and spawns the player at
 * m_enterTransform. StartInherit then reports the VILLAGE_BATTLE state, OnEndGame reports
 * VILLAGE_NORMAL, and OnDestoryInherit saves the exit pose. Village packets for user enter and
 * leave are handled here, and every other village packet goes to m_targetPacketProcessor.
 */
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;

using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine.Effect;

using UnityEngine;

namespace Assets.Script
{
    public class VillageBattleZoneLogicScript : BaseLogicScript
    {
        /// <summary>
        /// Passes OnEndGame to CombatUI as its end callback and returns CombatUI's own HUD scene,
        /// after switching that HUD to village battle mode.
        /// </summary>
        protected override HUDScene InitUI()
        {
            m_combatUI = new CombatUI(OnEndGame, this);
            m_combatUI.CombatHUDScene.SetVillageBattleZoneMode();
            return m_combatUI.CombatHUDScene;
        }

        protected override void UpdateInherit()
        {
            // m_combatUI is assigned in InitUI, so this guard skips the update until it exists.
            if(m_combatUI != null)
            {
                m_combatUI.Update();
            }

            CheckQuitButton(); //뒤로가기 처리
        }

        protected override void InitInherit()
        {
            // The sync target is set before the player is created.
            Engine.Engine.Instance.HasToSync = SyncTo.VillageServer;
            // Only the yaw of m_enterTransform is used. That transform must be assigned on the
            // component, or this line throws.
            InitPlayer(m_enterTransform.position, m_enterTransform.rotation.eulerAngles.y, Engine.Engine.Instance.VillageNetID);
            Engine.Engine.Instance.Player.Stand();

            if(m_combatUI != null)
            {
                m_combatUI.CombatHUDScene.InitializeCombatChat();
            }

            // Scene-placed monsters become local dummies only when running in the editor.
            if(global::Util.IsEditor == true)
            {
                InitDummy();
            }
        }

        /// <summary>
        /// Walks every CreatureScript in the scene and keeps only monster types. For each one it
        /// builds a CreatureInfo from the creature's own class, net ID, max HP and level, with zero
        /// exp, no equipment, no skills and no elemental or time options. It then inits the
        /// creature as locally controlled, registers it in the repository and starts its AI.
        /// </summary>
        private void InitDummy()
        {
            var creatures = FindObjectsOfType(typeof(CreatureScript));
            foreach(CreatureScript eachCreature in creatures)
            {
                if(CreatureTypeHelper.IsMonsterType(eachCreature.CreatureType) == true)
                {
                    var newData = new CreatureInfo(eachCreature.CreatureType,
                                                   string.Empty,
                                                   NameTable.GetFullName(eachCreature.m_nameID),
                                                   eachCreature.ClassID,
                                                   eachCreature.NetID,
                                                   eachCreature.Stat.m_maxHp,
                                                   level: eachCreature.Stat.Level,
                                                   exp: Exp.Zero,
                                                   equipItems: null,
                                                   masteredSkillGrownIDs: new SkillGrownID[0],
                                                   elementalType: ElementalType.None, elementalInfos: new ElementalInfo[0],
                                                   timeOptionInfos: new TimeOptionInfo[0]);

                    eachCreature.InitCreature(newData,
                                              isUnderMyControl: true,
                                              isMySelf: false,
                                              isMyTeam: false,
                                              addToRepository: true,
                                              higherLightQuality: CreatureShaderUtil.LightQuality.OnePixelLight,
                                              hasToShowDisappearEffect: true);

                    eachCreature.InitAI();
                    eachCreature.DoNotSendPacket = true; //이 packet 을 보내면, 해당 정보를 가진 monster 는 mob.txt 에 정의된 정보가 아닌 server.txt 에 등록된 정보를 이용하게 됨.
                }
            }
        }

        /// <summary>
        /// Acts only when the back button is pressed and the HUD exists. It pops one dialog, and
        /// the system dialog is hidden only when PopList returns true.
        /// </summary>
        protected override void CheckQuitButton()
        {
            if(IsPressBackButton() == false)
            {
                return;
            }

            if(m_combatUI.CombatHUDScene == null)
            {
                return;
            }

            bool res = DialogManager.PopList();

            if(res == true)
            {
                m_combatUI.CombatHUDScene.ShowSystemDialog(false);
            }
        }

        /// <summary>
        /// Matches the state value sent to the village server in ChangeUserStatePvp.
        /// </summary>
        public override VillageUserState CurrentVillageUserState
        {
            get
            {
                return VillageUserState.VILLAGE_BATTLE;
            }
        }

        protected override SceneLogicType GetSceneLogicType()
        {
            return SceneLogicType.VillageBattle;
        }

        /// <summary>
        /// Fighting is always allowed in this zone.
        /// </summary>
        protected override bool GetCanFight()
        {
            return true;
        }

        protected override void OnEndGame()
        {
            if(Engine.Engine.Instance.VillageNetworkIsAlive == true) //village에 접속중이며
            {
                //village로 나간다고 알림. iexit을 할수 있기 때문에, 대기실에도 돌아가지 않으며 village 에서도 출구로 내보내지지 않음.
                Engine.Engine.Instance.VillageNetwork.Send(new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL), true);
            }
            // Runs whether or not the village network is alive, so the select-PC flow is reached
            // even when the network is down.
            OnGotoSelectPC();
        }

        /// <summary>
        /// Handles no packets itself and returns false for every one.
        /// </summary>
        protected override bool ProcessPacketInherit(IPacket packet)
        {
            return false;
        }

        protected override void ProcessVillagePacketInherit(IPacket packet)
        {
            //village로 부터 받은 packet을 처리할때 non-packet으로부터 instantiate된 instance에만 보낼 수 있는 packet만 처리하면 됨.
            switch(packet.ID)
            {
                case PacketID.VillageUserEnter: //user의 경우 처음 마을에 접속시 get player list. village에 들어온 user가 있을때 .
                    // This file's own handler is used, not the shared enter handler, so no state
                    // bubble is drawn.
                    OnVillageUserEnter( ( VillageUserEnterPacket ) packet);
                    break;

                case PacketID.VillageUserLeave: //village에서 user가 나가거나, village를 이동했을때
                    OnVillageUserLeave( ( VillageUserLeavePacket ) packet);
                    break;

                default:
                    // Every village packet other than user enter and leave is handed to the target
                    // packet processor.
                    m_targetPacketProcessor.ProcessPacket(packet);
                    break;
            }
        }

        /// <summary>
        /// Joining users are created as not on my team and holding their weapon. Unlike the shared
        /// enter handler, this skips the asset heap flush and the state bubble.
        /// </summary>
        private void OnVillageUserEnter(VillageUserEnterPacket packet)
        {
            VillageLogicPackProcessScript.CreateVillageUser(packet, false, true);
        }

        /// <summary>
        /// A NetID missing from the repository is ignored. Unlike the shared leave handler, no
        /// asset heap flush follows the destroy.
        /// </summary>
        private void OnVillageUserLeave(VillageUserLeavePacket packet)
        {
            CreatureScript creature = Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
            if(creature == null)
            {
                return;
            }
            creature.DestroyNow(true);
        }

        protected override void StartInherit()
        {
            // The base start logic runs before the PvP state is applied.
            base.StartInherit();

            ChangeUserStatePvp();
        }

        /// <summary>
        /// Enables all character controllers, shows the duel zone name with an empty second label,
        /// and makes the player unable to die. It then announces VILLAGE_BATTLE, but only while the
        /// village network is alive.
        /// </summary>
        private void ChangeUserStatePvp()
        {
            Engine.Engine.Instance.OnAllCharacterController = true;
            CombatUI.CreateRoomNameDisplay(UIStringDatas.GetStringData(UIStringDatas.StringData.DuelZone), string.Empty);
            Engine.Engine.Instance.Player.Undeadable = true;

            //village로의 join을 성공하면, 다른 네트워크에 완전히 join되어 있는 상태(user와의 등장 packet 교환)이므로 village로 join이 완료되었다고 알림.
            if(Engine.Engine.Instance.VillageNetworkIsAlive == true)
            {
                Engine.Engine.Instance.VillageNetwork.Send(new VillageChangeUserStatePacket(VillageUserState.VILLAGE_BATTLE), true);
            }
        }

        protected override void OnDestoryInherit()
        {
            base.OnDestoryInherit();
            // Stores the exit transform's position and yaw on the Engine as a position backup.
            // m_exitTransform must be assigned, or this line throws.
            Engine.Engine.Instance.VillagePlayerPositionBackup = new VillagePlayerPositionBackUp(true, m_exitTransform.position, m_exitTransform.rotation.eulerAngles.y);
        }

        public override void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
        {
            //필드에 들어가면, 일단 Player 있는 NetID 변경하고 원래있던 나의 아바타는 파괴한다.
            Engine.Engine.Instance.Player.SetNetID(Engine.Engine.Instance.VillageNetID.RawValue); //PlayerScript username,ip,network...등등 신경 안쓴다.
            // Runs after the player's net ID is switched to the village ID.
            Engine.Engine.Instance.CreatureRepository.ClearButMe();
        }

        #region Field
        /// <summary>
        /// Spawn pose read in InitInherit.
        /// </summary>
        public Transform m_enterTransform;
        /// <summary>
        /// Pose saved as the village position backup in OnDestoryInherit.
        /// </summary>
        public Transform m_exitTransform;
        /// <summary>
        /// Receives every village packet that the switch above does not handle.
        /// </summary>
        private readonly TargetPacketProcessor m_targetPacketProcessor = new TargetPacketProcessor();
        #endregion
    }
}
