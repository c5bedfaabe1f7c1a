/*
 * Pops up one countdown number. Awake fades the object in over 0.2 s. setData snaps the scale to
 * 15 and shrinks it to 1 over 0.2 s. fadeOutEffect then waits 0.5 s, fades over 0.3 s and destroys
 * the object.
 */
using UnityEngine;

public class CountDownComponent : MonoBehaviour {
	public UILabel _countDownLabel;

	void Awake(){
		TweenAlpha alphaTween = TweenAlpha.Begin(this.gameObject, 0.2f, 1);
		alphaTween.from = 0;
	}

	/// <summary>
	/// Sets the font size and color, then shares the text and scale path with setData.
	/// </summary>
	public void SetData(int _value, int size, Color color){
		_countDownLabel.fontSize = size;
		_countDownLabel.color = color;
		setData(_value);
	}

	public void setData(int _value){
		_countDownLabel.text = string.Empty + _value;

		// A zero-duration tween puts the scale at 15 at once, so the next tween shrinks from 15 to
		// 1.
		TweenScale.Begin(this.gameObject, 0, new Vector3(15, 15, 15));
		TweenScale tween = TweenScale.Begin(this.gameObject, 0.2f, Vector3.one);
		tween.eventReceiver = this.gameObject;
		tween.method = UITweener.Method.EaseIn;
		tween.callWhenFinished = "fadeOutEffect";
	}

	void fadeOutEffect(){
		TweenAlpha fadeoutTween = TweenAlpha.Begin(this.gameObject, 0.3f, 0.0f);
		fadeoutTween.delay = 0.5f;
		fadeoutTween.eventReceiver = this.gameObject;
		fadeoutTween.method = UITweener.Method.EaseIn;
		fadeoutTween.callWhenFinished = "Dispose";
	}

	void Dispose(){
		Destroy(this.gameObject);
	}
}
