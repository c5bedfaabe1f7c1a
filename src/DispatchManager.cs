/*
 * Keeps the client's dispatch entries keyed by map ID, each with an end time computed when the
 * entry is stored, and wraps the request and confirm exchanges with the game server. Each request
 * goes through RunBoomerang, which allows one exchange at a time through m_isSignalling. On
 * success, ProcessBoomerangPacket routes the confirm packet to its handler and then runs the
 * confirm and update callbacks. Handlers update the dictionary, apply client data and add or
 * cancel a rest local push. Several queries read only the first entry in dictionary enumeration
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;
using ServerLibrary;
using Assets.Script.Engine;

public class DispatchManager
{
	public class WrappedDispatchInfo
	{
		public DispatchMapInfo m_info;
		public DateTime m_endTime;
		public WrappedDispatchInfo(DispatchMapInfo info)
		{
			m_info = info;
			// The end time is fixed when the entry is stored. For example, a _RemainTime of 3600
			// gives an end time one hour after storage in game time.
			m_endTime = Util.GetGameTimeSince().AddSeconds(info._RemainTime);
		}
	}

	readonly Dictionary<MapID, WrappedDispatchInfo> m_dispatchMapInfoDic = new Dictionary<MapID, WrappedDispatchInfo>();
    /// <summary>
    /// Replaced only when no exchange is in flight. A request made during another exchange keeps
    /// the earlier callback, and its own packet is not sent.
    /// </summary>
    private System.Action OnConfirm;
    private System.Action OnUpdate;
    public List<RewardInfo> m_rewardList;
    public DispatchMapInfo m_rewardInfo;
	
    public void SetUpdateCallback(Action onUpdate)
    {
        this.OnUpdate = onUpdate;
    }

	public DispatchMapInfo GetServerDispatchMapInfo(MapID mapid)
	{
		if (false == m_dispatchMapInfoDic.ContainsKey(mapid))
		{
			return null;
		}
		return m_dispatchMapInfoDic[mapid].m_info;
	}

	public bool IsDispatch()
	{
		return m_dispatchMapInfoDic.Count > 0;
	}

	/// <summary>
	/// Returns true if any entry's class type list contains classType. Entries with a null list are
	/// skipped.
	/// </summary>
	public bool IsDispatchChar(int classType)
	{
		bool isTarget = false;
		foreach (var item in m_dispatchMapInfoDic)
		{
			WrappedDispatchInfo dispatchMapInfo = item.Value;
			if (dispatchMapInfo.m_info._ClassType == null)
			{
				continue;
			}
			int len = dispatchMapInfo.m_info._ClassType.Length;
			for (int j = 0; j < len; ++j)
			{
				int _classType = dispatchMapInfo.m_info._ClassType[j];
				if (_classType == classType)
				{
					isTarget = true;
					break;
				}
			}
		}
		return isTarget;
	}

	public List<int> GetDispatchCharList()
	{
		List<int> dispatchList = new List<int>();
		foreach (var item in m_dispatchMapInfoDic.Values)
		{
			// Entries without a class type list are skipped, as in IsDispatchChar.
			if (item.m_info._ClassType == null)
			{
				continue;
			}
			dispatchList.AddRange(item.m_info._ClassType);
		}
		return dispatchList;
	}

	/// <summary>
	/// Returns the first entry's end time, or DateTime.MinValue when there are none, which makes
	/// GetRemainTime hugely negative.
	/// </summary>
	public DateTime GetDispatchEndTime()
	{
		foreach (var value in m_dispatchMapInfoDic.Values)
		{
			return value.m_endTime;
		}

		return DateTime.MinValue;
	}

	public TimeSpan GetRemainTime()
	{
		return GetDispatchEndTime() - Util.GetGameTimeSince();
	}

	/// <summary>
	/// Looks the first entry up again by its table map ID, which yields that entry's own info.
	/// </summary>
	public DispatchMapInfo GetDispatchMapInfo()
	{
		foreach (var item in m_dispatchMapInfoDic.Values)
		{
			return GetServerDispatchMapInfo(new MapID(item.m_info._TableMapID));
		}

		return null;
	}

	public DispatchMapInfo GetDispatchMapInfo(MapID mapid)
	{
		if (false == m_dispatchMapInfoDic.ContainsKey(mapid))
		{
			return null;
		}
		return m_dispatchMapInfoDic[mapid].m_info;
	}

	/// <summary>
	/// Returns true as soon as any entry's end time has passed.
	/// </summary>
	public bool CheckDispatchNewBad()
	{
		foreach (var item in m_dispatchMapInfoDic)
		{
			WrappedDispatchInfo wrappedDispatchInfo = item.Value;
			if (Util.GetGameTimeSince() > wrappedDispatchInfo.m_endTime)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the first entry is checked. It returns the formatted remaining time while that entry is
	/// running, and an empty string once it has ended or when there are no entries.
	/// </summary>
	public string CheckDispatchTimeStaring()
	{
		foreach (var item in m_dispatchMapInfoDic.Values)
		{
			WrappedDispatchInfo wrappedDispatchInfo = item;
			if (Util.GetGameTimeSince() < wrappedDispatchInfo.m_endTime)
			{
				TimeSpan timeSpan = wrappedDispatchInfo.m_endTime - Util.GetGameTimeSince();
				return UIUnitConverter.SecondsToTimeIncludeHour((int)timeSpan.TotalSeconds);
			}
			return string.Empty;
		}

		return string.Empty;
	}
	
	#region DispatchAllInfo

	public void ConfirmAuthorize(AuthorizeConfirmPacket receivedPacket)
	{
		UpdateDispatchInfo(receivedPacket._DispatchMapInfos);
	}

	/// <summary>
	/// Adds new map IDs and replaces existing ones. A replacement recomputes the end time from the
	/// new remaining seconds.
	/// </summary>
	public void UpdateDispatchInfo(DispatchMapInfo[] updateItems)
	{
		for (int i = 0; i < updateItems.Length; ++i)
		{
			MapID mapid = MapID.Parse(updateItems[i]._TableMapID.ToString());
			if (m_dispatchMapInfoDic.ContainsKey(mapid))
			{
				m_dispatchMapInfoDic[mapid] = new WrappedDispatchInfo(updateItems[i]);
			}
			else
			{
				m_dispatchMapInfoDic.Add(mapid, new WrappedDispatchInfo(updateItems[i]));
			}
		}
	}

	/// <summary>
	/// Map IDs that are not present are ignored.
	/// </summary>
	public void DeleteDispatchInfo(DispatchMapInfo[] deleteItems)
	{
		for (int i = 0; i < deleteItems.Length; ++i)
		{
			MapID mapid = MapID.Parse(deleteItems[i]._TableMapID.ToString());
			if (m_dispatchMapInfoDic.ContainsKey(mapid))
			{
				m_dispatchMapInfoDic.Remove(mapid);
			}
		}
	}

	#endregion

	#region DispatchInfo

    public void RequestDispatchInfo(MonoBehaviour mono, System.Action onConfirm = null)
    {
        if (false == m_isSignalling) OnConfirm = onConfirm;
        DispatchInfoRequestPacket send = new DispatchInfoRequestPacket();
        RunBoomerang<DispatchInfoRequestPacket, DispatchInfoConfirmPacket>(mono, send);
    }

	public void ConfirmDispatchInfo(DispatchInfoConfirmPacket packet)
	{
		UpdateDispatchInfo(packet._DispatchMapInfos);
	}

	#endregion

	#region DispatchEnd

	public void RequestDispatchOpenEnd(MonoBehaviour mono, MapID mapId, DispatchEndRequestPacket.OPCodeType opCode, Action onConfirm = null)
	{
		if (false == m_isSignalling) OnConfirm = onConfirm;
		DispatchEndRequestPacket send = new DispatchEndRequestPacket();
		send._TableMapID = mapId.RawValue;
		send._OPCode = opCode;
		RunBoomerang<DispatchEndRequestPacket, DispatchEndConfirmPacket>(mono, send);
	}

	public void ConfirmDispatchOpenEnd(DispatchEndConfirmPacket packet)
	{
		m_rewardList = packet._ClientUpdater.GetRewardInfos();

		// Takes the first delete item of the first map info as the reward info, so the packet
		// needs at least one of each.
		m_rewardInfo = packet._ClientUpdater._DispatchMapInfos[0]._DeleteItem[0];

		ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);

		// The rest push is cancelled once the dispatch is ended.
		RemovePush();
	}

	private void RemovePush()
	{
		Assets.Script.SocialPlatform.LocalPushManager.Instance.CancelLocalPush(LocalPushType.RestExp);
	}

	#endregion

	#region DispatchStart

	public void RequestDispatchStart(MonoBehaviour mono, MapID mapId, int[] classTypes, Action onConfirm = null)
	{
		if (false == m_isSignalling) OnConfirm = onConfirm;
		DispatchStartRequestPacket send = new DispatchStartRequestPacket();
		send._TableMapID = mapId.RawValue;
		send._ClassType = classTypes;
		RunBoomerang<DispatchStartRequestPacket, DispatchStartConfirmPacket>(mono, send);

	}

	public void ConfirmDispatchStart(DispatchStartConfirmPacket packet)
	{
		ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);
		// The dialog receives the class types of all stored dispatches, including the one just
		// started.
		Engine.Instance.UIContainer.DispatchStartDialog(GetDispatchCharList());

		AddPush();
	}

	/// <summary>
	/// Schedules the rest push for the first entry's remaining seconds, or does nothing when no
	/// entry exists.
	/// </summary>
	private void AddPush()
	{
		var info = GetDispatchMapInfo();

		if (info == null)
			return;

		Assets.Script.SocialPlatform.LocalPushManager.Instance.AddLocalPush(LocalPushType.RestExp, info._RemainTime);
	}
	#endregion

	#region Boomerang

	bool m_isSignalling;

    /// <summary>
    /// Returns at once if an exchange is in flight. Otherwise it sets the flag before starting the
    /// coroutine, and if StartCoroutine throws it clears the flag and rethrows.
    /// </summary>
    private void RunBoomerang<TSend, TReceive>(MonoBehaviour mono, TSend send)
        where TSend : AbstractRequestPacket, IPacket
        where TReceive : ISuccessCheckPacket
    {
        if (m_isSignalling)
        {
            return;
        }

        try
        {
            m_isSignalling = true;
            mono.StartCoroutine(Go<TSend, TReceive>(mono, send));
        }
        catch (Exception)
        {
            m_isSignalling = false;
            throw;
        }
    }

    private IEnumerator Go<TSend, TReceive>(MonoBehaviour mono, TSend send)
       where TSend : AbstractRequestPacket, IPacket
       where TReceive : ISuccessCheckPacket
    {
        PacketBoomerangForGameServer<TSend, TReceive> boo
            = new PacketBoomerangForGameServer<TSend, TReceive>(send, "ConnectionFail", "NoResponse", "Fail");

        // Waits for the whole exchange. The flag is cleared afterwards whatever the result, and
        // OnFailBoomerang clears it as well.
        yield return mono.StartCoroutine(boo.Go(mono, null, false, OnFailBoomerang, true));

        m_isSignalling = false;

        if (boo.Result == PacketBoomerangResult.Success)
        {
            ProcessBoomerangPacket(boo.receivedPacket);
        }
    }

    private void ProcessBoomerangPacket(ISuccessCheckPacket packet)
    {
        // A confirm that reports failure skips its handler and both callbacks.
        if (false == packet.IsSuccess)
        {
            return;
        }

        switch (packet.ID)
        {
            case PacketID.DispatchInfoConfirm:
                ConfirmDispatchInfo((DispatchInfoConfirmPacket)packet);
			break;
            case PacketID.DispatchEndConfirm:
                ConfirmDispatchOpenEnd((DispatchEndConfirmPacket)packet);
			break;
            case PacketID.DispatchStartConfirm:
                ConfirmDispatchStart((DispatchStartConfirmPacket)packet);
			break;
        }

        // Both callbacks run for any successful packet, including IDs the switch does not handle.
        if (OnConfirm != null)
        {
            OnConfirm();
        }

        Util.Fire(OnUpdate);
    }

    private void OnFailBoomerang(PacketBoomerangResult obj)
    {
        m_isSignalling = false;
    }
	#endregion

    public enum CharacterDispatchStateType
    {
        Player,
        StandBy,
        Dispatch,
        Choice,
        Shortage,
        NonePlayer,
        Complete,
        None
    }
}
