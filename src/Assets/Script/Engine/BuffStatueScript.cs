/*
 * Using the combat timer's game time, this script fires the statue's event sockets once each
 * period and replaces the effect shown on every living player with a new one. After m_buffDelay
 * seconds it applies one randomly picked StatueBuff to each living player under local control.
 * Update counts completed periods with a floor division and acts whenever that count grows.
 * Nothing happens until SetTimer supplies a timer, and SetTimer resets the count. The owner
 * CreatureScript comes from the same GameObject in Start. Without an owner or buff data, after the
 * owner dies, or after the game finishes, nothing fires.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine
{
public class BuffStatueScript : MonoBehaviour, IEventReceiverContainer
{
	[System.Serializable]
	public class StatueBuff
	{
		public int m_buffTableID = 0;
		/// <summary>
		/// Both values are passed unchanged to BuffApplyer.ApplyTo.
		/// </summary>
		public int m_buffLevelPerTT = 10000;
		public int m_probabilityPerTT = 10000;

		public StatueBuff()
		{ }
	}

	/// <summary>
	/// 버프 간격 시간
	/// </summary>
	public float m_buffPeriodTime = 0;

	/// <summary>
	/// 버프 이펙트 프리팹
	/// </summary>
	public GameObject m_buffEffectPrefab = null;

	/// <summary>
	/// 적용 지연 시간
	/// </summary>
	public float m_buffDelay = 0;

	/// <summary>
	/// 버프 테이블 ID
	/// </summary>
	public StatueBuff[] m_buffDatas = null;

	/// <summary>
	/// 버프 적용시 실행할 이벤트
	/// </summary>
	public EventReceiveSocket[] m_buffEventSockets = null;

	/// <summary>
	/// 버프를 일으킬 주체
	/// </summary>
	private CreatureScript m_owner = null;
	private CombatTimer m_combatTimer = null;
	/// <summary>
	/// Number of periods already handled.
	/// </summary>
	private int m_countingBuff = 0;

	/// <summary>
	/// 버프에 의해서 생성되고 제거되는 이펙트들 리스트
	/// </summary>
	private readonly List<IEffectHandle> m_buffEffects = new List<IEffectHandle>();

	private void Start()
	{
		m_owner = gameObject.GetComponent<CreatureScript>();
	}

	public void SetTimer(CombatTimer combatTimer)
	{
		m_combatTimer = combatTimer;
		m_countingBuff = 0;
	}

	private void Update()
	{
		if (m_owner == null)
			return;

		if (m_buffDatas == null || m_buffDatas.Length == 0)
			return;

		if (m_owner.IsDead)
			return;

		if (Engine.Instance.GameFinish)
			return;

		if (m_combatTimer == null)
			return;

		// For example, a 30 s period at 95 s of game time gives 3, and the count stays 3 until 120
		// s. If several periods pass in one frame, only one round fires.
		int buffCount = Mathf.FloorToInt(m_combatTimer.GetGameTimeSec() / m_buffPeriodTime);
		if (buffCount > m_countingBuff)
		{
			SendBuffEvents();
			// The previous round's effects are destroyed before new ones attach, so each player
			// carries one effect from this statue at a time.
			ClearBuffEffects();
			AttachBuffEffectToPlayers();

			StartCoroutine(WaitAndApplyBuffs());
		}

		m_countingBuff = buffCount;
	}

	private void ClearBuffEffects()
	{
		for (int i = 0; i < m_buffEffects.Count; ++i)
			m_buffEffects[i].Destroy();

		m_buffEffects.Clear();
	}

	private void SendBuffEvents()
	{
		if (m_buffEventSockets == null)
			return;

		for (int i = 0; i < m_buffEventSockets.Length; ++i)
			m_buffEventSockets[i].Activate(m_owner, gameObject);
	}

	/// <summary>
	/// 이펙트 출력을 위해 현재 접속된 모든 캐릭터한테 이펙트 속성을 부여한다.
	/// </summary>
	private void AttachBuffEffectToPlayers()
	{
		foreach (var target in Engine.Instance.CreatureRepository.Targets)
		{
			if (Util.IsNull(target))
				continue;

			if (target.CreatureType != CreatureType.Player)
				continue;

			if (target.IsDead)
				continue;

			AttachBuffEffect(target);
		}
	}

	/// <summary>
	/// 버프 이펙트 출력을 위한 실제 이펙트 속성 부여 지점
	/// </summary>
	/// <param name="target"></param>
	private void AttachBuffEffect(CreatureScript target)
	{
		// The handle is kept in m_buffEffects so the next round or ClearBuffEffects can destroy
		// it.
		var info = new EffectAttachInfo(m_buffEffectPrefab);
		info.Dettach = true;
		info.Important = true;
		info.OtherTransform = m_owner.transform;
		info.Important = true;

		var effect = target.AttachEffect(info);
		m_buffEffects.Add(effect);
	}

	private IEnumerator WaitAndApplyBuffs()
	{
		yield return new WaitForSeconds(m_buffDelay);

		foreach (var target in Engine.Instance.CreatureRepository.Targets)
		{
			if (Util.IsNull(target))
				continue;

			if (target.CreatureType != CreatureType.Player)
				continue;

			if (target.IsDead)
				continue;

			// Effects go on every living player, but the buff itself is applied only to players
			// this client controls.
			if (target.IsUnderMyControl == false)
				continue;

			ApplyBuff(target);
		}
	}

	private void ApplyBuff(CreatureScript target)
	{
		// Each target rolls separately, so players can get different buffs in the same round. The
		// upper bound is exclusive, so the index stays inside m_buffDatas.
		int randBuffIdx = RandomBuffIndex();
		StatueBuff statueBuff = m_buffDatas[randBuffIdx];

		BuffApplyer.CombinateStart();
		BuffApplyer.ApplyTo(new BuffTypeID(statueBuff.m_buffTableID), statueBuff.m_buffLevelPerTT, statueBuff.m_probabilityPerTT,
							BuffTarget.To,
							BuffTargetMask.Player | BuffTargetMask.Monster | BuffTargetMask.SemiBossMonster | BuffTargetMask.BossMonster |
							BuffTargetMask.RaidBossMonster | BuffTargetMask.ChapterBossMonster | BuffTargetMask.Tank,
							m_owner, target, 0, false);
		BuffApplyer.CombinateEnd();
	}

	private int RandomBuffIndex()
	{
		return Random.Range(0, m_buffDatas.Length);
	}

	#region IEventReceiverContainer implementation
	public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
	{
		get
		{
			// Exposes the sockets under the single label "Statue Buff", even when the array is
			// null.
			yield return new KeyValuePair<string, EventReceiveSocket[]>("Statue Buff", m_buffEventSockets);
		}
	}

	public void EventReceiverSocketsCleaning()
	{
		if (m_buffEventSockets == null)
			return;

		// The array is replaced by the cleaner's returned array.
		m_buffEventSockets = EventReceiverSocketsCleaner.Cleaning(m_buffEventSockets);
	}
	#endregion
}
}
