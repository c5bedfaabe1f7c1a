using System.Collections;
using UnityEngine;

namespace Assets.Script.Engine
{
	/// <summary>
	/// Creature that hides and destroys itself after a set duration or when told to, dealing its
	/// deals on death.
	/// </summary>
	public class SelfDestroyScript : MonoBehaviour
	{
		public string					m_animation;
		public GameObject				m_effectAfterDie;
		public Vector3					m_offset;
		public AttackTable.Deal[]		m_deals;
		public bool						m_explodeWhenDie;    // 시전자가 죽으면 폭파한다. (Example : Witch)
		public float					m_duration;
		public int						m_skillID;

		CreatureScript					m_creature;

		public string AnimationName
		{
			get { return m_animation; }
		}


		public void Init(CreatureScript owner)
		{
			m_creature = owner;
			// A zero or negative duration means no timed destruction.
			if (m_duration > 0)
				StartCoroutine(DestoryByTime(m_duration));
		}


		IEnumerator DestoryByTime(float duration)
		{
			yield return new WaitForSeconds(duration);
			// The creature is hidden and destroyed only if it still exists when the timer
			// ends.
			if (Util.IsNull(m_creature))
				yield break;
			m_creature.Hide(CreatureHide.None, CreatureHidePriority.BySelfDestroy);
			if (!Util.IsNull(m_creature))
				m_creature.DestroyNow(true);
		}


		public void SelfDestroy()
		{
			// Only the host registers the death deals, so they are not applied twice.
			if (Engine.Instance.IsHost)
				m_creature.RegisterStandAloneDeals(m_deals);

			if (m_effectAfterDie != null)
				GameObjectPool.Instantiate(m_effectAfterDie, transform.position + m_offset, transform.rotation);

			Engine.Instance.CombatRecorder.OnDead(m_creature);

			// The creature is marked dead at once, but kept for 4 seconds so its animation plays
			// to the end.
			Hide();

			// 애니메이션을 짤리지 않게 하기 위해
			// 혹시 모르니까 4초 후 파괴
			StartCoroutine(DestoryByTime(4));
		}


		void Hide()
		{
			m_creature.Hide(CreatureHide.All, CreatureHidePriority.BySelfDestroy);
			m_creature.Invalidate();
			m_creature.SetEnableNavMeshAgent(false);
			m_creature.IsDead = true;
		}
	}
}
