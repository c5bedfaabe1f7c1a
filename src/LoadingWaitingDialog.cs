/*
 * A waiting overlay that stays invisible for half a second and then fades in, so short waits show
 * nothing. Update counts m_startWaitingTime down on unscaled time and sets it to -1 once it fires,
 * which starts the fade only once and marks the timer as done. TryKill disposes at once if the
 * fade has not begun and fades out otherwise. fadeOutEffect also sets -1 so a pending fade-in
 * cannot start later.
 */
using UnityEngine;
using Assets.Script.Engine;

public class LoadingWaitingDialog : DialogComponent
{
	public int	depthForIAP;

	public UILabel _titleLabel;
	bool m_isStarted = false;
	private float m_startWaitingTime = 0.5f;

	protected override void Awake()
	{
		// Makes the dialog fully transparent at once.
		TweenAlpha alphaTween = TweenAlpha.Begin(gameObject, 0f, 0f);
		alphaTween.value = 0f;
	}

	protected override void Start()
	{
	}
	
	void Update()
	{
		if (m_startWaitingTime < 0f)
			return;
		
		m_startWaitingTime -= Engine.Instance.UnscaledDeltaTime;
		if (m_startWaitingTime <= 0f) {
			m_startWaitingTime = -1f;
			StartFadeIn();
		}
	}
	
	void StartFadeIn()
	{
		m_isStarted = true;
		var	alphaTween = TweenAlpha.Begin(gameObject, 0.2f, 1f);
		alphaTween.from = 0f;
		alphaTween.value = 0f;
		alphaTween.method = UITweener.Method.EaseOut;
		alphaTween.eventReceiver = gameObject;
		alphaTween.callWhenFinished = "FadeInFinished";
	}

	public void setData(string _value, bool isIAP = false)
	{
		if (string.IsNullOrEmpty(_value))
			return;

		_titleLabel.text = _value;

		// The title shrinks from three times its size to normal over 0.3 seconds.
		var scaleTween = TweenScale.Begin(_titleLabel.gameObject, 0.3f, Vector3.one);
		scaleTween.from = Vector3.one * 3f;
		scaleTween.method = UITweener.Method.EaseOut;


		var uiPanel = GetComponent<UIPanel>();
		if (uiPanel != null && isIAP == true)
		{
			uiPanel.depth = depthForIAP;
		}
	}

	public void setDataWithoutAnimation(string _value)
	{
		if (string.IsNullOrEmpty(_value))
			return;

		_titleLabel.text = _value;
	}

	public void TryKill()
	{
		if (m_isStarted == false)
		{
			DisposeImplement();
		}
		else
		{
			fadeOutEffect();
		}
	}

	public override void fadeOutEffect(float delayTime = 0)
	{
		m_startWaitingTime = -1f;
		base.fadeOutEffect(delayTime);
	}

	public override void DisposeDialog()
	{
		return;
	}
}
