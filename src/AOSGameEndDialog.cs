

/*
 * Shows a localized end-of-game confirmation whose confirm button runs a caller-supplied action
 * and whose cancel button fades the dialog out. SetData must run before a click, since it supplies
 * the confirm and close actions. GetImage, when started as a coroutine, loads a banner texture
 * from a URL and then fades the dialog in.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AOSGameEndDialog : DialogComponent
{
	#region UnityComponents

	public UILabel m_titleLabel;
	public UILabel m_infoLabel;

	public UILabel m_otherGameButtonLabel;
	public UILabel m_gameEndButtonLabel;

	public UIButton m_otherGameShow;
	public UIButton m_gameEndDialog;
	public UIButton m_cancelButton;

	public UIButton m_bannerButton;
	public UITexture m_bannerTexture;

	#endregion
	#region Prviate Members

	private Action OnConfirm;

	private float TimeOutLimit
	{
		get
		{
			return 5;
		}
	}

	private EndingPopupInfo m_endingPopupInfo = new EndingPopupInfo();
	#endregion

	/// <summary>
	/// Left empty and without a call to the base, so the base Awake work does not run for this
	/// dialog.
	/// </summary>
	protected override void Awake()
	{
	}

	protected override void Start()
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameEndBtn);
		m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AskEndGame);
		m_otherGameButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AnotherGameShowBtn);
		m_gameEndButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EndGameBtn);
	}

	/// <summary>
	/// Fade In Effect
	/// </summary>
	protected virtual void FadeInEffect()
	{
		// Tweens alpha from 0 to 1 over the inherited WaitingTime and sends FadeInFinished to this
		// GameObject when it ends.
		TweenAlpha t = TweenAlpha.Begin(gameObject, WaitingTime, 1.0f);
		t.from = 0.0f;
		t.method = UITweener.Method.EaseOut;
		t.eventReceiver = gameObject;
		t.callWhenFinished = "FadeInFinished";
	}

	IEnumerator GetImage(string url)
	{
		WWW www = new WWW(url);
		// Waits for the download to complete, so the texture is assigned and the fade starts only
		// afterwards.
		yield return www;
		m_bannerTexture.mainTexture = www.texture;
		FadeInEffect();
	}

	#region Public
	public void SetData(Action confirm, Action close)
	{
		OnConfirm = confirm;
		// The close action is stored in the inherited OnDispose, not in a field of this class.
		OnDispose = close;
	}

	public void OnButtonClick(GameObject target)
	{
		if (target == m_gameEndDialog.gameObject)
		{
			if (OnConfirm != null)
				OnConfirm();
		}
		else if (target == m_cancelButton.gameObject)
		{
			fadeOutEffect();
		}
	}
	#endregion

	internal class EndingPopupInfo
	{
		public string ImageURL;
		public string PageURL;
		public string LinkURL;
	}
}
