using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// A creature's skill masteries: for each mastery set (A, B, C) and skill tab, the mastery chosen
/// in each slot of the tab (slots in the order SkillMasteryTable gives them, -1 for none). The
/// masteries of the set in use are applied as options through the creature's option manager and
/// taken off again when the set changes or the manager is disposed.
/// </summary>
public class SkillMasteryManager : IDisposable
{
	public const int SlotCount = 4;

	private readonly CreatureScript m_creature;
	private readonly IOptionManager m_optionManager;
	private readonly List<ServerSkillMasteryInfo> m_infos = new List<ServerSkillMasteryInfo>();
	private readonly List<IOptionHandle> m_optionHandles = new List<IOptionHandle>();
	private SkillMasteryType m_openSetNum = SkillMasteryType.Mastery_A;

	public SkillMasteryManager(CreatureScript creature, IOptionManager optionManager)
	{
		m_creature = creature;
		m_optionManager = optionManager;
		CurrentSetNum = SkillMasteryType.Mastery_A;
	}

	/// <summary>
	/// The mastery set in use.
	/// </summary>
	public SkillMasteryType CurrentSetNum { get; private set; }

	/// <summary>
	/// The last set the player has opened; sets up to it can be chosen.
	/// </summary>
	public SkillMasteryType MasterySetOpenNum
	{
		get { return m_openSetNum; }
	}

	#region 데이터
	/// <summary>
	/// Takes the sets the server reports (each one replacing the held entry of its set and tab) and
	/// puts the given set in use.
	/// </summary>
	public void Set(ServerSkillMasteryInfo[] infos, SkillMasteryType currentSetNum)
	{
		if (infos != null)
		{
			for (int i = 0; i < infos.Length; i++)
			{
				Store(infos[i]);
			}
		}
		if (currentSetNum != SkillMasteryType.None)
		{
			CurrentSetNum = currentSetNum;
			OpenMasteryType(currentSetNum);
		}
		ApplyOptions();
	}

	/// <summary>
	/// Takes one tab of one set, as a mastery registration reports it.
	/// </summary>
	public void Set(ServerSkillMasteryInfo info)
	{
		Store(info);
		ApplyOptions();
	}

	/// <summary>
	/// Marks a set as opened; a set below the one already open changes nothing.
	/// </summary>
	public void OpenMasteryType(SkillMasteryType type)
	{
		if (type > m_openSetNum && type < SkillMasteryType.Mastery_Count)
		{
			m_openSetNum = type;
		}
	}

	/// <summary>
	/// The tabs held for a set.
	/// </summary>
	public ServerSkillMasteryInfo[] GetServerInfos(SkillMasteryType type)
	{
		return m_infos.FindAll(info => info.SkillMasteryType == type).ToArray();
	}

	/// <summary>
	/// The masteries chosen in the slots of a tab of the set in use, -1 where none is.
	/// </summary>
	public int[] GetMasteryIDs(int tabIndex)
	{
		var ids = new int[SlotCount];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = -1;
		}

		int index = FindIndex(CurrentSetNum, tabIndex);
		if (index >= 0 && m_infos[index].SkillMasteryIDs != null)
		{
			int[] held = m_infos[index].SkillMasteryIDs;
			for (int i = 0; i < held.Length && i < ids.Length; i++)
			{
				ids[i] = held[i] > 0 ? held[i] : -1;
			}
		}
		return ids;
	}

	/// <summary>
	/// The slots of a tab for the creature's class: each slot's Require_SP with the masteries it
	/// offers by id.
	/// </summary>
	public List<KeyValuePair<int, Dictionary<int, SkillMasteryTable.SkillMasteryData>>> GetSlotDatas(int tabIndex)
	{
		return SkillMasteryTable.GetSlots(new ClassID(m_creature.ClassID), tabIndex);
	}

	/// <summary>
	/// True when the slot of the tab that asks requireSP has no mastery chosen in the set in use,
	/// so a newly reached slot can be marked.
	/// </summary>
	public bool GetNewCheck(int tabIndex, int requireSP)
	{
		var slots = GetSlotDatas(tabIndex);
		int[] ids = GetMasteryIDs(tabIndex);
		for (int i = 0; i < slots.Count && i < ids.Length; i++)
		{
			if (slots[i].Key == requireSP)
			{
				return ids[i] == -1;
			}
		}
		return false;
	}

	/// <summary>
	/// Whether any mastery is chosen in the set in use.
	/// </summary>
	public bool HasInitData()
	{
		for (int i = 0; i < m_infos.Count; i++)
		{
			if (m_infos[i].SkillMasteryType == CurrentSetNum && HasChosen(m_infos[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Whether any mastery is chosen in a tab of the set in use.
	/// </summary>
	public bool HasTabInitData(int tabIndex)
	{
		int index = FindIndex(CurrentSetNum, tabIndex);
		return index >= 0 && HasChosen(m_infos[index]);
	}
	#endregion

	#region 요청
	public void RequestSkillMasteryRegist(ServerSkillMasteryInfo info, Action<SkillMasteryRegistConfirmPacket> onConfirm)
	{
		Send<SkillMasteryRegistRequestPacket, SkillMasteryRegistConfirmPacket>(new SkillMasteryRegistRequestPacket(info), onConfirm);
	}

	public void RequestSkillMasteryInit(SkillInitType initType, byte tabIndex, Action<SkillMasteryInitConfirmPacket> onConfirm)
	{
		var packet = new SkillMasteryInitRequestPacket();
		packet.SkillInitType = initType;
		packet.TabIndex = tabIndex;
		Send<SkillMasteryInitRequestPacket, SkillMasteryInitConfirmPacket>(packet, onConfirm);
	}

	public void RequestSkillMasteryTypeChange(SkillMasteryType type, Action<SkillMasteryTypeChangeConfirmPacket> onConfirm)
	{
		var packet = new SkillMasteryTypeChangeRequestPacket();
		packet.SkillMasteryType = type;
		Send<SkillMasteryTypeChangeRequestPacket, SkillMasteryTypeChangeConfirmPacket>(packet, onConfirm);
	}

	public void RequestSkillMasteryOpen(SkillMasteryType type, Action<SkillMasteryOpenConfirmPacket> onConfirm)
	{
		var packet = new SkillMasteryOpenRequestPacket();
		packet.SkillMasteryType = type;
		Send<SkillMasteryOpenRequestPacket, SkillMasteryOpenConfirmPacket>(packet, onConfirm);
	}

	private void Send<TSend, TReceive>(TSend packet, Action<TReceive> onConfirm)
		where TSend : AbstractRequestPacket, IPacket
		where TReceive : IPacket
	{
		var boomerang = new PacketBoomerangForGameServer<TSend, TReceive>(packet);
		MonoBehaviour mono = StaticMonoBehaviour.Instance;
		mono.StartCoroutine(boomerang.Go(mono, onConfirm));
	}
	#endregion

	public void Dispose()
	{
		ClearOptions();
	}

	private void Store(ServerSkillMasteryInfo info)
	{
		if (info.IsInvalid)
		{
			return;
		}
		int index = FindIndex(info.SkillMasteryType, info.TabIndex);
		if (index >= 0)
		{
			m_infos[index] = info;
		}
		else
		{
			m_infos.Add(info);
		}
		OpenMasteryType(info.SkillMasteryType);
	}

	private int FindIndex(SkillMasteryType type, int tabIndex)
	{
		return m_infos.FindIndex(info => info.SkillMasteryType == type && info.TabIndex == tabIndex);
	}

	private static bool HasChosen(ServerSkillMasteryInfo info)
	{
		if (info.SkillMasteryIDs == null)
		{
			return false;
		}
		for (int i = 0; i < info.SkillMasteryIDs.Length; i++)
		{
			if (info.SkillMasteryIDs[i] > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes off the options applied before and applies those of the masteries chosen in the set
	/// in use.
	/// </summary>
	private void ApplyOptions()
	{
		ClearOptions();
		if (m_optionManager == null)
		{
			return;
		}
		for (int i = 0; i < m_infos.Count; i++)
		{
			ServerSkillMasteryInfo info = m_infos[i];
			if (info.SkillMasteryType != CurrentSetNum || info.SkillMasteryIDs == null)
			{
				continue;
			}
			for (int slot = 0; slot < info.SkillMasteryIDs.Length; slot++)
			{
				SkillMasteryTable.SkillMasteryData data = info.SkillMasteryIDs[slot] > 0 ? SkillMasteryTable.GetSkillMasteryData(info.SkillMasteryIDs[slot]) : null;
				if (data == null || data.OptionID == OptionTableID.Invalid)
				{
					continue;
				}
				m_optionHandles.Add(m_optionManager.Add(data.OptionGroup, data.OptionID));
			}
		}
	}

	private void ClearOptions()
	{
		for (int i = 0; i < m_optionHandles.Count; i++)
		{
			if (m_optionHandles[i] != null)
			{
				m_optionHandles[i].Dispose();
			}
		}
		m_optionHandles.Clear();
	}
}
