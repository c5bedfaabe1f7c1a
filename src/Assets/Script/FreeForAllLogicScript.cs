/*
 * Runs the client side of a free-for-all battle, driven by server packets in a fixed order.
 * InitInherit shows the waiting screen and registers the buff objects. The member-info packet
 * spawns every fighter, records their starting HP and locks input. The start packet equalizes
 * stats, restores the recorded HP and releases input. The end packet leads to the result scene.
 * m_creatures, m_initHPs and the stored offence and user count are shared by spawn, start, late
 * join, leave and per-frame UI updates, so changes to one path must keep the others consistent.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Hp = ServerLibrary.Packets.Hp;
using Assets.Script.Common;

namespace Assets.Script
{
	public class FreeForAllLogicScript : MultiBattleLogicScript
	{
		/// <summary>
		/// Indexed by the server's spawn index for the local player and by member index for the
		/// others, so it needs at least as many entries as the packet has members.
		/// </summary>
		public Transform[] m_spawnPositions;
		public DummyTargetScript m_enemyPlayerStageClearTarget;
		public Material m_watingBgMaterial;

		public FreeForAllBuffObjectScript m_buffObjectMain;
		public FreeForAllBuffObjectScript m_buffObject1;
		public FreeForAllBuffObjectScript m_buffObject2;

		public FreeForAllWaiting m_waitingUI;

		/// <summary>
		/// Unscaled seconds the local player has been dead; ProcessRevive compares it to the
		/// free-for-all revive wait time, and it is reset to zero on revive or while alive.
		/// </summary>
		float m_elapsedDeadTime = 0;
		protected ReviveManager m_reviveManager = null;

		PartyScoreContainer m_partyScoreContainerUi = null;
		Vector3 m_playerDeadPosition = new Vector3();
		bool m_isNoticeShow = false;

		/// <summary>
		/// Every fighter on this client, the local player included; it drives stat equalization,
		/// dead-state UI updates and result placement, and leavers are removed from it.
		/// </summary>
		private readonly List<CreatureScript> m_creatures = new List<CreatureScript>();
		private readonly AllPlayerAssetHolder m_allPlayerAssetHolder = new AllPlayerAssetHolder();

		/// <summary>
		/// Maps the fixed NetIDs 1000, 1001 and 1002 given in InitInherit to the scene's buff
		/// objects, so buff notify packets can find their target.
		/// </summary>
		private readonly Dictionary<NetID, FreeForAllBuffObjectScript> m_buffObjectDictionary = new Dictionary<NetID, FreeForAllBuffObjectScript>();

		/// <summary>
		/// Set while input is locked between member info and battle start; StartBattle unlocks it
		/// and clears it to null.
		/// </summary>
		private Handle m_userControlLockHandle = null;

		/// <summary>
		/// Copied from the start packet and used again for members who join later, so they are
		/// equalized against the same totals; both are zero until the start packet arrives.
		/// </summary>
		private int m_initTotalOffence = 0;
		private int m_initUserCount = 0;

		/// <summary>
		/// Starting HP per member NetID from the member-info packet; StartBattle writes these
		/// values over the equalized HP.
		/// </summary>
		private readonly Dictionary<NetID, int> m_initHPs = new Dictionary<NetID, int>();

		protected override CombatType GetCombatType()
		{
			return CombatType.FreeForAll;
		}

		protected override void InitInherit()
		{
			base.InitInherit();

			// The waiting state is entered before loading is reported, presumably so packets that
			// follow find the match in its waiting phase.
			WaitingState();
			NotifyLoadingComplete();

			Engine.Engine.Instance.HasToSync = SyncTo.GameServer;

			if(m_buffObjectMain != null)
			{
				// These IDs must match the BuffNetID values the server sends; 1000 is also the ID
				// ProcessShowBuffNotify treats as the main buff that triggers notices.
				NetID netId = new NetID(1000);
				m_buffObjectDictionary.Add(netId, m_buffObjectMain);
				m_buffObjectMain.NetID = netId;
			}

			if(m_buffObject1 != null)
			{
				NetID netId = new NetID(1001);
				m_buffObjectDictionary.Add(netId, m_buffObject1);
				m_buffObject1.NetID = netId;
			}

			if(m_buffObject2 != null)
			{
				NetID netId = new NetID(1002);
				m_buffObjectDictionary.Add(netId, m_buffObject2);
				m_buffObject2.NetID = netId;
			}

			InitWaitingUI();

			// Holds assets for every player class until PrepareToStartGame knows the real members
			// and releases the rest; OnDestoryInherit releases the hold.
			m_allPlayerAssetHolder.Hold();
		}

		protected override bool ProcessPacketInherit(IPacket packet)
		{
			// When the base class consumes the packet, dead and falling packets still update the
			// HUD's kill info here, and the packet counts as handled.
			if(base.ProcessPacketInherit(packet))
			{
				if(packet.ID == PacketID.Dead)
				{
					OnDeadInfo((DeadPacket)packet);
				}
				else if(packet.ID == PacketID.Falling)
				{
					OnFallingDeadInfo((FallingPacket)packet);
				}
				return true;
			}

			switch(packet.ID)
			{
            case PacketID.MatchLobbyDestroyed:
				OnMultiBattleMatchingFail();
                return true;

			case PacketID.MultiBattleFreeForAllMemberInfo:
				PrepareToStartGame((MultiBattleFreeForAllMemberInfoPacket)packet);
				return true;
			case PacketID.MultiBattleJoinInfo:
				StartCoroutine(OnMultiBattleJoinInfo((MultiBattleJoinInfoPacket)packet));
				return true;
			case PacketID.MultiBattleFreeForAllStart:
				StartCoroutine(StartBattle((MultiBattleFreeForAllStartPacket)packet));
				return true;
			case PacketID.MultiBattleFreeForAllEnd:
				OnMultiBattleFreeForAllEnd((MultiBattleFreeForAllEndPacket)packet);
				return true;
			case PacketID.MultiBattleShowBuffNotify:
				ProcessShowBuffNotify((MultiBattleShowBuffNotifyPacket)packet);
				return true;
			case PacketID.MultiBattleFreeForAllSerialKillNotify:
				ProcessFreeForAllSerialKillNotify((MultiBattleFreeForAllSerialKillNotifyPacket)packet);
				return true;
			case PacketID.MultiBattleFreeForAllScoreNotify:
				ProcessFreeForAllScoreNotify((MultiBattleFreeForAllScoreNotifyPacket)packet);
				return true;
			// Falling packets the base class did not consume still record the death on the HUD.
			case PacketID.Falling:
				OnFallingDeadInfo((FallingPacket)packet);
				return true;

			default:
				return false;
			}
		}

		private void ProcessShowBuffNotify(MultiBattleShowBuffNotifyPacket packet)
		{
			FreeForAllBuffObjectScript target;
			if (m_buffObjectDictionary.TryGetValue(packet.BuffNetID, out target))
			{
				target.SetEnable(packet.Shown);
			}

			// Only the main buff object announces its appearance or pickup with notice labels.
			if (packet.BuffNetID.RawValue == 1000)
			{
				OnShowNoticeLabel(packet);
			}
		}

		private void ProcessFreeForAllSerialKillNotify(MultiBattleFreeForAllSerialKillNotifyPacket packet)
		{
			m_combatUI.ShowMultiKill(packet.SerialKillCount);
		}

		private void ProcessFreeForAllScoreNotify(MultiBattleFreeForAllScoreNotifyPacket packet)
		{
			m_partyScoreContainerUi.OnSetAllItemList(packet.Scores);
		}

		private void PrepareToStartGame(MultiBattleFreeForAllMemberInfoPacket packet)
		{
			// Collects the distinct class IDs in this match, so assets held for all other classes
			// can be released.
			HashSet<int> reqClassIds = new HashSet<int>();
			foreach(CreatureInfo ci in packet.Members)
			{
				reqClassIds.Add(ci.ClassID);
			}
			m_allPlayerAssetHolder.UnHoldUnUsed(reqClassIds);

			m_attachComponent.FreeForAllwaitingHide();

			InitBaseUI();
			// SpawnIndex picks the local player's spawn point and indexes the parallel Members and
			// HealthPoint arrays.
			Engine.Engine.Instance.InitDynamicCreatureNetID(packet.SpawnIndex);
			InitPlayer(
				m_spawnPositions[packet.SpawnIndex].position,
				m_spawnPositions[packet.SpawnIndex].rotation.eulerAngles.y,
				packet.Members[packet.SpawnIndex].NetID
			);

			Engine.Engine.Instance.Player.Spawn(m_spawnPositions[packet.SpawnIndex].position, m_spawnPositions[packet.SpawnIndex].rotation.eulerAngles.y, null, null, true);
			Engine.Engine.Instance.Player.CreateCoopIndicator();

			m_creatures.Add(Engine.Engine.Instance.Player);
			// Dictionary.Add throws if a NetID is already present, so member NetIDs are expected
			// to be distinct.
			m_initHPs.Add(packet.Members[packet.SpawnIndex].NetID, packet.HealthPoint[packet.SpawnIndex]);

			CombatHUDScene.AddMultiBattleCreatureInfo(packet.Members[packet.SpawnIndex]);

			TicketInfo ticketInfo;
			ticketInfo = new TicketInfo();
			ticketInfo.TicketType = TicketType.FREE_FOR_ALL;
			ticketInfo.TicketCount = packet.TicketCount;
			ticketInfo.RemainSec = packet.RemainSec;

			Engine.Engine.Instance.TicketManager.Set(ticketInfo.TicketType, ticketInfo);

			Engine.Engine.Instance.InventoryManager.CurrentGem = packet.TotalGem;

			for(int i = 0; i < packet.Members.Length; i++)
			{
				if(i == packet.SpawnIndex)
				{
					continue;
				}

				// At a fresh start other members stand on their own spawn points; when joining a
				// match in progress the server's positions are used, with rotation 0.
				Vector3 pos = packet.IsStart ? m_spawnPositions[i].position : packet.Position[i];
				float rotY = packet.IsStart ? m_spawnPositions[i].rotation.eulerAngles.y : 0.0f;

				CreateOtherMember(packet.Members[i], packet.IsStart, pos, rotY);
				m_initHPs.Add(packet.Members[i].NetID, packet.HealthPoint[i]);
			}

			if(m_partyScoreContainerUi == null)
			{
				m_partyScoreContainerUi = CombatHUDScene.GetMultiBattlePartyScoreContainer();
			}

			SetAutoPlayButton();
			Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingForOtherPlayer), null, string.Empty, NoticeWindow.CloseType.Timer, 20);
			// Input stays locked until StartBattle runs; the notice asks the player to wait for
			// the others.
			m_userControlLockHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();

			// Reports this player's total offence to the server, which presumably uses it for the
			// total damage later returned in the start packet.
			Engine.Engine.Instance.Network.Send(new MultiBattleTotalOffenseRequestPacket((long)Engine.Engine.Instance.Player.Stat.TotalOffence.Int), true);

			SendReadyToStartRequestPacket();
		}

		private IEnumerator OnMultiBattleJoinInfo(MultiBattleJoinInfoPacket packet)
		{
			// The late joiner is placed at the spawn point given by the packet and spawned
			// immediately, since isStart is false.
			Vector3 position = m_spawnPositions[packet.spawnIndex].position;
			float rotationY = m_spawnPositions[packet.spawnIndex].rotation.eulerAngles.y;

			CreatureScript lateMember = CreateOtherMember(packet.Member, false, position, rotationY);
			if(lateMember != null)
			{
				// Uses the totals stored by StartBattle; if the start packet has not been
				// processed yet, both are zero.
				EqualizeHp(lateMember, m_initTotalOffence, m_initUserCount, Engine.Engine.Instance.DataManager.m_freeForAllHpOffenceFactor);
				ReviseOffence(lateMember, Engine.Engine.Instance.DataManager.m_freeForAllOffenceFactor);
				ReviseDefence(lateMember, Engine.Engine.Instance.DataManager.m_freeForAllDefenceFactor);
			}

			// All work is done on the first step of the coroutine, when StartCoroutine is called;
			// the yield only ends it.
			yield return null;
		}

		private CreatureScript CreateOtherMember(CreatureInfo creatureInfo, bool isStart, Vector3 position, float rotationY)
		{
			CreatureScript other = Engine.Engine.Instance.InstantiateCreature(creatureInfo.ClassID, position, rotationY);
			other.HasNameMark = true;
			other.InitCreature(creatureInfo, false, false, false, true, CreatureShaderUtil.LightQuality.OnePixelLight, true);
			// Members created during a running match spawn immediately; at a fresh start they use
			// the normal spawn sequence.
			bool immediate = !isStart;
			other.Spawn(other.Position, other.RotationY, null, null, true, immediate);

			m_creatures.Add(other);
			CombatHUDScene.AddMultiBattleCreatureInfo(creatureInfo);

			return other;
		}

		private IEnumerator StartBattle(MultiBattleFreeForAllStartPacket packet)
		{
			// Waits one frame before applying stats, so creatures spawned in the same frame are
			// set up first.
			yield return null;

			m_initTotalOffence = (int)packet.TotalDamage;
			m_initUserCount = packet.UserCount;

			foreach(CreatureScript creature in m_creatures)
			{
				// Equalization runs first, and the recorded starting HP then overrides the
				// equalized HP for members known from the member-info packet.
				EqualizeHp(creature, m_initTotalOffence, m_initUserCount, Engine.Engine.Instance.DataManager.m_freeForAllHpOffenceFactor);
				ReviseOffence(creature, Engine.Engine.Instance.DataManager.m_freeForAllOffenceFactor);
				ReviseDefence(creature, Engine.Engine.Instance.DataManager.m_freeForAllDefenceFactor);

				if(!m_initHPs.ContainsKey(creature.NetID))
				{
					continue;
				}

				int initValue = Util.TryGetValue(m_initHPs, creature.NetID);
				// A value of -1 from Util.TryGetValue skips the HP override, leaving the equalized
				// HP in place.
				if(initValue == -1)
				{
					continue;
				}

				creature.Hp = new Hp(m_initHPs[creature.NetID]);

				// A member whose recorded HP is zero, for example one already dead when this
				// client joined, is put into the dead state right away.
				if(creature.Hp.RawValue == 0)
				{
					creature.OnDie();
				}
			}

			if(m_userControlLockHandle != null)
			{
				Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlLockHandle);
				m_userControlLockHandle = null;
			}

			Engine.Engine.Instance.UIContainer.KillNotice();

			StartedState();
			if(m_combatTimer != null)
			{
				// A positive elapsed time resumes the match timer from where the server is;
				// otherwise the timer starts from its current value.
				if(packet.ElapsedSec > 0.0f)
				{
					m_combatTimer.m_gameTime = packet.ElapsedSec;
				}
				m_combatTimer.Begin();
			}

			m_combatUI.CombatHUDScene.setNoticeLabel(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueStartNotice), string.Empty, 0.5f);
			m_attachComponent.ChatObjContainer.SetActive(false);
		}

		protected override void UpdateInherit()
		{
			base.UpdateInherit();

			ProcessRevive();
			CheckDeadForUI();
		}

		private void ProcessRevive()
		{
			if(Engine.Engine.Instance.Player == null)
			{
				return;
			}

			if(Engine.Engine.Instance.Player.IsDead)
			{
				// Unscaled time keeps the revive countdown running even if time scale changes.
				m_elapsedDeadTime += Engine.Engine.Instance.UnscaledDeltaTime;

				// The free revive at a random spawn point happens once the wait time has passed,
				// or right away once the game has finished.
				if(m_elapsedDeadTime > FormulaTable.GetReviveWaitTime(CombatType.FreeForAll) || Engine.Engine.Instance.GameFinish)
				{
					// The integer overload of Random.Range excludes its upper bound, so any spawn
					// index from 0 to Length minus 1 can be chosen.
					Transform spawnPos = m_spawnPositions[Random.Range(0, m_spawnPositions.Length)];
					RevivePlayer(spawnPos.position, spawnPos.rotation.eulerAngles.y);
				}
			}
			else
			{
				m_elapsedDeadTime = 0.0f;
			}
		}

		protected override void OnPlayerDead()
		{
			// Saved so a paid revive can bring the player back near where they fell.
			m_playerDeadPosition = Engine.Engine.Instance.Player.Position;

			NetID killNetID = Engine.Engine.Instance.Player.AttackerNetID;
			string killCreatureName = null;
			CreatureScript attacker = Engine.Engine.Instance.CreatureRepository.Get(killNetID);
			if(attacker != null)
			{
				// The killer is shown as its readable level followed by its name, separated by a
				// space.
				killCreatureName = string.Format("{0} {1}", Util.MakeReadableLevel(attacker.Stat.Level), attacker.Name);
			}

			if(Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
			{
				Engine.Engine.Instance.UIContainer.CombatHUDScene.setRespawnGauge(CombatType.FreeForAll, OnReviveYes, OnReviveNo, killCreatureName);
				m_combatUI.RefreshCombatButton();
			}
		}

		private void OnReviveNo()
		{
		}

		private void OnReviveYes()
		{
			BattleReviveRequestPacket packet = new BattleReviveRequestPacket();
			PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket> pb = new PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket>(packet);

			// Sends the paid revive request and waits for the confirm packet, then calls
			// OnBattleReviveConfirm.
			StartCoroutine(pb.Go(this, OnBattleReviveConfirm, true));
		}

		private void OnBattleReviveConfirm(BattleReviveConfirmPacket packet)
		{
			if(packet.Result == BattleReviveConfirmPacket.ResultCode.OK)
			{
				CreatureScript player = Engine.Engine.Instance.Player;
				// Revives at a walkable point near the death position and keeps the current
				// facing, then takes the server's remaining gem count.
				RevivePlayer(Util.GetValidWalkablePosition(m_playerDeadPosition), player.RotationY);
				Engine.Engine.Instance.InventoryManager.CurrentGem = packet.RemainGem;
			}
		}

		private void RevivePlayer(Vector3 revivePosition, float reviveRotationY)
		{
			if(Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
			{
				Engine.Engine.Instance.UIContainer.CombatHUDScene.respawnGaugeDestroy();
			}

			// Both the timed and the paid revive end here: the gauge is closed, the player is
			// revived and pushed to its next state, and the dead timer is reset so ProcessRevive
			// does not fire again.
			Engine.Engine.Instance.Player.Revive(revivePosition, reviveRotationY, 10000);
			Engine.Engine.Instance.Player.ForceNextState();

			m_elapsedDeadTime = 0.0f;
		}

		private void CheckDeadForUI()
		{
			// Runs every frame and sends each creature's dead flag to the score UI; entries that
			// Util.IsNull rejects are skipped.
			for(int i = 0; i < m_creatures.Count; i++)
			{
				CreatureScript creature = m_creatures[i];

				if(Util.IsNull(creature))
					continue;

				if(m_partyScoreContainerUi != null)
					m_partyScoreContainerUi.OnSetDeed(creature.NetID, creature.IsDead);
			}
		}

		protected override void ProcessFinishLevel()
		{
		}

		protected override void OnMemberJoin(MultiBattleMemberJoinPacket packet)
		{
			if(m_partyScoreContainerUi != null)
			{
				m_partyScoreContainerUi.onJoinCreature(packet.OtherMember);
			}
		}

		protected override void OnMemberLeave(MultiBattleMemberLeavePacket packet)
		{
			if(m_partyScoreContainerUi != null)
			{
				m_partyScoreContainerUi.OnReaveCreature(packet.NetID);
			}

			// Removes the leaver from m_creatures before destroying it, so the per-frame loops
			// stop touching it.
			m_creatures.RemoveAll(it => { return it.NetID == packet.NetID; });

			CreatureScript other = Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);
			if(!Util.IsNull(other))
				other.DestroyNow();
		}

		protected override void MakePublicRoom(MatchMakePublicNotifyPacket packet)
		{
		}

		protected void OnDeadInfo(DeadPacket packet)
		{
			CombatHUDScene.SetMultiBattleDeadInfo(packet.NetID, packet.AttackerNetID);
		}

		protected void OnFallingDeadInfo(FallingPacket packet)
		{
			CombatHUDScene.SetMultiBattleDeadInfo(packet.NetID, packet.AttackerNetID);
		}

		protected void OnMultiBattleFreeForAllEnd(MultiBattleFreeForAllEndPacket packet)
		{
			// The finish state is entered whatever the result; only an OK result leads to the
			// result screen, and any other result exits.
			FinishState();

			if(packet.Result == MultiBattleFreeForAllEndPacket.ResultCode.OK)
			{
				if(Engine.Engine.Instance.Player.IsDead == false)
				{
					// A living player plays the first victory pose right away; the result sequence
					// later plays the second one.
					Engine.Engine.Instance.Player.Victory(false, 1);
				}

				StartCoroutine(ShowResultUI(packet));

			}
			else
			{
				OnExit();
			}
		}

		protected void OnMultiBattleMatchingFail()
		{
			m_attachComponent.FreeForAllwaitingFail();
		}

		protected void InitWaitingUI()
		{
			// OnExit is passed to the waiting screen so the player can leave before a match is
			// found.
			m_attachComponent.CreateFreeForAllwaiting(m_watingBgMaterial, OnExit);

			ChatType[] chatTypes = new ChatType[]{ ChatType.All, ChatType.Village, ChatType.Whisper, ChatType.Guild };
			m_attachComponent.InitChat(chatTypes, 1);
		}

		private IEnumerator ShowResultUI(MultiBattleFreeForAllEndPacket packet)
		{
			// The five-second delay keeps the end of the match on screen before the result
			// sequence starts.
			yield return new WaitForSeconds(5.0f);

			if (Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow() != null &&
			    Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().gameObject.activeInHierarchy)
			{
				Destroy(Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().gameObject);
			}

			Engine.Engine.Instance.HideInteractiveUI = true;
			// Input, character marks, damage and combat are all halted for the result sequence.
			Engine.Engine.Instance.UserControlHalt.LockHalt();
			Engine.Engine.Instance.HideCharacterMark.LockHalt();
			Engine.Engine.Instance.NoDamage.LockHalt();
			Engine.Engine.Instance.BattleHalt.LockHalt();

			// The local player moves to the stage-clear target and every other member to the enemy
			// target.
			Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);

			foreach(var creatureScript in m_creatures)
			{
				if(creatureScript.IsMySelf)
				{
					continue;
				}

				Engine.Engine.Instance.GotoResultTarget(m_enemyPlayerStageClearTarget, true, creatureScript);
			}

			Engine.Engine.Instance.PlayResultCameraAnimation(BattleResultType.Win, CameraAnimationCasting.All, m_enableResultCameraLight, m_resultCameraLightIntensity, m_applyCameraLightToBg);
			Engine.Engine.Instance.Player.Victory(true, 2);
			Engine.Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;

			UIContainer uiContainer = Engine.Engine.Instance.UIContainer;
			uiContainer.SceneChange(UIContainer.SceneType.ScenePVPResult);
			PVPResultScene sceneScript = uiContainer.GetComponentInChildren<PVPResultScene>();
			// OnExit is subscribed so that leaving the result scene exits the battle.
			sceneScript.OnExit += OnExit;
			sceneScript.SetData(packet.Result, packet.KillCount, packet.MaxSerialKillCount, packet.RankScore, packet.AllScores, packet.BaseHonorPoint, packet.BonusHonorPoint, packet.HonorPoint, packet.TotalUser, packet.TotalRanking);
		}

		private void OnShowNoticeLabel(MultiBattleShowBuffNotifyPacket packet)
		{
			// Stored so onNoticeTweenFinish shows the follow-up notice only while the main buff is
			// still shown.
			m_isNoticeShow = packet.Shown;

			if(packet.Shown)
			{
				Engine.Engine.Instance.UIContainer.CreateFreeForAllNotice(true, UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllNotice1), null, string.Empty, NoticeWindow.CloseType.none, 1.0f, true, 4.0f);

				// The handler is added only when the notice window has no handler yet, which
				// avoids stacking duplicate follow-up notices.
				if(Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().onTweenAlphaFinished == null)
				{
					Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().onTweenAlphaFinished += onNoticeTweenFinish;
				}
			}
			else if(!packet.Shown && packet.TakerNetID != NetID.Invalid)
			{
				// The local player's own name comes from PlayerInfo; other takers' names are
				// looked up from the HUD's member info.
				string takerName = packet.TakerNetID == Engine.Engine.Instance.Player.NetID ? Engine.Engine.Instance.PlayerInfo.CreatureName : CombatHUDScene.GetMultiBattleCreatureName(packet.TakerNetID);
				string notice = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllNotice3), takerName);
				Engine.Engine.Instance.UIContainer.CreateFreeForAllNotice(true, notice, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, true, 2.0f);
			}
		}

		private void onNoticeTweenFinish()
		{
			if(m_isNoticeShow)
			{
				Engine.Engine.Instance.UIContainer.CreateFreeForAllNotice(true, UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllNotice2), null, string.Empty, NoticeWindow.CloseType.Timer, 1.0f, true, 2.0f);
			}
		}

		/// <summary>
		/// Releases the asset hold taken in InitInherit.
		/// </summary>
		protected override void OnDestoryInherit()
		{
			m_allPlayerAssetHolder.UnHold();
		}
	}
}
