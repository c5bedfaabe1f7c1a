/*=============================================================================
    File : EliteRaidButtonFx.cs
	Desc : 로비에서 엘리트주간 에픽보스 나타났을때
		   버튼주변에 연출
=============================================================================*/

using UnityEngine;

public class EliteRaidButtonFx : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds between checks. Each OnTimeTicker call schedules the next one, so the check
    /// repeats every 2.5 s until Release cancels the pending Invoke.
    /// </summary>
    public const float REFRESH_CHECK_TIME = 2.5f;

	private void OnEnable()
	{
		// Subscribing to the engine's update event lets an event broadcast run the visibility
		// check at once instead of waiting for the next timed tick.
		Assets.Script.Engine.Engine.Instance.EventUIManager.AddOnUpdateEvent(OnTimeTicker);
	}

	private void OnDisable()
	{
		// Must mirror OnEnable, or a disabled object would keep receiving broadcasts.
		Assets.Script.Engine.Engine.Instance.EventUIManager.DeleteOnUpdateEvent(OnTimeTicker);
	}

    #region Mono
    [SerializeField]
    private GameObject m_FxPrefab;
    [SerializeField]
    private GameObject m_Container;
    private GameObject m_EffectObj = null;
    /// <summary>
    /// Map IDs from the server reply. They stay null until a successful confirm packet arrives, and
    /// while they are null only a server event can make the effect show.
    /// </summary>
    private ServerLibrary.Packets.MapID[] m_mapIDs = null;
    #endregion Mono

    #region Public
    public void Initialize()
    {
        ServerLibrary.Packets.CoopEliteBattleMapIDRequestPacket reqPacket
            = new ServerLibrary.Packets.CoopEliteBattleMapIDRequestPacket();

        PacketBoomerangForGameServer<ServerLibrary.Packets.CoopEliteBattleMapIDRequestPacket, ServerLibrary.Packets.CoopEliteBattleMapIDConfirmPacket> packetContext
    = new PacketBoomerangForGameServer<ServerLibrary.Packets.CoopEliteBattleMapIDRequestPacket, ServerLibrary.Packets.CoopEliteBattleMapIDConfirmPacket>(reqPacket,
       UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed),
       UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse),
       UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
        
        // The request runs as a coroutine on this object, and OnReceivePacket receives the confirm
        // packet.
        StartCoroutine(packetContext.Go(this, this.OnReceivePacket));

        // The effect instance is created only once under m_Container and starts hidden, so a
        // repeated Initialize reuses it.
        if(m_EffectObj == null)
        {
            m_EffectObj = NGUITools.AddChild(m_Container, m_FxPrefab);
            m_EffectObj.SetActive(false);
        }
    }
    public void Release()
    {
        // Stops the self-rescheduling OnTimeTicker chain. It leaves the event subscription in
        // place, which only OnDisable removes.
        CancelInvoke();
    }

    public void SetShow(bool bShow)
    {
        m_Container.SetActive(bShow);
    }
    #endregion Public

    #region Private
    private void OnReceivePacket(ServerLibrary.Packets.CoopEliteBattleMapIDConfirmPacket ack)
    {
        // A failed ack leaves m_mapIDs unchanged and starts no tick.
        if(ack.IsSuccess == true)
        {
            m_mapIDs = ack.MapIDs;
            OnTimeTicker();
        }
    }

    private void OnTimeTicker()
    {
        // 서버이벤트 우선 표시
        EventInfoManager.Element[] elements = Assets.Script.Engine.Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerLibrary.Packets.ServerEventType.EliteRaid_SpecialBoss);
        // A server special-boss event takes priority. Otherwise the effect shows when the current
        // time falls inside a schedule window of any map.
        bool bShow = false;
        if(elements.Length > 0)
        {
            bShow = true;
        }
        else if(m_mapIDs != null)
        {
            for (int i = 0; i < m_mapIDs.Length; i++)
            {
                var mapID = m_mapIDs[i];
                // The loop stops at the first map that reports true. If every map reports false,
                // bShow ends false.
                bShow = Invalidate(mapID);
                if (bShow == true)
                    break;
            }
        }
        
        if (m_EffectObj != null)
            m_EffectObj.SetActive(bShow);

        // The container is set on every tick, so a SetShow call lasts only until the next check.
        m_Container.SetActive(bShow);

        // Invoke looks up the method by its string name, so renaming OnTimeTicker breaks the
        // repeat.
        Invoke("OnTimeTicker", REFRESH_CHECK_TIME);
    }

    /// <summary>
    /// Reports whether the current game time is inside one of the map's start/end windows, provided
    /// the player meets the map's level requirement. The windows are read in table order and
    /// treated as sorted by start. With windows 10:00–11:00 and 14:00–15:00: at 12:00 the next
    /// start is later than now, so the result is false; at 14:30 the second window matches, so it
    /// is true; at 16:00 no window is left, so it is false. With a count of zero the loop is
    /// skipped and the method returns true.
    /// </summary>
    private bool Invalidate(ServerLibrary.Packets.MapID mapID)
    {
        var now = Util.GetGameTimeSince();
        var startTimes = EliteCoopMatchingTable.GetStartTimesByMapID(mapID.RawValue);
        var endTimes = EliteCoopMatchingTable.GetEndTimesByMapID(mapID.RawValue);
        var timeCount = EliteCoopMatchingTable.GetTimeCount(mapID.RawValue);

        System.DateTime startTime;
        System.DateTime endTime;

        // 레벨이 되어야 이펙트 표시, 히어로 던전 레벨 따라 감.
        var targetTable = MapTable.Get(mapID);
        // When the map has no table row, the level check is skipped.
        if(targetTable != null && Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue < targetTable.RequireLevel)
            return false;

        for (int i = 0; i < timeCount; i++)
        {
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // parse.
            startTime = System.DateTime.Parse(startTimes[i]);
            endTime = System.DateTime.Parse(endTimes[i]);

            // 시작시간과 종료시간 사이인지?
            if (startTime <= now && now <= endTime)
            {
                return true;
            }
            else
            {
                if (i < timeCount - 1)
                {
                    startTime = System.DateTime.Parse(startTimes[i + 1]);
                    //n번째 없으면 리턴.
                    if (now < startTime)
                    {
                        return false;
                    }
                    //n번째 있으면 계속 진행
                }
                else
                {
                    //n번째 까지 없으면 리턴!
                    return false;
                }
            }
        }

        return true;
    }
    #endregion Privavte  
}
