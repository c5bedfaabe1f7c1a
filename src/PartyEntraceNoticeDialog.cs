/*
 * Shows an invitation to join a party and gives the player ten seconds to answer, counting down in
 * unscaled time so that a change in time scale does not stretch or shrink the window. SetData
 * fills the description, starts the countdown and sets up the stage blessing selector. It then
 * sends at most one server request, picked by the map's combat type, and stores the reply in
 * engine-wide managers. Update refreshes the seconds label and the progress bar, and when time
 * runs out it treats the invitation as refused. Confirm and deny each call their callback and then
 * fade the dialog out at once.
 */
using System;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary;

public class PartyEntraceNoticeDialog : DialogComponent
{
    #region Constant

    /// <summary> 초대 유지 시간 </summary>
	private const float MAX_INVITE_TIME = 10f;	// 10초

    #endregion

    #region Inspector

    [UnityEngine.SerializeField]
	private UILabel
        m_titleLabel;

    [UnityEngine.SerializeField]
	private UILabel
        m_descriptionLabel;

    [UnityEngine.SerializeField]
	private UILabel
        m_confirmButtonLabel;

    [UnityEngine.SerializeField]
	private UILabel
        m_denyButtonLabel;

    [UnityEngine.SerializeField]
    [UnityEngine.Header("StageBless")]
    private StageBlessSelector
        m_stageBlessSelector;

    [UnityEngine.SerializeField]
    private UILabel
        m_stageBlessTitleLabel;

    [UnityEngine.SerializeField]
    [UnityEngine.Header("Timer")]
    private UILabel
        m_timerLabel;

    [UnityEngine.SerializeField]
    private UIProgressBar
        m_timerProgressBar;

    #endregion

    #region Field

    /// <summary> 초대되는 파티의 맵정보 </summary>
    private MapTable.MapInfo
        m_mapInfo;

    /// <summary>
    /// Last whole-second value written to the timer label. Update compares it with the rounded-up
    /// countdown, so the label text is rebuilt about once per second rather than every frame.
    /// </summary>
    private int m_countIntSec;

    private CombatTicketType m_ticketType;

    #endregion

    #region Property

    /// <summary>
    /// Called on accept with the ticket type and an array of four flags, one for each stage
    /// blessing slot.
    /// </summary>
    public System.Action<CombatTicketType, bool[]> OnConfirmCallback { get; set; }

	public System.Action OnDeniedCallback { get; set; }

    #endregion

    #region Method

    /// <summary>
    /// Remaining invitation time in seconds. Any value of zero or less means the dialog is idle and
    /// Update does nothing. It starts at -1 so no countdown runs before SetData.
    /// </summary>
    private float m_countDownSec = -1f;
	
	/// <summary>
	/// This empty override replaces the base Awake, so no base Awake logic runs for this dialog.
	/// </summary>
	protected override void Awake () {
	}
	
	protected override void Start () {
		m_titleLabel.text
			= UIStringDatas.GetStringData(UIStringDatas.StringData.InvitePartyLabel);
        // The blessing title label is optional on the prefab, so its text is only set when it is
        // assigned.
        if (m_stageBlessTitleLabel != null)
        {
            m_stageBlessTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BlessBuffItem);
        }
		m_confirmButtonLabel.text
			= UIStringDatas.GetStringData(UIStringDatas.StringData.ParticipationPartyInvite);
		m_denyButtonLabel.text
			= UIStringDatas.GetStringData(UIStringDatas.StringData.RefusalPartyInvite);
	}
	
	private void Update () {
		if ( 0 >= m_countDownSec ) {
			return;
		}
        
        // The label shows the countdown rounded up. For example, 9.3 seconds left shows 10; once
        // the countdown falls to 8.99 the ceiling becomes 9 and the label is rebuilt.
        if ((int)Math.Ceiling(m_countDownSec) != m_countIntSec)
        {
            m_countIntSec = (int)Math.Ceiling(m_countDownSec);
            m_timerLabel.text
                = UIStringDatas.GetStringData(UIStringDatas.StringData.ParticipationTimeout, m_countIntSec);
        }

        // 시간경과
        m_countDownSec -= Engine.Instance.UnscaledDeltaTime;
        // Resetting the countdown to -1 makes later frames return early, so the denial callback
        // and the fade-out happen only once per invitation.
        if (0 >= m_countDownSec)
        {
            m_countDownSec = -1f;
            m_timerProgressBar.value = 1f;

            if (null != OnDeniedCallback)
            {
                OnDeniedCallback();
            }

            // A timeout fades out after a half-second delay, while the buttons fade out with no
            // delay.
            fadeOutEffect(0.5f);
        }
        else
        {
            // The bar fills as time passes. For example, 7.5 seconds left gives 1 - 7.5/10 = 0.25.
            float proc = 1f - m_countDownSec / MAX_INVITE_TIME;
            m_timerProgressBar.value = proc;
        }
	}

    /// <param name="mapInfo">초대되는 파티의 맵정보</param>
    /// <param name="invitorName">초대하는 사람 이름</param>
    public void SetData(MapTable.MapInfo mapInfo, string invitorName, int territoryId)
    {
        // SetStageBless and the combat-type branches below read this field, so it must be assigned
        // first.
        m_mapInfo = mapInfo;

        m_descriptionLabel.text
            = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyInviteNotice,
                string.Empty, invitorName, mapInfo.DisplayName);
        // Arms the countdown. Calling SetData again restarts the full ten seconds.
        m_countDownSec = MAX_INVITE_TIME;

        SetStageBless();

        // Only the defence, guild battle, elite raid and guild warfare types send a request. Any
        // other combat type sends nothing.
        if (m_mapInfo.CombatType == CombatType.Defence)
        {
            DefenceRankingPacket();
        }
        else if(m_mapInfo.CombatType == CombatType.GuildBattle)
        {
            GuildRankingInfoPacket();
        }
        else if(m_mapInfo.CombatType == CombatType.EliteRaid)
        {
            // 엘리트 남은 입장회수 요청.
            var req = new CoopEliteBattleInfoRequestPacket();
            var p = new PacketBoomerangForGameServer<CoopEliteBattleInfoRequestPacket, CoopEliteBattleInfoConfirmPacket>(req);
            // This request runs on StaticMonoBehaviour.Instance rather than on this dialog, so it
            // is tied to that object's lifetime, not to this dialog's GameObject.
            StaticMonoBehaviour mono = StaticMonoBehaviour.Instance;
            mono.StartCoroutine(p.Go(mono, (packet) =>
            {
                Engine.Instance.ChallengeModeDataManager.SetEliteRaidInfoConfirmPacket(packet);
            }));
        }
        else if (m_mapInfo.CombatType == CombatType.GuildWarFare)
        {
            // Territory ids of zero or less are stored as 0. For example, -3 becomes 0 and 5 stays
            // 5.
            int _territoryId = territoryId > 0 ? territoryId : 0;
            // This must run before GuildWarFareInfoPacket, which reads the stored id back into its
            // request.
            Engine.Instance.GuildManager.SetRegistTerritoryId(_territoryId);

            GuildWarFareInfoPacket();
        }
    }

    private void DefenceRankingPacket()
    {
        var build = new RankingDefenceModeInfoRequestPacket();
        var boomer = new PacketBoomerangForGameServer<RankingDefenceModeInfoRequestPacket, RankingDefenceModeInfoConfirmPacket>(build);
        StartCoroutine(boomer.Go(this, (packet) =>
        {
            if (Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo == null)
            {
                Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo = new RankingDefenceModeInfoConfirmPacket();
                Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo.RankerInfos = new RankerDefenceModeInfo[0];
            }

            // The reply replaces the stored defence ranking without any success check.
            Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo = packet;
        }));
    }

    private void GuildRankingInfoPacket()
    {
        var build = new ServerLibrary.Packets.GuildBattle.GuildRankingInfoRequestPacket();
        var boomer = new PacketBoomerangForGameServer<ServerLibrary.Packets.GuildBattle.GuildRankingInfoRequestPacket, ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket>(build);
        StartCoroutine(boomer.Go(this, (packet) =>
        {
            // On failure the existing ranking data is kept. If none exists yet, an empty packet is
            // stored so that readers do not find null.
            if(packet.IsSuccess)
            {
                Engine.Instance.ChallengeModeDataManager.SetGuildRankingInfoConfirmPacket(packet);
            }
            else
            {
                if (Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData == null)
                    Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData = new ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket();
            }
        }));
    }

    private void GuildWarFareInfoPacket()
    {
        // 요청 패킷 전송
        var reqPacket = new ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoRequestPacket();
        reqPacket.TerritoryID = Engine.Instance.GuildManager.GetRegistTerritoryId();
        var boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoRequestPacket, ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoConfirmPacket>(reqPacket);
        StartCoroutine(boomerang.Go(this, (packet) =>
        {
            if (packet.IsSuccess)
            {
                // These fields are only updated on success; a failed reply leaves the guild
                // manager and the ticket count unchanged.
                Engine.Instance.GuildManager.SetGuildWarfareRankingInfo(packet.GuildInfo);
                Engine.Instance.GuildManager.TotalWarfareGuildRankingCount = packet.ApplicationGuildCount;

                Engine.Instance.TicketManager.Set(UserTicketType.GUILD_WARFARE_TICKET, packet.TicketCount);
                Engine.Instance.GuildManager.MaxPlayUserCount = packet.MaxPlayUserCount;
            }
            else
            {

            }
        }));
    }

    private void SetStageBless()
    {
        // The selector is optional. Its key combines the map's combat type with its blessing
        // condition.
        if (null != m_stageBlessSelector)
        {
            StageBlessKey key = new StageBlessKey(
                                    m_mapInfo.CombatType,
                                    m_mapInfo.BlessCondition
                                );
            m_stageBlessSelector.Setup(key, null, false);
        }
    }

    /// <summary>
    /// 수락.
    /// </summary>
    public void OnClickConfirm()
    {
        if (null != OnConfirmCallback)
        {
            // The array always has four entries. Without a selector every entry stays false.
            bool[] selectedEffects = new bool[4];
            if (null != m_stageBlessSelector)
            {
                for ( int i = 0; i < selectedEffects.Length; ++i)
                {
                    // Entry i holds whether blessing slot i is selected in the selector.
                    selectedEffects[i] = m_stageBlessSelector.IsSelected(i);
                }
            }

            OnConfirmCallback(m_ticketType, selectedEffects);
        }

        // Accepting and refusing both fade out with no delay.
        fadeOutEffect(0f);
    }

    /// <summary>
    /// 거부
    /// </summary>
    public void OnClickDeny()
    {
        if (null != OnDeniedCallback)
        {
            OnDeniedCallback();
        }

        fadeOutEffect(0f);
    }

    #endregion
}
