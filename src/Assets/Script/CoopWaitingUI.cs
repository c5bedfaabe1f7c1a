/*
 * Drives the pre-battle waiting room for multi-battle modes. It sets up an offset show-window
 * camera holding the local player's avatar and shows the room dialog through AttachComponent. It
 * then keeps that dialog and the chat tabs in step as members join, leave and get ready.
 * OnMemberJoin and OnMemberLeave change m_showWindowMembers and the WaitingRoomCreatureHandler,
 * and UpdateMultiDialogData then redraws the dialog and repositions the avatars. Lock freezes
 * leaves during the countdown, and Dispose reverses the constructor's scene changes: lights, fog,
 * camera, chat tabs and avatars.
 */
using System;
using System.Linq;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    public class CoopWaitingUI : AbstractWaitingUI
    {
        /// <summary>
        /// The map display name from MapTable, or empty when the map ID has no table entry.
        /// </summary>
        private readonly string m_title;
        private readonly AttachComponent m_attachComponent;

        /// <summary>
        /// Added to the instantiated camera's position.
        /// </summary>
        private Vector3 OFFSET = new Vector3(1000, 1000, 1000);

        /// <summary>
        /// The local player's avatar, created in slot 0 by the constructor and destroyed in
        /// Dispose.
        /// </summary>
        private readonly CreatureScript m_showWindowMyCreature;

        /// <summary>
        /// Set by Lock and never cleared here; while it is set, OnMemberLeave does nothing.
        /// </summary>
        private bool m_lock;

        public CoopWaitingUI(GameObject cameraPrefab, Material bgMaterial, AttachComponent attachComponent, Action<string, string> sendWhisper, Action<string> sendChat, Action onReady, Action onExit)
        {
            m_attachComponent = attachComponent;
            OnReadyCallBack = onReady;
            OnExitCallBack = onExit;

            // Lights hidden here are restored in Dispose.
            Util.HideSceneLights();

            // Four avatar slots: slot 0 is the local player, and each joiner takes the slot after
            // the current member count.
            m_positions =
                new Vector3[]
                {
                    new Vector3(0.125f, 0.2f, 19.0f), new Vector3(0.375f, 0.2f, 19.0f),
                    new Vector3(0.625f, 0.2f, 19.0f), new Vector3(0.875f, 0.2f, 19.0f)
                };
            m_rotation = Quaternion.Euler(0, 160, 0);

            var id = Engine.Engine.Instance.MapID;
            var data = MapTable.Get(id);

            if (data == null)
            {
                m_title = string.Empty;
            }
            else
            {
                m_title = data.DisplayName;
            }

            // 카메라 생성 및 초기화
            m_showWindowCameraInstance = UnityEngine.Object.Instantiate(cameraPrefab);
            m_showWindowCameraInstance.transform.position += OFFSET;
            var camera = m_showWindowCameraInstance.GetComponent<Camera>();
            Util.SetShowWindowCameraClearFlag(camera);

            Engine.Engine.Instance.UIContainer.ClearScene();

            var comp = m_showWindowCameraInstance.GetComponent<ShowWindowScript>();

            if (comp != null)
            {
                // Only these six combat types get the given background material; any other type
                // keeps the camera prefab's.
                if (Engine.Engine.Instance.CombatType == CombatType.Defence)
                    comp.SetBackgroundMaterial(bgMaterial);
                if (Engine.Engine.Instance.CombatType == CombatType.Coop)
                    comp.SetBackgroundMaterial(bgMaterial);
                if (Engine.Engine.Instance.CombatType == CombatType.EliteRaid)
                    comp.SetBackgroundMaterial(bgMaterial);
                if (Engine.Engine.Instance.CombatType == CombatType.GuildBattle)
                    comp.SetBackgroundMaterial(bgMaterial);
                if (Engine.Engine.Instance.CombatType == CombatType.Exploration)
                    comp.SetBackgroundMaterial(bgMaterial);
                if (Engine.Engine.Instance.CombatType == CombatType.GuildWarFare)
                    comp.SetBackgroundMaterial(bgMaterial);
            }

            // 플레이어만 생성
            // 플레이어 NetID를 0으로 한다.
            Engine.Engine.Instance.PlayerInfo.NetID = new NetID(0);
            // The local avatar is built from PlayerInfo after its NetID is set to 0 and is
            // registered with the chat handler under MyPlayerNetID.
            var myMember = CreateMember(Engine.Engine.Instance.PlayerInfo, 0, true);
            m_showWindowMyCreature = myMember;
            // The dialog's ready and exit actions are routed to OnReady and OnExit, which invoke
            // the callbacks given to the constructor.
            m_attachComponent.CreateMultiPlayDialog(sendWhisper, sendChat, OnReady, OnExit);
            // 데이터 갱신
            UpdateMultiDialogData();

            DisableFog();

            InitLobbyChat();

            WaitingRoomCreatureHandler waitingRoomCreatureHandler = Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
            waitingRoomCreatureHandler.Add(waitingRoomCreatureHandler.MyPlayerNetID, myMember);

            // The party list is emptied here; OnMemberJoin refills it as members arrive.
            Engine.Engine.Instance.PartyManager.ClearMemberList();
        }

        protected override void OnReady()
        {
            base.OnReady();
            // 데이터 갱신
            UpdateMultiDialogData();
        }

        public void AppendMultiBattleChat(NetID netID, string msg)
        {
            // Messages from a NetID that is not in the room are dropped.
            if (m_showWindowMembers.ContainsKey(netID))
            {
                string name = m_showWindowMembers[netID].Name;
                m_attachComponent.MultiBattleChat(name, msg);
            }
        }

        public void MultiBattleNoOpponent()
        {
            m_attachComponent.MultiBattleMatchingEnd();
            // 데이터 갱신
            UpdateMultiDialogData();
        }

        private void InitLobbyChat( )
        {
            ChatType[] init = null;
            // Multi-battle combat types get a Combat tab in the second slot; any other type gets
            // Village.
            if ( Engine.Engine.Instance.CombatType == CombatType.Coop ||
                 Engine.Engine.Instance.CombatType == CombatType.Defence ||
                 Engine.Engine.Instance.CombatType == CombatType.EliteRaid ||
                 Engine.Engine.Instance.CombatType == CombatType.GuildBattle ||
                 Engine.Engine.Instance.CombatType == CombatType.GuildWarFare ||
                 Engine.Engine.Instance.CombatType == CombatType.Exploration )     // 협동전투 일때 Party 채팅 탭으로 생성한다.
            {
                init = new ChatType[] { ChatType.All,
                                                 ChatType.Combat,
                                                 ChatType.Whisper,
                                                 ChatType.Guild};
            }
            else
            {
                init = new ChatType[] { ChatType.All,
                                                 ChatType.Village,
                                                 ChatType.Whisper,
                                                 ChatType.Guild};
            }

            Engine.Engine.Instance.UIContainer.InitChat(init, 1.0f);
        }

        private void UpdateMultiDialogData( )
        {
            // Each redraw sends the local avatar, all other members, the title and the
            // auto-matching label, then repositions the other avatars.
            m_attachComponent.MultiPlayDialogUpdate(m_showWindowMyCreature,
                m_showWindowMembers.Values.ToArray(), m_title, UIStringDatas.GetStringData(UIStringDatas.StringData.AutoMatching), !m_isReady);
            RefreshOtherMemberPosition();
        }

        /// <summary>
        /// Undoes the constructor: chat tabs return to the combat set, the dialog and camera are
        /// destroyed, lights and fog are restored, all avatars are destroyed and the chat handler
        /// is cleared before asset memory is flushed. PrepareToStartGame calls it once and then
        /// drops its reference.
        /// </summary>
        public void Dispose()
        {
            ChatType[] init = new ChatType[] { ChatType.All,
                                                ChatType.Combat,
                                                ChatType.Whisper,
                                                ChatType.Guild};
            Engine.Engine.Instance.UIContainer.InitChat(init, 1.0f);

            m_attachComponent.MultiPlayDialogDestroy();
            UnityEngine.Object.Destroy(m_showWindowCameraInstance);
            m_showWindowCameraInstance = null;

            Util.RestoreSceneLights();
            // 주인공 삭제
            m_showWindowMyCreature.DestroyNow(true);

            // 다른 분들 삭제
            DisposeOtherMembers();

            RestoreFog();

            WaitingRoomCreatureHandler waitingRoomCreatureHandler = Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
            waitingRoomCreatureHandler.ClearAll();

            AssetBundleUtil.FlushAssetsHeap();
        }

        public void OnMemberJoin(CreatureInfo[] otherMembers)
        {
            // 있지만 자신은 제외한다.
            foreach (var c in otherMembers)
            {
                // The slot index is the member count plus one, so with the local player in slot 0
                // the first joiner takes slot 1.
                var member = CreateMember(c, m_showWindowMembers.Count + 1);
                m_showWindowMembers.Add(c.NetID, member);
                WaitingRoomCreatureHandler waitingRoomCreatureHandler = Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
                waitingRoomCreatureHandler.Add(c.NetID, member);
                // Each joiner is registered in three places: the show-window map, the chat handler
                // and the party manager.
                Engine.Engine.Instance.PartyManager.AddMember(c.NetID, c.UserID);
            }

            UpdateMultiDialogData();
        }

        public void RoomMakePublic()
        {
            m_attachComponent.MultiPlayDialogMakePublicRoom();
        }

        public void CountDownStart()
        {
            m_attachComponent.MultiPlayDialogCowntDownStart();
        }

        public void MatchingWaitingDialogEnd()
        {
            m_attachComponent.MatchingWaitingDialogEnd();
        }

        public void Lock()
        {
            m_lock = true;
        }

        public void OnMemberLeave(NetID netID)
        {
            // After Lock, leaves are ignored, so the countdown keeps the members it started with.
            if (m_lock)
                return;

            RemoveMember(netID);

            // 캐릭터 앞에 표시 되는 이름표도 멤버에 같이 있는 녀석이다. 즉 indicator도 업뎃됨
            UpdateMultiDialogData();
        }
    }
}
