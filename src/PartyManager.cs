using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;

/// <summary>
/// Keeps the party: the members in the room (by NetID, with the AI companions invited), the
/// players met in the last play of each mode, and the lists the invite dialog offers (village,
/// friends, guild). The party notifies of the game server update the members.
/// </summary>
public class PartyManager
{
	private readonly Dictionary<NetID, UserID> m_members = new Dictionary<NetID, UserID>();
	private readonly List<UserID> m_aiMembers = new List<UserID>();
	private readonly Dictionary<CombatType, List<UserID>> m_previousePlayMembers = new Dictionary<CombatType, List<UserID>>();
	private readonly Dictionary<PartyInviteType, PartyMemberInfo[]> m_inviteMembers = new Dictionary<PartyInviteType, PartyMemberInfo[]>();

	#region 파티 멤버
	public void AddMember(NetID netID, UserID userID)
	{
		m_members[netID] = userID;
	}

	public void RemoveMember(NetID netID)
	{
		m_members.Remove(netID);
	}

	/// <summary>
	/// Empties the room, the invited AI companions with it.
	/// </summary>
	public void ClearMemberList()
	{
		m_members.Clear();
		m_aiMembers.Clear();
	}

	/// <summary>
	/// An AI companion invited to the room counts as a member from then on.
	/// </summary>
	public void AddAI(UserID aiID)
	{
		if (!m_aiMembers.Contains(aiID))
		{
			m_aiMembers.Add(aiID);
		}
	}

	public bool IsPartyMember(UserID userID)
	{
		return m_members.ContainsValue(userID) || m_aiMembers.Contains(userID);
	}
	#endregion

	#region 이전 플레이 멤버
	public void ClearPreviousePlayMember(CombatType combatType)
	{
		m_previousePlayMembers.Remove(combatType);
	}

	public void AddPreviousePlayMember(CombatType combatType, UserID userID)
	{
		List<UserID> members;
		if (!m_previousePlayMembers.TryGetValue(combatType, out members))
		{
			members = new List<UserID>();
			m_previousePlayMembers.Add(combatType, members);
		}
		if (!members.Contains(userID))
		{
			members.Add(userID);
		}
	}

	public bool IsPreviousePlayMember(CombatType combatType, UserID userID)
	{
		List<UserID> members;
		return m_previousePlayMembers.TryGetValue(combatType, out members) && members.Contains(userID);
	}
	#endregion

	#region 초대 목록
	/// <summary>
	/// The list of the tab as the last ReqInviteList left it; empty before any request.
	/// </summary>
	public PartyMemberInfo[] GetInviteMemberList(PartyInviteType type)
	{
		PartyMemberInfo[] members;
		return m_inviteMembers.TryGetValue(type, out members) ? members : new PartyMemberInfo[0];
	}

	/// <summary>
	/// Builds the village and friend tabs from the friend lists already held, asks the server for
	/// the guild members online, and calls onComplete once the guild tab is filled (at once when
	/// the player has no guild, or when the request fails, leaving that tab empty).
	/// </summary>
	public void ReqInviteList(Action onComplete)
	{
		m_inviteMembers[PartyInviteType.Village] = FromFriendList(FriendListType.RandomList);
		m_inviteMembers[PartyInviteType.Friend] = FromFriendList(FriendListType.FriendList);
		m_inviteMembers[PartyInviteType.Guild] = new PartyMemberInfo[0];

		if (!Engine.Instance.GuildManager.HasJoinedGuild())
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		MonoBehaviour mono = GameObject.FindObjectOfType<BaseLogicScript>();
		if (mono == null)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		mono.StartCoroutine(RequestGuildMembers(mono, onComplete));
	}

	private IEnumerator RequestGuildMembers(MonoBehaviour mono, Action onComplete)
	{
		var boomerang = new PacketBoomerangForGameServer<GuildGetOnlinePartyInviteMemberInfoRequestPacket, GuildGetOnlinePartyInviteMemberInfoConfirmPacket>(
			new GuildGetOnlinePartyInviteMemberInfoRequestPacket());
		yield return mono.StartCoroutine(boomerang.Go(mono, null, false, null, true));

		if (boomerang.Result == PacketBoomerangResult.Success && boomerang.receivedPacket != null && boomerang.receivedPacket.IsSuccess)
		{
			UserInfo[] userInfos = boomerang.receivedPacket.UserInfos ?? new UserInfo[0];
			var members = new PartyMemberInfo[userInfos.Length];
			for (int i = 0; i < userInfos.Length; i++)
			{
				members[i].netID = NetID.Invalid;
				members[i].userInfo = userInfos[i];
				members[i].isOnline = true;
			}
			m_inviteMembers[PartyInviteType.Guild] = members;
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}

	private static PartyMemberInfo[] FromFriendList(FriendListType type)
	{
		var members = new List<PartyMemberInfo>();
		FriendsListManager friends = Engine.Instance.FriendsManager;
		if (friends == null || !friends.HasSameTypeList(type))
		{
			return members.ToArray();
		}

		WarppedFriendInfo[] list = friends.GetList(type);
		for (int i = 0; i < list.Length; i++)
		{
			FriendInfo info = list[i].m_info;
			var member = new PartyMemberInfo();
			member.netID = NetID.Invalid;
			member.userInfo.UserID = info.UserID;
			member.userInfo.ClassID = info.ClassID.RawValue;
			member.userInfo.Level = info.Level;
			member.userInfo.UserName = info.CreatureName;
			member.isOnline = info.IsOnline;
			members.Add(member);
		}
		return members.ToArray();
	}
	#endregion

	#region 패킷 처리
	/// <summary>
	/// Takes the party notifies of the game server; false for any other packet, so the caller can
	/// pass it on.
	/// </summary>
	public bool ProcessPackets(IPacket packet)
	{
		switch (packet.ID)
		{
			case PacketID.PartyMemberAddFromServerNotify:
				{
					var notify = (PartyMemberAddFromServerNotifyPacket)packet;
					if (notify.Member != null)
					{
						AddMember(notify.Member.NetID, notify.Member.UserID);
					}
					return true;
				}
			case PacketID.PartyMemberUpdateFromServerNotify:
				{
					var notify = (PartyMemberUpdateFromServerNotifyPacket)packet;
					if (notify.Member != null)
					{
						RemoveByUserID(notify.Member.UserID);
						AddMember(notify.Member.NetID, notify.Member.UserID);
					}
					return true;
				}
			case PacketID.PartyMemberDelFromServerNotify:
				{
					RemoveByUserID(((PartyMemberDelFromServerNotifyPacket)packet).UserID);
					return true;
				}
			case PacketID.PartyDelFromServerNotify:
				{
					ClearMemberList();
					return true;
				}
			default:
				return false;
		}
	}

	private void RemoveByUserID(UserID userID)
	{
		var netIDs = new List<NetID>();
		foreach (var pair in m_members)
		{
			if (pair.Value == userID)
			{
				netIDs.Add(pair.Key);
			}
		}
		for (int i = 0; i < netIDs.Count; i++)
		{
			m_members.Remove(netIDs[i]);
		}
	}
	#endregion
}
