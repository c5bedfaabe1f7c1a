/*
 * Keeps the client's copy of the player's guild state and drives the request and reply exchanges
 * for guild, guild battle, warfare and guild territory features. Most public Send methods build a
 * request packet and pass it to RunBoomerang, which runs a coroutine on a scene script and waits
 * for the game server's reply. When the exchange succeeds, ProcessBoomerangPacket switches on the
 * reply's packet ID to a private OnReceived overload that patches the cached guild info, member
 * list, boards, applications, shop and skill data, and only then is the caller's callback invoked.
 * Server-pushed packets arrive through ProcessNotifyPacket instead. The schedule helpers parse
 * table time strings and cache the start and end times per content key so that later getters can
 * read them.
 */
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;
using ServerLibrary.Packets.LoginServer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

public class GuildManager
{
	/// <summary>
	/// Raised only by the guild-info reply handler, and only when the reply is for the guild
	/// currently cached, after the info and member list have been replaced.
	/// </summary>
	public event Action<GuildInfo> ChangeMyGuildInfo;
	/// <summary>
	/// Handlers receive the live member list rather than a copy, so a handler that keeps the
	/// reference will see later replacements and patches.
	/// </summary>
	public event Action<GuildInfo, List<GuildMemberInfo>> ChangeMyGuildMemberInfo;

	public const int REQUEST_RECOMMEND_GUILD_INTERVAL_SECONDS = 5;
	/// <summary>
	/// Seconds during which a repeated join-info request is answered from the cached list instead
	/// of the network. The recommended-guild reply handler also uses this value to set its own
	/// release time.
	/// </summary>
	public const int REQUEST_JOINING_GUILD_INTERVAL_SECONDS = 7;
	/// <summary>
	/// 86400 seconds is 24 hours; it is applied after a successful leave and after a forced-removal
	/// notice, and CheckJoinOrCreateGuildAvailableTime enforces it.
	/// </summary>
	private const int GUILD_REJOIN_WAITING_SECONDS = 86400;

	/// <summary>
	/// Placeholder used as the starting value of the cached info and to reset it when the player
	/// leaves or is removed; only GuildID is set, and every other field keeps its default.
	/// </summary>
	public static GuildInfo MakeInvalidGuildInfo()
	{
		return new GuildInfo() { GuildID = GuildID.Invalid };
	}

	/// <summary>
	/// Scans the whole reward table and keeps the last row, in table order, whose Min does not
	/// exceed count. With Min values 0, 5 and 10 and a count of 7, rows 0 and 1 match, so the
	/// result is 1. It returns -1 when no row matches or the table is empty.
	/// </summary>
	public static int GetGuildRewardIndexByAttendedUserCount(int count)
	{
		int index = -1;
		for (int i = 0; i < GuildAttendRewardTable.Count(); ++i)
		{
			GuildAttendRewardTable.GuildAttendRewardInfo info = GuildAttendRewardTable.GetGuildAttendRewardInfo(i);
			if (info.Min <= count)
			{
				index = i;
			}
		}

		return index;
	}

	/// <summary>
	/// Backing field for the lazily found scene script that hosts every request coroutine.
	/// </summary>
	private MonoBehaviour _cachedCoroutinePlayer;

	private MonoBehaviour cachedCoroutinePlayer
	{
		get
		{
			// Unity's overloaded equality treats a destroyed object as null, so a script destroyed
			// by a scene change causes a fresh lookup on the next access.
			if (_cachedCoroutinePlayer == null)
			{
				_cachedCoroutinePlayer = GameObject.FindObjectOfType<Assets.Script.BaseLogicScript>();
			}

			return _cachedCoroutinePlayer;
		}
	}

	/// <summary>
	/// Starts as the invalid placeholder, so HasJoinedGuild and GetMyGuildInfo report no guild
	/// until a create, auto-join, info reply or accept notice replaces it.
	/// </summary>
	private GuildInfo _myGuildInfo = MakeInvalidGuildInfo();
	public GuildInfo myGuildInfo
	{
		get
		{
			return _myGuildInfo;
		}
	}



	/// <summary>
	/// Set by the shop-open reply and by the shop-open notice; it stays at its default until one of
	/// them arrives.
	/// </summary>
	public GuildShopInfo myGuildShopInfo
	{
		get;
		private set;
	}

	/// <summary>
	/// The public property wraps this same list read-only, so readers see later changes, but they
	/// cannot add or remove entries through it.
	/// </summary>
	private readonly List<GuildMemberInfo> _myGuildMemberInfos = new List<GuildMemberInfo>();
	public IList<GuildMemberInfo> myGuildMemberInfos
	{
		get
		{
			return _myGuildMemberInfos.AsReadOnly();
		}
	}

	private readonly List<GuildNoticeBoardInfo> _myGuildBoardInfos = new List<GuildNoticeBoardInfo>();
	public IList<GuildNoticeBoardInfo> myGuildBoardInfos
	{
		get
		{
			return _myGuildBoardInfos.AsReadOnly();
		}
	}

	private readonly List<GuildAcceptInfo> _myGuildAcceptInfos = new List<GuildAcceptInfo>();
	public IList<GuildAcceptInfo> myGuildAcceptInfos
	{
		get
		{
			return _myGuildAcceptInfos.AsReadOnly();
		}
	}

	private readonly List<GuildJoinInfo> _myJoiningGuilds = new List<GuildJoinInfo>();
	public IList<GuildJoinInfo> myJoiningGuilds
	{
		get
		{
			return _myJoiningGuilds.AsReadOnly();
		}
	}

	private readonly List<GuildRandomInfo> _randomGuildInfos = new List<GuildRandomInfo>();
	public IList<GuildRandomInfo> randomGuildInfos
	{
		get
		{
			return _randomGuildInfos.AsReadOnly();
		}
	}

	/// <summary>
	/// While the current time is at or before this moment, join and create attempts are refused.
	/// DateTime.MinValue lets the first attempt through.
	/// </summary>
	private DateTime _joiningGuildReleaseTime = DateTime.MinValue;

	/// <summary>
	/// Set by a successful recommended-guild reply; it is exposed so that callers can hold off
	/// repeat requests themselves.
	/// </summary>
	private DateTime _requestRecommendGuildReleaseTime = DateTime.MinValue;
	public DateTime requestRecommendGuildReleaseTime
	{
		get
		{
			return _requestRecommendGuildReleaseTime;
		}
	}

	/// <summary>
	/// Throttle point for SendGuildJoinInfoRequestPacket; it is set only when a successful
	/// join-info reply arrives.
	/// </summary>
	private DateTime _requestJoiningGuildReleaseTime = DateTime.MinValue;

	public GuildID backupGuildBattleGuildID = GuildID.Invalid;

	/// <summary>
	/// 각 SetGuildId로 현재 내가 속한 GuildId가 변경되었을 때 불러준다.
	/// </summary>
	public void SetMyGuildId(GuildID guildId)
	{
		this._myGuildInfo.GuildID = guildId;
	}

	/// <summary>
	/// -1 means that no member list containing the current user has been loaded yet.
	/// </summary>
	int m_currentGuildPoint = -1;
	public int MyGuildPoint
	{
		get { return m_currentGuildPoint; }
		private set { m_currentGuildPoint = value; }
	}

	/// <summary>
	/// Copied from the cached guild info whenever the current user's member entry is loaded or has
	/// its points updated, and set directly by the territory-shop reply.
	/// </summary>
	int m_currentGuildGold = -1;
	public int MyGuildGold
	{
		get { return m_currentGuildGold; }
		private set { m_currentGuildGold = value; }
	}

	/// <summary>
	/// Keyed by GetDateTimeIndex and filled as a side effect of OnGuildContentTimeCheck and
	/// IsAvailableBattleTime. The time getters below read these maps and throw KeyNotFoundException
	/// for a key that neither method has filled yet.
	/// </summary>
	Dictionary<int, DateTime> m_dateTimeStart = new Dictionary<int, DateTime>();
	Dictionary<int, DateTime> m_dateTimeEnd = new Dictionary<int, DateTime>();

	WarFareApplicationGuildInfo m_warfareRankingInfo = new WarFareApplicationGuildInfo();

	public Queue<GuildMainDialog.UICallBack> m_uiCallBack = new Queue<GuildMainDialog.UICallBack>();

	/// <summary>
	/// The out value is always the cached info, even when it is the invalid placeholder; the return
	/// value says whether it is valid.
	/// </summary>
	public bool GetMyGuildInfo(out GuildInfo guildInfo)
	{
		guildInfo = this._myGuildInfo;
		return this._myGuildInfo.IsValidGuildInfo();
	}

	/// <summary>
	/// Looks for the entry whose UserID matches the engine's current user and returns a
	/// default-constructed entry when no entry matches.
	/// </summary>
	public GuildMemberInfo GetMyGuildMemberInfo()
	{
		if (this._myGuildMemberInfos == null)
		{
			return new GuildMemberInfo();
		}

		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			if (this._myGuildMemberInfos[i].UserID == Engine.Instance.UserID)
			{
				return this._myGuildMemberInfos[i];
			}
		}

		return new GuildMemberInfo();
	}

	/// <summary>
	/// Appends without clearing, so callers that replace the roster clear the list first. The guild
	/// gold copied here comes from the cached guild info, which is why reply handlers assign
	/// _myGuildInfo before calling this method.
	/// </summary>
	public void SetGuildMemberInfos(GuildMemberInfo[] info)
	{
		for (int i = 0; i < info.Length; ++i)
		{
			this._myGuildMemberInfos.Add(info[i]);
			if (info[i].UserID == Engine.Instance.UserID)
			{
				this.MyGuildPoint = info[i].GuildPoint;
				this.MyGuildGold = myGuildInfo.GuildGold;
			}
		}
	}

	/// <summary>
	/// Hands out the mutable backing list itself, unlike the read-only property, so a caller's
	/// changes alter the cached roster.
	/// </summary>
	public int GetMyGuildMembers(out List<GuildMemberInfo> memberInfos)
	{
		memberInfos = this._myGuildMemberInfos;
		return memberInfos.Count;
	}

	public bool HasJoinedGuild()
	{
		return GuildInfoExtensions.IsValidGuildInfo(this._myGuildInfo);
	}

	/// <summary>
	/// A user with no entry in the cached roster gets the Associate_Member grade row as a fallback.
	/// </summary>
	public GuildGradeTable.GuildGradeInfo GetMyPrivilege()
	{
		GuildMemberInfo myInfo;
		if (this.FindMyGuildMemberInfo(out myInfo))
		{
			return GuildGradeTable.GetGuildGradeInfo(myInfo.GuildMemberGrade);
		}

		return GuildGradeTable.GetGuildGradeInfo(GuildMemberGrade.Associate_Member);
	}

	/// <summary>
	/// Returns false whenever the cached guild info is invalid, even if stale entries remain in the
	/// member list.
	/// </summary>
	public bool FindMemberInMyGuild(out GuildMemberInfo guildMemberInfo, UserID userId)
	{
		if (GuildInfoExtensions.IsValidGuildInfo(this._myGuildInfo))
		{
			for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
			{
				if (this._myGuildMemberInfos[i].UserID == userId)
				{
					guildMemberInfo = this._myGuildMemberInfos[i];
					return true;
				}
			}
		}

		guildMemberInfo = new GuildMemberInfo();
		return false;
	}

	public bool FindMyGuildMemberInfo(out GuildMemberInfo myGuildMemberInfo)
	{
		return this.FindMemberInMyGuild(out myGuildMemberInfo, Engine.Instance.UserID);
	}

	/// <summary>
	/// Updates the current user's entry in place, then mirrors the value into MyGuildPoint and
	/// refreshes MyGuildGold from the cached info. An empty roster leaves everything unchanged.
	/// </summary>
	public void UpdateMyGuildPoint(int value)
	{
		if (this._myGuildMemberInfos == null)
		{
			return;
		}

		if (this._myGuildMemberInfos.Count < 1)
		{
			return;
		}

		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			GuildMemberInfo guildInfo = this._myGuildMemberInfos[i];

			if (guildInfo.UserID == Engine.Instance.UserID)
			{
				// The entry is read into a local, changed and written back into its slot so that
				// the list holds the updated values.
				guildInfo.GuildPoint = value;

				this._myGuildMemberInfos[i] = guildInfo;
				this.MyGuildPoint = value;
				this.MyGuildGold = myGuildInfo.GuildGold;
			}
		}
	}

	/// <summary>
	/// Records the current user's running donation totals; the warfare donation reply calls it with
	/// the totals from the server.
	/// </summary>
	public void UpdateMyGuildDonation(Gem gemInfo, Gold goldInfo)
	{
		if (this._myGuildMemberInfos == null)
		{
			return;
		}

		if (this._myGuildMemberInfos.Count < 1)
		{
			return;
		}

		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			GuildMemberInfo guildInfo = this._myGuildMemberInfos[i];

			if (guildInfo.UserID == Engine.Instance.UserID)
			{
				guildInfo.WarfareSkillDonationGem = gemInfo;
				guildInfo.WarfareSkillDonationGold = goldInfo;

				this._myGuildMemberInfos[i] = guildInfo;
			}
		}
	}

	/// <summary>
	/// Copies only presence fields (connect time, name, online flag and level) onto the matching
	/// entry; grade, points and reward flags are kept.
	/// </summary>
	public void OnChangeGuildMemeberInfo(GuildMemberInviteInfo guildMemberInfo)
	{
		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			GuildMemberInfo info = this._myGuildMemberInfos[i];

			if( info.UserID == guildMemberInfo.UserID )
			{
				info.ConnectTime = guildMemberInfo.ConnectTime;
				info.CreatureName = guildMemberInfo.CreatureName;
				info.IsOnline = guildMemberInfo.IsOnline;
				info.Level = guildMemberInfo.Level;

				this._myGuildMemberInfos[i] = info;
			}
		}
	}

	#region 길드 정보 요청 패킷

	/// <summary>
	/// 길드 정보 요청 패킷에서 응답을 변경하고 싶을 시 OnReceived를 이용하여 교체해줄 수 있다.
	/// </summary>
	public void SendGuildInfoRequestPacket(GuildID guildId, bool isAttend, Action<bool, GuildInfoRequestPacket, GuildInfoConfirmPacket> onReceive = null)
	{
		// The request carries isAttend, so the same exchange both fetches guild info and can check
		// the user in for attendance.
		GuildInfoRequestPacket send = new GuildInfoRequestPacket()
		{
			GuildID = guildId,
			IsAttend = isAttend
		};
		// Any callback runs after OnReceived has applied the reply, so it sees the updated cache.
		this.RunBoomerang(send, onReceive);
	}

	private void OnReceived(GuildInfoConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		// A reply about another guild is not cached and fires no events, but it still reaches the
		// caller's callback. Replies for the current guild replace the roster and the
		// pending-application list wholesale.
		if (this._myGuildInfo.GuildID == received.GuildInfo.GuildID)
		{
			this._myGuildInfo = received.GuildInfo;
			// Clearing first is required because SetGuildMemberInfos only appends; without this
			// the roster would double on every refresh.
			this._myGuildMemberInfos.Clear();
			this.SetGuildMemberInfos(received.GuildMemberInfos);
			this._myGuildAcceptInfos.Clear();
			this._myGuildAcceptInfos.InsertRange(0, received.GuildAcceptInfos);

			if (ChangeMyGuildInfo != null)
			{
				ChangeMyGuildInfo(this._myGuildInfo);
			}
			if (ChangeMyGuildMemberInfo != null)
			{
				ChangeMyGuildMemberInfo(this._myGuildInfo, this._myGuildMemberInfos);
			}
		}

		// The attendance notice is shown whenever the reply says attendance was taken, whichever
		// guild it concerned, and it closes itself on a 1.5 second timer.
		if (received.IsAttend)
		{
			Engine.Instance.UIContainer.CreateNotice(
				false,
				UIStringDatas.GetString(UIStringDatas.StringData.GuildCheckAttendance),
				null,
				string.Empty,
				NoticeWindow.CloseType.Timer, 1.5f);
		}
	}
	#endregion

	#region 길드 출석 체크 요청 패킷

	[Obsolete("길드 정보 요청 시, 출석 체크를 수행할 수 있다.")]
	public void SendGuildAttendRequestPacket(Action<bool, GuildAttendRequestPacket, GuildAttendConfirmPacket> onReceive = null)
	{
		GuildAttendRequestPacket send = new GuildAttendRequestPacket(); 
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Turns the reply's ticket count and remaining seconds into a PVE ticket entry and stores it
	/// in the ticket manager.
	/// </summary>
	private void OnReceived(GuildAttendConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}
		UserTicketInfo ticketInfo = new UserTicketInfo()
		{
			UserTicketType = UserTicketType.PVE,
			TicketCount = received.TicketCount,
			RemainSec = received.TicketRemainTime
		};

		Engine.Instance.TicketManager.Set(ticketInfo.UserTicketType, ticketInfo);
	}

	#endregion

	#region 길드 출석 보상 요청 패킷
	public void SendGuildAttendRewardRequestPacket(Action<bool, GuildAttendRewardRequestPacket, GuildAttendRewardConfirmPacket> onReceive = null)
	{
		GuildAttendRewardRequestPacket send = new GuildAttendRewardRequestPacket();
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// After a successful claim, the current user's IsAttendReward flag is cleared in the cached
	/// roster, and the mailbox is refreshed with the mail the reply returns.
	/// </summary>
	private void OnReceived(GuildAttendRewardConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		UserID userId = Engine.Instance.UserID;
		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			if (this._myGuildMemberInfos[i].UserID == userId)
			{
				GuildMemberInfo guildMemberInfo = this._myGuildMemberInfos[i];
				guildMemberInfo.IsAttendReward = false;
				this._myGuildMemberInfos[i] = guildMemberInfo;
				break;
			}
		}

		Engine.Instance.MailBoxManager.Refresh(received.MailBoxInfos);
	}

	#endregion

	#region 길드 공헌 보상
	public void SendContributionRewardRequestPacket(Action<bool, GuildContributionRewardRequestPacket, GuildContributionRewardConfirmPacket> onReceive = null)
	{
		GuildContributionRewardRequestPacket send = new GuildContributionRewardRequestPacket();
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// A successful claim sets the current user's IsContributionReward flag to true and refreshes
	/// the mailbox from the reply.
	/// </summary>
	private void OnReceived(GuildContributionRewardConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		UserID userId = Engine.Instance.UserID;
		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			if (this._myGuildMemberInfos[i].UserID == userId)
			{
				GuildMemberInfo guildMemberInfo = this._myGuildMemberInfos[i];
				guildMemberInfo.IsContributionReward = true;
				this._myGuildMemberInfos[i] = guildMemberInfo;
				break;
			}
		}

		Engine.Instance.MailBoxManager.Refresh(received.MailBoxInfos);
	}
	#endregion

	#region 길드 공지 확인 요청 패킷

	public void SendGuildNoticeBoardRequestPacket(Action<bool, GuildNoticeBoardRequestPacket, GuildNoticeBoardConfirmPacket> onReceive = null)
	{
		this.RunBoomerang(new GuildNoticeBoardRequestPacket(), onReceive);
	}

	/// <summary>
	/// Replaces the cached board contents with the reply's list; InsertRange at index 0 of a
	/// cleared list keeps the reply's order.
	/// </summary>
	private void OnReceived(GuildNoticeBoardConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildBoardInfos.Clear();
		this._myGuildBoardInfos.InsertRange(0, received.guildNoticeBoardInfos);
	}

	#endregion

	#region 길드 공지 등록 요청 패킷
	public void SendGuildInsertNoticeBoardRequestPacket(string message, Action<bool, GuildInsertNoticeBoardRequestPacket, GuildInsertNoticeBoardConfirmPacket> onReceive = null)
	{
		GuildInsertNoticeBoardRequestPacket send = new GuildInsertNoticeBoardRequestPacket() { Message = message };
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// A successful post returns the full board, which replaces the cache, so the new notice
	/// appears without a separate board request.
	/// </summary>
	private void OnReceived(GuildInsertNoticeBoardRequestPacket sent, GuildInsertNoticeBoardConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildBoardInfos.Clear();
		this._myGuildBoardInfos.InsertRange(0, received.GuildNoticeBoardInfos);
	}

	#endregion

	#region Guild 가입과 관련된 패킷

	/// <summary>
	/// Release time is measured from the local clock. For example, 86400 seconds from 10:00 blocks
	/// joining and creating until 10:00 the next day.
	/// </summary>
	public void SetReleaseTimeForJoiningGuild(int deltaSeconds)
	{
		this._joiningGuildReleaseTime = DateTime.Now.AddSeconds(deltaSeconds);
	}

	/// <summary>
	/// Shows an alert dialog with the remaining wait and returns false while the block lasts. At
	/// 18:00, with a 10:00 release the next day, the remaining 16 hours are formatted into the
	/// message.
	/// </summary>
	public bool CheckJoinOrCreateGuildAvailableTime()
	{
		if (DateTime.Now <= this._joiningGuildReleaseTime)
		{
			string timeText = Util.MakeReadableDateTime(this._joiningGuildReleaseTime - DateTime.Now);
			string alertMessage = UIStringDatas.GetString(UIStringDatas.StringData.GuildCantJoinForTimeAlert, timeText);

			Engine.Instance.UIContainer.CreateDialog(
				0,
				UIStringDatas.GetString(UIStringDatas.StringData.GuildDialogTitle),
				UIStringDatas.GetString(UIStringDatas.StringData.Confirm),
				alertMessage,
				null,
				null,
				0);

			return false;
		}

		return true;
	}

	#region 가입 요청 중입니다.

	/// <summary>
	/// Inside the throttle window, the callback gets success true, a fresh request packet and a
	/// reply built from the cached joining list, with no network traffic. With no callback, the
	/// call does nothing. For a reply stored at 12:00:00, calls before 12:00:07 are served from the
	/// cache.
	/// </summary>
	public void SendGuildJoinInfoRequestPacket(Action<bool, GuildJoinInfoRequestPacket, GuildJoinInfoConfirmPacket> onReceive = null)
	{
		if (DateTime.Now < this._requestJoiningGuildReleaseTime)
		{
			if (onReceive != null)
			{
				GuildJoinInfoConfirmPacket received = new GuildJoinInfoConfirmPacket();
				received.GuildJoinInfos = this._myJoiningGuilds.ToArray();
				onReceive(true, new GuildJoinInfoRequestPacket(), received);
			}
			return;
		}

		this.RunBoomerang(new GuildJoinInfoRequestPacket(), onReceive);
	}

	private void OnReceived(GuildJoinInfoConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		// The window opens only on a successful reply, so failed requests can be retried at once.
		this._requestJoiningGuildReleaseTime = DateTime.Now.AddSeconds(GuildManager.REQUEST_JOINING_GUILD_INTERVAL_SECONDS);

		this._myJoiningGuilds.Clear();
		this._myJoiningGuilds.InsertRange(0, received.GuildJoinInfos);
	}

	#endregion

	#region 길드 가입 요청

	// 자동 가입 : 팝업 메세지 띄우고 확인 누르면 진행, 수동 가입 : 바로 진행
	public void CheckBeforeSendGuildJoinRequestPacket(GuildID guildId, GuildProveMethod guildProveMethod, string guildName, Action<bool, GuildJoinRequestPacket, GuildJoinConfirmPacket> onReceive = null)
	{
		if (guildId == GuildID.Invalid)
		{
			if (onReceive != null)
			{
				onReceive(false, null, null);
			}
			return;
		}

		if (!this.CheckJoinOrCreateGuildAvailableTime())
		{
			if (onReceive != null)
			{
				onReceive(false, null, null);
			}
			return;
		}

		// Refuses a second application to a guild that is already in the pending list, and tells
		// the user with a dialog.
		if (this._myJoiningGuilds.Exists((GuildJoinInfo guildJoinInfo) => { return guildJoinInfo.GuildID == guildId; }))
		{
			Engine.Instance.UIContainer.CreateDialog(
				0,
				UIStringDatas.GetString(UIStringDatas.StringData.GuildDialogTitle),
				UIStringDatas.GetString(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetString(UIStringDatas.StringData.GuildAlreadyJoiningGuildAlert),
				null,
				null,
				0);

			if (onReceive != null)
			{
				onReceive(false, null, null);
			}
			return;
		}

		// Auto-approval guilds ask the user to confirm first; the confirm button sends the
		// request, and the other button reports failure to the callback. Other methods send at
		// once.
		if (guildProveMethod == GuildProveMethod.Auto)
		{
			Engine.Instance.UIContainer.CreateDialog(
				0,
				UIStringDatas.GetString(UIStringDatas.StringData.GuildDialogTitle),
				UIStringDatas.GetString(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetString(UIStringDatas.StringData.GuildAskingJoiningAutoGuild, guildName),
				() =>
				{
					this.SendGuildJoinRequestPacket(guildId, onReceive);
				},
				() =>
				{
					if (onReceive != null)
					{
						onReceive(false, null, null);
					}
				},
				0);
			return;
		}

		this.SendGuildJoinRequestPacket(guildId, onReceive);
	}

	private void SendGuildJoinRequestPacket(GuildID guildId, Action<bool, GuildJoinRequestPacket, GuildJoinConfirmPacket> onReceive = null)
	{
		GuildJoinRequestPacket send = new GuildJoinRequestPacket() { GuildID = guildId };
		this.RunBoomerang(send, onReceive);
	}

	private void OnReceived(GuildJoinConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		// An auto-approval join makes the player a member straight away, so the guild info and
		// roster are replaced. A manual join only replaces the pending-application list with the
		// reply's entries.
		if (received.GuildProveMethod == GuildProveMethod.Auto)
		{
			this._myGuildInfo = received.GuildInfo;
			this._myGuildMemberInfos.Clear();
			this.SetGuildMemberInfos(received.GuildMemberInfos);
		}
		else if (received.GuildProveMethod == GuildProveMethod.Manual)
		{
			this._myJoiningGuilds.Clear();
			this._myJoiningGuilds.InsertRange(0, received.GuildJoinInfo);
		}
	}

	#endregion
	
	#region 길드 가입 요청 취소

	public void SendGuildJoinCancelRequestPacket(GuildID guildId, Action<bool, GuildJoinCancelRequestPacket, GuildJoinCancelConfirmPacket> onReceive = null)
	{
		GuildJoinCancelRequestPacket send = new GuildJoinCancelRequestPacket() { GuildID = guildId};
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// The reply does not echo the guild, so the ID from the sent request decides which pending
	/// applications are removed.
	/// </summary>
	private void OnReceived(GuildJoinCancelRequestPacket sent, GuildJoinCancelConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myJoiningGuilds.RemoveAll((GuildJoinInfo guildInfo) => { return guildInfo.GuildID == sent.GuildID; });
	}
	#endregion
	#endregion

	#region 길드 탈퇴 요청 패킷

	public void SendGuildLeaveRequestPacket(Action<bool, GuildLeaveRequestPacket, GuildLeaveConfirmPacket> onReceive = null)
	{
		this.RunBoomerang(new GuildLeaveRequestPacket(), onReceive);
	}

	/// <summary>
	/// Resets the cached guild to the invalid placeholder and starts the 24-hour rejoin block. The
	/// member, board and application lists are not cleared here.
	/// </summary>
	private void OnReceived(GuildLeaveConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildInfo = MakeInvalidGuildInfo();
		this.SetReleaseTimeForJoiningGuild(GUILD_REJOIN_WAITING_SECONDS);
	}

	#endregion

	#region 추천 길드 목록 요청 패킷

	public void SendGuildRandomRequestPacket(Action<bool, GuildRandomRequestPacket, GuildRandomConfirmPacket> onReceive = null)
	{
		this.RunBoomerang(new GuildRandomRequestPacket(), onReceive);
	}

	private void OnReceived(GuildRandomConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		// The recommended-guild release time is set from the join-info interval constant, and the
		// cached recommendations are replaced with the reply's list.
		this._requestRecommendGuildReleaseTime = DateTime.Now.AddSeconds(GuildManager.REQUEST_JOINING_GUILD_INTERVAL_SECONDS);

		this._randomGuildInfos.Clear();
		this._randomGuildInfos.InsertRange(0, received.GuildRandomInfos);
	}
	#endregion

	#region 길드 검색 요청 패킷

	public void SendGuildSearchRequestPacket(string gulidName, Action<bool, GuildSearchRequestPacket, GuildSearchConfirmPacket> onReceive = null)
	{
		GuildSearchRequestPacket send = new GuildSearchRequestPacket() { GuildName = gulidName};
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// A search reply changes no cached state; results reach the caller only through the callback.
	/// </summary>
	private void OnReceived(GuildSearchConfirmPacket received)
	{
	}

	#endregion

	#region 길드 생성 요청 패킷

	/// <summary>
	/// The same rejoin block that limits joining also limits creating a guild.
	/// </summary>
	public void CheckBeforeSendGuildCreateRequestPacket(string guildName, GuildProveMethod method, Action<bool, GuildCreateRequestPacket, GuildCreateConfirmPacket> onReceive = null)
	{
		if (!this.CheckJoinOrCreateGuildAvailableTime())
		{
			if (onReceive != null)
			{
				onReceive(false, null, null);
			}
			return;
		}
		this.SendGuildCreateRequestPacket(guildName, method, onReceive);
	}

	private void SendGuildCreateRequestPacket(string guildName, GuildProveMethod method, Action<bool, GuildCreateRequestPacket, GuildCreateConfirmPacket> onReceive = null)
	{
		GuildCreateRequestPacket send = new GuildCreateRequestPacket() { GuildName = guildName, GuildProveMethod = method };
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// The creator's new guild info and roster come from the reply, and the player's gold is set to
	/// the reply's total after the creation cost.
	/// </summary>
	private void OnReceived(GuildCreateRequestPacket sent, GuildCreateConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildInfo = received.GuildInfo;
		this._myGuildMemberInfos.Clear();
		this.SetGuildMemberInfos(received.GuildMemberInfos);

		Engine.Instance.InventoryManager.CurrentGold = received.Gold;
	}

	#endregion

	#region 길드 가입 수락

	public void SendGuildAcceptRequestPacket(UserID userId, Action<bool, GuildAcceptRequestPacket, GuildAcceptConfirmPacket> onReceive = null)
	{
		GuildAcceptRequestPacket send = new GuildAcceptRequestPacket() { UserID = userId };
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Removes the accepted applicant from the pending list by the UserID that was sent, then
	/// rebuilds the roster from the reply so that the new member appears.
	/// </summary>
	private void OnReceived(GuildAcceptRequestPacket sent, GuildAcceptConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildAcceptInfos.RemoveAll((GuildAcceptInfo info) => { return info.UserID == sent.UserID; });

		this._myGuildMemberInfos.Clear();
		this.SetGuildMemberInfos(received.GuildMemberInfos);
	}

	#endregion

	#region 길드 가입 수락 ( 가입 승인 ) 취소

	public void SendGuildAcceptCancelRequestPacket(UserID userId, Action<bool, GuildAcceptCancelRequestPacket, GuildAcceptCancelConfirmPacket> onReceive = null)
	{
		GuildAcceptCancelRequestPacket send = new GuildAcceptCancelRequestPacket() { UserID = userId };
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Declining an applicant only drops that user from the pending list; the roster is unchanged.
	/// </summary>
	private void OnReceived(GuildAcceptCancelRequestPacket sent, GuildAcceptCancelConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildAcceptInfos.RemoveAll((GuildAcceptInfo info) => { return info.UserID == sent.UserID; });
	}

	#endregion

	#region 길드원 권한 난이도 변경

	public void SendGuildGradeChangeRequestPacket(UserID userId, GuildMemberGrade grade, Action<bool, GuildGradeChangeRequestPacket, GuildGradeChangeConfirmPacket> onReceive = null)
	{
		GuildGradeChangeRequestPacket send = new GuildGradeChangeRequestPacket() { UserID = userId, GuildMemberGrade = grade };
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Applies the grade from the sent request to the matching roster entry, because the reply does
	/// not carry it.
	/// </summary>
	private void OnReceived(GuildGradeChangeRequestPacket sent, GuildGradeChangeConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		// 어차피 서버 측에서 값을 넣을 때, Index 검사를 하므로 범위 체크 필요 없다.
		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			if (this._myGuildMemberInfos[i].UserID == sent.UserID)
			{
				GuildMemberInfo guildMemberInfo = this._myGuildMemberInfos[i];
				guildMemberInfo.GuildMemberGrade = sent.GuildMemberGrade;
				this._myGuildMemberInfos[i] = guildMemberInfo;
			}
		}
	}

	#endregion

	#region 길드 마스터 권한 양도

	public void SendGuildLeaderChangeRequestPacket(UserID userId, Action<bool, GuildLeaderChangeRequestPacket, GuildLeaderChangeConfirmPacket> onReceive = null)
	{
		GuildLeaderChangeRequestPacket send = new GuildLeaderChangeRequestPacket() { UserID = userId};
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// After a transfer, the named user becomes Master and the current user is set to Member. If
	/// the named user is the current user, the first branch matches and the grade stays Master.
	/// </summary>
	private void OnReceived(GuildLeaderChangeRequestPacket sent, GuildLeaderChangeConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildInfo.LeaderUserID = sent.UserID;
		for (int i = 0; i < this._myGuildMemberInfos.Count; ++i)
		{
			if (this._myGuildMemberInfos[i].UserID == this._myGuildInfo.LeaderUserID)
			{
				GuildMemberInfo guildMemberInfo = this._myGuildMemberInfos[i];
				guildMemberInfo.GuildMemberGrade = GuildMemberGrade.Master;
				this._myGuildMemberInfos[i] = guildMemberInfo;
			}
			else if (this._myGuildMemberInfos[i].UserID == Engine.Instance.UserID)
			{
				GuildMemberInfo guildMemberInfo = this._myGuildMemberInfos[i];
				guildMemberInfo.GuildMemberGrade = GuildMemberGrade.Member;
				this._myGuildMemberInfos[i] = guildMemberInfo;
			}
		}
	}

	#endregion
	
	#region 길드 가입 방식 변경

	public void SendGuildProveMethodChangeRequestPacket(GuildProveMethod method, Action<bool, GuildProveMethodChangeRequestPacket, GuildProveMethodChangeConfirmPacket> onReceive = null)
	{
		GuildProveMethodChangeRequestPacket send = new GuildProveMethodChangeRequestPacket() { GuildProveMethod = method};
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Changing the approval method also empties the cached pending-application list.
	/// </summary>
	private void OnReceived(GuildProveMethodChangeRequestPacket sent, GuildProveMethodChangeConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildInfo.GuildProveMethod = sent.GuildProveMethod;
		this._myGuildAcceptInfos.Clear();
	}

	#endregion

	#region 길드 이름 변경

	public void SendGuildNameChangeRequestPacket(string guildName, Action<bool, GuildNameChangeRequestPacket, GuildNameChangeConfirmPacket> onReceive = null)
	{
		GuildNameChangeRequestPacket send = new GuildNameChangeRequestPacket() { GuildName = guildName};
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// The new name is taken from the request, the gem balance from the reply, and the player's
	/// displayed guild name and the guild main UI are refreshed.
	/// </summary>
	private void OnReceived (GuildNameChangeRequestPacket sent, GuildNameChangeConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildInfo.GuildName = sent.GuildName;
		Engine.Instance.InventoryManager.CurrentGem = received.Gem;

		Engine.Instance.Player.SetMyGuildName(this._myGuildInfo.GuildName, string.Empty);

		Engine.Instance.UIContainer.UpdateGuildMainGuildInfo();
	}
	#endregion

	#region 길드 문양 변경

	public void SendGuildFlagChangeRequestPacket(UserID userID, GuildEmblemInfo guildEmblem, Action<bool, GuildEmblemChangeRequestPacket, GuildEmblemChangeConfirmPacket> onReceive = null)
	{
		GuildEmblemChangeRequestPacket send = new GuildEmblemChangeRequestPacket() { UserID = userID, GuildEmblemInfo = guildEmblem };
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Stores the new emblem and the guild gold left after the cost, then copies the four emblem
	/// fields into the compact struct the player object uses for its guild mark.
	/// </summary>
	private void OnReceived(GuildEmblemChangeRequestPacket sent, GuildEmblemChangeConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildInfo.GuildEmblem = sent.GuildEmblemInfo;
		this._myGuildInfo.GuildGold = received.GuildGold;

		GuildEmblemMiniInfo info;
		info.MainIndex = this._myGuildInfo.GuildEmblem.MainIndex;
		info.MainColor = this._myGuildInfo.GuildEmblem.MainColor;
		info.BaseInnerColor = this._myGuildInfo.GuildEmblem.BaseInnerColor;
		info.BaseOutterColor = this._myGuildInfo.GuildEmblem.BaseOutterColor;

		Engine.Instance.Player.SetMyGuildMark(info);
	}
	#endregion

	#region 길드 공지 변경

	public void SendGuildNotifyChangeRequestPacket(string notification, Action<bool, GuildNotifyChangeRequestPacket, GuildNotifyChangeConfirmPacket> onReceive)
	{
		GuildNotifyChangeRequestPacket send = new GuildNotifyChangeRequestPacket() { Notify = notification };
		this.RunBoomerang(send, onReceive);
	}

	private void OnReceived(GuildNotifyChangeRequestPacket sent, GuildNotifyChangeConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		// The notice text comes from the sent request, because the reply does not carry it.
		this._myGuildInfo.GuildNotify = sent.Notify;
	}

	#endregion

	#region 길드원 추방

	public void SendGuildForceLeaveRequestPacket(UserID userId, Action<bool, GuildForceLeaveRequestPacket, GuildForceLeaveConfirmPacket> onReceive = null)
	{
		GuildForceLeaveRequestPacket send = new GuildForceLeaveRequestPacket() { UserID = userId };
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Drops the removed member from the cached roster by the UserID that was sent.
	/// </summary>
	private void OnReceived(GuildForceLeaveRequestPacket sent, GuildForceLeaveConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildMemberInfos.RemoveAll((GuildMemberInfo info) => { return info.UserID == sent.UserID; });
	}

	#endregion

	#region 길드 미션 상태

	/// <summary>
	/// True when any of the daily, weekly or monthly guild slots in the time-limited mission tab
	/// has a nonzero clear count. A null table result counts as not cleared.
	/// </summary>
	public bool IsGuildMissionClear()
	{
		int[] clearCount = MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT);
		if (clearCount != null)
		{
			if (clearCount[(int)MissionTimeType.GUILD_DAILY] != 0 ||
				clearCount[(int)MissionTimeType.GUILD_WEEKLY] != 0 ||
				clearCount[(int)MissionTimeType.GUILD_MONTHLY] != 0
				)
				return true;
			else
				return false;
		}

		return false;
	}

	/// <summary>
	/// Checks only the daily and weekly guild slots; the monthly slot is ignored.
	/// </summary>
	public bool IsGuildMissionClearNotWeekly()
	{
		int[] clearCount = MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_TIME_LIMIT);
		if (clearCount != null)
		{
			if (clearCount[(int)MissionTimeType.GUILD_DAILY] != 0 ||
				clearCount[(int)MissionTimeType.GUILD_WEEKLY] != 0
				)
				return true;
			else
				return false;
		}

		return false;
	}

	#endregion

	#region 길드 랭킹 정보 요청 패킷

	public void SendGuildRankingInfoRequestPacket(Action<bool, GuildRankingInfoRequestPacket, GuildRankingInfoConfirmPacket> onReceive = null)
	{
		GuildRankingInfoRequestPacket send = new GuildRankingInfoRequestPacket();
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Passes the whole ranking reply to the challenge-mode data manager instead of caching it
	/// here.
	/// </summary>
	private void OnReceived(GuildRankingInfoRequestPacket sent, GuildRankingInfoConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		Engine.Instance.ChallengeModeDataManager.SetGuildRankingInfoConfirmPacket(received);
	}

	#endregion

	#region 길드 상점 오픈 요청 패킷

	public void SendGuildShopOpenRequestPacket(int requestKey, Action<bool, GuildShopOpenRequestPacket, GuildShopOpenConfirmPacket> onReceive = null)
	{
		GuildShopOpenRequestPacket send = new GuildShopOpenRequestPacket();
		// The caller's key is sent as the shop-open step.
		send.GuildShopOpenStep = requestKey;

		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Stores the shop contents and updates guild gold and the player's gem total from the reply.
	/// </summary>
	private void OnReceived(GuildShopOpenRequestPacket sent, GuildShopOpenConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this.myGuildShopInfo = received.GuildShopInfo;

		this._myGuildInfo.GuildGold = received.GuildGold;
		Engine.Instance.InventoryManager.CurrentGem = received.TotalGem;
	}

	#endregion

	#region 길드 시간과 관련된 함수

	/// <summary>
	/// Builds a map key from the two enums. For example, a combat type of 2 and a method of 3 give
	/// 2 * 10 + 3 = 23. Keys stay distinct only while method values stay below 10.
	/// </summary>
	public int GetDateTimeIndex(CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		return (int)combatType * 10 + (int)method;
	}

	/// <summary>
	/// Formats the cached start time as zero-padded hours and minutes, for example 09:05. It
	/// requires the key to have been filled by one of the time-check methods.
	/// </summary>
	public string GetGuildContentStartTimeString(CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		int dateTimeIndex = GetDateTimeIndex(combatType, method);
		return string.Format("{0}:{1}", m_dateTimeStart[dateTimeIndex].Hour.ToString("00"), m_dateTimeStart[dateTimeIndex].Minute.ToString("00"));
	}

	public string GetGuildContentEndTimeString(CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		int dateTimeIndex = GetDateTimeIndex(combatType, method);
		return string.Format("{0}:{1}", m_dateTimeEnd[dateTimeIndex].Hour.ToString("00"), m_dateTimeEnd[dateTimeIndex].Minute.ToString("00"));
	}

	public DateTime GetGuildContentStartTime(CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		int dateTimeIndex = GetDateTimeIndex(combatType, method);
		return m_dateTimeStart[dateTimeIndex];
	}

	public DateTime GetGuildContentEndTime(CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		int dateTimeIndex = GetDateTimeIndex(combatType, method);
		return m_dateTimeEnd[dateTimeIndex];
	}

	/// <summary>
	/// Returns false at once on a day whose flag is off. Otherwise it walks the table slots in
	/// order and returns true for the first slot where the current time is after the start and at
	/// or before the end. The cached start and end times are overwritten during the walk, so
	/// afterwards they hold the last slot examined.
	/// </summary>
	public bool OnGuildContentTimeCheck(CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		DateTime currentTime = Util.GetGameTimeSince();
		GuildBattleTimeTable.GuildBattleTimeInfo timeInfo = GuildBattleTimeTable.GetGuildBattleTimeInfo(combatType, method);
		
		string[] startTimes = timeInfo.StartTime; // string 형태로 "09:00" 식의 시간을 들고 있다.
		string[] endTimes = timeInfo.EndTime; // string 형태로 "09:00" 식의 시간을 들고 있다.

		int dateTimeIndex = GetDateTimeIndex(combatType, method);
		int checkCount = timeInfo.CheckTimeCount;

		// The Day array is indexed by DayOfWeek, so index 0 is Sunday and index 6 is Saturday.
		bool isAllowDay = timeInfo.Day[(int)currentTime.DayOfWeek];
		if (!isAllowDay)
		{
			return false;
		}

		for (int i = 0; i < checkCount; ++i)
		{
			// Parsing a time-only string such as "09:00" yields that time on the current local
			// date, so each slot is compared as a time on today's date.
			m_dateTimeStart[dateTimeIndex] = DateTime.Parse(startTimes[i]);
			// The start comparison is strict, so a current time equal to the start does not count
			// as inside the slot here, unlike in IsAvailableBattleTime.
			if (currentTime > m_dateTimeStart[dateTimeIndex])
			{
				m_dateTimeEnd[dateTimeIndex] = DateTime.Parse(endTimes[i]);
				if (currentTime <= m_dateTimeEnd[dateTimeIndex])
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Reports whether content is open now; when it is not, nextTime is set to the next start. If
	/// today is not an allowed day, the first slot's start is shifted to the next allowed day. If
	/// today is allowed, it returns the next later slot today, or the first slot tomorrow once
	/// every slot has passed.
	/// </summary>
	public bool IsAvailableBattleTime(out DateTime nextTime, CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		DateTime currentTime = Util.GetGameTimeSince();
		GuildBattleTimeTable.GuildBattleTimeInfo timeInfo = GuildBattleTimeTable.GetGuildBattleTimeInfo(combatType, method);

		string[] startTimes = timeInfo.StartTime; // string 형태로 "09:00" 식의 시간을 들고 있다.
		string[] endTimes = timeInfo.EndTime; // string 형태로 "09:00" 식의 시간을 들고 있다.

		int dateTimeIndex = GetDateTimeIndex(combatType, method);

		int loopCountForCheckingDayOfWeek = 0;

		// Counts days until an allowed one, starting from today. On a Friday (5) with only Sunday
		// (0) allowed, days 5 and 6 fail and day 0 passes, so the count is 2 and nextTime lands on
		// Sunday. With no allowed day, the count reaches 7.
		for (int day = 0; day < 7; ++day)
		{
			int dayOfWeek = ((int)currentTime.DayOfWeek + day) % 7;
			if (timeInfo.Day[dayOfWeek] == true)
			{
				break;
			}

			++loopCountForCheckingDayOfWeek;
		}

		// Assumes the table row has at least one start time; this is the default next start before
		// any adjustment.
		nextTime = DateTime.Parse(startTimes[0]);

		if (0 < loopCountForCheckingDayOfWeek)
		{
			nextTime = nextTime.AddDays(loopCountForCheckingDayOfWeek);
			return false;
		}

		// The loop count comes from the table row for the combat type and method passed in.
		int battleTimeCount = timeInfo.CheckTimeCount;
		for (int i = 0; i < battleTimeCount; ++i)
		{
			m_dateTimeStart[dateTimeIndex] = DateTime.Parse(startTimes[i]);
			m_dateTimeEnd[dateTimeIndex] = DateTime.Parse(endTimes[i]);

			// Slots are checked in table order. A current time before a slot's start returns that
			// start as the next time; a current time from the start through the end counts as
			// open.
			if (currentTime < m_dateTimeStart[dateTimeIndex])
			{
				nextTime = m_dateTimeStart[dateTimeIndex];
				return false;
			}
			else if (currentTime <= m_dateTimeEnd[dateTimeIndex])
			{
				return true;
			}
		}

		// All of today's slots have ended, so the next opening is taken as the first slot's start
		// on the following day. The next allowed day is not checked here.
		nextTime = nextTime.AddDays(1);

		return false;
	}

	/// <summary>
	/// Joins the localized names of the flagged days with commas, in Sunday-to-Saturday order.
	/// Flags on Monday and Wednesday give the Monday string, a comma and the Wednesday string. With
	/// no flags set, it returns an empty string.
	/// </summary>
	public string GetGuildContentDayOfWeekString(CombatType combatType = CombatType.GuildBattle, GuildMethod method = GuildMethod.Battle)
	{
		string[] dayOfWeekString ={	UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarFareTimeNoticeSun),
									UIStringDatas.GetStringData(UIStringDatas.StringData.Monday),
									UIStringDatas.GetStringData(UIStringDatas.StringData.Tuesday),
									UIStringDatas.GetStringData(UIStringDatas.StringData.Wednesday),
									UIStringDatas.GetStringData(UIStringDatas.StringData.Thursday),
									UIStringDatas.GetStringData(UIStringDatas.StringData.Friday),
									UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarFareTimeNoticeSat) };

		string guildContentDayOfWeek = string.Empty;

		GuildBattleTimeTable.GuildBattleTimeInfo timeInfo = GuildBattleTimeTable.GetGuildBattleTimeInfo(combatType, method);

		for (int i = 0; i < timeInfo.Day.Length; ++i)
		{
			if (timeInfo.Day[i] == true)
			{
				guildContentDayOfWeek = guildContentDayOfWeek == string.Empty ? dayOfWeekString[i] : guildContentDayOfWeek + "," + dayOfWeekString[i];
			}
		}

		return guildContentDayOfWeek;
	}

	#endregion

	#region 방주전 순위 정보

	public void SetGuildWarfareRankingInfo(WarFareApplicationGuildInfo info)
	{
		m_warfareRankingInfo = info;
	}

	public WarFareApplicationGuildInfo GetGuildWarfareRankingInfo()
	{
		return m_warfareRankingInfo;
	}

	/// <summary>
	/// Stored here for other code to read; nothing in this class sets it.
	/// </summary>
	public int MaxPlayUserCount {get;set; }

	int m_totalGuildCount;
	public int TotalWarfareGuildRankingCount
	{
		get { return m_totalGuildCount; }
		set 
		{
			if( m_totalGuildCount != value )
			{
				m_totalGuildCount = value;
			}
		}
	}	

	#endregion

	#region 방주전 영지 스킬 정보

	/// <summary>
	/// Replaced wholesale by the donation reply and by the skill-info notice;
	/// AddGuildWarFareSkillInfo appends single entries.
	/// </summary>
	private readonly List<WarfareSkillInfo> _warFareSkillInfos = new List<WarfareSkillInfo>();
	public IList<WarfareSkillInfo> warFareSkillInfos
	{
		get
		{
			return _warFareSkillInfos.AsReadOnly();
		}
	}

	public int GetGuildWarFareSkillInfos(out List<WarfareSkillInfo> skillInfos)
	{
		skillInfos = this._warFareSkillInfos;
		return skillInfos.Count;
	}

	/// <summary>
	/// Uses the enum value as a list position, so it requires the list to be ordered by skill type
	/// with every type present. A shorter list makes the indexer throw ArgumentOutOfRangeException.
	/// </summary>
	public WarfareSkillInfo GetGuildWarFareSkillInfo(WarfareSkillType type)
	{
		int index = (int)type;
		return this._warFareSkillInfos[index];
	}

	/// <summary>
	/// Clears before copying, so the list mirrors the given array exactly, order included.
	/// </summary>
	public void SetGuildWarFareSkillInfos(WarfareSkillInfo[] info)
	{
		this._warFareSkillInfos.Clear();
		for (int i = 0; i < info.Length; ++i)
		{
			this._warFareSkillInfos.Add(info[i]);
		}
	}

	public void AddGuildWarFareSkillInfo(WarfareSkillInfo info)
	{
		this._warFareSkillInfos.Add(info);
	}
	#endregion

	#region 방주전 영지 스킬 기부

	public void SendGuildWarfareSkillDonationRequestPacket(WarfareSkillType skillType, NeedPossessionType processType, int count, Action<bool, WarfareSkillDonationRequestPacket, WarfareSkillDonationConfirmPacket> onReceive = null)
	{
		WarfareSkillDonationRequestPacket send = new WarfareSkillDonationRequestPacket();
		send._WarfareSkillType = skillType;
		send._NeedPossessionType = processType;
		send._DonationCount = count;

		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Refreshes the skill list, the current user's donation totals and the player's gem and gold,
	/// then refreshes the guild info dialog for the cached guild with the value 1.
	/// </summary>
	private void OnReceived(WarfareSkillDonationRequestPacket sent, WarfareSkillDonationConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		//load skill info
		SetGuildWarFareSkillInfos(received._WarfareSkillInfos);

		UpdateMyGuildDonation(new Gem(received._TotalDonationGem), new Gold(received._TotalDonationGold));
		Engine.Instance.InventoryManager.CurrentGem = received._TotalGem;
		Engine.Instance.InventoryManager.CurrentGold = received._TotalGold;
		Engine.Instance.UIContainer.RefreshGuildInfoDialog(this._myGuildInfo.GuildID, 1);
	}

	#endregion
	#region 방주전 영지 정보

	public void SendGuildWarfareBaseInfoRequestPacket(GuildID guildId, Action<bool, GuildWarfareBaseInfosRequestPacket, GuildWarfareBaseInfosConfirmPacket> onReceive = null)
	{
		GuildWarfareBaseInfosRequestPacket send = new GuildWarfareBaseInfosRequestPacket();
		send.GuildID = guildId;

		this.RunBoomerang(send, onReceive);
	}
	/// <summary>
	/// Handlers in this region check only the success flag and change no cached state; data from
	/// these replies reaches the caller through the callback.
	/// </summary>
	private void OnReceived(GuildWarfareBaseInfosConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}
	}

	public void SendGuildWarfareInfoRequestPacket(TerritoryType territoryID, Action<bool, GuildWarfareInfoRequestPacket, GuildWarfareInfoConfirmPacket> onReceive = null)
	{
		GuildWarfareInfoRequestPacket send = new GuildWarfareInfoRequestPacket();
		send.TerritoryID = (int)territoryID;

		this.RunBoomerang(send, onReceive);
	}

	private void OnReceived(GuildWarfareInfoConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}
	}

	#endregion

	#region 방주전 영지 스킬 정보 Notify

	/// <summary>
	/// A server push replaces the whole skill list in the same way as the donation reply.
	/// </summary>
	public void NotifyWarfareSkillInfo(WarfareSkillInfoNotifyPacket packet)
	{
		SetGuildWarFareSkillInfos(packet._WarfareSkillInfos);
	}
	#endregion

	#region 방주전 영지 신청 요청 패킷

	public void SendGuildWarfareRegistRequestPacket(TerritoryType territoryID, Action<bool, GuildWarfareRegistRequestPacket, GuildWarfareRegistConfirmPacket> onReceive = null)
	{
		GuildWarfareRegistRequestPacket send = new GuildWarfareRegistRequestPacket();
		send.TerritoryID = (int)territoryID;

		this.RunBoomerang(send, onReceive);
	}

	private void OnReceived(GuildWarfareRegistConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}
	}
	#endregion

	#region 길드 영지 상점 활성화

	public void SendGuildshoActivePacket(int shopTableID, Action<bool, AgitShopActiveRquestPacket, AgitShopActiveConfirmPacket> onReceive)
	{
		AgitShopActiveRquestPacket send = new AgitShopActiveRquestPacket();
		send.ShopTableID = shopTableID;
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// Updates guild gold in both the cached info and MyGuildGold, sets the gem total, records the
	/// active shop and its remaining seconds, and converts those seconds into an end time on the
	/// game clock.
	/// </summary>
	public void OnReceived(AgitShopActiveConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		this._myGuildInfo.GuildGold = received.GuildGold;
		this.MyGuildGold = received.GuildGold;
		Engine.Instance.InventoryManager.CurrentGem = received.TotalGem;

		this._myGuildInfo.ActiveShopTableID = received.ShopTableID;
		this._myGuildInfo.ShopActiveRemainSec = received.RemainSec;
		SetShopActiveEndTime(received.RemainSec);
		SetGuildBuffAShopTableID(received.ShopTableID);
	}

	/// <summary>
	/// Ignores the packet's contents and only refreshes the guild info dialog for the cached guild
	/// with the value 0.
	/// </summary>
	public void GuildNotifyUpdateGuildInfo(IPacket _packet)
	{
		Engine.Instance.UIContainer.RefreshGuildInfoDialog(this._myGuildInfo.GuildID, 0);
	}

	#endregion

	#region Boomerang의 Wrapper 함수들 : 네트워크 이벤트 처리 후 onReceive로 다시 컨트롤 넘겨준다.



	/// <summary>
	/// Every exchange runs as a coroutine on the cached scene script, so the Send methods return
	/// immediately and results arrive only through the callback.
	/// </summary>
	private void RunBoomerang<TSend, TReceive>(TSend send, Action<bool, TSend, TReceive> onReceive)
		where TSend : AbstractRequestPacket, IPacket
		where TReceive : IPacket
	{
		this.cachedCoroutinePlayer.StartCoroutine(this.Go(send, onReceive));
	}

	private IEnumerator Go<TSend, TReceive>(TSend send, Action<bool, TSend, TReceive> onReceive)
		where TSend : AbstractRequestPacket, IPacket
		where TReceive : IPacket
	{
		PacketBoomerangForGameServer<TSend, TReceive> boo = new PacketBoomerangForGameServer<TSend, TReceive>(send, "ConnectionFail", "NoResponse", "Fail");

		MonoBehaviour mono = this.cachedCoroutinePlayer;

		// Waits until the request and response exchange has finished before looking at the result.
		yield return mono.StartCoroutine(boo.Go(mono, null, false, null, true));

		// Only a Success result counts; any other result skips the local update and reaches the
		// callback as false.
		bool networkSuccess = boo.Result == PacketBoomerangResult.Success;

		// Local state is updated before the caller's onReceive runs, so callbacks observe the
		// already-applied reply. A failed request has no reply to apply.
		if (networkSuccess)
		{
			this.ProcessBoomerangPacket(networkSuccess, send, boo.receivedPacket);
		}

		if (onReceive != null)
		{
			onReceive(networkSuccess, send, boo.receivedPacket);
		}
	}

	/// <summary>
	/// Routes a reply to its OnReceived overload by packet ID, casting the sent and received
	/// packets to the concrete types of that exchange. It is called only after a successful
	/// exchange. A reply whose ID matches no case updates nothing here and reaches only the
	/// caller's callback.
	/// </summary>
	private void ProcessBoomerangPacket(bool networkSuccess, IPacket sent, IPacket received)
	{
		switch (received.ID)
		{
			case PacketID.GuildInfoConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildInfoConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildJoinInfoConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildJoinInfoConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildJoinConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildJoinConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildJoinCancelConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildJoinCancelRequestPacket)sent, (GuildJoinCancelConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildLeaveConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildLeaveConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildAttendConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildAttendConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildAttendRewardConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildAttendRewardConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildContributionRewardConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildContributionRewardConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildNoticeBoardConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildNoticeBoardConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildInsertNoticeBoardConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildInsertNoticeBoardRequestPacket)sent, (GuildInsertNoticeBoardConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildRandomConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildRandomConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildSearchConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildSearchConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildCreateConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildCreateRequestPacket)sent, (GuildCreateConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildAcceptConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildAcceptRequestPacket)sent, (GuildAcceptConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildAcceptCancelConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildAcceptCancelRequestPacket)sent, (GuildAcceptCancelConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildGradeChangeConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildGradeChangeRequestPacket)sent, (GuildGradeChangeConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildProveMethodChangeConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildProveMethodChangeRequestPacket)sent, (GuildProveMethodChangeConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildNameChangeConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildNameChangeRequestPacket)sent, (GuildNameChangeConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildEmblemChangeConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildEmblemChangeRequestPacket)sent, (GuildEmblemChangeConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildNotifyChangeConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildNotifyChangeRequestPacket)sent, (GuildNotifyChangeConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildLeaderChangeConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildLeaderChangeRequestPacket)sent, (GuildLeaderChangeConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildForceLeaveConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildForceLeaveRequestPacket)sent, (GuildForceLeaveConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildRankingInfoConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildRankingInfoRequestPacket)sent, (GuildRankingInfoConfirmPacket)received);
					}
					break;
				}
			case PacketID.GuildShopOpenConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((GuildShopOpenRequestPacket)sent, (GuildShopOpenConfirmPacket)received);
					}
					break;
				}
			case PacketID.WarfareSkillDonationConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((WarfareSkillDonationRequestPacket)sent, (WarfareSkillDonationConfirmPacket)received);
					}
					break;
				}
			case PacketID.AgitShopActiveConfirm :
			{
					if (networkSuccess)
					{
						this.OnReceived((AgitShopActiveConfirmPacket)received);
					}
				break;
			}
			case PacketID.TerritoryRewardConfirm:
				{
					if (networkSuccess)
					{
						OnReceived((TerritoryRewardRequestPacket)sent, (TerritoryRewardConfirmPacket)received);
					}
					break;
				}
			case PacketID.ShopPurchaseConfirm:
				{
					if (networkSuccess)
					{
						this.OnReceived((ShopPurchaseRequestPacket)sent, (ShopPurchaseConfirmPacket)received);
					}
					break;
				}
		}
	}

	/// <summary>
	/// Requests a purchase of the guild's active territory shop entry, taking the shop table ID
	/// from the engine's guild manager; the request is marked as not an event item.
	/// </summary>
	public void SendGuildBuffReward(Action<bool, ShopPurchaseRequestPacket, ShopPurchaseConfirmPacket> onReceive = null)
	{
		var send = new ShopPurchaseRequestPacket();
		send.ShopTableID = Engine.Instance.GuildManager.myGuildInfo.ActiveShopTableID;
		send.IsEventGoods = false;
		this.RunBoomerang(send, onReceive);
	}

	private void OnReceived(ShopPurchaseRequestPacket sent, ShopPurchaseConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}
	}


	public void SendGuildAgitTerritortReward(Action<bool, TerritoryRewardRequestPacket, TerritoryRewardConfirmPacket> onReceive = null)
	{
		TerritoryRewardRequestPacket send = new TerritoryRewardRequestPacket();
		this.RunBoomerang(send, onReceive);
	}

	/// <summary>
	/// On success, refreshes the mailbox with the reply's mail and clears the tax-reward flag on
	/// the engine's guild manager.
	/// </summary>
	private void OnReceived(TerritoryRewardRequestPacket sent, TerritoryRewardConfirmPacket received)
	{
		if (!received.IsSuccess)
		{
			return;
		}

		Engine.Instance.MailBoxManager.Refresh(received.MailBoxInfos);

		Engine.Instance.GuildManager.SetTaxRewardState(false);
	}

	/// <summary>
	/// Entry point for server-pushed guild packets. The cast with as yields null if the packet
	/// object does not match its ID's type, and packet IDs without a case are ignored.
	/// </summary>
	public void ProcessNotifyPacket(IPacket packet)
	{
		switch (packet.ID)
		{
			case PacketID.GuildAcceptNotify:
				this.NotifyGuildAccept(packet as GuildAcceptNotifyPacket);
				break;
			// On forced removal, resets the cached guild, starts the 24-hour rejoin block, clears
			// the stored guild name and sets every emblem field to -1. The visible player object
			// is updated only when one exists.
			case PacketID.GuildForceLeaveNotify:
				{
					this._myGuildInfo = MakeInvalidGuildInfo();
					this.SetReleaseTimeForJoiningGuild(GUILD_REJOIN_WAITING_SECONDS);
					Engine.Instance.PlayerInfo.GuildName = string.Empty;

					GuildEmblemMiniInfo info;
					info.MainIndex = -1;
					info.MainColor = -1;
					info.BaseInnerColor = -1;
					info.BaseOutterColor = -1;
					Engine.Instance.PlayerInfo.GuildEmblemMiniInfo = info;

					if (Engine.Instance.Player != null)
					{
						Engine.Instance.Player.SetMyGuildName(string.Empty, string.Empty);
						Engine.Instance.Player.SetMyGuildMark(info);
					}
				}
				break;
			case PacketID.GuildShopOpenNotify:
				this.NotifyGuildShopOpen(packet as GuildShopOpenNotifyPacket);
				break;
			case PacketID.WarfareSkillInfoNotify:
				this.NotifyWarfareSkillInfo(packet as WarfareSkillInfoNotifyPacket);
				break;
		}
	}

	/// <summary>
	/// Sets the new guild ID and name. In the village or camp scene the player object is updated
	/// directly; in other scenes the values are stored on the player info instead.
	/// </summary>
	private void NotifyGuildAccept(GuildAcceptNotifyPacket packet)
	{
		this.SetMyGuildId(packet.GuildID);
		this._myGuildInfo.GuildName = packet.GuildName;

		if (Engine.Instance.SceneLogicType == SceneLogicType.Village || Engine.Instance.SceneLogicType == SceneLogicType.Camp)
		{
			Engine.Instance.Player.SetMyGuildName(packet.GuildName, string.Empty);
			Engine.Instance.Player.SetMyGuildMark(packet.GuildEmblemMiniInfo);
		}
		else
		{
			Engine.Instance.PlayerInfo.GuildName = packet.GuildName;
			Engine.Instance.PlayerInfo.GuildEmblemMiniInfo = packet.GuildEmblemMiniInfo;
		}

		// With the new ID cached, the follow-up info request asks for that same guild, so its
		// reply passes the ID match in OnReceived and fills the roster; isAttend is false, so no
		// attendance is taken.
		if (Engine.Instance.GuildManager.HasJoinedGuild())
		{
			Engine.Instance.GuildManager.SendGuildInfoRequestPacket(Engine.Instance.GuildManager.myGuildInfo.GuildID, false, null);
		}
	}

	private void NotifyGuildShopOpen(GuildShopOpenNotifyPacket packet)
	{
		this.myGuildShopInfo = packet.GuildShopInfo;
	}

	private void NotifyGuildForceLeave()
	{
		
	}
	#region 길드 영지

	/// <summary>
	/// The end time is the game clock plus remainSec; for example, 3600 sets it one hour ahead.
	/// </summary>
	public void SetShopActiveEndTime(int remainSec)
	{
		m_ShopActiveEndTime = Util.GetGameTimeSince().AddSeconds(remainSec);
	}

	/// <summary>
	/// Returns the time left until the stored end time, which becomes negative once the shop period
	/// is over.
	/// </summary>
	public System.TimeSpan GetShopActiveEndTimeSec()
	{
		return m_ShopActiveEndTime - Util.GetGameTimeSince();
	}

	DateTime m_ShopActiveEndTime;

	/// <summary>
	/// Set false after a successful territory reward claim; other code sets it through
	/// SetTaxRewardState.
	/// </summary>
	bool IsTaxReward;

	public bool GetTaxRewardState()
	{
		return IsTaxReward;
	}

	public void SetTaxRewardState(bool state)
	{
		IsTaxReward = state;
	}

	/// <summary>
	/// -1 until a channel is assigned through SetGuildAgitChannel.
	/// </summary>
	long myGuildAgitChannel = -1;

	public long GetGuildAgitChannel()
	{
		return myGuildAgitChannel;
	}

	public void SetGuildAgitChannel(long channel)
	{
		myGuildAgitChannel = channel;
	}

	int myTerritoryID;

	public int GetMyTerritoryId()
	{
		return myTerritoryID;
	}

	public void SetMyTerritoryId(int id = 0)
	{
		myTerritoryID = id;
	}

	int m_registTerritoryID;

	public int GetRegistTerritoryId()
	{
		return m_registTerritoryID;
	}

	public void SetRegistTerritoryId(int id = 0)
	{
		m_registTerritoryID = id;
	}

	int m_guildBuffAShopTableID = -1;

	public int GetGuildBuffAShopTableID()
	{
		return m_guildBuffAShopTableID;
	}

	/// <summary>
	/// Keeps this field and the cached guild info's ActiveShopTableID the same; the default of -1
	/// clears both.
	/// </summary>
	public void SetGuildBuffAShopTableID(int id = -1)
	{
		m_guildBuffAShopTableID = id;
		_myGuildInfo.ActiveShopTableID = id;
	}

	/// <summary>
	/// Applies a pushed guild update to the cached info: gold, level, experience, active shop and
	/// remaining seconds. The shop ID is also mirrored, and the remaining seconds become an end
	/// time on the game clock. MyGuildGold is not touched here.
	/// </summary>
	public void UpdateNotifyGuildInfo(int GuildGold, GuildLevel GuildLevel, GuildExp GuildExp, int RemainSec, int ShopTableID)
	{
		_myGuildInfo.GuildGold = GuildGold;

		_myGuildInfo.GuildLevel = GuildLevel;
		_myGuildInfo.GuildExp = GuildExp;
		_myGuildInfo.ActiveShopTableID = ShopTableID;
		_myGuildInfo.ShopActiveRemainSec = RemainSec;
		SetGuildBuffAShopTableID(ShopTableID);
		SetShopActiveEndTime(RemainSec);
	}
	#endregion
	#endregion
}
