/*
 * Spawns detached trail effects from a list of elements as the creature's animation plays. Update
 * checks only the element at the cursor. Once the unscaled animation time reaches that element's
 * Time, it attaches the prefab and moves on, so elements fire once each, in array order, at most
 * one per frame.
 */
using UnityEngine;

namespace CreatureStates {
	public class AfterImageGenerator {
		private readonly Assets.Script.Engine.CreatureScript m_creature;
		private readonly AfterImageElement[] m_elements;
		private int m_currentIndex;

		public AfterImageGenerator(Assets.Script.Engine.CreatureScript creature, AfterImageElement[] elements)
		{
			m_creature = creature;
			m_elements = elements;
			m_currentIndex = 0;
		}

		public void Update()
		{
			if (NothingToGenerate())
				return;

			if (TimeToGenerate())
			{
				CreateSnapshot();
				GoNextTimeEvent();
			}
		}

		public void Dispose()
		{
			// Moving the cursor past any array length makes NothingToGenerate true, so later
			// Updates do nothing.
			m_currentIndex = int.MaxValue;
		}

		private void CreateSnapshot()
		{
			Assets.Script.Engine.CreatureTrailScript prefab = m_elements[m_currentIndex].Prefab;
			if (prefab == null)
				return;

			var effectAttachInfo = new Assets.Script.Engine.Effect.EffectAttachInfo(prefab.gameObject);
			effectAttachInfo.Dettach = true;

			m_creature.AttachEffect(effectAttachInfo);
		}

		private void GoNextTimeEvent()
		{
			++m_currentIndex;
		}

		private bool TimeToGenerate()
		{
			return m_creature.CurrentUnscaledAnimationTime >= m_elements[m_currentIndex].Time;
		}

		private bool NothingToGenerate()
		{
			return m_elements == null || !(m_currentIndex < m_elements.Length);
		}
	}
}
