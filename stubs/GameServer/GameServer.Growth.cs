// Stands in for the game's servers: missions, skills, titles, ranking.
using System;
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// Growth and standing: skills, skill mastery and missions.
		/// </summary>
		private bool AnswerGrowth(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			switch (request.ID)
			{
				case PacketID.MissionStatusUpdateRequest:
					reply = new MissionStatusUpdateConfirmPacket { UpdatedMissions = Missions(account).ToArray() };
					return true;
				case PacketID.MissionRewardRequest:
					reply = MissionReward(account, ((MissionRewardRequestPacket)request).MissionInfoKey);
					return true;
				case PacketID.TitleEquipRequest:
					reply = TitleEquip(account, ((TitleEquipRequestPacket)request).TitleTableID);
					return true;
				case PacketID.RoyalRankUpRequest:
					reply = RoyalRankUp(account);
					return true;
				case PacketID.GuardianRebornRequest:
					reply = GuardianReborn(account);
					return true;
				case PacketID.UserLevelChangePotionRequest:
					reply = LevelChangePotion(account, ((UserLevelChangePotionRequestPacket)request).StackItemTableID);
					return true;
				case PacketID.RoyalRankSkillChangeRequest:
					reply = RoyalRankSkillChange(account, ((RoyalRankSkillChangeRequestPacket)request).RoyalRankSkillIndex);
					return true;
				case PacketID.SkillGrownRequest:
					reply = SkillGrown(account, ((SkillGrownRequestPacket)request).SkillGrownTableID);
					return true;
				case PacketID.SkillPointPurchaseRequest:
					reply = SkillPointPurchase(account, ((SkillPointPurchaseRequestPacket)request).SkillPoint);
					return true;
				case PacketID.SkillInitRequest:
					reply = SkillInit(account, (SkillInitRequestPacket)request);
					return true;
				case PacketID.SkillLockRemoveRequest:
					reply = SkillLockRemove(account, ((SkillLockRemoveRequestPacket)request).UnlockID);
					return true;
				case PacketID.SkillMasteryRegistRequest:
					reply = SkillMasteryRegist(account, (SkillMasteryRegistRequestPacket)request);
					return true;
				case PacketID.SkillMasteryInitRequest:
					reply = SkillMasteryInit(account, (SkillMasteryInitRequestPacket)request);
					return true;
				case PacketID.SkillMasteryOpenRequest:
					reply = SkillMasteryOpen(account, ((SkillMasteryOpenRequestPacket)request).SkillMasteryType);
					return true;
				case PacketID.LastWeekRankRequest:
					reply = LastWeekRank(account, ((LastWeekRankRequestPacket)request).RankType);
					return true;
				case PacketID.UserCreatureInfoRequest:
					reply = UserCreatureInfo((UserCreatureInfoRequestPacket)request);
					return true;
				case PacketID.HallOfFameCheerRequest:
					reply = HallOfFameCheer(account, (HallOfFameCheerRequestPacket)request);
					return true;
				case PacketID.HallOfFameSpeechBubbleRequest:
					reply = HallOfFameSpeechBubble(account, ((HallOfFameSpeechBubbleRequestPacket)request).Message);
					return true;
				case PacketID.HalidomAskActivateRequest:
					reply = HalidomAskActivate(account);
					return true;
				case PacketID.HallOfFameActivateHalidomRequest:
					reply = HallOfFameActivateHalidom(account, (HallOfFameActivateHalidomRequestPacket)request);
					return true;
				case PacketID.HallOfFameTouchHalidomRequest:
					reply = HallOfFameTouchHalidom();
					return true;
				case PacketID.SkillMasteryTypeChangeRequest:
					reply = SkillMasteryTypeChange(account, ((SkillMasteryTypeChangeRequestPacket)request).SkillMasteryType);
					return true;
			}
			return false;
		}

		/// <summary>
		/// The skill tree nodes (SkillGrownTable rows) of the selected character's class.
		/// </summary>
		private static List<Dictionary<string, string>> ClassGrowns(Account account)
		{
			return DataTables.Rows("SkillGrownTable").FindAll(r => DataTables.Int(r, "ClassID", -1) == account.SelectedClassID);
		}

		private static List<SkillGrownID> Mastered(Account account)
		{
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			return new List<SkillGrownID>(creature.MasteredSkillGrownIDs ?? new SkillGrownID[0]);
		}

		private static void SetMastered(Account account, List<SkillGrownID> mastered)
		{
			account.FindCreature(account.SelectedClassID).MasteredSkillGrownIDs = mastered.ToArray();
		}

		/// <summary>
		/// A node is learned with its SP once the nodes it requires are learned and its lock is
		/// open (the level reached or the lock removed).
		/// </summary>
		private SkillGrownConfirmPacket SkillGrown(Account account, SkillGrownID id)
		{
			CreatureInventory inventory = account.SelectedInventory;
			SkillGrownConfirmPacket reply = new SkillGrownConfirmPacket { Result = (SkillGrownResult)Refused, SkillGrownTableID = id, RemainSP = inventory.SP };
			List<Dictionary<string, string>> growns = ClassGrowns(account);
			Dictionary<string, string> row = growns.Find(r => DataTables.Int(r, "ID", -1) == id.RawValue);
			List<SkillGrownID> mastered = Mastered(account);
			if (row == null || mastered.Contains(id) || inventory.SP < DataTables.Int(row, "UseSP", -1) || Locked(account, DataTables.Int(row, "LockID", -1)))
			{
				return reply;
			}
			foreach (string require in row["RequireIDs"].Split(new[] { ',', ' ', '"' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (growns.Exists(r => r["ID"] == require) && mastered.Contains(SkillGrownID.Parse(require)) == false)
				{
					return reply;
				}
			}

			inventory.SP -= DataTables.Int(row, "UseSP", -1);
			mastered.Add(id);
			SetMastered(account, mastered);
			reply.Result = SkillGrownResult.Success;
			reply.RemainSP = inventory.SP;
			return reply;
		}

		private static bool Locked(Account account, int lockID)
		{
			Dictionary<string, string> row = DataTables.Find("SkillGrownLockTable", "ID", lockID.ToString());
			return row != null
				&& account.FindCreature(account.SelectedClassID).Level.RawValue < DataTables.Int(row, "RequireLevel", -1)
				&& account.SelectedInventory.SkillGrownLockIDs.Contains(new SkillGrownLockID(lockID)) == false;
		}

		/// <summary>
		/// SP bought with gems, up to Max_Purchase_SkillPoint over the character's life.
		/// </summary>
		private SkillPointPurchaseConfirmPacket SkillPointPurchase(Account account, int count)
		{
			CreatureInventory inventory = account.SelectedInventory;
			long cost = (long)count * DataTables.Formula("SkillPoint_Purchase_Gem");
			SkillPointPurchaseConfirmPacket reply = new SkillPointPurchaseConfirmPacket { Result = (SkillPointPurchaseConfirmPacket.ResultType)Refused, RemainSP = inventory.SP, PurchaseSP = inventory.PurchaseSP, Gem = account.Gem };
			if (count <= 0 || inventory.PurchaseSP + count > DataTables.Formula("Max_Purchase_SkillPoint") || account.Gem.m_value < cost)
			{
				return reply;
			}
			account.Gem = new Gem(account.Gem.m_value - cost);
			inventory.SP += count;
			inventory.PurchaseSP += count;
			reply.Result = SkillPointPurchaseConfirmPacket.ResultType.SUCCESS;
			reply.RemainSP = inventory.SP;
			reply.PurchaseSP = inventory.PurchaseSP;
			reply.Gem = account.Gem;
			return reply;
		}

		/// <summary>
		/// Unlearns the nodes of the tabs asked for (or all) for gold and gives their SP back.
		/// </summary>
		private SkillInitConfirmPacket SkillInit(Account account, SkillInitRequestPacket request)
		{
			CreatureInventory inventory = account.SelectedInventory;
			bool all = request.SkillInitType == SkillInitType.ALL;
			byte[] tabs = request.TabIndices ?? new byte[0];
			long cost = DataTables.Formula(all ? "Skill_All_Init_Gold" : "Skill_Group_Init_Gold");
			SkillInitConfirmPacket reply = new SkillInitConfirmPacket { Result = (SkillInitConfirmPacket.ResultType)Refused, SkillInitType = request.SkillInitType, TabIndices = tabs, RemainSP = inventory.SP, Gold = account.Gold };
			if (account.Gold.m_value < cost)
			{
				return reply;
			}

			List<SkillGrownID> mastered = Mastered(account);
			foreach (Dictionary<string, string> row in ClassGrowns(account))
			{
				SkillGrownID id = new SkillGrownID(DataTables.Int(row, "ID", -1));
				if (mastered.Contains(id) && (all || Array.IndexOf(tabs, (byte)DataTables.Int(row, "TabIndex", -1)) >= 0))
				{
					mastered.Remove(id);
					inventory.SP += DataTables.Int(row, "UseSP", -1);
				}
			}
			SetMastered(account, mastered);
			account.Gold = new Gold(account.Gold.m_value - cost);
			reply.Result = SkillInitConfirmPacket.ResultType.SUCCESS;
			reply.RemainSP = inventory.SP;
			reply.Gold = account.Gold;
			return reply;
		}

		/// <summary>
		/// Opens a level lock of the tree before its level for Skill_Unlock_Gem gems.
		/// </summary>
		private SkillLockRemoveConfirmPacket SkillLockRemove(Account account, SkillGrownLockID id)
		{
			CreatureInventory inventory = account.SelectedInventory;
			long cost = DataTables.Formula("Skill_Unlock_Gem");
			SkillLockRemoveConfirmPacket reply = new SkillLockRemoveConfirmPacket { Result = (SkillLockRemoveConfirmPacket.ResultType)Refused, UnlockID = id, Gem = account.Gem };
			if (DataTables.Find("SkillGrownLockTable", "ID", id.ToString()) == null || inventory.SkillGrownLockIDs.Contains(id) || account.Gem.m_value < cost)
			{
				return reply;
			}
			account.Gem = new Gem(account.Gem.m_value - cost);
			inventory.SkillGrownLockIDs.Add(id);
			reply.Result = SkillLockRemoveConfirmPacket.ResultType.SUCCESS;
			reply.Gem = account.Gem;
			return reply;
		}

		private static ClientUpdaterNotifyPacket GemUpdate(Account account, long spent)
		{
			return new ClientUpdaterNotifyPacket { _Gems = new[] { new ClientUpdaterGem { _UpdateGem = new Gem(-spent), _TotalGem = account.Gem } } };
		}

		/// <summary>
		/// The mastery set's entry for a tab, made with empty slots the first time.
		/// </summary>
		private static int MasteryIndex(CreatureInventory inventory, SkillMasteryType type, byte tabIndex)
		{
			int index = inventory.SkillMasteryInfos.FindIndex(i => i.SkillMasteryType == type && i.TabIndex == tabIndex);
			if (index < 0)
			{
				inventory.SkillMasteryInfos.Add(new ServerSkillMasteryInfo { SkillMasteryType = type, TabIndex = tabIndex, SkillMasteryIDs = new[] { -1, -1, -1, -1 } });
				index = inventory.SkillMasteryInfos.Count - 1;
			}
			return index;
		}

		/// <summary>
		/// Sets the four mastery slots of a tab in the set in use; each chosen mastery is of the
		/// class and tab, and the SP spent on the tab's nodes reaches its Require_SP.
		/// </summary>
		private SkillMasteryRegistConfirmPacket SkillMasteryRegist(Account account, SkillMasteryRegistRequestPacket request)
		{
			CreatureInventory inventory = account.SelectedInventory;
			SkillMasteryType type = account.SelectedGrowth.CurrentSkillMastery;
			int[] ids = new[] { request.SkillMasteryID_0, request.SkillMasteryID_1, request.SkillMasteryID_2, request.SkillMasteryID_3 };
			SkillMasteryRegistConfirmPacket reply = new SkillMasteryRegistConfirmPacket { Result = (SkillMasteryRegistConfirmPacket.ResultType)Refused };

			int spent = 0;
			List<SkillGrownID> mastered = Mastered(account);
			foreach (Dictionary<string, string> row in ClassGrowns(account))
			{
				if (DataTables.Int(row, "TabIndex", -1) == request.TabIndex && mastered.Contains(new SkillGrownID(DataTables.Int(row, "ID", -1))))
				{
					spent += DataTables.Int(row, "UseSP", -1);
				}
			}
			foreach (int id in ids)
			{
				Dictionary<string, string> row = id > 0 ? DataTables.Find("SkillMasteryTable", "Mastery_ID", id.ToString()) : null;
				if (id > 0 && (row == null || DataTables.Int(row, "ClassID", -1) != account.SelectedClassID || DataTables.Int(row, "TabIndex", -1) != request.TabIndex || DataTables.Int(row, "Require_SP", -1) > spent))
				{
					reply.SkillMasteryInfo = inventory.SkillMasteryInfos[MasteryIndex(inventory, type, request.TabIndex)];
					return reply;
				}
			}

			int index = MasteryIndex(inventory, type, request.TabIndex);
			inventory.SkillMasteryInfos[index] = new ServerSkillMasteryInfo { SkillMasteryType = type, TabIndex = request.TabIndex, SkillMasteryIDs = ids };
			reply.Result = SkillMasteryRegistConfirmPacket.ResultType.SUCCESS;
			reply.SkillMasteryInfo = inventory.SkillMasteryInfos[index];
			return reply;
		}

		/// <summary>
		/// Empties the mastery slots of one tab (Mastery_Group_Init_Gem) or of every tab
		/// (Mastery_All_Init_Gem) of the set in use.
		/// </summary>
		private SkillMasteryInitConfirmPacket SkillMasteryInit(Account account, SkillMasteryInitRequestPacket request)
		{
			CreatureInventory inventory = account.SelectedInventory;
			SkillMasteryType type = account.SelectedGrowth.CurrentSkillMastery;
			bool all = request.SkillInitType == SkillInitType.ALL;
			long cost = DataTables.Formula(all ? "Mastery_All_Init_Gem" : "Mastery_Group_Init_Gem");
			if (account.Gem.m_value < cost)
			{
				return new SkillMasteryInitConfirmPacket { Result = (SkillMasteryInitConfirmPacket.ResultType)Refused, SkillMasteryInfos = new ServerSkillMasteryInfo[0], _ClientUpdater = GemUpdate(account, 0) };
			}

			List<ServerSkillMasteryInfo> reset = new List<ServerSkillMasteryInfo>();
			for (int i = 0; i < inventory.SkillMasteryInfos.Count; i++)
			{
				ServerSkillMasteryInfo info = inventory.SkillMasteryInfos[i];
				if (info.SkillMasteryType == type && (all || info.TabIndex == request.TabIndex))
				{
					info.SkillMasteryIDs = new[] { -1, -1, -1, -1 };
					inventory.SkillMasteryInfos[i] = info;
					reset.Add(info);
				}
			}
			account.Gem = new Gem(account.Gem.m_value - cost);
			return new SkillMasteryInitConfirmPacket { Result = SkillMasteryInitConfirmPacket.ResultType.SUCCESS, SkillMasteryInfos = reset.ToArray(), _ClientUpdater = GemUpdate(account, cost) };
		}

		/// <summary>
		/// Opens the next mastery set (B, then C) for its Mastery_Btype/Ctype_Expansion_Using_Gem.
		/// </summary>
		private SkillMasteryOpenConfirmPacket SkillMasteryOpen(Account account, SkillMasteryType type)
		{
			Account.CreatureGrowth growth = account.SelectedGrowth;
			long cost = DataTables.Formula(type == SkillMasteryType.Mastery_C ? "Mastery_Ctype_Expansion_Using_Gem" : "Mastery_Btype_Expansion_Using_Gem");
			if (type != growth.OpenSkillMastery + 1 || type >= SkillMasteryType.Mastery_Count || account.Gem.m_value < cost)
			{
				return new SkillMasteryOpenConfirmPacket { Result = (SkillMasteryOpenConfirmPacket.ResultType)Refused, SkillMasteryType = type, _ClientUpdater = GemUpdate(account, 0) };
			}
			account.Gem = new Gem(account.Gem.m_value - cost);
			growth.OpenSkillMastery = type;
			return new SkillMasteryOpenConfirmPacket { Result = SkillMasteryOpenConfirmPacket.ResultType.SUCCESS, SkillMasteryType = type, _ClientUpdater = GemUpdate(account, cost) };
		}

		private SkillMasteryTypeChangeConfirmPacket SkillMasteryTypeChange(Account account, SkillMasteryType type)
		{
			Account.CreatureGrowth growth = account.SelectedGrowth;
			if (type == SkillMasteryType.None || type > growth.OpenSkillMastery)
			{
				return new SkillMasteryTypeChangeConfirmPacket { Result = (SkillMasteryTypeChangeConfirmPacket.ResultType)Refused };
			}
			growth.CurrentSkillMastery = type;
			return new SkillMasteryTypeChangeConfirmPacket { Result = SkillMasteryTypeChangeConfirmPacket.ResultType.SUCCESS };
		}
	
		/// <summary>
		/// The hall of fame ranks every character of the stand-in's accounts by level, then
		/// experience; the play modes' rankings rank nobody, as the stand-in keeps no mode scores.
		/// </summary>
		private List<LastWeekTotalRankerInfo> HallOfFame()
		{
			List<LastWeekTotalRankerInfo> ranked = new List<LastWeekTotalRankerInfo>();
			foreach (Account other in m_accounts)
			{
				foreach (CreatureInfo creature in other.Creatures)
				{
					int cheers;
					other.CheerCounts.TryGetValue(creature.ClassID, out cheers);
					ranked.Add(new LastWeekTotalRankerInfo
					{
						UserID = other.UserID, ClassID = new ClassID(creature.ClassID), RankScore = creature.Exp.RawValue,
						Level = creature.Level.RawValue, CheerCount = cheers,
						UserName = other.UserName, CreatureName = creature.CreatureName, GuildName = string.Empty,
					});
				}
			}
			ranked.Sort((a, b) => a.Level != b.Level ? b.Level.CompareTo(a.Level) : b.RankScore.CompareTo(a.RankScore));
			for (int i = 0; i < ranked.Count; i++)
			{
				LastWeekTotalRankerInfo info = ranked[i];
				info.Ranking = i + 1;
				ranked[i] = info;
			}
			return ranked;
		}

		// The halidom as a ranker activated it (Ranking 0: not activated) and the message the ranker left.
		private LastWeekTotalRankerInfo m_halidomRanker;
		private string m_halidomMessage = string.Empty;
		private int m_halidomBlessing;

		/// <summary>
		/// The selected character's hall of fame rank: one of the first three (HallOfFameTable's ranks) may activate
		/// the halidom while it is not active; anyone else is refused.
		/// </summary>
		private HalidomAskActivateConfirmPacket HalidomAskActivate(Account account)
		{
			LastWeekTotalRankerInfo mine = HallOfFame().Find(r => r.UserID == account.UserID && r.ClassID.RawValue == account.SelectedClassID);
			if (mine.Ranking < 1 || mine.Ranking > 3 || m_halidomRanker.Ranking != 0)
			{
				return new HalidomAskActivateConfirmPacket { Result = (HalidomAskActivateConfirmPacket.ResultType)Refused };
			}
			return new HalidomAskActivateConfirmPacket { Result = HalidomAskActivateConfirmPacket.ResultType.Success, Rank = mine.Ranking };
		}

		/// <summary>
		/// The ranker's choice of blessing (a HallOfFameTable row of its rank) and message: the halidom is active from
		/// then on. The stand-in keeps no timed options, so none come back.
		/// </summary>
		private HallOfFameActivateHalidomConfirmPacket HallOfFameActivateHalidom(Account account, HallOfFameActivateHalidomRequestPacket request)
		{
			LastWeekTotalRankerInfo mine = HallOfFame().Find(r => r.UserID == account.UserID && r.ClassID.RawValue == account.SelectedClassID);
			bool chosen = DataTables.Rows("HallOfFameTable").Exists(row => DataTables.Int(row, "Rank") == mine.Ranking && DataTables.Int(row, "Select_ID") == request.SelectedBuff);
			if (mine.Ranking < 1 || !chosen || m_halidomRanker.Ranking != 0)
			{
				return new HallOfFameActivateHalidomConfirmPacket { Result = (HallOfFameActivateHalidomConfirmPacket.ResultType)Refused };
			}
			m_halidomRanker = mine;
			m_halidomMessage = request.Message ?? string.Empty;
			m_halidomBlessing = request.SelectedBuff;
			foreach (Account other in m_accounts)
			{
				Notify(other, new EventNotifyPacket { EventInfo = HalidomEvent() });
			}
			return new HallOfFameActivateHalidomConfirmPacket { Result = HallOfFameActivateHalidomConfirmPacket.ResultType.Success, Options = new TimeOptionInfo[0] };
		}

		/// <summary>
		/// The Ranker event of the active halidom (its rank and blessing, HallOfFameTable's Rank and Select_ID), open
		/// to the end of the day (UTC; a guess, as the trade events' day), which lets a touch ask HallOfFameTouchHalidom.
		/// </summary>
		private EventInfo HalidomEvent()
		{
			DateTime today = DateTime.UtcNow.Date;
			return new EventInfo
			{
				ServerEventType = ServerEventType.Ranker, EventTypeIndex = m_halidomBlessing, Value = m_halidomRanker.Ranking, Notify = string.Empty,
				RemainSec = (int)(today.AddDays(1) - DateTime.UtcNow).TotalSeconds, EndTime = new DateTimeOffset(today.AddDays(1)).ToUnixTimeSeconds(),
				StartDate = today.ToString("yyyy,M,d,H,m"), EndDate = today.AddDays(1).ToString("yyyy,M,d,H,m"),
			};
		}

		/// <summary>
		/// The running events a login is told of, with the halidom's once it is active.
		/// </summary>
		private EventInfo[] WithHalidom(EventInfo[] events)
		{
			if (m_halidomRanker.Ranking == 0)
			{
				return events;
			}
			List<EventInfo> all = new List<EventInfo>(events);
			all.Add(HalidomEvent());
			return all.ToArray();
		}

		/// <summary>
		/// A touch on the active halidom shows who activated it and their message; refused while it is not active.
		/// </summary>
		private HallOfFameTouchHalidomConfirmPacket HallOfFameTouchHalidom()
		{
			if (m_halidomRanker.Ranking == 0)
			{
				return new HallOfFameTouchHalidomConfirmPacket { Result = (HallOfFameTouchHalidomConfirmPacket.ResultType)Refused };
			}
			return new HallOfFameTouchHalidomConfirmPacket
			{
				Result = HallOfFameTouchHalidomConfirmPacket.ResultType.Success, Options = new TimeOptionInfo[0],
				Rank = m_halidomRanker.Ranking, Name = m_halidomRanker.CreatureName, Message = m_halidomMessage,
			};
		}

		private LastWeekRankConfirmPacket LastWeekRank(Account account, RankType type)
		{
			List<LastWeekTotalRankerInfo> ranked = type == RankType.HALL_OF_FAME ? HallOfFame() : new List<LastWeekTotalRankerInfo>();
			LastWeekTotalRankerInfo mine = ranked.Find(r => r.UserID == account.UserID && r.ClassID.RawValue == account.SelectedClassID);
			if (mine.UserName == null)
			{
				mine = new LastWeekTotalRankerInfo { UserID = UserID.Invalid, UserName = string.Empty, CreatureName = string.Empty, GuildName = string.Empty };
			}
			List<string> speeches = ranked.ConvertAll(r => m_accounts.Find(a => a.UserID == r.UserID).Speech);
			return new LastWeekRankConfirmPacket
			{
				Result = LastWeekRankConfirmPacket.ResultType.Success, RankType = type, RankerInfoList = ranked.ToArray(), MyRankInfo = mine,
				SpeechInfoList = speeches.ToArray(), EnableCheer = account.Cheered == false, Ratio = ranked.Count == 0 ? 0 : mine.Ranking * 100 / ranked.Count,
			};
		}

		private UserCreatureInfoConfirmPacket UserCreatureInfo(UserCreatureInfoRequestPacket request)
		{
			Account other = m_accounts.Find(a => a.UserID == request.UserID);
			CreatureInfo creature = other == null ? null : other.ShownCreature(request.ClassID.RawValue);
			return new UserCreatureInfoConfirmPacket { Success = creature != null, CreatureInfo = creature ?? new CreatureInfo() };
		}

		/// <summary>
		/// One cheer an account, for a ranked character of another account.
		/// </summary>
		private HallOfFameCheerConfirmPacket HallOfFameCheer(Account account, HallOfFameCheerRequestPacket request)
		{
			LastWeekTotalRankerInfo ranked = HallOfFame().Find(r => r.UserID == request.UserID && r.ClassID == request.ClassID);
			Account other = m_accounts.Find(a => a.UserID == request.UserID);
			if (account.Cheered || other == null || other == account || ranked.Ranking == 0)
			{
				return new HallOfFameCheerConfirmPacket { Result = (HallOfFameCheerConfirmPacket.ResultType)Refused, MailBoxInfos = new MailBoxInfo[0] };
			}
			account.Cheered = true;
			other.CheerCounts[request.ClassID.RawValue] = ranked.CheerCount + 1;
			return new HallOfFameCheerConfirmPacket { Result = HallOfFameCheerConfirmPacket.ResultType.Success, Rank = ranked.Ranking, CheerCount = ranked.CheerCount + 1, MailBoxInfos = new MailBoxInfo[0] };
		}

		/// <summary>
		/// The speech of a ranked character's account, shown above its place.
		/// </summary>
		private HallOfFameSpeechBubbleConfirmPacket HallOfFameSpeechBubble(Account account, string message)
		{
			LastWeekTotalRankerInfo mine = HallOfFame().Find(r => r.UserID == account.UserID && r.ClassID.RawValue == account.SelectedClassID);
			if (mine.Ranking == 0)
			{
				return new HallOfFameSpeechBubbleConfirmPacket { Result = (HallOfFameSpeechBubbleConfirmPacket.ResultType)Refused };
			}
			account.Speech = message ?? string.Empty;
			return new HallOfFameSpeechBubbleConfirmPacket { Result = HallOfFameSpeechBubbleConfirmPacket.ResultType.Success, Rank = mine.Ranking };
		}
	
		// The mission tables whose missions the stand-in keeps, by the type they are synced as.
		private static readonly KeyValuePair<MissionType, string>[] MissionTables = new[]
		{
			new KeyValuePair<MissionType, string>(MissionType.MISSION_TYPE_DIARY, "DiaryMissionTable"),
			new KeyValuePair<MissionType, string>(MissionType.MISSION_TYPE_TIME_LIMIT, "TimeLimitMissionTable"),
			new KeyValuePair<MissionType, string>(MissionType.MISSION_TYPE_GUARDIAN, "GuardianMissionTable"),
			new KeyValuePair<MissionType, string>(MissionType.MISSION_TYPE_QUEST_BOOK, "QuestBookMissionTable"),
			new KeyValuePair<MissionType, string>(MissionType.MISSION_TYPE_STORY_MODE, "StoryModeMissionTable"),
			new KeyValuePair<MissionType, string>(MissionType.MISSION_TYPE_HIDDEN, "HiddenMissionTable"),
			new KeyValuePair<MissionType, string>(MissionType.MISSION_TYPE_SEALEDBOOK, "SealedBookTable"),
		};

		/// <summary>
		/// How far a mission is, from what the stand-in knows of the character: Creature_Level
		/// counts once the character reaches the level, Mission_Clear once that mission's reward is
		/// taken, a story mission's category key the stars of its cleared maps,
		/// ClearStoryInCategoryHistory the category's maps cleared; a condition of play
		/// the stand-in does not see stays at 0.
		/// </summary>
		private static int Progress(Account account, MissionType type, Dictionary<string, string> row)
		{
			int condition = DataTables.Int(row, "Condition", -1);
			// A world map category's stars (StoryModeConditionTable's Value is the category): each
			// cleared map of MapTable's CategoryIndex counts its clear level + 1.
			Dictionary<string, string> category = row.ContainsKey("Condition_Type") ? DataTables.Find("StoryModeConditionTable", "Type", row["Condition_Type"]) : null;
			if (category != null && DataTables.Int(category, "Value") != 0)
			{
				int stars = 0;
				MapClearLevel clear;
				foreach (Dictionary<string, string> map in DataTables.Rows("MapTable"))
				{
					if (map["CategoryIndex"] == category["Value"] && account.MapClears.TryGetValue(new MapID(DataTables.Int(map, "ID")), out clear))
					{
						stars += clear.m_value + 1;
					}
				}
				return Math.Min(stars, DataTables.Int(row, "Repeat_Count", -1));
			}
			// The maps of a world map category (the Condition: MapTable's CategoryIndex) cleared.
			if (row.ContainsKey("Condition_Type") && row["Condition_Type"] == MissionStoryModeConditionInfo.KEY_CLEAR_STORY_IN_CATEGORY_HISTORY)
			{
				int cleared = DataTables.Rows("MapTable").FindAll(map => DataTables.Int(map, "CategoryIndex") == condition && account.MapClears.ContainsKey(new MapID(DataTables.Int(map, "ID")))).Count;
				return Math.Min(cleared, DataTables.Int(row, "Repeat_Count", -1));
			}
			bool met;
			switch (row.ContainsKey("Condition_Type") ? row["Condition_Type"] : string.Empty)
			{
				case "Creature_Level":
					met = account.FindCreature(account.SelectedClassID).Level.RawValue >= condition;
					break;
				case MissionStoryModeConditionInfo.KEY_MISSION_CLEAR:
					met = account.SelectedGrowth.Rewarded.Contains(new MissionInfoKey { MissionType = type, ID = new MissionTableID(condition) });
					break;
				default:
					met = false;
					break;
			}
			return met ? DataTables.Int(row, "Repeat_Count", -1) : 0;
		}

		/// <summary>
		/// Every mission of the kept tables with its state: rewarded, done (its count reached) or in
		/// progress.
		/// </summary>
		private static List<MissionSyncData> Missions(Account account)
		{
			List<MissionSyncData> missions = new List<MissionSyncData>();
			if (account.SelectedClassID == -1)
			{
				return missions;
			}
			foreach (KeyValuePair<MissionType, string> table in MissionTables)
			{
				foreach (Dictionary<string, string> row in DataTables.Rows(table.Value))
				{
					MissionSyncData data = new MissionSyncData();
					data.RootKey.MissionType = table.Key;
					data.RootKey.ID = new MissionTableID(DataTables.Int(row, "ID", -1));
					data.CurrentID = data.RootKey.ID;
					int count = Progress(account, table.Key, row);
					data.RepeatCount = new MissionRepeatCount(count);
					data.MissionStatus = account.SelectedGrowth.Rewarded.Contains(data.RootKey) ? MissionStatusType.MISSION_STATUS_TYPE_REWARD_COMPLETE
						: count >= DataTables.Int(row, "Repeat_Count", -1) ? MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE : MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS;
					missions.Add(data);
				}
			}
			// Each growth package chain (a row no Next_Mission_ID leads to) as one mission: its current
			// row is the first whose reward is not taken, done once the character reaches its level.
			foreach (Dictionary<string, string> row in DataTables.Rows("GrowthPackageMissionTable"))
			{
				string id = row["ID"];
				if (DataTables.Rows("GrowthPackageMissionTable").Exists(r => r["Next_Mission_ID"] == id))
				{
					continue;
				}
				MissionSyncData data = new MissionSyncData();
				data.RootKey = new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_GROWTH_PACKAGE, ID = new MissionTableID(DataTables.Int(row, "ID")) };
				Dictionary<string, string> current = row;
				while (account.SelectedGrowth.Rewarded.Contains(new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_GROWTH_PACKAGE, ID = new MissionTableID(DataTables.Int(current, "ID")) })
					&& DataTables.Find("GrowthPackageMissionTable", "ID", current["Next_Mission_ID"]) != null)
				{
					current = DataTables.Find("GrowthPackageMissionTable", "ID", current["Next_Mission_ID"]);
				}
				data.CurrentID = new MissionTableID(DataTables.Int(current, "ID"));
				bool reached = account.FindCreature(account.SelectedClassID).Level.RawValue >= DataTables.Int(current, "Condition");
				data.RepeatCount = new MissionRepeatCount(reached ? 1 : 0);
				data.MissionStatus = account.SelectedGrowth.Rewarded.Contains(new MissionInfoKey { MissionType = MissionType.MISSION_TYPE_GROWTH_PACKAGE, ID = data.CurrentID })
					? MissionStatusType.MISSION_STATUS_TYPE_REWARD_COMPLETE
					: reached ? MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE : MissionStatusType.MISSION_STATUS_TYPE_IN_PROGRESS;
				missions.Add(data);
			}
			return missions;
		}

		/// <summary>
		/// The reward of a done mission, once: its Reward_Type_0 (gold, gems, SP, a title or a guild package) and its
		/// royal rank exp.
		/// </summary>
		private MissionRewardConfirmPacket MissionReward(Account account, MissionInfoKey key)
		{
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			Account.CreatureGrowth growth = account.SelectedGrowth;
			UserTicketInfo pve = Array.Find(account.UserTicketInfos ?? new UserTicketInfo[0], t => t.UserTicketType == UserTicketType.PVE);
			MissionRewardConfirmPacket reply = new MissionRewardConfirmPacket
			{
				Result = (MissionRewardConfirmPacket.ResultType)Refused, Gold = account.Gold, Gem = account.Gem, Level = creature.Level, Exp = creature.Exp,
				NormalTicketCount = pve.TicketCount, NormalTicketRemainSec = pve.RemainSec, DeletedMissions = new MissionInfoKey[0], UpdatedMissions = new MissionSyncData[0],
				MailBoxInfos = new MailBoxInfo[0], NewlyEarnedTitles = new int[0], NewlyEarnedSealedBooks = new int[0], RoyalRankExp = growth.RoyalRankExp,
				RewardAkkad = new ClientUpdaterMoney(),
			};
			if (key.MissionType == MissionType.MISSION_TYPE_GROWTH_PACKAGE)
			{
				return GrowthPackageReward(account, key, reply);
			}
			MissionSyncData mission = Missions(account).Find(m => m.RootKey.Equals(key));
			string table = Array.Find(MissionTables, t => t.Key == key.MissionType).Value;
			Dictionary<string, string> row = table == null ? null : DataTables.Find(table, "ID", key.ID.RawValue.ToString());
			if (row == null || mission.MissionStatus != MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
			{
				return reply;
			}

			int reward = DataTables.Int(row, "Reward_0", -1);
			string rewardType;
			row.TryGetValue("Reward_Type_0", out rewardType);
			switch (rewardType)
			{
				case "Gold":
					account.Gold = new Gold(account.Gold.m_value + reward);
					reply.RewardGold = new Gold(reward);
					break;
				case "Gem":
					account.Gem = new Gem(account.Gem.m_value + reward);
					reply.RewardGem = new Gem(reward);
					break;
				case "SkillPoint":
					account.SelectedInventory.SP += reward;
					break;
				case "Title":
					growth.EarnedTitles.Add(reward);
					reply.NewlyEarnedTitles = new[] { reward };
					break;
				case "PackageCommon":
					GiveGuildContribution(account, reward, reply);
					break;
			}
			reply.RewardRoyalRankExp = Math.Max(0, DataTables.Int(row, "RewardRoyalRankExp", -1));
			growth.RoyalRankExp += reply.RewardRoyalRankExp;
			growth.Rewarded.Add(key);
			reply.NewlyEarnedSealedBooks = OpenSealedBook(account, key);

			reply.Result = MissionRewardConfirmPacket.ResultType.SUCCESS;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			reply.RoyalRankExp = growth.RoyalRankExp;
			reply.UpdatedMissions = Missions(account).ToArray();
			return reply;
		}

		/// <summary>
		/// A growth package row's reward, when it is its chain's current row and done: the
		/// PackageCommonTable rewards of its Reward_0 (gold and gems).
		/// </summary>
		private MissionRewardConfirmPacket GrowthPackageReward(Account account, MissionInfoKey key, MissionRewardConfirmPacket reply)
		{
			Dictionary<string, string> row = DataTables.Find("GrowthPackageMissionTable", "ID", key.ID.RawValue.ToString());
			Dictionary<string, string> package = row == null ? null : DataTables.Find("PackageCommonTable", "ID", row["Reward_0"]);
			if (package == null || Missions(account).Exists(m => m.CurrentID.Equals(key.ID) && m.RootKey.MissionType == key.MissionType
				&& m.MissionStatus == MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE) == false)
			{
				return reply;
			}
			for (int i = 0; i < DataTables.Int(package, "Count"); ++i)
			{
				int value = DataTables.Int(package, "Value_" + i);
				switch (package["Product_Type_" + i])
				{
					case "Gold":
						account.Gold = new Gold(account.Gold.m_value + value);
						reply.RewardGold = new Gold(reply.RewardGold.m_value + value);
						break;
					case "Gem":
						account.Gem = new Gem(account.Gem.m_value + value);
						reply.RewardGem = new Gem(reply.RewardGem.m_value + value);
						break;
				}
			}
			account.SelectedGrowth.Rewarded.Add(key);
			reply.Result = MissionRewardConfirmPacket.ResultType.SUCCESS;
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			reply.UpdatedMissions = Missions(account).ToArray();
			return reply;
		}

		/// <summary>
		/// The marble event's points for a stage clear or co-op play: the current board's
		/// MarblePointTable rows whose TextCode names that event.
		/// </summary>
		private static void GiveMarblePoints(Account account, string textCode)
		{
			foreach (Dictionary<string, string> row in DataTables.Rows("MarblePointTable"))
			{
				if (DataTables.Int(row, "BoardID") == MarbleBoardID() && row["TextCode"] == textCode)
				{
					account.MarblePoint += DataTables.Int(row, "Point");
				}
			}
		}

		/// <summary>
		/// Wears an earned title (TitleTable ID), or none with -1; the result is 0 when it is worn.
		/// </summary>
		private TitleEquipConfirmPacket TitleEquip(Account account, int titleID)
		{
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			if (titleID != -1 && account.SelectedGrowth.EarnedTitles.Contains(titleID) == false)
			{
				return new TitleEquipConfirmPacket { TitleEquipResult = Refused, CurrentTitleTableID = creature.EquippedTitle };
			}
			creature.EquippedTitle = titleID;
			return new TitleEquipConfirmPacket { CurrentTitleTableID = titleID };
		}

		/// <summary>
		/// The next royal rank once the exp reaches the NextRankExp of the rank held; the exp left
		/// over is kept toward the one after.
		/// </summary>
		private RoyalRankUpConfirmPacket RoyalRankUp(Account account)
		{
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			Account.CreatureGrowth growth = account.SelectedGrowth;
			Dictionary<string, string> rank = DataTables.Find("RoyalRankTable", "Rank", creature.RoyalRank.ToString());
			RoyalRankUpConfirmPacket reply = new RoyalRankUpConfirmPacket { Result = (RoyalRankUpConfirmPacket.ResultType)Refused, RoyalRank = creature.RoyalRank, RoyalRankExp = growth.RoyalRankExp };
			if (rank == null || DataTables.Find("RoyalRankTable", "Rank", (creature.RoyalRank + 1).ToString()) == null || growth.RoyalRankExp < DataTables.Int(rank, "NextRankExp", -1))
			{
				return reply;
			}
			growth.RoyalRankExp -= DataTables.Int(rank, "NextRankExp", -1);
			creature.RoyalRank++;
			reply.Result = RoyalRankUpConfirmPacket.ResultType.SUCCESS;
			reply.RoyalRank = creature.RoyalRank;
			reply.RoyalRankExp = growth.RoyalRankExp;
			return reply;
		}

		/// <summary>
		/// Picks the first or second skill of the royal rank held (index 0 or 1) once a rank past the
		/// first (rank 1, which has no skills) is reached.
		/// </summary>
		private RoyalRankSkillChangeConfirmPacket RoyalRankSkillChange(Account account, sbyte index)
		{
			Account.CreatureGrowth growth = account.SelectedGrowth;
			if (index < 0 || index > 1 || account.FindCreature(account.SelectedClassID).RoyalRank < 2)
			{
				return new RoyalRankSkillChangeConfirmPacket { Result = (RoyalRankSkillChangeConfirmPacket.ResultType)Refused, RoyalRankSkillIndex = growth.RoyalRankSkillIndex };
			}
			growth.RoyalRankSkillIndex = index;
			return new RoyalRankSkillChangeConfirmPacket { Result = RoyalRankSkillChangeConfirmPacket.ResultType.SUCCESS, RoyalRankSkillIndex = index };
		}

		/// <summary>
		/// A character at Max_Class_Level is born again as a guardian: the first level past the
		/// class's last, with no exp toward the next.
		/// </summary>
		private GuardianRebornConfirmPacket GuardianReborn(Account account)
		{
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			int max = DataTables.Formula("Max_Class_Level");
			if (creature.Level.RawValue != max)
			{
				return new GuardianRebornConfirmPacket { Result = (GuardianRebornConfirmPacket.ResultType)Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			}
			creature.Level = new Level(max + 1);
			creature.Exp = new Exp(0);
			return new GuardianRebornConfirmPacket { _ClientUpdater = new ClientUpdaterNotifyPacket { _Levels = new[] { creature.Level }, _Exps = new[] { creature.Exp } } };
		}

		/// <summary>
		/// A level-change potion (StackItemTable type LevelChangePotion) is used up and takes the
		/// character to Max_Class_Level with no exp (no table names its level: the cap the use
		/// button stops at, a guess) and an SP a level gained, as the level-up notice tells;
		/// refused at or past that level or without the potion.
		/// </summary>
		private UserLevelChangePotionConfirmPacket LevelChangePotion(Account account, StackItemTableID id)
		{
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			CreatureInventory inventory = account.SelectedInventory;
			int max = DataTables.Formula("Max_Class_Level");
			Dictionary<string, string> row = DataTables.Find("StackItemTable", "Id", id.m_value.ToString());
			StackInventoryItem used = row != null && row["StackItemType"] == "LevelChangePotion" && creature.Level.RawValue < max ? TakeStackItem(inventory, id, 1) : null;
			if (used == null)
			{
				return new UserLevelChangePotionConfirmPacket { ResultCode = (UserLevelChangePotionConfirmPacket.ResultType)Refused, StackInventoryItem = new StackInventoryItem() };
			}
			inventory.SP += max - creature.Level.RawValue;
			creature.Level = new Level(max);
			creature.Exp = new Exp(0);
			return new UserLevelChangePotionConfirmPacket { StackInventoryItem = used, Level = creature.Level, Exp = creature.Exp, SkillPoint = inventory.SP, NormalTicketCount = account.NormalTickets,
				NormalTicketRemainSec = account.NormalTicketRemainSec };
		}

		/// <summary>
		/// What SelectCreatureConfirm carries of the character's growth and standing.
		/// </summary>
		private static SelectCreatureConfirmPacket WithGrowth(Account account, SelectCreatureConfirmPacket reply)
		{
			Account.CreatureGrowth growth = account.SelectedGrowth;
			reply.EarnedTitles = growth.EarnedTitles.ToArray();
			reply.RoyalRankExp = growth.RoyalRankExp;
			reply.RoyalRankSkillIndex = growth.RoyalRankSkillIndex;
			reply.CurrentSkillMastery = growth.CurrentSkillMastery;
			reply.OpenSkillMastery = growth.OpenSkillMastery;
			return reply;
		}
	}
}
