/*
 * Creature state that plays the ridable's get-off animation and, when it ends, marks itself
 * finished and calls Die on the creature with the given flags.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace CreatureStates
{
	public class RidableGetOffState : ICreatureState
	{
		readonly CreatureScript m_creature;

		
		public RidableGetOffState( CreatureScript creature )
		{
			m_creature = creature;
		}
		
		public CreatureStateType Type { get { return CreatureStateType.RidableGetOff; } }
		
		public int Priority { get { return 35; } }
		
		public bool Finished { get; private set; }
		
		public bool CanWarp { get { return false; } }
		
		public void Start()
		{
			m_creature.PlayAnimation("ridable_getoff", true, 0.0f, true, 0.0f, false);
		}
		
		public void Update()
		{
			if(m_creature.IsAnimationOver)
			{
				Finished = true;
				m_creature.Die(DefeatType.None, null, true, false, true);
			}
		}
		
		public void End()
		{
		}
	}
}
