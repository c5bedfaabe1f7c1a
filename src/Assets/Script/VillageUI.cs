/*
 * Connects the village or campfire HUD scene to the game server and the engine managers. The
 * constructor subscribes handlers to HUD events. Each handler either opens a dialog through the
 * UIContainer, or sends a request through a PacketBoomerangForGameServer coroutine on the HUD
 * scene and applies the confirm packet to shared managers such as InventoryManager,
 * FriendsManager, MissionTable and StorageManager. The full constructor switches to the village
 * HUD; the lighter one only binds a campfire HUD when the current HUD is one. Members that use
 * m_uiSceneVillage need the full constructor, and the owner must call Update and LateUpdate each
 * frame.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using System.Collections.Generic;
using System.Collections;

namespace Assets.Script
{
	public class VillageUI
	{
		/// <summary>
		/// Logic component whose sibling VillageLogicScript or CampFireLogicScript decides where
		/// village-change and friend-list requests are routed.
		/// </summary>
		public readonly BaseLogicScript logicScript;
		/// <summary>
		/// Set by both constructors; every coroutine in this class is started on this scene object.
		/// </summary>
		readonly HUDScene m_uiScene;
		/// <summary>
		/// Assigned only by the full constructor, so it stays null after the campfire constructor.
		/// </summary>
		readonly VillageHUDScene m_uiSceneVillage;
		/// <summary>
		/// Assigned only when the campfire constructor finds a CampFireHUDScene.
		/// </summary>
		readonly CampFireHUDScene m_campScene;
		InventoryWindow m_uiInventoryWindow;
		CameraMoveManager m_cameraMoveManager;
		public FriendsListActions m_friendsListActions;
		CombatType m_combatType;

		/// <summary>
		/// Stored by OnClickUseBuffEvent and run once after a successful activation reply.
		/// </summary>
		System.Action OnUseBuffEndEvent;
		/// <summary>
		/// Close callback of the storage dialog, kept here so the asynchronous storage-fill reply
		/// can still pass it on.
		/// </summary>
		System.Action m_onCloseAction;

		/// <summary>
		/// Changes the scene before looking up the VillageHUDScene among the UIContainer children,
		/// and initializes its dialogs before subscribing the handlers.
		/// </summary>
		public VillageUI(BaseLogicScript logic, System.Action onEndGame)
		{
			Engine.Engine.Instance.UIContainer.SceneChange(UIContainer.SceneType.SceneVillageHUD);
            Engine.Engine.Instance.InventoryManager.SetLogicScript(logic);

			logicScript = logic;

			m_uiScene = Engine.Engine.Instance.UIContainer.GetComponentInChildren<VillageHUDScene>();

			m_uiSceneVillage = (VillageHUDScene)m_uiScene;
			m_uiSceneVillage.villageUI = this;

			m_uiSceneVillage.InitializeDialogs();

			m_uiSceneVillage.OnQuestList += this.OnQuestList;
			m_uiSceneVillage.OnSkillList += this.OnSkillList;
			m_uiSceneVillage.OnSpecialMode += SpecialModeStartEvent;
			m_uiSceneVillage.OnFriendListDialog += setFriendListDialog;
			m_uiSceneVillage.OnCreateFriendListDialog += RequestFriendsStateRefresh;
			m_uiSceneVillage.OnStorageDialog += CheckStorageDatas;
			m_uiSceneVillage.OnEndGameEvent += onEndGame;

			// If both logic components are present, OnChangeVillage receives both handlers.
			if(logic.GetComponent<VillageLogicScript>() != null)
			{
				m_uiSceneVillage.OnCampFireEnter += logic.GetComponent<VillageLogicScript>().OnCampFireEnter;
				m_uiSceneVillage.OnChangeVillage += logic.GetComponent<VillageLogicScript>().OnChangeVillage;
			}

			if (logic.GetComponent<CampFireLogicScript>() != null)
			{
				m_uiSceneVillage.OnChangeVillage += logic.GetComponent<CampFireLogicScript>().OnChangeVillage;
			}

			m_uiSceneVillage.OnConnectKeepRewardRequest += OnConnectKeepRewardRequest;
			m_uiSceneVillage.OnCreateMissionDialog += CreateMissionDialog;
			m_uiSceneVillage.OnCreateTimeLimitDialog += CreateTimeLimitDialog;

            // Lets world selection open the inventory through this HUD.
            SelectWorldAction selectWorld = Engine.Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
            selectWorld.OnShowInventoryDialog = ShowInventoryDialog;
		}

		/// <summary>
		/// Does not change the scene; it takes whichever HUDScene is present and binds handlers
		/// only when that scene is a CampFireHUDScene.
		/// </summary>
		public VillageUI(BaseLogicScript logic)
		{
			logicScript = logic;

			m_uiScene = Engine.Engine.Instance.UIContainer.GetComponentInChildren<HUDScene>();

			Engine.Engine.Instance.InventoryManager.SetLogicScript(logic);

			m_campScene = m_uiScene as CampFireHUDScene;

			if (m_campScene != null)
			{
				m_campScene.villageUI = this;
				m_campScene.OnCreateFriendListDialog += RequestFriendsStateRefresh;
				m_campScene.OnCreateMissionDialog += CreateMissionDialog;
				m_campScene.OnCreateTimeLimitDialog += CreateTimeLimitDialog;
			}
		}

		public void PrevSceneIsBattleZone()
		{
			m_uiSceneVillage.IsMoving();
		}

		void ShowInventoryDialog(System.Action onDispose)
        {
			m_uiSceneVillage.showInventoryDialog(onDispose);
		}

		public VillageHUDScene VillageHUDScene
		{
			get
			{
				return m_uiSceneVillage;
			}
		}

		/// <summary>
		/// Applies the bless flags with the current m_combatType before loading the combat level.
		/// </summary>
		void CreateRoomStartEvent(bool bless1, bool bless2, bool bless3, bool bless4, MapID stageindex, CombatTicketType ticketType)
		{
			Engine.Engine.Instance.SetStageBlessEnable(bless1, bless2, bless3, bless4, m_combatType);
			Engine.Engine.Instance.LoadCombatLevel(stageindex, ticketType);
		}

		void SpecialModeStartEvent(MapID stageindex)
		{
			Engine.Engine.Instance.LoadCombatLevel(stageindex, CombatTicketType.None);
		}

		void ExitRoomStartEvent()
		{

		}

		/// <summary>
		/// First step of a chain: online info request, then RecieveFreendsOnlineState updates the
		/// cached lists, then the random list is fetched if missing, then CreateFriendListDialog
		/// runs. startTabIndex is carried through every step.
		/// </summary>
		void RequestFriendsStateRefresh(int startTabIndex = 0)
		{
			FriendOnlineInfoRequestPacket friendOnlineInfoRequest = new FriendOnlineInfoRequestPacket();

			PacketBoomerangForGameServer<FriendOnlineInfoRequestPacket, FriendOnlineInfoConfirmPacket> boomerang = new PacketBoomerangForGameServer<FriendOnlineInfoRequestPacket, FriendOnlineInfoConfirmPacket>(friendOnlineInfoRequest);

			m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, (p) =>
			{
				RecieveFreendsOnlineState(p, startTabIndex);
			}));
		}

		void RecieveFreendsOnlineState(FriendOnlineInfoConfirmPacket packet, int startTabIndex)
		{
			// On failure the cached lists are left unchanged, but the dialog still opens with
			// them.
			if(packet.IsSuccess)
            {
				UpdateFriendInfoDatas(FriendListType.FriendList, packet.FriendInfos);
				UpdateFriendInfoDatas(FriendListType.RequestFriendList, packet.ReceiveInviations);
				UpdateFriendInfoDatas(FriendListType.InvitedFriendList, packet.SendInvitations);
            }

			List<WarppedFriendInfo> onlineList = new List<WarppedFriendInfo>();

			var infos = Engine.Engine.Instance.FriendsManager.GetList(FriendListType.FriendList);

			for(int i=0; i<infos.Length; i++)
            {
				if(infos[i].m_info.IsOnline)
                {
					onlineList.Add(infos[i]);
                }
            }

			// Random recommendations are requested only when no such list is cached; otherwise the
			// dialog opens without another round trip.
			if(!Engine.Engine.Instance.FriendsManager.HasSameTypeList(FriendListType.RandomList))
            {
				FriendsListActions.RandomFriendsRequest(Engine.Engine.Instance.UIContainer.HudScene, CreateFriendListDialog, startTabIndex);
            }
			else
            {
				CreateFriendListDialog(startTabIndex);
            }
		}

		/// <summary>
		/// A null or empty array leaves the list untouched; otherwise each entry is wrapped and
		/// merged through FriendInfoDataChange.
		/// </summary>
		void UpdateFriendInfoDatas(FriendListType type, FriendInfo[] infos)
        {
			FriendsListManager friendManager = Engine.Engine.Instance.FriendsManager;
			
			if(infos != null && infos.Length > 0)
            {
				for(int i=0;i<infos.Length;i++)
                {
					friendManager.FriendInfoDataChange(type, new WarppedFriendInfo(infos[i]));
                }
            }
		}

		/// <summary>
		/// With village or campfire logic, the dialog gets this class's action bindings. Otherwise
		/// it goes to the campfire HUD's handler, and if neither applies it opens with nothing
		/// bound.
		/// </summary>
		void CreateFriendListDialog(int startIndex)
		{
			Engine.Engine.Instance.UIContainer.CreateFriendsListDialog(startIndex, (dialog) =>
			 {
				 if (logicScript.GetComponent<VillageLogicScript>() != null || logicScript.GetComponent<CampFireLogicScript>() != null)
				 {
					 setFriendListDialog(dialog);
				 }
				 else if (m_campScene != null)
				 {
					 m_campScene.OnFriendListDialog(dialog);
				 }
			 });
		}

		/// <summary>
		/// Each call replaces m_friendsListActions with a new instance; VillageLogicScript takes
		/// precedence if both components exist.
		/// </summary>
		void setFriendListDialog(FriendsListDialog friendsListDialog)
		{
			m_friendsListActions = new FriendsListActions(m_uiScene, friendsListDialog);

			if (logicScript.GetComponent<VillageLogicScript>() != null)
			{
				m_friendsListActions.RequestMoveFriendVillage += logicScript.GetComponent<VillageLogicScript>().RequestMoveFriendVillage;
				m_friendsListActions.RequestAsyncBattle += logicScript.GetComponent<VillageLogicScript>().RequestAsyncBattle;
				m_friendsListActions.RequestCharacterInfo += logicScript.GetComponent<VillageLogicScript>().RequestCharacterInfo;
				m_friendsListActions.RequestVisitCampfire += logicScript.GetComponent<VillageLogicScript>().SendOtherPlayerCampFire;
			}
			else if (logicScript.GetComponent<CampFireLogicScript>() != null)
			{
				m_friendsListActions.RequestMoveFriendVillage += logicScript.GetComponent<CampFireLogicScript>().RequestMoveFriendVillage;
				m_friendsListActions.RequestAsyncBattle += logicScript.GetComponent<CampFireLogicScript>().RequestAsyncBattle;
				m_friendsListActions.RequestCharacterInfo += logicScript.GetComponent<CampFireLogicScript>().RequestCharacterInfo;
				m_friendsListActions.RequestVisitCampfire += logicScript.GetComponent<CampFireLogicScript>().SendOtherPlayerCampFire;
			}
		}

		/// <summary>
		/// The dialog is created only when BlockScreen invokes its final callback.
		/// </summary>
		public void CreateCharacterInfoDialog(CreatureInfo target, CreatureRankingInfo rankingInfo, string guildName)
		{
			Engine.Engine.Instance.UIContainer.BlockScreen(true, 0.0f, null, () =>
			{
				m_uiSceneVillage.CreateCharacterInfoDialog(target, rankingInfo, guildName);
			});
		}

		void OnQuestList()
		{
		}

		void OnSkillList()
		{
			Engine.Engine.Instance.UIContainer.CreateSkillDialog();
		}

		InventoryManager InventoryManager
		{
			get
			{
				return Engine.Engine.Instance.InventoryManager;
			}
		}

		/// <summary>
		/// Inventory flags are refreshed every frame; the camera manager is updated only when it is
		/// set.
		/// </summary>
		public void Update()
		{
			Engine.Engine.Instance.InventoryManager.UpdateFlag();

			if (m_cameraMoveManager != null)
			{
				m_cameraMoveManager.Update();
			}
		}

		public void LateUpdate()
		{
			if (m_cameraMoveManager != null)
			{
				m_cameraMoveManager.LateUpdate();
			}
		}

		/// <summary>
		/// Requires a VillageLogicScript on the logic object.
		/// </summary>
		public void OnRequestCharacterInfo(UserID userId, ClassID classId)
		{
			logicScript.GetComponent<VillageLogicScript>().RequestCharacterInfo(userId, classId);
		}

		void OnConnectKeepRewardRequest()
		{
			var packet = new ConnectKeepRewardRequestPacket();
			var boomerang = new PacketBoomerangForGameServer<ConnectKeepRewardRequestPacket, ConnectKeepRewardConfirmPacket>(packet);

			m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnConnectKeepRewardConfirmRecieved));
		}

		/// <summary>
		/// On success, resets the connect-keep timer to 0 and overwrites gem and gold with the
		/// server totals. Only non-empty item, stack item and mailbox arrays are merged. A failed
		/// reply changes nothing.
		/// </summary>
		void OnConnectKeepRewardConfirmRecieved(ConnectKeepRewardConfirmPacket packet)
		{
			if(packet.IsSuccess)
			{
				Engine.Engine.Instance.ConnectKeepManager.ConnectKeepKeepTime = 0;
				Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
				Engine.Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
				if(packet.InventoryItems.Length != 0)
					Engine.Engine.Instance.InventoryManager.AddOrAppendItem(packet.InventoryItems, false, true);

				if (packet.StackInventoryItems.Length != 0)
					Engine.Engine.Instance.InventoryManager.RefreshStackItem(packet.StackInventoryItems);

				if (packet.MailBoxInfos.Length != 0)
					Engine.Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
			}
		}

		public void SetVillageState(int villageId, bool showNotice)
		{
			m_uiSceneVillage.SetVillageState(villageId, showNotice);
		}

		/// <summary>
		/// When the buff can be activated, opens the bless selection and keeps onEndEvent for the
		/// reply. Otherwise a notice explains why: when CanActivateHallOfFameHalidom is true it
		/// shows the cannot-activate text, and when false the already-active text.
		/// </summary>
		public void OnClickUseBuffEvent(int rank, bool isCanActiveBuff, System.Action onEndEvent)
		{
			if (isCanActiveBuff == true)
			{
				Engine.Engine.Instance.UIContainer.CreateBlessSelectDialog(rank, OnRequestSelectActiveBuff);
				OnUseBuffEndEvent = onEndEvent;
			}
			else
			{
				if (Engine.Engine.Instance.EventInfoManager.CanActivateHallOfFameHalidom == true)
				{
					Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0,
						UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessTitle),
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
						UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessCanNotActive)
						);
				}
				else
				{
					Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0,
						UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessTitle),
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
						UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessAlreadyActiveHalidom)
						);
				}
			}
		}

		void OnRequestSelectActiveBuff(int buffId, string inputString)
		{
			var packet = new HallOfFameActivateHalidomRequestPacket();
			packet.SelectedBuff = buffId;
            packet.Message = inputString;

			var boomerang = new PacketBoomerangForGameServer<HallOfFameActivateHalidomRequestPacket, HallOfFameActivateHalidomConfirmPacket>(packet);

			m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnConfirmActiveBuff));
		}

		/// <summary>
		/// On success, replaces all time options with the server's set, reapplies them to the
		/// player, shows a notice and runs the stored callback.
		/// </summary>
		void OnConfirmActiveBuff(HallOfFameActivateHalidomConfirmPacket packet)
		{
			if (packet.IsSuccess)
			{
				logicScript.TimeOptionManagerWrap.ReplaceAll(packet.Options);
				logicScript.TimeOptionManagerWrap.ApplyAll(Engine.Engine.Instance.Player);

				Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0,
					UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessTitle),
					UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
					UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessActiveBuffNotice));

				if (OnUseBuffEndEvent != null)
				{
					OnUseBuffEndEvent();
				}
			}

			// Cleared in every case, so a failed reply cannot leave a callback for a later
			// activation.
			OnUseBuffEndEvent = null;
		}

		public void CreateTimeLimitDialog()
		{
			m_uiScene.StartCoroutine(RequestMissionUpdateAndCreateTimeLimitDialog());
		}

		public void CreateMissionDialog(int targetTabIndex = 0)
		{
			m_uiScene.StartCoroutine(RequestMissionUpdateAndCreateMissionDialog(targetTabIndex));
		}

		/// <summary>
		/// Waits for the mission status reply before opening the dialog; the dialog opens even when
		/// the result is not Success.
		/// </summary>
		IEnumerator RequestMissionUpdateAndCreateTimeLimitDialog()
		{
			MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
			var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

			yield return m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnMissionStatusUpdateConfirmPacket));

			if (boomerang.Result != PacketBoomerangResult.Success)
			{

			}

			Engine.Engine.Instance.UIContainer.CreateTimeLimitMissionDialog();
		}

		IEnumerator RequestMissionUpdateAndCreateMissionDialog (int targetTabIndex)
		{
			MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
			var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

			yield return m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnMissionStatusUpdateConfirmPacket));

			if (boomerang.Result != PacketBoomerangResult.Success)
			{

			}

			// Gives the dialog RequestMissionUpdate so it can ask for later refreshes.
			Engine.Engine.Instance.UIContainer.CreateMissionDiaryDialog(targetTabIndex, RequestMissionUpdate);
		}

		public void RequestMissionUpdate()
		{
			var packet = new MissionStatusUpdateRequestPacket();
			var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

			m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnMissionStatusUpdateConfirmPacket));
		}

		/// <summary>
		/// Merges the updated missions into the static MissionTable that the mission dialogs read.
		/// </summary>
		void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
		{
			MissionSyncData[] info = packet.UpdatedMissions;
			MissionTable.AppendOrRefreshSyncData(info);
		}

		public void SetHUDSceneRebornButton()
		{
			if(m_uiSceneVillage != null)
			{
				m_uiSceneVillage.SetRebornButton(true);
			}
		}

		/// <summary>
		/// If storage data is already loaded, the dialog opens at once; otherwise it opens after
		/// the storage info reply, using m_onCloseAction.
		/// </summary>
		void CheckStorageDatas(System.Action onDispose)
		{
			m_onCloseAction = onDispose;

			if(Engine.Engine.Instance.StorageManager.StorageFilled)
			{
				CreateStorageDialog(onDispose);
			}
			else
			{
				SendStorageFillPacket();
			}
		}

		void SendStorageFillPacket()
		{
			// Filled state is checked again, so a second call after loading skips the request.
			if(Engine.Engine.Instance.StorageManager.StorageFilled)
			{
				CreateStorageDialog(m_onCloseAction);
				return;
			}

			Engine.Engine.Instance.StorageManager.ReqStorageInfo(() =>
			{
				CreateStorageDialog(m_onCloseAction);
			});
		}

		void CreateStorageDialog(System.Action dispose)
		{
			m_onCloseAction = dispose;
			// Uses VillageHUDScene for the system dialog, so the full constructor is required.
			Engine.Engine.Instance.UIContainer.CreateStorageDialog(this.VillageHUDScene.ShowSystemDialog, OnCleateShopDialog, dispose);
		}

		void OnCleateShopDialog(int index)
		{
			Engine.Engine.Instance.UIContainer.CreateShopDialog(index);
		}
	}
}
