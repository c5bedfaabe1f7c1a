/*
 * Runs the village scene. On init it places the player, either at the position backed up on an
 * earlier visit or at a random point on a ring around the "Respawn" object, then connects to the
 * village server and hooks up the camp-fire handlers. Each frame it updates the UI, time options
 * and event info, handles creature picking, and backs up the player's position. Village packets
 * are dispatched by ID to handlers that mostly look up the sender's creature by NetID and refresh
 * it; any ID not matched falls through to a TargetPacketProcessor. Server requests run as
 * PacketBoomerangForGameServer coroutines, and their confirm callbacks load another level or open
 * a dialog.
 */
using Assets.Script.Common;
using ResourceProcessScript;
namespace Assets.Script
{
     using Assets.Script.Engine;
     using Assets.Script.Engine.Option;
     using ServerLibrary;
     using ServerLibrary.Packets;
     using System;
     using System.Collections;
     using System.Collections.Generic;
     using UnityEngine;

     /// <summary>
     /// Scene logic where fighting is off (GetCanFight returns false) and the reported user state
     /// is always VILLAGE_NORMAL, whatever the server was last told.
     /// </summary>
     public class VillageLogicScript : BaseLogicScript, IEventReceiverContainer, IVillageServerObserver
     {
          private VillageUI m_villageUI;
          /// <summary>
          /// Public fields are serialized by Unity, so these defaults can be overridden per scene
          /// instance in the inspector.
          /// </summary>
          public float m_itemLevelupPlaySec = 7.5f;
          public float m_itemLevelupCancelBlockSec = 1f;
          /// <summary>
          /// Exposed through EventReceiverSocketArrays and compacted by
          /// EventReceiverSocketsCleaning together with the royal-rank and guardian arrays.
          /// </summary>
          public EventReceiveSocket[] m_itemLevelupEventSockets;
          public EventReceiveSocket[] m_itemLevelupAbortEventSockets;
          /// <summary>
          /// Iterated by OnRoyalRankUpSuccess without a null check, so it must be assigned before a
          /// rank-up is reported; the same holds for the guardian array below.
          /// </summary>
          public EventReceiveSocket[] m_royalRankUpEventSockets;
          public EventReceiveSocket[] m_guardianRebornEventSockets;
          /// <summary>
          /// Played as music when leaving for character select; null or empty means no intro music.
          /// </summary>
          public string m_loginAudioID = "Intro";
          /// <summary>
          /// True while a camp-fire prompt is open, so repeated trigger entries don't stack
          /// dialogs; cleared when the dialog is disposed or when the camp-fire scene loads.
          /// </summary>
          private bool m_campFireDialog;
          private VillageServerConnectorScript m_villageServerConnector;
          /// <summary>
          /// Catches every packet that neither ProcessPacketInherit nor ProcessVillagePacketInherit
          /// handles itself.
          /// </summary>
          private readonly TargetPacketProcessor m_targetPacketProcessor = new TargetPacketProcessor();

          /// <summary>
          /// Hands the music object to NewSelectPCSceneScript through its static field before the
          /// level loads. When there is no audio ID it writes null, so an object from an earlier
          /// logout is never left there.
          /// </summary>
          protected override void OnGotoSelectPC()
          {
               if (string.IsNullOrEmpty(this.m_loginAudioID))
               {
                    NewSelectPCSceneScript.g_introMusicObject = null;
               }
               else
               {
                    NewSelectPCSceneScript.g_introMusicObject = AudioController.PlayMusic(this.m_loginAudioID);
               }
               Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("Character_Select_Stage", true);
          }

          protected override HUDScene InitUI()
          {
               // Built with OnEndGame as its end-game callback. UpdateInherit and LateUpdate
               // null-check m_villageUI, so frames before this runs do nothing to the UI.
               this.m_villageUI = new VillageUI(this, new Action(this.OnEndGame));
               return this.m_villageUI.VillageHUDScene;
          }

          public override VillageUserState CurrentVillageUserState
          {
               get { return VillageUserState.VILLAGE_NORMAL; }
          }

          protected override SceneLogicType GetSceneLogicType()
          {
               return SceneLogicType.Village;
          }

          protected override bool GetCanFight()
          {
               return false;
          }

          /// <summary>
          /// Each socket is activated with the player as source and this object as receiver, and
          /// only then is the rank-up scene event played; onComplete goes straight to PlayScene and
          /// runs when the scene finishes.
          /// </summary>
          public void OnRoyalRankUpSuccess(Action onComplete)
          {
               foreach (EventReceiveSocket socket in this.m_royalRankUpEventSockets)
               {
                    socket.Activate(Assets.Script.Engine.Engine.Instance.Player, base.gameObject);
               }
               SceneEventScript.PlayScene(this, Assets.Script.Engine.Engine.SceneEventRoyalRankUp, onComplete);
          }

          /// <summary>
          /// Same flow as OnRoyalRankUpSuccess, but with the guardian sockets and the
          /// guardian-reborn scene event.
          /// </summary>
          public void OnGuardianRebornSuccess(Action onComplete)
          {
               foreach (EventReceiveSocket socket in this.m_guardianRebornEventSockets)
               {
                    socket.Activate(Assets.Script.Engine.Engine.Instance.Player, base.gameObject);
               }
               SceneEventScript.PlayScene(this, Assets.Script.Engine.Engine.SceneEventGuardianReborn, onComplete);
          }

          /// <summary>
          /// The order matters. The position is picked, snapped to walkable ground and stored as
          /// the base camp before InitPlayer builds the player. ChangeUserStateNormal needs that
          /// player, and the server connection is tried only after the local state is set.
          /// </summary>
          protected override void InitInherit()
          {
               Assets.Script.Engine.Engine.Instance.HasToSync = SyncTo.VillageServer;
               UnityEngine.Vector3 position;
               float rotationY;
               // The backup is refreshed every frame by BackupPlayerVillagePosition in
               // UpdateInherit, so coming back from another scene restores where the player last
               // stood.
               if (Assets.Script.Engine.Engine.Instance.VillagePlayerPositionBackup.WasBackUp)
               {
                    position = Assets.Script.Engine.Engine.Instance.VillagePlayerPositionBackup.Position;
                    rotationY = Assets.Script.Engine.Engine.Instance.VillagePlayerPositionBackup.RotationY;
               }
               else
               {
                    // The scene must hold an object tagged "Respawn"; without one, respawn is null
                    // and the next lines throw.
                    GameObject respawn = GameObject.FindGameObjectWithTag("Respawn");
                    // The angle doubles as the facing: with angle = 90 and distance = 4, the player
                    // stands 4 units out along the 90 degree direction and is turned to 90.
                    float angle = UnityEngine.Random.Range(0f, 360f);
                    // Together with the random angle this gives a ring 3.5 to 5.5 units wide
                    // around the respawn point, so players returning at the same time don't spawn
                    // on top of each other.
                    float distance = UnityEngine.Random.Range(3.5f, 5.5f);
                    position = respawn.transform.position + CommonMath.RotateToVec3(angle) * distance;
                    rotationY = angle;
               }
               // The random ring point can fall off walkable ground, and a restored backup is
               // snapped the same way.
               position = Util.GetValidWalkablePosition(position);
               Assets.Script.Engine.Engine.Instance.BaseCampPosition = position;
               // The net ID given here is overwritten with VillageNetID by ChangeUserStateNormal a
               // few lines down.
               base.InitPlayer(position, rotationY, new NetID(0));
               Assets.Script.Engine.Engine.Instance.Player.GrabWeapon(false);
               // VillageTriggerScript raises OnVillageCampFireEnter when the local player walks
               // into a CampFire trigger, which leads to the confirm dialog in OnCampFireEnter.
               Assets.Script.Engine.Engine.Instance.Player.OnVillageCampFireEnter += new Action(this.OnCampFireEnter);
               ContextMenuAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ContextMenuAction>();
               // Delegate.Combine appends to the shared context-menu action instead of replacing
               // other subscribers. OnDestoryInherit removes the same method, because a new
               // delegate for the same target and method matches in Delegate.Remove.
               action.LoadCampFireScene = (Action)Delegate.Combine(action.LoadCampFireScene, new Action(this.LoadCampFireScene));
               // Clears creatures left from a previous scene and gives the player its village
               // NetID before the server connection starts.
               this.ChangeUserStateNormal();
               this.m_villageServerConnector = Assets.Script.Engine.Engine.Instance.VillageServerConnector;
               this.m_villageServerConnector.TryConnectToVillageServer(false);
               // Guild info is requested only for a player who is in a guild, using the cached
               // guild ID.
               if (Assets.Script.Engine.Engine.Instance.GuildManager.HasJoinedGuild())
               {
                    Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildInfoRequestPacket(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo.GuildID, false, null);
               }
               // The village flag is written to local storage immediately, not just kept in
               // memory.
               LocalDataContainer.IsVillageState = true;
               LocalDataContainer.SaveData();
          }

          protected override void StartInherit()
          {
               // Every creature present when the scene starts is forced into its next state.
               foreach (CreatureScript script in Assets.Script.Engine.Engine.Instance.CreatureRepository.Targets)
               {
                    script.ForceNextState(true);
               }
               Assets.Script.Engine.Engine.Instance.EventInfoManager.ActivteHalidom();
          }

          /// <summary>
          /// While the village tutorial guide can still play its next step, the completed-quest
          /// list is kept. It is cleared, and the base cleanup runs, only once the guide has
          /// nothing left to play.
          /// </summary>
          public override void MissionCompleteListDelete()
          {
               if (!Assets.Script.Engine.Engine.Instance.TutorialGuideManager.CanPlayNext(TutorialGuideInfo.GuideForType.Village))
               {
                    Assets.Script.Engine.Engine.Instance.QuestCompleteList = null;
                    base.MissionCompleteListDelete();
               }
          }

          /// <summary>
          /// Shows a confirm dialog. Its confirm button calls LoadCampFireScene, and its disposal
          /// calls CancelCampFireScene; both reset m_campFireDialog.
          /// </summary>
          public void OnCampFireEnter()
          {
               if (!this.m_campFireDialog)
               {
                    string message;
                    message = UIStringDatas.GetStringData(UIStringDatas.StringData.MoveCampFire, new object[0]);
                    this.m_campFireDialog = true;
                    // The dialog title is the CampFire string, the button is Move, and the body is
                    // MoveCampFire; the cancel action is null, so only disposal resets the flag on
                    // cancel.
                    NormalDialog dialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.CampFire, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Move, new object[0]), message, new Action(this.LoadCampFireScene), null, 0);
                    dialog.OnDispose += new Action(this.CancelCampFireScene);
               }
          }

          private void CancelCampFireScene()
          {
               this.m_campFireDialog = false;
          }

          /// <summary>
          /// Reached from the camp-fire dialog, the context-menu action and a successful camp
          /// visit. The server is told the user went OUTSIDE only while the village connection is
          /// alive; otherwise the level still loads.
          /// </summary>
          private void LoadCampFireScene()
          {
               this.m_campFireDialog = false;
               if (Assets.Script.Engine.Engine.Instance.VillageNetworkIsAlive)
               {
                    Assets.Script.Engine.Engine.Instance.VillageNetwork.Send(new VillageChangeUserStatePacket(VillageUserState.OUTSIDE), true);
               }
               Assets.Script.Engine.Engine.Instance.Player.GrabWeapon(false);
               Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
          }

          public void LoadCreditScene()
          {
               Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("Credit_Stage", true);
          }

          /// <summary>
          /// Drops every creature except the player, so users seen in an earlier village don't
          /// linger. Called at init and after each village entry confirm.
          /// </summary>
          private void ChangeUserStateNormal()
          {
               Assets.Script.Engine.Engine.Instance.OnAllCharacterController = false;
               Assets.Script.Engine.Engine.Instance.Player.SetNetID(Assets.Script.Engine.Engine.Instance.VillageNetID.RawValue);
               Assets.Script.Engine.Engine.Instance.CreatureRepository.ClearButMe();
          }

          /// <summary>
          /// Handled entirely by the village server connector.
          /// </summary>
          public void RequestMoveFriendVillage(UserID friendUserID)
          {
               this.m_villageServerConnector.RequestMoveFriendVillage(friendUserID);
          }

          /// <summary>
          /// Sends the request for the fixed pvpMapID. On confirm, OnConfirmAsyncBattle stores the
          /// opponent and loads the PvP level.
          /// </summary>
          public void RequestAsyncBattle(UserID friendUserID, ClassID classID)
          {
               AsyncBattleRequestPacket packet = new AsyncBattleRequestPacket(friendUserID, Assets.Script.Engine.Engine.pvpMapID, classID);
               PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket> boomerang = new PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket>(packet);
               base.StartCoroutine(boomerang.Go(this, new Action<AsyncBattleConfirmPacket>(this.OnConfirmAsyncBattle), true, null, false));
          }

          /// <summary>
          /// Asking for the player's own ID only logs a warning. Otherwise the server is asked for
          /// the user's creature info, and the same Failed text fills all three failure messages.
          /// </summary>
          public void CreateCommunityMenuByUserId(UserID uid, ClassID cid)
          {
               if (Assets.Script.Engine.Engine.Instance.PlayerInfo.UserID == uid)
               {
                    Debug.LogWarning("Could not create community menu for Player: ");
                    return;
               }
               string failedText = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed, new object[0]);
               UserCreatureInfoRequestPacket packet = new UserCreatureInfoRequestPacket(uid) {
                    ClassID = cid
               };
               PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket> boomerang = new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket>(packet, failedText, failedText, failedText);
               base.StartCoroutine(boomerang.Go(this, new Action<UserCreatureInfoConfirmPacket>(this.OnUserCreatureInfoForCommunityMenu), true, null, false));
          }

          /// <summary>
          /// The menu opens at the current pointer position, using the creature info returned by
          /// the server and not a scene object.
          /// </summary>
          private void OnUserCreatureInfoForCommunityMenu(UserCreatureInfoConfirmPacket packet)
          {
               Vector3 screenPos = Assets.Script.Engine.Engine.Instance.ColliderPicker.GetScreenPos();
               ContextMenuAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ContextMenuAction>();
               action.OpenCommunityMenu(packet.CreatureInfo, packet.CreatureInfo.UserID, screenPos, true);
          }

          /// <summary>
          /// The opponent info goes onto the engine first, so it is in place when the PvP level
          /// loads.
          /// </summary>
          private void OnConfirmAsyncBattle(AsyncBattleConfirmPacket packet)
          {
               Assets.Script.Engine.Engine.Instance.AsyncBattleOpponentCreatureInfo = packet.CreatureInfo;
               Assets.Script.Engine.Engine.Instance.LoadPvpLevel(Assets.Script.Engine.Engine.pvpMapID, UserID.Invalid, -1, false, CombatType.AsyncBattle, CombatTicketType.None);
          }

          /// <summary>
          /// The confirm packet itself isn't read. The UI switches to the new village ID, then the
          /// creatures of the previous village are cleared.
          /// </summary>
          public void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
          {
               this.m_villageUI.SetVillageState(villageId, showNotice);
               this.ChangeUserStateNormal();
          }

          /// <summary>
          /// Undoes the LoadCampFireScene subscription made in InitInherit, so the shared action no
          /// longer calls into a destroyed scene.
          /// </summary>
          protected override void OnDestoryInherit()
          {
               ContextMenuAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ContextMenuAction>();
               action.LoadCampFireScene = (Action)Delegate.Remove(action.LoadCampFireScene, new Action(this.LoadCampFireScene));
          }

          /// <summary>
          /// Runs every frame from UpdateInherit. It does nothing while user control is halted or
          /// when no "Creature" collider was clicked or touched this frame.
          /// </summary>
          private void SelectCommunityCreature()
          {
               if (!Assets.Script.Engine.Engine.Instance.UserControlHalt.Halt)
               {
                    Collider clickTouchCollider = Assets.Script.Engine.Engine.Instance.ColliderPicker.GetClickTouchCollider(new string[] { "Creature" });
                    if (clickTouchCollider != null)
                    {
                         CreatureScript creature = clickTouchCollider.gameObject.GetComponent<CreatureScript>();
                         Vector3 screenPos = Assets.Script.Engine.Engine.Instance.ColliderPicker.GetScreenPos();
                         // creature is used without a null check, so anything with the "Creature"
                         // tag must carry a CreatureScript.
                         if (creature.IsMySelf)
                         {
                              // The screen position is truncated to whole pixels for the emotion
                              // dialog.
                              base.m_attachComponent.CreateEmotionDialog((int)screenPos.x, (int)screenPos.y);
                         }
                         else
                         {
                              // Only player creatures get a community menu, built from their
                              // locally extracted info.
                              if (creature.CreatureType == CreatureType.Creature)
                              {
                                   ContextMenuAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ContextMenuAction>();
                                   action.OpenCommunityMenu(creature.ExtractInfo(), creature.UserID, screenPos, false);
                              }
                              // An NPC click checks the halidom only after the village tutorial
                              // guide is finished, and only if that NPC carries a HalidomScript.
                              if ((creature.CreatureType == CreatureType.VillageNPC) && !Assets.Script.Engine.Engine.Instance.TutorialGuideManager.CanPlayNext(TutorialGuideInfo.GuideForType.Village))
                              {
                                   HalidomScript halidom = clickTouchCollider.gameObject.GetComponent<HalidomScript>();
                                   if (halidom != null)
                                   {
                                        this.CheckHalidomState();
                                   }
                              }
                         }
                    }
               }
          }

          /// <summary>
          /// With no activated hall-of-fame info, activation is requested. If a hall-of-fame time
          /// option is running and matches the stage option's first value in both type and integer
          /// value, the current blessing is shown with its time left. If the running option
          /// differs, a change dialog is offered whose confirm touches the halidom. With no running
          /// option, the halidom is touched directly.
          /// </summary>
          private void CheckHalidomState()
          {
               HallOfFameInfo activatedHallOfFameInfo = Assets.Script.Engine.Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();
               if (activatedHallOfFameInfo == null)
               {
                    this.RequestHalidomAskActive();
               }
               else
               {
                    TimeOptionManager.TimeOption hallOfFameTimeOption = Assets.Script.Engine.Engine.Instance.TimeOptionManager.GetHallOfFameTimeOption();
                    if (hallOfFameTimeOption != null)
                    {
                         OptionTableInfo info = OptionTable.GetInfo(new OptionTableID(OptionTableID.OptionCat.Stage, activatedHallOfFameInfo.Option_ID));
                         if ((hallOfFameTimeOption.m_timeOptionInfo.OptionType == info.OptionValue1.Type) && (hallOfFameTimeOption.m_timeOptionInfo.OptionValue == info.OptionValue1.IntValue))
                         {
                              int remainHour;
                              int remainMin;
                              int remainSec;
                              // Only the minute part is passed on: with 1 h 20 min 5 s left, the
                              // dialog gets 20.
                              hallOfFameTimeOption.GetRemainTime(out remainHour, out remainMin, out remainSec);
                              Assets.Script.Engine.Engine.Instance.UIContainer.CreateBlessNoticeDialog(remainMin);
                         }
                         else
                         {
                              // The icon and description shown are those of the option currently
                              // running, not of the one about to replace it.
                              TimeOptionIconTable.Value iconValue = TimeOptionIconTable.Get(hallOfFameTimeOption.m_timeOptionInfo.OptionType, hallOfFameTimeOption.m_timeOptionInfo.TimeOptionStamp, hallOfFameTimeOption.m_timeOptionInfo.OptionValue);
                              Assets.Script.Engine.Engine.Instance.UIContainer.CreateBlessChangeDialog(iconValue.CardIconURL, iconValue.Desc, new Action(this.RequestHallOfFameTouchHalidom));
                         }
                    }
                    else
                    {
                         this.RequestHallOfFameTouchHalidom();
                    }
               }
          }

          private void RequestHalidomAskActive()
          {
               HalidomAskActivateRequestPacket packet = new HalidomAskActivateRequestPacket();
               PacketBoomerangForGameServer<HalidomAskActivateRequestPacket, HalidomAskActivateConfirmPacket> boomerang = new PacketBoomerangForGameServer<HalidomAskActivateRequestPacket, HalidomAskActivateConfirmPacket>(packet);
               base.StartCoroutine(boomerang.Go(this, new Action<HalidomAskActivateConfirmPacket>(this.RecieveHalidomAskActiveConfirmPacket), false, null, true));
          }

          /// <summary>
          /// The buff UI opens only on success and only while the village UI exists.
          /// </summary>
          private void RecieveHalidomAskActiveConfirmPacket(HalidomAskActivateConfirmPacket packet)
          {
               if (packet.IsSuccess && (this.m_villageUI != null))
               {
                    this.m_villageUI.OnClickUseBuffEvent(packet.Rank, true, null);
               }
          }

          private void RequestHallOfFameTouchHalidom()
          {
               HallOfFameTouchHalidomRequestPacket packet = new HallOfFameTouchHalidomRequestPacket();
               PacketBoomerangForGameServer<HallOfFameTouchHalidomRequestPacket, HallOfFameTouchHalidomConfirmPacket> boomerang = new PacketBoomerangForGameServer<HallOfFameTouchHalidomRequestPacket, HallOfFameTouchHalidomConfirmPacket>(packet);
               base.StartCoroutine(boomerang.Go(this, new Action<HallOfFameTouchHalidomConfirmPacket>(this.RecieveHallOfFameTouchHalidomConfirmPacket), true, null, false));
          }

          /// <summary>
          /// The server's options replace all local time options and are reapplied to the player
          /// before the reward dialog opens; a failed packet changes nothing.
          /// </summary>
          private void RecieveHallOfFameTouchHalidomConfirmPacket(HallOfFameTouchHalidomConfirmPacket packet)
          {
               if (packet.IsSuccess)
               {
                    this.m_timeOptionManagerWrap.ReplaceAll(packet.Options);
                    this.m_timeOptionManagerWrap.ApplyAll(Assets.Script.Engine.Engine.Instance.Player);
                    Assets.Script.Engine.Engine.Instance.UIContainer.CreateBlessRewardDialog(packet.Rank, packet.Name, packet.Message);
               }
          }

          /// <summary>
          /// ShowInformation, VisitCampFire and SendWhisper are always present. InviteFriend
          /// appears when the target is on no list, or on the random or request list;
          /// WaitAnswerFriend appears when the target is on the invited list; any other list type
          /// adds neither. FriendlyMatch needs both levels at or above Duel_Possible_Level: with a
          /// threshold of 20, a player at 25 and a target at 18 get no match entry.
          /// </summary>
          private E_COMMUNITYMENU[] CommunityMenuSetting(CreatureScript target)
          {
               int playerLevel = Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue;
               int targetLevel = target.Stat.Level.RawValue;
               int duelPossibleLevel = FormulaTable.Get(FormulaDataTitle.Duel_Possible_Level).Value;
               bool canDuel = (playerLevel >= duelPossibleLevel) && (targetLevel >= duelPossibleLevel);
               List<E_COMMUNITYMENU> list = new List<E_COMMUNITYMENU>();
               list.Add(E_COMMUNITYMENU.ShowInformation);
               list.Add(E_COMMUNITYMENU.VisitCampFire);
               FriendListType type;
               if (!Assets.Script.Engine.Engine.Instance.FriendsManager.FindListType(target.UserID, out type))
               {
                    list.Add(E_COMMUNITYMENU.InviteFriend);
               }
               else if ((type == FriendListType.RandomList) || (type == FriendListType.RequestFriendList))
               {
                    list.Add(E_COMMUNITYMENU.InviteFriend);
               }
               else if (type == FriendListType.InvitedFriendList)
               {
                    list.Add(E_COMMUNITYMENU.WaitAnswerFriend);
               }
               list.Add(E_COMMUNITYMENU.SendWhisper);
               if (canDuel)
               {
                    list.Add(E_COMMUNITYMENU.FriendlyMatch);
               }
               return list.ToArray();
          }

          /// <summary>
          /// Returns a bit mask that has only the BlockFriend bit set when the target is on the
          /// invited list, and 0 in every other case, including when the target is on no list.
          /// </summary>
          private int CommunityMenuBlocks(CreatureScript target)
          {
               int blockMask = 0;
               FriendListType type;
               if (Assets.Script.Engine.Engine.Instance.FriendsManager.FindListType(target.UserID, out type) && (type == FriendListType.InvitedFriendList))
               {
                    blockMask |= (int)E_COMMUNITYMENU.BlockFriend;
               }
               return blockMask;
          }

          private void JoinMultiBattle(NetID netId)
          {
               CreatureScript target = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(netId);
               // Unity's overloaded == also treats destroyed components as null here.
               if (!(target == null))
               {
                    // Returns silently if the creature has no match map or its room ID is -1; only
                    // then is the combat level loaded into that room.
                    if (target.MatchMapID == MapID.Invalid)
                    {
                         return;
                    }
                    if (target.MatchRoomID == -1)
                    {
                         return;
                    }
                    Assets.Script.Engine.Engine.Instance.LoadCombatLevel(target.MatchMapID, UserID.Invalid, target.MatchRoomID, false, CombatTicketType.None, true);
               }
          }

          public void SendOtherPlayerCampFire(UserID userID)
          {
               base.StartCoroutine(this.SendOtherPlayerCampFireCo(userID, null));
          }

          public void SendOtherPlayerCampFire(UserID userID, Action<bool> OnReceive)
          {
               base.StartCoroutine(this.SendOtherPlayerCampFireCo(userID, OnReceive));
          }

          /// <summary>
          /// The callback receives the result before any scene change. Success needs both a
          /// successful round trip and IsSuccess on the reply; the returned creature infos are
          /// cached in UIDataCacheForSceneChange before the camp-fire scene loads.
          /// </summary>
          private IEnumerator SendOtherPlayerCampFireCo(UserID userID, Action<bool> OnReceive = null)
          {
               UserCampMoveRequestPacket packet = new UserCampMoveRequestPacket();
               PacketBoomerangForGameServer<UserCampMoveRequestPacket, UserCampMoveConfirmPacket> boomerang = new PacketBoomerangForGameServer<UserCampMoveRequestPacket, UserCampMoveConfirmPacket>(packet);
               packet.UserID = userID;
               // With no confirm callback, the outcome is read from the boomerang after it
               // finishes.
               yield return boomerang.Go(this, null, true, null, false);
               bool isSuccess = (boomerang.Result == PacketBoomerangResult.Success) && boomerang.receivedPacket.IsSuccess;
               if (OnReceive != null)
               {
                    OnReceive(isSuccess);
               }
               if (isSuccess)
               {
                    UIDataCacheForSceneChange.CampFireCreatureInfos = boomerang.receivedPacket.CreatureInfos;
                    this.LoadCampFireScene();
               }
               else
               {
                    Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(1, UIStringDatas.GetStringData(UIStringDatas.StringData.VisiteCampFailed, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.VisiteCampFailed, new object[0]), null, -1f, string.Empty, true, false, false);
               }
          }

          /// <summary>
          /// After the invite action completes, the open character info dialog is refreshed.
          /// </summary>
          public void OnInviteFriend(UserID userID, string strName)
          {
               FriendInviteActions action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<FriendInviteActions>();
               action.Execute(userID, strName, new Action(this.OnInviteFiendComplete));
          }

          private void OnInviteFiendComplete()
          {
               Assets.Script.Engine.Engine.Instance.UIContainer.UpdateCharacterInfoDialog();
          }

          /// <summary>
          /// Both guild notifies are passed to GuildManager before the village-specific reaction,
          /// and both report the packet as handled. Any other ID returns whatever the target
          /// processor returns.
          /// </summary>
          protected override bool ProcessPacketInherit(IPacket packet)
          {
               switch (packet.ID)
               {
                    case PacketID.GuildAcceptNotify:
                    {
                        Assets.Script.Engine.Engine.Instance.GuildManager.ProcessNotifyPacket(packet);
                        this.OnVillageGuildAccept(packet as ServerLibrary.Packets.Guild.GuildAcceptNotifyPacket);
                        return true;
                    }
                    case PacketID.GuildForceLeaveNotify:
                    {
                        Assets.Script.Engine.Engine.Instance.GuildManager.ProcessNotifyPacket(packet);
                        this.OnVillageGuildForceLeave();
                        return true;
                    }
               }
               return m_targetPacketProcessor.ProcessPacket(packet);
          }

          /// <summary>
          /// Everything is unequipped first, so items missing from the packet's list end up
          /// removed. The asset heap is flushed after the asynchronous equip. Packets for creatures
          /// not in the repository are ignored.
          /// </summary>
          private void OnOtherUserItemChanged(VillageUserItemChangedPacket packet)
          {
               CreatureScript script = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
               if (script != null)
               {
                    script.UnEquipAllItems();
                    script.EquipItems(packet.EquipItems, LoadPolicy.AsyncAsset, false);
                    AssetBundleUtil.FlushAssetsHeap();
               }
          }

          private void OnOtherUserStateChange(VillageChangeOtherUserStatePacket packet)
          {
               VillageLogicPackProcessScript.OnOtherUserStateChange(packet);
          }

          /// <summary>
          /// Own-player-independent dispatch: entering users are spawned as my team with weapons
          /// not grabbed; any ID not listed goes to the target processor.
          /// </summary>
          protected override void ProcessVillagePacketInherit(IPacket packet)
          {
               PacketID iD = packet.ID;
               if (iD == PacketID.VillageUserEnter)
               {
                    this.OnVillageUserEnter((VillageUserEnterPacket)packet, true, false);
               }
               else if (iD == PacketID.VillageUserLeave)
               {
                    this.OnVillageUserLeave((VillageUserLeavePacket)packet);
               }
               else if (iD == PacketID.VillageUserItemChanged)
               {
                    this.OnOtherUserItemChanged(packet as VillageUserItemChangedPacket);
               }
               else if (iD == PacketID.VillageChangeOtherUserState)
               {
                    this.OnOtherUserStateChange(packet as VillageChangeOtherUserStatePacket);
               }
               else if (iD == PacketID.VillageUserKingdomStoneChanged)
               {
                    this.OnVillageUserKingdomStoneChanged(packet as VillageUserKingdomStoneChangedPacket);
               }
               else if (iD == PacketID.VillageUserTitleChanged)
               {
                    this.OnVillageUserTitleChanged(packet as VillageUserTitleChangedPacket);
               }
               else if (iD == PacketID.VillageUserRoyalRankChanged)
               {
                    this.OnVillageUserRoyalRankChanged(packet as VillageUserRoyalRankChangedPacket);
               }
               else if (iD == PacketID.VillageUserGuildNameChanged)
               {
                    this.OnVillageUserGuildNameChanged(packet as VillageUserGuildNameChangedPacket);
               }
               else if (iD == PacketID.TreasureBoxRewardNotify)
               {
                    this.TreasureBoxRewardNotify(packet as TreasureBoxRewardNotifyPacket);
               }
               else if (iD == PacketID.ClientUpdaterNotify)
               {
                    this.ClientUpdaterNotify(packet as ClientUpdaterNotifyPacket);
               }
               else
               {
                    this.m_targetPacketProcessor.ProcessPacket(packet);
               }
          }

          private void OnVillageUserGuildNameChanged(VillageUserGuildNameChangedPacket packet)
          {
               VillageLogicPackProcessScript.OnVillageUserGuildNameChanged(packet);
          }

          /// <summary>
          /// Like the title and royal-rank handlers below, this ignores packets whose NetID has no
          /// creature in the repository.
          /// </summary>
          private void OnVillageUserKingdomStoneChanged(VillageUserKingdomStoneChangedPacket packet)
          {
               CreatureScript script = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
               if (script != null)
               {
                    script.KingdomStoneOptionManager.Refresh(packet.KingdomStoneLevelInfos);
               }
          }

          private void OnVillageUserTitleChanged(VillageUserTitleChangedPacket packet)
          {
               CreatureScript script = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
               if (script != null)
               {
                    script.TitleOptionManager.Refresh(packet.TitleTableID);
               }
          }

          private void OnVillageUserRoyalRankChanged(VillageUserRoyalRankChangedPacket packet)
          {
               CreatureScript script = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
               if (script != null)
               {
                    script.RoyalRankOptionManager.Refresh(packet.RoyalRank);
               }
          }

          private void OnVillageUserLeave(VillageUserLeavePacket packet)
          {
               VillageLogicPackProcessScript.OnVillageUserLeave(packet);
          }

          private void OnVillageUserEnter(VillageUserEnterPacket packet, bool isMyteam, bool isGrabWeapon)
          {
               VillageLogicPackProcessScript.OnVillageUserEnter(packet, isMyteam, isGrabWeapon);
          }

          /// <summary>
          /// Tells a live village server the user went OUTSIDE, then leaves for character select;
          /// without a connection it just leaves.
          /// </summary>
          protected override void OnEndGame()
          {
               if (Assets.Script.Engine.Engine.Instance.VillageNetworkIsAlive)
               {
                    Assets.Script.Engine.Engine.Instance.VillageNetwork.Send(new VillageChangeUserStatePacket(VillageUserState.OUTSIDE), true);
               }
               this.OnGotoSelectPC();
          }

          /// <summary>
          /// Passes this scene as the observer of the village change.
          /// </summary>
          public void OnChangeVillage(int changeVillage)
          {
               this.m_villageServerConnector.ChangeVillage(changeVillage, this);
          }

          public void LoadExplorationMode()
          {
               Assets.Script.Engine.Engine.Instance.UIContainer.CreateExplorationChoiceDialog();
          }

          /// <summary>
          /// A lazy iterator, so the arrays are read at enumeration time and reflect any
          /// replacement made by EventReceiverSocketsCleaning. The strings are labels paired with
          /// each array.
          /// </summary>
          public virtual IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
          {
               get
               {
                    yield return new KeyValuePair<string, EventReceiveSocket[]>("Item Levelup", this.m_itemLevelupEventSockets);
                    yield return new KeyValuePair<string, EventReceiveSocket[]>("Roayl Rankup", this.m_royalRankUpEventSockets);
                    yield return new KeyValuePair<string, EventReceiveSocket[]>("Guardian Reborn", this.m_guardianRebornEventSockets);
               }
          }

          /// <summary>
          /// Each non-null array is replaced by the cleaner's result; null arrays stay null.
          /// </summary>
          public void EventReceiverSocketsCleaning()
          {
               if (this.m_itemLevelupEventSockets != null)
               {
                    this.m_itemLevelupEventSockets = EventReceiverSocketsCleaner.Cleaning(this.m_itemLevelupEventSockets);
               }
               if (this.m_royalRankUpEventSockets != null)
               {
                    this.m_royalRankUpEventSockets = EventReceiverSocketsCleaner.Cleaning(this.m_royalRankUpEventSockets);
               }
               if (this.m_guardianRebornEventSockets != null)
               {
                    this.m_guardianRebornEventSockets = EventReceiverSocketsCleaner.Cleaning(this.m_guardianRebornEventSockets);
               }
          }

          /// <summary>
          /// A null mission info does nothing; otherwise the result dialog opens and the HUD's
          /// guardian mission view is refreshed.
          /// </summary>
          protected override void OnVillageGuardianMission(GuardianMissionTableInfo info, MissionInfoKey infoKey)
          {
               if (info != null)
               {
                    Assets.Script.Engine.Engine.Instance.UIContainer.CreateItemAllResultDialog(info, infoKey);
                    this.m_villageUI.VillageHUDScene.RefreshGuardianMission();
               }
          }

          public void ClientUpdater(ClientUpdaterNotifyPacket packet)
          {
               this.ClientUpdaterNotify(packet);
          }

          /// <summary>
          /// Per-frame order: UI, time options, event info, creature picking, quit button, then the
          /// position backup that InitInherit restores on the next village entry.
          /// </summary>
          protected override void UpdateInherit()
          {
               if (this.m_villageUI != null)
               {
                    this.m_villageUI.Update();
               }
               this.m_timeOptionManagerWrap.Update();
               Assets.Script.Engine.Engine.Instance.EventInfoManager.Update();
               this.SelectCommunityCreature();
               this.CheckQuitButton();
               Assets.Script.Engine.Engine.Instance.BackupPlayerVillagePosition();
          }

          /// <summary>
          /// Unity calls this after every Update in the frame, so the UI's late pass sees this
          /// frame's state.
          /// </summary>
          private void LateUpdate()
          {
               if (this.m_villageUI != null)
               {
                    this.m_villageUI.LateUpdate();
               }
          }
     }
}
