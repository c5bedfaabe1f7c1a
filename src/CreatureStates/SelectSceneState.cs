/*
 * Idle state for a creature on the selection scene. Start plays the select_spawn animation, and
 * because Finished is always false and priority is only 2, the state never ends by itself.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace CreatureStates
{
	class SelectSceneState : ICreatureState
	{
		readonly CreatureScript m_creature;

		public SelectSceneState( CreatureScript creature )
		{
			m_creature = creature;
		}
		
		public CreatureStateType Type {
			get {
				return CreatureStateType.SelectScene;
			}
		}
		
		public int Priority {
			get {
				return 2;
			}
		}
		
		public bool Finished {
			get {
				return false;
			}
		}
		
		public void Start()
		{
			m_creature.PlayAnimation("select_spawn", true, 0.0f, true, 0.0f, false);
		}
		
		public void Update()
		{
			
		}
		
		
		public void End()
		{
			
		}

		public bool CanWarp { get {return false; } }
	}
}
