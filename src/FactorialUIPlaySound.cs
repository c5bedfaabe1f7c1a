/*
 * Plays and stops a sound through AudioController in response to object and NGUI events. Enabling
 * or disabling the object plays or stops it according to trigger and untrigger. A click plays
 * during a tutorial, or when the attached button or toggle is enabled.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Play Factorial Sound")]
public class FactorialUIPlaySound : MonoBehaviour {
	
	public string m_audioID;
    private 
    AudioObject m_audio;
	public Trigger trigger;
	public Trigger untrigger = Trigger.Custom;
		
	public float fadeoutSecs;
	public enum Trigger 
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom,
		OnEnable,
		OnDisable,
	}
	
	void OnEnable () 
	{ 
		if (trigger == Trigger.OnEnable)
			Play();
		if (untrigger == Trigger.OnEnable) 
			Stop();
	}
	void OnDisable () 
	{ 
		if (trigger == Trigger.OnDisable) 
			Play(); 
		if (untrigger == Trigger.OnDisable) 
			Stop();
	}
	void OnHover (bool isOver) {}
    
	void OnPress (bool isPressed) {}
	
	void OnClick () 
	{
        UIButton button = GetComponent<UIButton>();
        UIToggle toggle = GetComponent<UIToggle>();

        // 튜토리얼에서의 사운드는 OnClick에서 무조건 실행해야 된다
        bool tutorialMode = Assets.Script.Engine.Engine.Instance.TutorialGuideManager.TutorialStarted;
        if(tutorialMode)
            Play();

        else if(button != null && button.enabled && button.isEnabled)            
			Play();

		else if(toggle != null && toggle.enabled)			
			Play();
	}
    
    void OnSelect(bool isSelected)
    {
    }
    	
	[ContextMenu("재생")]
	public void Play()
	{
        if (m_audioID == string.Empty)
            return;
        
        // The returned AudioObject is kept so Stop can fade it out over fadeoutSecs; a new Play
        // replaces the reference.
        m_audio = AudioController.Play(m_audioID);
	}
	
	[ContextMenu("정지")]
	public void Stop()
	{
        if (m_audio != null)
        {
            m_audio.Stop(fadeoutSecs);
        }
        
        // Cleared even when nothing was playing, so Stop can be called repeatedly.
        m_audio = null;
	}	
}
