/*
 * Runs the guild agit scene. InitInherit points sync at the guild agit server and sets up the
 * flags: fixed keys and colors on a non-regular start, otherwise the player's guild emblem. It
 * then spawns the player at the "Respawn"-tagged object and reports the AGIT state. Each frame,
 * UpdateInherit ticks event info and time options, drains the guild agit packet queue, handles
 * clicks on creatures, and shows or hides the flag buff effects based on the guild shop's
 * remaining active time. Start creates one buff effect under each flag. OnEndGame, reached from
 * OnDestroy, the HUD's end-game event or a missing AgitInfo, tears those effects down, disconnects
 * the agit connector and restores the village net ID.
 */
using System;

using Assets.Script.Common;
using Assets.Script.Engine;

using
                                          ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

using UnityEngine;

namespace Assets.Script
{
    public class GuildAgitLogicScript : BaseLogicScript
    {
        #region 이벤트 NPC
        [Header("--------- Map Object ---------")]
        public CreatureScript m_taxManagerNpc;
        public CreatureScript m_shopManagerNpc;

        /// <summary>
        /// The creature argument is ignored; each NPC handler only forwards to the matching HUD
        /// button handler.
        /// </summary>
        public void OnShopNPC(CreatureScript creature)
        {
            m_guildAgitHUDScene.OnGuildAgitShopNpcButton();
        }

        public void OnTaxRewardNPC(CreatureScript creature)
        {
            m_guildAgitHUDScene.OnTaxRewardNpcButton();
        }

        public void OnBuffNPC(CreatureScript creature)
        {
            m_guildAgitHUDScene.OnGuildBuffNpcButton();
        }
        #endregion

        private GuildAgitHUDScene m_guildAgitHUDScene;

        private readonly TargetPacketProcessor m_targetPacketProcessor = new TargetPacketProcessor();
        /// <summary>
        /// Runs the base guild-info update before refreshing the HUD, and returns true so
        /// ProcessPacketInherit reports the packet as handled.
        /// </summary>
        public bool OnGuildNotifyUpdate(GuildInfoUpdateNotifyPacket packet)
        {
            OnGuildNotifyInfoUpdate(packet);
            m_guildAgitHUDScene.OnUpdateNotyInfo(packet);
            return true;
        }

        private void Start()
        {
            // On a non-regular start the effects are shown, and they stay shown because
            // UpdateEvent returns early in that case.
            if (!Engine.Engine.Instance.IsRegularStart)
            {
                m_guildFlagBuffEnable = true;
            }
            else
            {
                m_guildFlagBuffEnable = false;
            }
            // m_guildFlagBuff is parallel to m_guildFlag: the effect at index i is a child of flag
            // i.
            m_guildFlagBuff = new GameObject[m_guildFlag.Length];
            for (int i = 0; i < m_guildFlag.Length; i++)
            {
                m_guildFlagBuff[i] = CreateGuildFlagBuffEffect(m_guildFlag[i].gameObject);
                m_guildFlagBuff[i].SetActive(m_guildFlagBuffEnable);
            }
        }

        private void OnDestroy()
        {
            OnEndGame();
        }

        private GameObject CreateGuildFlagBuffEffect(GameObject guildFlag)
        {
            GameObject effect = (GameObject)Instantiate(m_guildFlagBuffPrefab);
            // The effect is parented to the flag with zeroed local position and identity rotation,
            // so it sits at the flag's own origin and follows it.
            effect.transform.parent = guildFlag.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localScale = new Vector3(1.33f, 1.33f, 1.33f);
            return effect;
        }

        protected override HUDScene InitUI()
        {
            // The UI scene is switched before the lookup. The HUD is then fetched from the
            // container's children and cached for the NPC handlers, the notify handler and the
            // network close callback.
            Engine.Engine.Instance.UIContainer.SceneChange(UIContainer.SceneType.SceneGuildAgit);
            m_guildAgitHUDScene = Engine.Engine.Instance.UIContainer.GetComponentInChildren<GuildAgitHUDScene>();
            // After this, the HUD's end-game event runs the same teardown as OnDestroy, and guild
            // info updates reach the time option wrapper.
            m_guildAgitHUDScene.OnEndGameEvent += OnEndGame;
            m_guildAgitHUDScene.OnUpdateGuildInfo += OnUpdateGuildInfo;
            return m_guildAgitHUDScene;
        }

        protected override void UpdateInherit()
        {
            Engine.Engine.Instance.EventInfoManager.Update();
            m_timeOptionManagerWrap.Update();
            // The network is drained before click handling and the effect toggle, so packets
            // received this frame are applied first.
            ProcessGuildAgitNetwork();
            SelectCommunityCreature();
            UpdateEvent();
        }

        protected void UpdateEvent()
        {
            if (!Engine.Engine.Instance.IsRegularStart)
            {
                return;
            }
            // 길드의 정자 이펙트 관리
            TimeSpan time = Engine.Engine.Instance.GuildManager.GetShopActiveEndTimeSec();
            // Zero or negative remaining time disables the effect; for example, 90 seconds left
            // gives true and 0 gives false. While it stays disabled, the shop table ID is reset to
            // -1 on every frame.
            m_guildFlagBuffEnable = time.TotalSeconds > 0;
            if (!m_guildFlagBuffEnable)
            {
                Engine.Engine.Instance.GuildManager.SetGuildBuffAShopTableID(-1);
            }
            // After OnEndGame sets the array to null, this check keeps later frames from touching
            // destroyed effects.
            if (m_guildFlagBuff != null)
            {
                for (int i = 0; i < m_guildFlagBuff.Length; i++)
                {
                    // SetActive is only called when the state actually differs from the current
                    // one.
                    if (m_guildFlagBuffEnable != m_guildFlagBuff[i].activeSelf)
                    {
                        m_guildFlagBuff[i].SetActive(m_guildFlagBuffEnable);
                    }
                }
            }
        }

        /// <summary>
        /// The whole time option set is replaced and then reapplied to the local player, so options
        /// missing from info no longer apply.
        /// </summary>
        public void OnUpdateGuildInfo(TimeOptionInfo[] info)
        {
            m_timeOptionManagerWrap.ReplaceAll(info);
            m_timeOptionManagerWrap.ApplyAll(Engine.Engine.Instance.Player);
        }

        public void OnUpdateNotyInfo()
        {
        }

        #region 크레딧
        public void LoadCreditScene()
        {
            Engine.Engine.Instance.LoadPeaceLevel("Credit_Stage", true);
        }
        #endregion

        private void SelectCommunityCreature()
        {
            // While user control is halted, clicks are ignored entirely.
            if (Engine.Engine.Instance.UserControlHalt.Halt)
            {
                return;
            }

            Collider col = Engine.Engine.Instance.ColliderPicker.GetClickTouchCollider(new[] { "Creature" });

            if (col != null)
            {
                CreatureScript creature = col.gameObject.GetComponent<CreatureScript>();
                Vector3 vec = Engine.Engine.Instance.ColliderPicker.GetScreenPos();

                if (creature != null)
                {
                    // Clicking your own character opens the emotion dialog at the click's screen
                    // position, truncated to ints. Clicking any other user opens the community
                    // menu for that user.
                    if (creature.IsMySelf)
                    {
                        m_attachComponent.CreateEmotionDialog((int)vec.x, (int)vec.y);
                    }
                    else if (creature.CreatureType == CreatureType.USER)
                    {
                        ContextMenuAction menu = Engine.Engine.Instance.ContentsLogicManager.Get<ContextMenuAction>();
                        menu.OpenCommunityMenu(creature.ExtractInfo(), creature.UserID, vec, false);
                    }
                }

                // This runs independently of the creature branch. An object with an action but no
                // CreatureScript still gets onClick, with a null creature.
                CreatureActionScript action = col.gameObject.GetComponent<CreatureActionScript>();

                if (action != null)
                {
                    action.onClick.Invoke(creature);
                }
            }
        }

        public override VillageUserState CurrentVillageUserState
        {
            get
            {
                return VillageUserState.AGIT;
            }
        }

        protected override SceneLogicType GetSceneLogicType()
        {
            return SceneLogicType.GuildAgit;
        }
        protected override void InitInherit()
        {
            // Sync is directed at the guild agit server before any player or network work in this
            // method.
            Engine.Engine.Instance.HasToSync = SyncTo.GuildAgitServer;
            // The player starts with net ID 0. ChangeUserStateNormal at the end switches it to
            // AgitInfo.PlayerAgitNetID.
            NetID netID = new NetID(0);
            if (!Engine.Engine.Instance.IsRegularStart)
            {
                if (m_guildFlag != null)
                {
                    for (int i = 0; i < m_guildFlag.Length; ++i)
                    {
                        GuildFlagScirpt flag = m_guildFlag[i];
                        flag.SetFlagKey(1);
                        flag.SetFlagMainMarkKey(1);
                        flag.SetFlagSubMarkKey(1);
                        flag.SetFlagBaseColor(Color.white);
                        flag.SetFlagLineColor(Color.red);
                    }
                }
            }
            else
            {
                // On a regular start, missing agit info ends the scene before the player is
                // spawned.
                if (Engine.Engine.Instance.AgitInfo == null
                    )
                {
                    OnEndGame();
                    return;
                }
                GuildInfo guildInfo;
                // Flags keep their scene defaults when the player's guild info can't be read.
                if (m_guildFlag != null && Engine.Engine.Instance.GuildManager.GetMyGuildInfo(out guildInfo))
                {
                    for (int i = 0; i < m_guildFlag.Length; i++)
                    {
                        m_guildFlag[i].UpdateFromGuildEmblemInfo(guildInfo.GuildEmblem);
                    }
                }
            }

            // The scene must contain an object tagged "Respawn"; only its position and yaw are
            // used for the spawn.
            var spawnSpot = GameObject.FindGameObjectWithTag("Respawn");
            InitPlayer(spawnSpot.transform.position, spawnSpot.transform.rotation.eulerAngles.y, netID);
            Engine.Engine.Instance.Player.GrabWeapon(false);
            // The local list holds only the player; other users are created through
            // OnVillageUserEnter.
            m_creatures = new CreatureScript[1];
            m_creatures[0] = Engine.Engine.Instance.Player;
            IEngine engine = Engine.Engine.Instance;
            DisplayCreatureState(VillageUserState.AGIT, engine.Player, engine.MapID, engine.MatchingRoomID);

            ChangeUserStateNormal();
        }

        protected override void OnEndGame()
        {
            // A second OnEndGame call, such as the HUD event followed by OnDestroy, finds the
            // array already null and skips this teardown.
            if (m_guildFlagBuff != null)
            {
                for (int i = 0; i < m_guildFlagBuff.Length; i++)
                {
                    Destroy(m_guildFlagBuff[i].gameObject);
                    m_guildFlagBuff[i] = null;
                }
                m_guildFlagBuff = null;
            }

            if (Engine.Engine.Instance.GuildAgitServerConnector != null)
            {
                Engine.Engine.Instance.GuildAgitServerConnector.Disconnect();
            }

            // The player's identity is put back to its village net ID, undoing the agit ID set in
            // ChangeUserStateNormal.
            Engine.Engine.Instance.Player.SetNetID(Engine.Engine.Instance.VillageNetID.RawValue);
        }
        /// <summary>
        /// Every state records the match map and room on the creature. AGIT also clears the state
        /// bubble and hides the guild name and mark; other states change nothing else here.
        /// </summary>
        public static void DisplayCreatureState(VillageUserState state, CreatureScript user, MapID mapID, int matchRoomID)
        {
            user.MatchMapID = mapID;
            user.MatchRoomID = matchRoomID;

            if (state == VillageUserState.AGIT)
            {
                user.CreateStateDisplayBubble(false, string.Empty);
                user.CreatureMark.SetChangeGuildName(string.Empty, string.Empty);
                user.CreatureMark.SetVisibleGuildMark(false);
                return;
            }
        }
        private void OnVillageUserEnter(VillageUserEnterPacket packet, bool isMyteam, bool isGrabWeapon)
        {
            // The asset heap is flushed before the user object is created.
            AssetBundleUtil.FlushAssetsHeap();
            CreatureScript user = VillageLogicPackProcessScript.CreateVillageUser(packet, isMyteam, isGrabWeapon);
            DisplayCreatureState(packet.State, user, packet.MapID, packet.MatchRoomID);
        }

        private void OnVillageUserLeave(VillageUserLeavePacket packet)
        {
            VillageLogicPackProcessScript.OnVillageUserLeave(packet);
        }
        private void ProcessGuildAgitNetwork()
        {
            // The first callback ignores its packet and resends the AGIT state. The second
            // disconnects from the agit server and sends the player back to the village through
            // the HUD. When the call returns false, no packets are drained this frame.
            bool result = Engine.Engine.Instance.ServerConnector.ProcessGuildAgitNetwork(
                p =>
                {
                    ChangeUserStateNormal();
                },
                () =>
                {
                    Engine.Engine.Instance.GuildAgitServerConnector.Disconnect();
                    m_guildAgitHUDScene.OnComebackVillageButton();
                }
            );
            if (!result)
            {
                return;
            }
            IPacket packet = Engine.Engine.Instance.GuildAgitNetwork.PopSinglePacket();
            // Pops until the queue is empty. The chat manager gets each packet first, and only
            // packets it declines go on to ProcessGuildAgitPacket.
            while (packet != null)
            {
                Debug.Log("ProcessGuildAgitNetwork::ReceivePacket");
                if (!Engine.Engine.Instance.ChatManager.ProcessGuildAgitPacket(packet))
                {
                    ProcessGuildAgitPacket(packet);
                }
                packet = Engine.Engine.Instance.GuildAgitNetwork.PopSinglePacket();
            }
        }

        /// <summary>
        /// Announces the AGIT state to the agit server and clears every other creature, leaving
        /// only the player. It then switches the player to its agit net ID and sets
        /// OnAllCharacterController to false.
        /// </summary>
        private void ChangeUserStateNormal()
        {
            Engine.Engine.Instance.GuildAgitNetwork.Send(new VillageChangeUserStatePacket(CurrentVillageUserState), true);
            Engine.Engine.Instance.CreatureRepository.ClearButMe();
            Engine.Engine.Instance.Player.SetNetID(Engine.Engine.Instance.AgitInfo.PlayerAgitNetID);
            Engine.Engine.Instance.OnAllCharacterController = false;
        }

        /// <summary>
        /// Only GuildInfoUpdateNotify is handled here. Every other packet goes to the target
        /// processor, whose result is returned.
        /// </summary>
        protected override bool ProcessPacketInherit(IPacket packet)
        {
            switch (packet.ID)
            {
                case PacketID.GuildInfoUpdateNotify: return OnGuildNotifyUpdate((GuildInfoUpdateNotifyPacket)packet);
            }
            return m_targetPacketProcessor.ProcessPacket(packet);
        }

        protected override void ProcessVillagePacketInherit(IPacket packet)
        {
        }

        private void OnVillageUserGuildNameChanged(VillageUserGuildNameChangedPacket packet)
        {
        }

        /// <summary>
        /// The target processor receives any packet ID not listed. ClientUpdaterNotify uses an as
        /// cast, so a packet of another type arrives there as null rather than throwing.
        /// </summary>
        protected void ProcessGuildAgitPacket(IPacket packet)
        {
            switch (packet.ID)
            {
                case PacketID.VillageUserEnter:
                    // Entering users are always created as teammates without a drawn weapon.
                    OnVillageUserEnter((VillageUserEnterPacket)packet, true, false);
                    break;

                case PacketID.VillageUserLeave:
                    OnVillageUserLeave((VillageUserLeavePacket)packet);
                    break;

                case PacketID.VillageUserGuildNameChanged:
                    OnVillageUserGuildNameChanged((VillageUserGuildNameChangedPacket)packet);
                    break;

                case PacketID.ClientUpdaterNotify:
                    ClientUpdaterNotify(packet as ClientUpdaterNotifyPacket);
                    break;

                default:
                    m_targetPacketProcessor.ProcessPacket(packet);
                    break;

            }
        }

        #region 길드 데이터 업데이트
        private CreatureScript[] m_creatures;
        #endregion

        #region 길드 버프 정자 관리
        [Header("--------- Effect ---------")]
        public GameObject m_guildFlagBuffPrefab;
        /// <summary>
        /// Created in Start and destroyed in OnEndGame.
        /// </summary>
        private GameObject[] m_guildFlagBuff;
        public GuildFlagScirpt[] m_guildFlag;
        /// <summary>
        /// Recomputed each frame in UpdateEvent on a regular start; otherwise fixed at true by
        /// Start.
        /// </summary>
        private bool m_guildFlagBuffEnable;
        #endregion
    }
}
