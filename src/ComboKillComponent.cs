/*
 * Shows a combo-kill popup. SetData fills the labels and fades in over 0.5 s. Refresh holds for
 * m_delayTime and fades back out. EventFinish invokes OnEventFinished and returns the pooled
 * background. The popup object itself is not destroyed here.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;

public class ComboKillComponent : MonoBehaviour {
	public UILabel m_titleLabel;
	public UILabel m_monsterKillCountLabel;
	public UILabel m_rewardLabel;
	public GameObject m_redBGGameObject;
	public GameObject m_blueBGGameObject;
    public System.Action OnEventFinished;
	public GameObject m_backgroundObject;
	
	private float m_delayTime = 1.0f;

	/// <summary>
	/// true picks the red background and false the blue. Any earlier background goes back to
	/// GameObjectPool first, so only one is parented at a time.
	/// </summary>
	public void BackGroundState(bool type){
		if (m_backgroundObject!= null)	GameObjectPool.Destroy(m_backgroundObject, true, false);

		m_backgroundObject = GameObjectPool.Instantiate( type ? m_redBGGameObject : m_blueBGGameObject, transform.position, transform.rotation, true);
		m_backgroundObject.transform.parent = this.transform;
	}

	public void SetData(string title, string killCount, string reward){
		m_titleLabel.text = title;
		m_monsterKillCountLabel.text = killCount;
		m_rewardLabel.text = reward;

		// Fades from 0.01 up to 1. The finish callback then names Refresh, which this tween's
		// receiver looks up on this object.
		TweenAlpha showAlphaTween = TweenAlpha.Begin(this.gameObject, 0.5f, 1f);
		showAlphaTween.delay = 0f;
		showAlphaTween.from = 0.01f;
		showAlphaTween.eventReceiver = this.gameObject;
		showAlphaTween.callWhenFinished = "Refresh";
	}
	
	/// <summary>
	/// Fades from 1 down to 0.01 after a 1 s hold, with the default m_delayTime. It then calls
	/// EventFinish.
	/// </summary>
	private void Refresh(){
		TweenAlpha showAlphaTween = TweenAlpha.Begin(this.gameObject, 0.5f, 0.01f);
		showAlphaTween.delay = m_delayTime;
		showAlphaTween.from = 1f;
		showAlphaTween.eventReceiver = this.gameObject;
		showAlphaTween.callWhenFinished = "EventFinish";
	}

	private void EventFinish(){
		if (this.OnEventFinished != null)
			this.OnEventFinished();

		if (m_backgroundObject!= null)	GameObjectPool.Destroy(m_backgroundObject, true, false);
	}
}
