/*
 * Shows a league promotion or demotion notice, then removes itself in two timed phases that Update
 * runs on unscaled time. SetData starts the first countdown. When it runs out, the window fades to
 * transparent over 0.5 seconds and restarts the countdown at 0.5. On the second expiry it destroys
 * the object.
 */
using UnityEngine;
using Assets.Script.Engine;

public class LeagueGradeChangeWindow : MonoBehaviour
{
	public UILabel m_infoLabel;
	public UITextureLoaderFromAssetBundle m_changeLeagueSprite;
	TweenAlpha m_alphaTween;

	float m_delayTime;
	bool m_timeDelayStart;
	/// <summary>
	/// False while waiting to fade, true while waiting to be destroyed after the fade.
	/// </summary>
	bool m_destroyType;
	
	public void SetData(bool state, int leagueClass, int ranking, float time)
	{
		// A true state picks the green color tag and the completion text; false picks the red tag
		// and the downgrade text.
		m_infoLabel.text = (state ? "[00FF00]" : "[FF0000]") + UIDefines.GetPVPLeagueRankShort(leagueClass, ranking) + (state ? " " + UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueComplete) : " " + UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueDownGrade));
		m_changeLeagueSprite.SetTextureName(UIDefines.GetPVPLeagueIcon(leagueClass, ranking));
		WaitDestroy(time);
	}
	
	void WaitDestroy(float time)
	{
		m_delayTime = time;
		m_timeDelayStart = true;
	}
	
	void Update()
	{
		if(m_timeDelayStart == false)
			return;
		
		m_delayTime -= Engine.Instance.UnscaledDeltaTime;
		
		if(m_delayTime <= 0)
		{
			if(m_destroyType == false)
				FadeOutEffect();
			else
				DestroyWindow();
		}
	}
	
	void FadeOutEffect()
	{
		m_alphaTween = TweenAlpha.Begin(gameObject, 0.5f, 0);
		m_alphaTween.eventReceiver = gameObject;
		m_delayTime = 0.5f;
		m_timeDelayStart = true;
		m_destroyType = true;
	}
	
	void DestroyWindow()
	{
		Destroy(gameObject);
	}
}
