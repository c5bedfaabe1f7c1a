/*
 * Adds an option buff from OptionBuffTable to a creature on construction and removes it on
 * Dispose, keeping the returned handle in between.
 */
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using UnityEngine;

public class AttachOptionBuffHandle : IAttachValueHandle
{
	private readonly Handle m_optionBuffHandle; 
	private readonly CreatureScript m_creature;

	public AttachOptionBuffHandle(CreatureScript creature, OptionBuffTableID id)
	{
		m_creature = creature;
		// With an invalid ID or no table entry, the handle stays null and Dispose does nothing.
		if (id == OptionBuffTableID.Invalid)
			return;

		var optionBuff = OptionBuffTable.GetOptionBuff(id);
		if (optionBuff == null)
			return;

		m_optionBuffHandle = m_creature.OptionBuffContainer.AddBuffOption(optionBuff, true);
	}

	public void Dispose()
	{
		if (m_optionBuffHandle == null)
			return;

		m_creature.OptionBuffContainer.RemoveBuffOption(m_optionBuffHandle);
	}

} // class AttachOptionBuffHandle
