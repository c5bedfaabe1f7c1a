/*
 * Shows a combat notice with either one title line or a title and subtitle, then takes one of two
 * routes. With a mission title it runs a coroutine that reveals the mission list step by step.
 * Without one it fades the object in. Both routes end in FadeOutEffect, whose tween calls Dispose
 * by name, and destroying the object fires OnDestroyDelegate. Tween callbacks are plain method
 * names, found through eventReceiver, which is set to this object.
 */
using UnityEngine;
using System;
using System.Collections;

public class CombatNoticeLabel : MonoBehaviour {
	public GameObject SingleTitleNotice;
	public GameObject DoubleTitleNotice;

	public UILabel SingleTitleLabel;
	public UILabel DoubleTitleLabel;
	public UILabel DoubleTitleSubLabel;

	public float missionTitleDelayTime = 0.5f;
	public float eachMissionDelayTime = 0.5f;
	public GameObject missionTitle;
	public GameObject[] missionLabels;

    public System.Action OnDestroyDelegate;

	/// <summary>
	/// A null or empty subTitle picks the single-title layout. When mapmissionTitle is given, no
	/// fade-in tween starts, so duration is not used.
	/// </summary>
	public void setData(string mainTitle, string subTitle, string mapmissionTitle = null, string[] mapmissions = null, float duration = 0.5f){
		bool singleCheck = string.IsNullOrEmpty(subTitle);
		
		SingleTitleNotice.SetActive(singleCheck);
		DoubleTitleNotice.SetActive(!singleCheck);
		
		// activeSelf reads back the SetActive calls just made, so exactly one of these branches
		// runs.
		if (SingleTitleNotice.activeSelf){
			SingleTitleLabel.text = mainTitle;
		}else if (DoubleTitleNotice.activeSelf){
			DoubleTitleLabel.text = mainTitle;
			DoubleTitleSubLabel.text = subTitle;
		}

		if (!string.IsNullOrEmpty(mapmissionTitle)){
			PlayMissionShow(mapmissionTitle, mapmissions);
		} else
        {
            // Fades from 0 to 1 over duration, then FadeOutEffect starts, so the notice shows for
            // duration plus the 1 s fade-out delay.
            TweenAlpha alphaTween = TweenAlpha.Begin(this.gameObject, duration, 1);
            alphaTween.from = 0;
            alphaTween.method = UITweener.Method.EaseIn;
            alphaTween.eventReceiver = this.gameObject;
            alphaTween.callWhenFinished = "FadeOutEffect";
        }
	}

	public void PlayMissionShow(string title, string[] mapmissions){
		StartCoroutine(PlayMissionShowCo(title, mapmissions));
	}

	/// <summary>
	/// Timing with the default delays of 0.5 and three missions: the title appears at 0.5 s and the
	/// last mission label at 2.0 s, after which the fade-out begins. missionLabels needs at least
	/// as many entries as mapmissions, or the index runs past its end.
	/// </summary>
	private IEnumerator PlayMissionShowCo(string title, string[] mapmissions){
		yield return new WaitForSeconds(missionTitleDelayTime);

		missionTitle.SetActive(true);
		missionTitle.GetComponentInChildren<UILabel>().text = title;

		if (mapmissions != null){
			for(int i = 0; i < mapmissions.Length; ++i){
				yield return new WaitForSeconds(eachMissionDelayTime);
				missionLabels[i].SetActive(true);
				missionLabels[i].GetComponentInChildren<UILabel>().text = mapmissions[i];
			}
		}
		
		FadeOutEffect();
	}

	/// <summary>
	/// Holds for 1 s, fades to zero over 0.5 s, then Dispose destroys the object.
	/// </summary>
	void FadeOutEffect(){
		TweenAlpha alphaTween = TweenAlpha.Begin(this.gameObject, 0.5f, 0.0f);
		alphaTween.delay = 1f;
		alphaTween.eventReceiver = this.gameObject;
		alphaTween.method = UITweener.Method.EaseIn;
		alphaTween.callWhenFinished = "Dispose";
	}

	public void Dispose(){
		Destroy(this.gameObject);
	}

    /// <summary>
    /// Runs however the object is destroyed, not only through Dispose, so listeners hear of every
    /// removal.
    /// </summary>
    void OnDestroy()
    {
        if (this.OnDestroyDelegate != null)
        {
            this.OnDestroyDelegate();
        }
    }
}
