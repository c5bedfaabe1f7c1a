/*
 * Shows the respawn gauge that matches a respawn type, fades it in on Start, and hides interactive
 * UI while it is open. The gauge reports confirm or cancel back here, which runs the stored revive
 * or no-revive callback and starts the fade out. When the fade ends, Dispose restores the
 * interactive UI and destroys the object.
 */
using Assets.Script.Engine;
using System;
using UnityEngine;

/// <summary>
/// 즉시 부활할 것인가? 대기 시간 컨트롤러.
/// </summary>
public class RespawnGauge : MonoBehaviour
{
	public RespawnGaugeComponent	m_respawnContainers;
	public RespawnGaugeFreeForAll	m_respawnGaugeFreeForAll;
	public RespawnGaugeComponent	m_respawnGaugeEliteRaid;

	public GameObject				m_respawnGaugeModal;

	private Action					OnNowRevival;
	private Action					NoRevival;

	private void Start()
	{
		TweenAlpha fadeInEffect = TweenAlpha.Begin(gameObject, 0.5f, 1.0f);
		fadeInEffect.from = 0.0f;
	}

	/// <summary>
	/// Only the gauge for the given type is activated, and InfinityTower activates none. _time and
	/// attackerinfo are used only by the free-for-all gauge.
	/// </summary>
	public void setData(RespawnType type, string _graphTitleStr, float _time, int possibleRevivalInt, Action onRevival, Action noRevival
		, string attackerinfo = null)
	{
		// 부활 창은 다른 몬스터의 어그로에 반응하지 말자.
		if (type == RespawnType.EliteRaid)
		{
			var colilder = m_respawnGaugeModal.GetComponent<BoxCollider>();
			if (colilder != null && colilder.enabled)
				colilder.enabled = false;
		}

		Engine.Instance.HideInteractiveUI = true;
		OnNowRevival = onRevival;
		NoRevival = noRevival;
		
		switch (type)
		{
			case RespawnType.Raid:
			case RespawnType.AbyssDungeon:
				m_respawnContainers.gameObject.SetActive(true);
				m_respawnContainers.SetData(Engine.Instance.CombatType, OnConfirmEvent, OnCancelEvent);
				break;
			case RespawnType.InfinityTower:
				Util.DevLog("마족의 탑은 이쪽으로 들어올 일이 없다.");
				break;
			case RespawnType.Freeforall:
				m_respawnGaugeFreeForAll.gameObject.SetActive(true);
				m_respawnGaugeFreeForAll.SetData(_time, OnConfirmEvent, OnCancelEvent, attackerinfo);
				break;
			case RespawnType.EliteRaid:
				m_respawnGaugeEliteRaid.gameObject.SetActive(true);
				m_respawnGaugeEliteRaid.SetData(CombatType.EliteRaid, OnConfirmEvent, OnCancelEvent);
				break;
		}
	}

	/// <summary>
	/// Runs the revive callback once and clears NoRevival so Dispose does not also report no
	/// revival.
	/// </summary>
	private void OnConfirmEvent()
	{
		if (OnNowRevival != null)
		{
			OnNowRevival();
			OnNowRevival = null;
		}
		NoRevival = null;
		fadeOutEffect();
	}

	/// <summary>
	/// Clears NoRevival after calling it so Dispose does not call it a second time.
	/// </summary>
	private void OnCancelEvent()
	{
		if (NoRevival != null)
		{
			NoRevival();
			NoRevival = null;
		}
		fadeOutEffect();
	}

	public void fadeOutEffect()
	{
		iTween.Stop(gameObject);
		TweenAlpha fadeOutEffect = TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
		fadeOutEffect.method = UITweener.Method.EaseIn;
		fadeOutEffect.eventReceiver = gameObject;
		// Dispose is called by name when the tween finishes, so renaming it breaks the close.
		fadeOutEffect.callWhenFinished = "Dispose";
	}

	public void Dispose()
	{
		Engine.Instance.HideInteractiveUI = false;
		// Dispose calls NoRevival if it is still set, which is not the case after a confirm.
		if (NoRevival != null)
			NoRevival();
		NoRevival = null;

		Destroy(gameObject);
	}
}
