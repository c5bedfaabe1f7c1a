/*
 * Plays the level-up effect. It writes the level through Util.MakeReadableLevel, plays the
 * LevelUpAnimation clip and the sound named by m_audioID. setDefault waits 0.5 s and fades to full
 * alpha over 0.5 s. fadeoutEffect then fades out over 0.5 s and destroys the object.
 */
using UnityEngine;
using Assets.Script;

public class LevelUpDirection : MonoBehaviour {
	public UILabel _levelLabel;
	public Animation _animation;
	public string m_audioID;

	void Start(){}

	public void setLevelUp(int _nowLevel){
		_levelLabel.text = string.Empty + Util.MakeReadableLevel(_nowLevel);
		_animation.Play("LevelUpAnimation");
		AudioController.Play(m_audioID);
		setDefault();
	}

	void setDefault(){
		TweenAlpha alphaTween = TweenAlpha.Begin(this.gameObject, 0.5f, 1);
		alphaTween.eventReceiver = this.gameObject;
		alphaTween.delay = 0.5f;
		alphaTween.method = UITweener.Method.EaseOut;
		alphaTween.callWhenFinished = "fadeoutEffect";
	}

	void fadeoutEffect(){
		TweenAlpha fadeoutEffect = TweenAlpha.Begin(this.gameObject, 0.5f, 0);
		fadeoutEffect.eventReceiver = this.gameObject;
		fadeoutEffect.method = UITweener.Method.EaseOut;
		fadeoutEffect.callWhenFinished = "Dispose";
	}

	public void Dispose(){
		Destroy(this.gameObject);
	}
}
