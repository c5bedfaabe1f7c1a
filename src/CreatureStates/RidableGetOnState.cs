/*
 * Creature state that plays the get-on animation and sets IsMyTeam when it starts, then finishes
 * once the animation is over.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace CreatureStates
{
	public class RidableGetOnState : ICreatureState
	{
		readonly CreatureScript m_creature;
	
		
		public RidableGetOnState( CreatureScript creature )
		{
			m_creature = creature;
		}
		
		public CreatureStateType Type { get { return CreatureStateType.RidableGetOn; } }
		
		public int Priority { get { return 35; } }
		
		public bool Finished { get; private set; }
		
		public bool CanWarp { get { return false; } }
		
		public void Start()
		{
			m_creature.PlayAnimation("ridable_geton", true, 0.0f, true, 0.0f, false);
			m_creature.IsMyTeam = true;
		}
		
		public void Update()
		{
			if(m_creature.IsAnimationOver)
			{
				Finished = true;
			}
		}
		
		public void End()
		{
		}
	}
}
