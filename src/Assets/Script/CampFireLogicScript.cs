/*
 * Runs the camp scene in two modes, chosen in InitUI: the player's own camp or a visit to another
 * user's camp. In its own camp it builds one CreatureInfo per class slot 0 to 5, filling empty
 * slots with nameless placeholders, and spawns a creature for each at a tagged respawn point;
 * clicking another creature asks the server to switch the controlled character. In a visit it
 * takes the infos cached by SendOtherPlayerCampFireCo before the level load and shows the campfire
 * HUD, where clicks request character info instead. m_isMyCamp, m_playerInfos and the HUD chosen
 * in InitUI decide what InitInherit, UpdateInherit and the callbacks do later. Server round trips
 * run as packet boomerang coroutines whose callbacks open dialogs or load other levels.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
	
namespace Assets.Script
{
	public class CampFireLogicScript : BaseLogicScript, IEventReceiverContainer
	{
		/// <summary>
		/// Minimum seconds between two speech bubbles raised by ProcessCreatureDialog.
		/// </summary>
		private const float SpeechBubbleDelay = 5f;

		private readonly TargetPacketProcessor m_targetPacketProcessor = new TargetPacketProcessor();

		/// <summary>
		/// Infos of the camp being shown, keyed by class ID. CreateCharacters uses the key as an
		/// index into m_creatures and m_respawns, so keys must lie in 0..5; Add throws on a
		/// duplicate class ID.
		/// </summary>
		private readonly Dictionary<int, CreatureInfo> m_playerInfos = new Dictionary<int, CreatureInfo>();

		/// <summary>
		/// Camera target used in a visited camp, where no local player creature is followed.
		/// </summary>
		public DummyTargetScript m_otherCampCameraTarget;
		/// <summary>
		/// The socket arrays here are listed by EventReceiverSocketArrays and trimmed by
		/// EventReceiverSocketsCleaning.
		/// </summary>
		public EventReceiveSocket[] m_itemLevelupEventSockets;

		public EventReceiveSocket[] m_itemLevelupAbortEventSockets;

	    /// <summary>
	    /// Activated by OnRoyalRankUpSuccess just before its scene event plays.
	    /// </summary>
	    public EventReceiveSocket[] m_royalRankUpEventSockets;

        /// <summary>
        /// Activated by OnGuardianRebornSuccess just before its scene event plays.
        /// </summary>
        public EventReceiveSocket[] m_guardianRebornEventSockets;

		/// <summary>
		/// Respawn anchors indexed by class ID, filled from six tags in InitInherit; they give
		/// spawn poses and the seat a character walks back to when another is selected.
		/// </summary>
		private GameObject[] m_respawns;

		/// <summary>
		/// Six slots indexed by class ID; a slot stays null when m_playerInfos has no entry for
		/// that class.
		/// </summary>
		private CreatureScript[] m_creatures;

		/// <summary>
		/// Assigned only in a visited camp; it stays null in the player's own camp.
		/// </summary>
		private CampFireHUDScene m_campFireScene;

		private HUDScene m_hudScene;

		/// <summary>
		/// Assigned only in the player's own camp; the visited-camp paths never touch it.
		/// </summary>
		private VillageUI m_villageUI;

		/// <summary>
		/// Set in InitUI: true when no visited-camp infos were cached before the scene change.
		/// </summary>
		private bool m_isMyCamp;

		private Action m_onCloseAction;
		/// <summary>
		/// Starts at the full delay so the first nearby creature may speak at once.
		/// </summary>
		private float m_elapsedSpeechBubbleTime = SpeechBubbleDelay;

		private FriendsListActions m_friendsListActions;
		private VillageServerConnectorScript m_villageServerConnector;

		public float m_itemLevelupPlaySec = 5.5f;
		public float m_itemLevelupCancelBlockSec = 1.0f;

		/// <summary>
		/// Music played on the way to character select; an empty ID stores no music object.
		/// </summary>
		public string m_loginAudioID = "Intro";

		/// <summary>
		/// Starts or clears the intro music, keeps the returned object in the select scene script's
		/// static field, then loads the character select stage.
		/// </summary>
		protected override void OnGotoSelectPC()
		{
			if (string.IsNullOrEmpty(m_loginAudioID))
			{
				NewSelectPCSceneScript.g_introMusicObject = null;
			}
			else
			{
				NewSelectPCSceneScript.g_introMusicObject = AudioController.PlayMusic(m_loginAudioID);
			}

		    Engine.Engine.Instance.LoadPeaceLevel("Character_Select_Stage");
		}

		/// <summary>
		/// Both own and visited camps report the CAMP state.
		/// </summary>
		public override VillageUserState CurrentVillageUserState
		{
			get
			{
				return VillageUserState.CAMP;
			}
		}

		protected override SceneLogicType GetSceneLogicType()
		{
			return SceneLogicType.Camp;
		}

		/// <summary>
		/// The camp never allows combat.
		/// </summary>
		protected override bool GetCanFight()
		{
			return false;
		}

		/// <summary>
		/// Gives every creature whose class slot has an engine player info the new guild name, with
		/// an empty second argument, and the guild mark.
		/// </summary>
		protected override void CampFireGuildUpDate(string name, GuildEmblemMiniInfo markInfo)
		{
			CreatureScript[] creatures = m_creatures;
			for (int i = 0; i < creatures.Length; i++)
			{
				if (Engine.Engine.Instance.GetPlayerInfo(i) != null)
				{
					creatures[i].SetMyGuildName(name, string.Empty);
					creatures[i].SetMyGuildMark(markInfo);
				}
			}
		}

		/// <summary>
		/// Fills m_playerInfos and picks the HUD; the branch taken here sets m_isMyCamp, which
		/// every later mode check reads.
		/// </summary>
		protected override HUDScene InitUI()
		{
			// The cache is filled only by SendOtherPlayerCampFireCo on a successful visit request,
			// so null means the player's own camp.
			if (UIDataCacheForSceneChange.CampFireCreatureInfos == null)
			{
				m_isMyCamp = true;
				// Each empty class slot gets a placeholder with empty names and class ID i, so
				// CreateCharater shows it locked and asleep. Example: with only classes 0 and 2
				// created, slots 1, 3, 4 and 5 get placeholders, giving six entries.
				for (int i = 0; i < 6; ++i)
				{
					var playerInfo = Engine.Engine.Instance.GetPlayerInfo(i);
					if (playerInfo == null)
					{
						playerInfo =
							new CreatureInfo(CreatureType.Player, string.Empty, string.Empty, i, NetID.Invalid,
								1, new Level(1), new Exp(1),
								new InventoryItem[0],
								new SkillGrownID[0], new TimeOptionInfo[0], ElementalType.None, new ElementalInfo[0]);
						playerInfo.GuildEmblemMiniInfo.MainIndex = -1;
					}
					m_playerInfos.Add(playerInfo.ClassID, playerInfo);
				}
			}
			else
			{
				m_isMyCamp = false;
				var array = UIDataCacheForSceneChange.CampFireCreatureInfos;
				for (int i = 0; i < array.Length; i++)
				{
					var playerInfo = array[i];
					m_playerInfos.Add(playerInfo.ClassID, playerInfo);
				}

				// Clearing the cache makes the next campfire load, such as a return from the
				// visit, take the own-camp branch.
				UIDataCacheForSceneChange.CampFireCreatureInfos = null;
				Engine.Engine.Instance.Camera.SetTarget(new CameraTarget(m_otherCampCameraTarget), false);
			}

			// Own camp: the village HUD is used and its town-enter event leads to the village
			// level.
			if (m_isMyCamp)
			{
				m_villageUI = new VillageUI(this, OnEndGame);
				m_villageUI.VillageHUDScene.OnTownEnter += OnExitButtonClick;
				return m_villageUI.VillageHUDScene;
			}

			// Visited camp: switch to the campfire HUD and hook exit, end-game, select-character
			// and invite handlers.
			Engine.Engine.Instance.UIContainer.SceneChange(UIContainer.SceneType.SceneCampFire);
			m_campFireScene = Engine.Engine.Instance.UIContainer.GetComponentInChildren<CampFireHUDScene>();
			m_campFireScene.OnExitButtonClick += OnVisitCampExit;
			m_campFireScene.OnEndGameEvent += OnGotoSelectPC;
			m_campFireScene.OnMoveToSelectCharacterSceneDelegate = OnMoveToSelectCharacterScene;

			m_campFireScene.OnInviteFriend += OnInviteFriendToCamp;
			m_hudScene = m_campFireScene.GetComponent<HUDScene>();
			// Runs after m_campFireScene is assigned, because UpdateFriendType writes the friend
			// type into it.
			UpdateFriendType();
			return m_campFireScene;
		}

        /// <summary>
        /// Activates each royal rank-up socket with the player as source, then plays the scene
        /// event and hands it onComplete.
        /// </summary>
        public void OnRoyalRankUpSuccess(Action onComplete)
        {
            foreach (EventReceiveSocket receiveEvent in m_royalRankUpEventSockets)
            {
                receiveEvent.Activate(Engine.Engine.Instance.Player, gameObject);
            }
            SceneEventScript.PlayScene(this, Engine.Engine.SceneEventRoyalRankUp, onComplete);
        }

        /// <summary>
        /// Same flow as OnRoyalRankUpSuccess, using the guardian reborn sockets and scene event.
        /// </summary>
        public void OnGuardianRebornSuccess(Action onComplete)
        {
            foreach (EventReceiveSocket receiveEvent in m_guardianRebornEventSockets)
            {
                receiveEvent.Activate(Engine.Engine.Instance.Player, gameObject);
            }
            SceneEventScript.PlayScene(this, Engine.Engine.SceneEventGuardianReborn, onComplete);
        }

		private void LockFriendInfo(UserID id)
		{
		}

		private void UnlockFriendInfo()
		{
		}

		/// <summary>
		/// Own-camp work (time options, speech bubbles, village and combat UI) runs only when
		/// m_isMyCamp; picking, the bubble timer, event info and the quit button run in both modes.
		/// </summary>
		protected override void UpdateInherit()
		{
			if (m_isMyCamp)
			{
				m_timeOptionManagerWrap.Update();

				ProcessCreatureDialog();
				if (m_villageUI != null)
				{
					m_villageUI.Update();
				}
				if (m_combatUI != null)
				{
					m_combatUI.Update();
				}
			}

			
			SelectOtherCreature();
			// The timer advances after ProcessCreatureDialog, so a reset to zero starts counting
			// on the next frame.
			m_elapsedSpeechBubbleTime += Engine.Engine.Instance.DeltaTime;
		    Engine.Engine.Instance.EventInfoManager.Update();

            CheckQuitButton();
		}

		/// <summary>
		/// Raises at most one bubble per SpeechBubbleDelay: the lowest class slot within distance 1
		/// of the player that is not the player's own slot, has a name and is not dispatched.
		/// Example: creature 3 at distance 0.8 speaks and resets the timer, so no creature speaks
		/// for the next 5 seconds of accumulated delta time.
		/// </summary>
		private void ProcessCreatureDialog()
		{
			if (m_elapsedSpeechBubbleTime < SpeechBubbleDelay)
				return;

			var myPc = Engine.Engine.Instance.Player;
			for (int i = 0; i < m_creatures.Length; ++i)
			{
				if (i == Engine.Engine.Instance.PCClassID)
					continue;
				if (m_creatures[i] == null)
					continue;
				if (string.IsNullOrEmpty(m_creatures[i].Name))
					continue;
				if (Engine.Engine.Instance.DispatchManager.IsDispatchChar(m_creatures[i].ClassID))
					continue;

				var dist = CommonMath.GetDistance(myPc, m_creatures[i]);
				if (dist < 1)
				{
					m_elapsedSpeechBubbleTime = 0;
					m_creatures[i].CreateSppechBubbleClearStage();
					break;
				}
			}
		}

		/// <summary>
		/// Registers UpdateDispatch with the dispatch manager (removed again in OnDestoryInherit),
		/// gathers respawn anchors, spawns the creatures and then connects to the village server.
		/// </summary>
		protected override void InitInherit()
		{
			Engine.Engine.Instance.DispatchManager.SetUpdateCallback(UpdateDispatch);
			Engine.Engine.Instance.OnAllCharacterController = false;
			// Order follows class ID 0..5; each tag must exist in the scene, since
			// CreateCharacters reads a transform from every anchor it indexes.
			m_respawns = new GameObject[6]
			{
				GameObject.FindGameObjectWithTag("RespawnA"), GameObject.FindGameObjectWithTag("RespawnB"), GameObject.FindGameObjectWithTag("RespawnC"),
				GameObject.FindGameObjectWithTag("RespawnD"), GameObject.FindGameObjectWithTag("RespawnE"), GameObject.FindGameObjectWithTag("RespawnF")
			};
			// Must follow the respawn lookup, because CreateCharacters places creatures on
			// m_respawns.
			CreateCharacters();
			if (m_isMyCamp)
			{
				// Own camp only: take control of the current class, refresh guild info when in a
				// guild, and save that the player is no longer in the village.
				CreatureSelected();
				if (Engine.Engine.Instance.GuildManager.HasJoinedGuild())
				{
					Engine.Engine.Instance.GuildManager.SendGuildInfoRequestPacket(Engine.Engine.Instance.GuildManager.myGuildInfo.GuildID, false);
				}
                LocalDataContainer.IsVillageState = false;
                LocalDataContainer.SaveData();
			}
			else
			{
				// Visited camp only: the HUD receives all infos of the visited camp.
				m_campFireScene.SetMyCampUI(m_isMyCamp, m_playerInfos);
			}

			m_villageServerConnector = Engine.Engine.Instance.VillageServerConnector;
			m_villageServerConnector.TryConnectToVillageServer(false);
		}

		protected override void StartInherit()
		{
		    Engine.Engine.Instance.EventInfoManager.ActivteHalidom();
        }

		private void OnCleateShopDialog(int index)
		{
			Engine.Engine.Instance.UIContainer.CreateShopDialog(index);
		}

		/// <summary>
		/// Own-camp exit always loads the village level.
		/// </summary>
		private void OnExitButtonClick()
		{
			Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R");
		}

		/// <summary>
		/// Leaving a visit returns to the village if the saved flag says the player was there,
		/// otherwise to the own camp map; own-camp InitInherit clears that flag.
		/// </summary>
		private void OnVisitCampExit()
		{
            if (LocalDataContainer.IsVillageState)
            {
                Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R");
            }
            else
            {
                Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R");
            }
		}

		/// <summary>
		/// Builds the friends list actions for the given dialog and routes its move, visit, battle
		/// and info requests to this script.
		/// </summary>
		private void OnFriendListDialog(FriendsListDialog friendsListDialog)
		{
			m_friendsListActions = new FriendsListActions(m_hudScene, friendsListDialog);
			m_friendsListActions.RequestMoveFriendVillage += RequestMoveFriendVillage;
			m_friendsListActions.RequestVisitCampfire += SendOtherPlayerCampFire;
			m_friendsListActions.RequestAsyncBattle += RequestAsyncBattle;
			m_friendsListActions.RequestCharacterInfo += RequestCharacterInfo;        }

		/// <summary>
		/// Invites the user taken from GetPresidentCreature; nothing happens when there are no
		/// infos.
		/// </summary>
		private void OnInviteFriendToCamp()
		{
			var users = GetPresidentCreature();
			if (users != null)
			{
				OnInviteFriend(users.UserID, users.UserName);
			}

		}
		/// <summary>
		/// Runs the invite through FriendInviteActions, which calls OnInviteFriendComplete
		/// afterwards.
		/// </summary>
		public void OnInviteFriend(UserID userId, string strName)
		{
            FriendInviteActions friendInviteActions = Engine.Engine.Instance.ContentsLogicManager.Get<FriendInviteActions>();
			friendInviteActions.Execute(userId, strName, OnInviteFriendComplete);
		}

		/// <summary>
		/// Refreshes the open character info dialog and the friend type shown on the campfire HUD.
		/// </summary>
		private void OnInviteFriendComplete()
		{
			Engine.Engine.Instance.UIContainer.UpdateCharacterInfoDialog();
			UpdateFriendType();
		}
        
		/// <summary>
		/// Shows how the visited user is listed among friends, falling back to RandomList when
		/// FindListType finds no entry.
		/// </summary>
		private void UpdateFriendType()
		{
		    CreatureInfo userInfo = GetPresidentCreature();
			if (userInfo == null)
			{
				return;
			}
            FriendListType friendType;
            if (!Engine.Engine.Instance.FriendsManager.FindListType(userInfo.UserID, out friendType))
            {
                friendType = FriendListType.RandomList;
            }
		    m_campFireScene.SetFriendListType(friendType);
		}

		/// <summary>
		/// Returns the first value the dictionary enumerator yields, or null when m_playerInfos is
		/// empty.
		/// </summary>
		public CreatureInfo GetPresidentCreature()
		{
			if (m_playerInfos.Count == 0)
			{
				return null;
			}

			var enumerator = m_playerInfos.GetEnumerator();
		    if (enumerator.MoveNext())
		    {
		        return enumerator.Current.Value;
		    }
		    return null;
		}

		public void RequestMoveFriendVillage(UserID friendUserID)
		{
			m_villageServerConnector.RequestMoveFriendVillage(friendUserID);
		}

		public void OnMoveFriendVillageConfirm(MoveFriendVillageConfirmPacket confirm)
		{
		}

		/// <summary>
		/// Requests an async battle on the fixed pvp map against the friend's chosen class; on
		/// confirm, OnConfirmAsyncBattle loads the battle.
		/// </summary>
		public void RequestAsyncBattle(UserID friendUserID, ClassID classID)
		{
			AsyncBattleRequestPacket packet = new AsyncBattleRequestPacket(friendUserID, Engine.Engine.pvpMapID,
				classID);
			PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket> boomerang =
				new PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket>(packet);
			StartCoroutine(boomerang.Go(this, OnConfirmAsyncBattle));
		}

		/// <summary>
		/// The opponent's info is stored on the engine before the pvp level load starts.
		/// </summary>
		private void OnConfirmAsyncBattle(AsyncBattleConfirmPacket packet)
		{
			Engine.Engine.Instance.AsyncBattleOpponentCreatureInfo = packet.CreatureInfo;
			Engine.Engine.Instance.LoadPvpLevel(Engine.Engine.pvpMapID, UserID.Invalid, -1, false, CombatType.AsyncBattle, CombatTicketType.None);
		}

		/// <summary>
		/// Shows the only-possible-in-village notice; the user ID argument is ignored.
		/// </summary>
		private void ThisEventOnlyVillage(UserID id)
		{
			Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0,
				UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
				UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyPossibleToVillage));
		}

		/// <summary>
		/// Same notice as ThisEventOnlyVillage; both arguments are ignored.
		/// </summary>
		private void AsyncBattleEventOnlyVillage(UserID id, ClassID classId)
		{
			Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0,
				UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
				UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetStringData(UIStringDatas.StringData.OnlyPossibleToVillage));
		}

		/// <summary>
		/// Spawns one creature per info at its class respawn pose, leaving the other slots null,
		/// then applies dispatch flags.
		/// </summary>
		private void CreateCharacters()
		{
			m_creatures = new CreatureScript[6];
			foreach (var playerInfo in m_playerInfos.Values)
			{
				int classIndex = playerInfo.ClassID;
				m_creatures[classIndex] = CreateCharater(playerInfo, m_respawns[classIndex].transform.position, m_respawns[classIndex].transform.rotation.eulerAngles.y);
			}
			UpdateDispatch();
		}

		/// <summary>
		/// A nameless info marks a class with no created character: it gets a lock mark, the
		/// best-parts look when the table has an entry for its class, and the camp_sleep action;
		/// created characters play camp_loop. HP bars are hidden and name marks shown in both
		/// cases.
		/// </summary>
		private CreatureScript CreateCharater(CreatureInfo playerInfo, Vector3 position, float rotateY)
		{
			var creatureScript = Engine.Engine.Instance.InstantiateCreature(playerInfo.ClassID, position, rotateY);
			var bNonCreateChar = string.IsNullOrEmpty(playerInfo.CreatureName);
			creatureScript.SetUserID(playerInfo.UserID);
			creatureScript.HasHpBar = false;
			creatureScript.HasNameMark = true;
			creatureScript.ShowLockMark = bNonCreateChar;
			creatureScript.InitCreature(playerInfo, true, true, true);
			creatureScript.GrabWeapon(false);

			if (bNonCreateChar)
			{
				var partsInfo = Engine.Engine.Instance.DataManager.m_bestPartsInfos;
				// The length check skips the parts setup for class IDs beyond the m_bestPartsInfos
				// table.
				if (partsInfo.Length > playerInfo.ClassID)
				{
					var firstParts = partsInfo[playerInfo.ClassID];
					firstParts.Adjust(creatureScript);
				}
				creatureScript.Acting("camp_sleep", false, 0,null,0,false,0,false,Turn.NotChange,Turn.NotChange,true,false,false,false,false,true,true,true,true,false,null,false,false);
			}
			else
				creatureScript.Acting("camp_loop", false, 0, null, 0, false, 0, false, Turn.NotChange, Turn.NotChange, true, false, false, false, false, true, true, true, true, false, null, false, false);
			return creatureScript;
		}

		/// <summary>
		/// Starts the visit request without a result callback.
		/// </summary>
		public void SendOtherPlayerCampFire(UserID userID)
		{
			StartCoroutine(SendOtherPlayerCampFireCo(userID));
		}

		/// <summary>
		/// Starts the visit request; OnReceive gets the success flag before any scene load or
		/// failure dialog.
		/// </summary>
		public void SendOtherPlayerCampFire(UserID userID, Action<bool> OnReceive)
		{
			StartCoroutine(SendOtherPlayerCampFireCo(userID, OnReceive));
		}

		/// <summary>
		/// Sends a camp move request for userID. It counts as success only when the round trip
		/// succeeds and the confirm packet reports success; then the confirm's creature infos are
		/// cached for InitUI and the campfire map loads, otherwise a failure notice opens.
		/// </summary>
		private IEnumerator SendOtherPlayerCampFireCo(UserID userID, Action<bool> OnReceive = null)
		{
			var packet = new UserCampMoveRequestPacket();
			var boomerang =
				new PacketBoomerangForGameServer
					<UserCampMoveRequestPacket, UserCampMoveConfirmPacket>(packet);

			packet.UserID = userID;

			yield return boomerang.Go(this);
			var isSuccess = boomerang.Result == PacketBoomerangResult.Success && boomerang.receivedPacket.IsSuccess;
			if (OnReceive != null)
				OnReceive(isSuccess);
			if (isSuccess)
			{
				UIDataCacheForSceneChange.CampFireCreatureInfos = boomerang.receivedPacket.CreatureInfos;
				LoadCampFireScene();
			}
			else
			{
				Engine.Engine.Instance.UIContainer.CreateNoticeDialog(1,
					UIStringDatas.GetStringData(UIStringDatas.StringData.VisiteCampFailed),
					UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
					UIStringDatas.GetStringData(UIStringDatas.StringData.VisiteCampFailed));
			}
		}

		/// <summary>
		/// Reports FARMVISIT to the village server when its connection is alive, calls
		/// GrabWeapon(true) on the current player and loads the campfire map.
		/// </summary>
		private void LoadCampFireScene()
		{
			if (Engine.Engine.Instance.VillageNetworkIsAlive)
			{
				Engine.Engine.Instance.VillageNetwork.Send(new VillageChangeUserStatePacket(VillageUserState.FARMVISIT));
			}

			Engine.Engine.Instance.Player.GrabWeapon(true);
			Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R");
		}

        public void LoadCreditScene()
        {
            Engine.Engine.Instance.LoadPeaceLevel("Credit_Stage");
        }

		/// <summary>
		/// Stores the village net ID and passes the village state to m_villageUI, which exists only
		/// in the own camp.
		/// </summary>
		public override void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
		{
			Engine.Engine.Instance.VillageNetID = confirm.NetID;
			m_villageUI.SetVillageState(villageId, showNotice);
		}

		/// <summary>
		/// Removes the dispatch callback that InitInherit registered.
		/// </summary>
		protected override void OnDestoryInherit()
		{
			Engine.Engine.Instance.DispatchManager.SetUpdateCallback(null);
		}

		/// <summary>
		/// Handles a click or touch on the Creature collider while user control is not halted. A
		/// nameless player slot opens the create prompt and a bubble; in the own camp a named one
		/// is requested as the new character unless it is dispatched, already the player, or the
		/// player is not standing; in a visit its character info is requested. A village NPC with a
		/// HalidomScript starts the halidom check only in the own camp while the village tutorial
		/// guide cannot play next.
		/// </summary>
		private void SelectOtherCreature()
		{
			if (Engine.Engine.Instance.UserControlHalt.Halt)
				return;
			var collider = Engine.Engine.Instance.ColliderPicker.GetClickTouchCollider("Creature");
			if (collider != null)
			{
				var creature = collider.gameObject.GetComponent<CreatureScript>();
				switch (creature.CreatureType)
				{
					case CreatureType.Player:
						if (string.IsNullOrEmpty(creature.Name))
						{
							SelectNotcreatedCharacter(creature.ClassID);
							creature.CreateSpeechBubble(UIStringDatas.GetStringData(UIStringDatas.StringData.CreateCharacter), 5);
						}
						else if (m_isMyCamp)
						{
							if (Engine.Engine.Instance.DispatchManager.IsDispatchChar(creature.ClassID))
								break;
							if (creature.IsMySelf)
								break;
							if (Engine.Engine.Instance.Player.CurrentStateType != CreatureStateType.Stand)
								break;
                            var packet = new PacketBoomerangForGameServer<SelectCreatureRequestPacket, SelectCreatureConfirmPacket>(new SelectCreatureRequestPacket(new ClassID(creature.ClassID)));
							StartCoroutine(packet.Go(this, OnSelectCreatureReceived));
						}
						else
						{
							RequestCharacterInfo(creature.UserID, new ClassID(creature.ClassID));
						}
						
						break;
                    case CreatureType.VillageNPC:
                        if (m_isMyCamp && Engine.Engine.Instance.TutorialGuideManager.CanPlayNext(TutorialGuideInfo.GuideForType.Village) == false)
                        {
                            HalidomScript halidom = creature.gameObject.GetComponent<HalidomScript>();
                            if (halidom != null)
                            {
                                CheckHalidomState();
                            }
                        }
                        break;
				}
			}
		}

        /// <summary>
        /// With no activated hall of fame info it asks to activate. Otherwise, if the player's hall
        /// of fame time option has the same type and value as that info's stage option, it shows
        /// the remaining minutes; a different option opens a change dialog whose confirm touches
        /// the halidom; no option touches it at once.
        /// </summary>
        private void CheckHalidomState()
        {
            HallOfFameInfo activatedHallOfFameInfo = Engine.Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();

            if (activatedHallOfFameInfo == null)
            {
                RequestHalidomAskActive();
            }
            else
            {
                var hallOfFameOption = Engine.Engine.Instance.TimeOptionManager.GetHallOfFameTimeOption();
                if (hallOfFameOption != null)
                {
                    var optionInfo = Engine.Option.OptionTable.GetInfo(new Engine.Option.OptionTableID(Engine.Option.OptionTableID.OptionCat.Stage, activatedHallOfFameInfo.Option_ID));

                    if (hallOfFameOption.m_timeOptionInfo.OptionType == optionInfo.OptionValue1.Type &&
                        hallOfFameOption.m_timeOptionInfo.OptionValue == optionInfo.OptionValue1.IntValue)
                    {
                        int remainSec, remainMin, remainHour;
                        hallOfFameOption.GetRemainTime(out remainSec, out remainMin, out remainHour);
                        Engine.Engine.Instance.UIContainer.CreateBlessNoticeDialog(remainMin);          
                    }
                    else
                    {
                        var iconInfo = TimeOptionIconTable.Get(hallOfFameOption.m_timeOptionInfo.OptionType,
                        hallOfFameOption.m_timeOptionInfo.TimeOptionStamp, hallOfFameOption.m_timeOptionInfo.OptionValue);

                        Engine.Engine.Instance.UIContainer.CreateBlessChangeDialog(iconInfo.CardIconURL, iconInfo.Desc, RequestHallOfFameTouchHalidom);                 
                    }
                
                }
                else
                {
                    RequestHallOfFameTouchHalidom();
                }

            }
        }

        private void RequestHalidomAskActive()
        {
            HalidomAskActivateRequestPacket packet = new HalidomAskActivateRequestPacket();
            PacketBoomerangForGameServer<HalidomAskActivateRequestPacket, HalidomAskActivateConfirmPacket> boomerang =
                new PacketBoomerangForGameServer<HalidomAskActivateRequestPacket, HalidomAskActivateConfirmPacket>(packet);
            StartCoroutine(boomerang.Go(this, RecieveHalidomAskActiveConfirmPacket, false, null, true));

        }

        /// <summary>
        /// On success, passes the returned rank to the village UI buff event when m_villageUI
        /// exists.
        /// </summary>
        private void RecieveHalidomAskActiveConfirmPacket(ServerLibrary.Packets.HalidomAskActivateConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                if (m_villageUI != null)
                {
                    m_villageUI.OnClickUseBuffEvent(packet.Rank, true, null);
                }
            }
        }

        private void RequestHallOfFameTouchHalidom()
        {
            HallOfFameTouchHalidomRequestPacket packet = new HallOfFameTouchHalidomRequestPacket();
            PacketBoomerangForGameServer<HallOfFameTouchHalidomRequestPacket, HallOfFameTouchHalidomConfirmPacket> boomerang =
                new PacketBoomerangForGameServer<HallOfFameTouchHalidomRequestPacket, HallOfFameTouchHalidomConfirmPacket>(packet);
            StartCoroutine(boomerang.Go(this, RecieveHallOfFameTouchHalidomConfirmPacket));

        }
        /// <summary>
        /// On success, replaces every time option with the server's list, applies them to the
        /// player and shows the reward dialog.
        /// </summary>
        private void RecieveHallOfFameTouchHalidomConfirmPacket(HallOfFameTouchHalidomConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                m_timeOptionManagerWrap.ReplaceAll(packet.Options);
                m_timeOptionManagerWrap.ApplyAll(Engine.Engine.Instance.Player);

                Engine.Engine.Instance.UIContainer.CreateBlessRewardDialog(packet.Rank, packet.Name, packet.Message);
            }
        }

		/// <summary>
		/// Maps the class ID to its localized name for the notice, falling back to Warrior for
		/// unknown IDs. IDs numerically above SwordMaster need at least one existing character at
		/// or above Max_Class_Level. Example: if that formula gives 50, one character at level 50
		/// opens the create prompt; with all below 50, a failure dialog naming 50 appears.
		/// </summary>
		private void SelectNotcreatedCharacter(int classId)
		{
			string strNotice = UIStringDatas.GetStringData(UIStringDatas.StringData.CreateCharacterNoitce);
			string strName = string.Empty;
			switch (classId)
			{
				case (int)CharacterClass.Warrior:
					strName = UIStringDatas.GetStringData(UIStringDatas.StringData.Warrior);
					break;
				case (int)CharacterClass.Mage:
					strName = UIStringDatas.GetStringData(UIStringDatas.StringData.Mage);
					break;
				case (int)CharacterClass.SwordMaster:
					strName = UIStringDatas.GetStringData(UIStringDatas.StringData.SwordMaster);
					break;
				case (int)CharacterClass.GrowLancer:
					strName = UIStringDatas.GetStringData(UIStringDatas.StringData.GrowLancer);
					break;
				case (int)CharacterClass.Majesty:
					strName = UIStringDatas.GetStringData(UIStringDatas.StringData.Majesty);
					break;
				case (int)CharacterClass.ShadowWalker:
					strName = UIStringDatas.GetStringData(UIStringDatas.StringData.ShadowWalker);
					break;
				default:
					strName = UIStringDatas.GetStringData(UIStringDatas.StringData.Warrior);
					break;
			}

			if (classId > (int)CharacterClass.SwordMaster)
			{
				bool bIsLevel = false;
				for (int i = 0; i < 6; i++)
				{
					if (Engine.Engine.Instance.GetPlayerInfo(i) != null &&
						Engine.Engine.Instance.GetPlayerInfo(i).Level.RawValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
					{
						bIsLevel = true;
						break;
					}
				}

				if (bIsLevel)
				{
					// The chosen class is recorded on the engine before the dialog; its confirm
					// calls SendCreateCharacterScene.
					Engine.Engine.Instance.CampSelectClassID = classId;
					Engine.Engine.Instance.UIContainer.CreateDialog(0,
						UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), string.Format(strNotice, strName), OnMoveCharacterCreateScene, null);
				}
				else
				{
					Engine.Engine.Instance.UIContainer.CreateDialog(0,
						UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
						string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.CreateCharacterFailed),
							FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value), null, null);
				}
			}
			else
			{
				Engine.Engine.Instance.CampSelectClassID = classId;
				Engine.Engine.Instance.UIContainer.CreateDialog(0,
					UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
					UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), string.Format(strNotice, strName), OnMoveCharacterCreateScene, null);
			}

		}

		private void OnMoveCharacterCreateScene()
		{
			SendCreateCharacterScene();
		}

		/// <summary>
		/// Interaction objects are enabled when state is false and disabled when it is true.
		/// </summary>
		private void UIVisibleStateChange(bool state)
		{
			m_campFireScene.InteractionObjectState(!state);
		}

		/// <summary>
		/// Switches the controlled character after the server confirms. The outgoing player is
		/// captured first, then walked back to its seat, where it sits down and loops; the engine's
		/// player list is emptied before the engine handles the packet, and CreatureSelected then
		/// takes whatever PCClassID holds.
		/// </summary>
		private void OnSelectCreatureReceived(SelectCreatureConfirmPacket packet)
		{
			// Read before the engine handles the packet, so this is the respawn of the outgoing
			// character.
			var respawn = m_respawns[Engine.Engine.Instance.PCClassID];
			var currentPlayer = Engine.Engine.Instance.Player;
			currentPlayer.MoveToPosition(Util.GetValidWalkablePosition(respawn.transform.position), true, () =>
			{
				currentPlayer.RotationY = respawn.transform.rotation.eulerAngles.y;
				currentPlayer.ReserveActing(new string[]
				{
					"camp_sitdown", "camp_loop"
				},false,0,null,0,false,0,false,Turn.NotChange,Turn.NotChange,true,false,CreatureStates.StatePriority.Extra);
			});
			Engine.Engine.Instance.Player = null;
			Engine.Engine.Instance.Players.Clear();
			Engine.Engine.Instance.OnSelectCreatureReceived(packet);
			CreatureSelected();
			m_villageUI.VillageHUDScene.CheckUIButtonIdentifierHide();
            m_villageUI.VillageHUDScene.RequestMissionUpdateAndInvalidate();
		}

		/// <summary>
		/// The creature in the PCClassID slot becomes the engine player, is added to Players,
		/// stands and plays camp_standup; every other spawned creature gets IsMySelf false. The
		/// camera, a new MoveController and time options then follow that player, and the HUD of
		/// the current mode is told.
		/// </summary>
		private void CreatureSelected()
		{
			for (int i = 0; i < m_creatures.Length; i++)
			{
				bool bPlayer = false;
				var creature = m_creatures[i];
				if (creature == null)
					continue;
				if (i == Engine.Engine.Instance.PCClassID)
				{
					Engine.Engine.Instance.Player = creature;
					Engine.Engine.Instance.Players.Add(creature);
					creature.Stand();
					creature.Acting("camp_standup");
					bPlayer = true;
				}
				creature.IsMySelf = bPlayer;
			}
			var player = Engine.Engine.Instance.Player;
			Engine.Engine.Instance.Camera.SetTarget(new CameraTarget(player), false);
			Engine.Engine.Instance.MoveController = new MoveController();
			m_timeOptionManagerWrap.ApplyAll(player);
			if (m_isMyCamp)
			{
				m_villageUI.VillageHUDScene.SetCharacter(Engine.Engine.Instance.PCClassID);
                m_villageUI.VillageHUDScene.OnSelectCreature();
            }
			else
			{
				m_campFireScene.SetCharacter(Engine.Engine.Instance.PCClassID);
				m_campFireScene.OnSelectCreature();
			}
		}

		/// <summary>
		/// The camp handles no extra game server packets, so false is returned for all of them.
		/// </summary>
		protected override bool ProcessPacketInherit(IPacket packet)
		{
			return false;
		}

		/// <summary>
		/// Applies a guild rename only while the engine's scene logic type is Camp.
		/// </summary>
		private void OnCampFireUserGuildNameChanged(VillageUserGuildNameChangedPacket packet)
		{
			if (Engine.Engine.Instance.SceneLogicType == SceneLogicType.Camp)
				CampFireGuildUpDate(packet.GuildName, packet.GuildEmblemMiniInfo);
		}

		/// <summary>
		/// Requests a user's creature info for one class, using the same failure text for all three
		/// failure messages.
		/// </summary>
		public void RequestCharacterInfo(UserID friendUserID, ClassID classId)
		{
			string strFail = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed);
			UserCreatureInfoRequestPacket packet = new UserCreatureInfoRequestPacket(friendUserID);
			packet.ClassID = classId;
			PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket> boomerang =
				new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket>(packet, strFail,
					strFail, strFail);
			StartCoroutine(boomerang.Go(this, OnConfirmShowCreatureInfo));
		}

		/// <summary>
		/// Opens the character info dialog only when the confirm reports success.
		/// </summary>
		private void OnConfirmShowCreatureInfo(UserCreatureInfoConfirmPacket packet)
		{
			if (packet.Success)
			{
				Engine.Engine.Instance.UIContainer.CreateCharacterInfoDialog(packet.CreatureInfo, packet.CreatureRankingInfo,
					packet.CreatureInfo.GuildName);
			}
		}

		private void OnRandomFriendsRequestPacket()
		{
			FriendsListActions.RandomFriendsRequest(m_hudScene, null);
		}

		/// <summary>
		/// Only guild name change packets are handled; all other village packets are ignored.
		/// </summary>
		protected override void ProcessVillagePacketInherit(IPacket packet)
		{
			switch (packet.ID)
			{
				case PacketID.VillageUserGuildNameChanged:
					if (Engine.Engine.Instance.SceneLogicType == SceneLogicType.Camp)
						OnCampFireUserGuildNameChanged(packet as VillageUserGuildNameChangedPacket);
					break;
			}
		}

		/// <summary>
		/// Reports FARMVISIT to a live village connection before leaving for character select.
		/// </summary>
		protected override void OnEndGame()
		{
			if (Engine.Engine.Instance.VillageNetworkIsAlive)
			{
				Engine.Engine.Instance.VillageNetwork.Send(new VillageChangeUserStatePacket(VillageUserState.FARMVISIT));
			} 

			OnGotoSelectPC();
		}

		public void OnChangeVillage(int changeVillage)
		{
			// The village server connector performs the change and reports back to this script.
			m_villageServerConnector.ChangeVillage(changeVillage, this);
		}

		public void LoadExplorationMode()
		{
			Engine.Engine.Instance.UIContainer.CreateExplorationChoiceDialog();
		}

		/// <summary>
		/// Only a visited camp shows the new village ID; see SetVillageID.
		/// </summary>
		public void OnVillageMoveConfirm(VillageMoveConfirmPacket packet)
		{
			SetVillageID(packet.VillageID);
		}

		/// <summary>
		/// m_campFireScene is null in the own camp, so the village ID is ignored there.
		/// </summary>
		private void SetVillageID(int villageID)
		{
			if (m_campFireScene != null)
			{
				m_campFireScene.SetVillageState(villageID);
			}
		}

		public void ClientUpdater(ClientUpdaterNotifyPacket packet)
		{
			ClientUpdaterNotify(packet);
		}

		/// <summary>
		/// Asks for confirmation using dialog table entry 2201 as its text; confirming calls
		/// SendCreateCharacterScene.
		/// </summary>
		private void OnMoveToSelectCharacterScene()
		{
			Engine.Engine.Instance.UIContainer.CreateDialog(
				0, UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterSelectScene),
				UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				DialogTable.Get(2201).Desc,
				SendCreateCharacterScene
				, null);
		}

		//캐릭터 선택창 화면으로 이동하기 패킷 보내기
		private void SendCreateCharacterScene()
		{
			StartCoroutine(MoveToSelectCharacterSceneCo());
		}

		/// <summary>
		/// Waits for the return-to-select round trip and goes to character select only when it
		/// succeeded; any other result leaves the player in the camp.
		/// </summary>
		private IEnumerator MoveToSelectCharacterSceneCo()
		{
			var packet = new ReturnToCreatureSelectRequestPacket();
			var boomerang =
				new PacketBoomerangForGameServer
					<ReturnToCreatureSelectRequestPacket,
						ReturnToCreatreSelectConfirmPacket>(packet);


			yield return StartCoroutine(boomerang.Go(this));
			if (boomerang.Result != PacketBoomerangResult.Success)
				yield break;

			OnGotoSelectPC();
		}

		//새로운 EventSocket 이벤트 종류가 생긴 경우, 아래쪽과 구조가 같으니 EventSoket 배열을 만들고 이쪽에 추가 해주면 된다.
		public virtual IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
		{
			// Yields three labeled socket arrays; any of them may be null when left unset.
			get
			{
			    yield return new KeyValuePair<string, EventReceiveSocket[]>("Item Levelup", m_itemLevelupEventSockets);
				yield return new KeyValuePair<string, EventReceiveSocket[]>("Roayl Rankup", m_royalRankUpEventSockets);
				yield return new KeyValuePair<string, EventReceiveSocket[]>("Guardian Reborn", m_guardianRebornEventSockets);

			}
		}

		/// <summary>
		/// EventSocket 배열 정리 함수
		/// </summary>
		public void EventReceiverSocketsCleaning()
		{
			// Each array is replaced by the cleaner's result; null arrays are left untouched.
			if (m_itemLevelupEventSockets != null)
			{
				m_itemLevelupEventSockets = EventReceiverSocketsCleaner.Cleaning(m_itemLevelupEventSockets);
			}

			if (m_royalRankUpEventSockets != null)
			{
				m_royalRankUpEventSockets = EventReceiverSocketsCleaner.Cleaning(m_royalRankUpEventSockets);
			}
            
			if (m_guardianRebornEventSockets != null)
			{
				m_guardianRebornEventSockets = EventReceiverSocketsCleaner.Cleaning(m_guardianRebornEventSockets);
			}

		}

		/// <summary>
		/// Visited camps skip this; in the own camp each spawned creature is flagged by whether its
		/// class is dispatched. Also runs as the dispatch manager's update callback.
		/// </summary>
		private void UpdateDispatch()
		{
			if (!m_isMyCamp)
				return;

			for (int i = 0; i < m_creatures.Length; ++i)
			{
				var creature = m_creatures[i];
				if (creature == null)
					continue;
				var isDispatch = Engine.Engine.Instance.DispatchManager.IsDispatchChar(creature.ClassID);
				creature.SetDispatch(isDispatch);
			}
		}

		/// <summary>
		/// Null info is ignored; otherwise the result dialog opens and the village HUD, present
		/// only in the own camp, refreshes its guardian mission.
		/// </summary>
		protected override void OnCampFireGuardianMission(GuardianMissionTableInfo info, MissionInfoKey infoKey)
		{
			if (info != null)
			{
				Engine.Engine.Instance.UIContainer.CreateItemAllResultDialog(info, infoKey);
				m_villageUI.VillageHUDScene.RefreshGuardianMission();

			}
		}
	}
}
