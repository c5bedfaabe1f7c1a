/*
 * Applies level options to one creature through OptionApply and keeps the handle returned for each
 * one. Clear or Dispose later disposes every kept handle and empties the list. Options of type
 * None are skipped without producing a handle.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary;
using UnityEngine;

public class LevelOptionManager
{
	readonly CreatureScript m_creature;
	readonly List<IAttachValueHandle> m_optionHandles = new List<IAttachValueHandle>();

	public LevelOptionManager(CreatureScript creature)
	{
		m_creature = creature;
	}

	//레벨이 올라 간 경우.
	public void Clear()
	{
		foreach (var handle in m_optionHandles)
		{
			handle.Dispose();
		}
		m_optionHandles.Clear();
	}

	public void AddOption(OptionValue valueOption)
	{
        if (valueOption.Type == OptionType.None)
        {
            return;
        }

		var e = OptionApply.ApplyOption(m_creature, valueOption);
		m_optionHandles.Add(e);
	}

	public void Dispose()
	{
		for (var i = 0; i < m_optionHandles.Count; i++)
		{
			m_optionHandles[i].Dispose();
		}
		m_optionHandles.Clear();
	}
}
