using UnityEngine;

/// <summary>
/// The UI parent of every character's speech bubbles (each a SpeechBubbleContainer), shown or
/// hidden together with a fade.
/// </summary>
public class SpeechBubbleContainers : MonoBehaviour
{
	/// <summary>
	/// The fade always starts from the opposite end.
	/// </summary>
	public void SetContainerVisibleMode(bool state, float fadeTime = 0.2f)
	{
		if (state)
		{
			TweenAlpha t1 = TweenAlpha.Begin(gameObject, fadeTime, 1.0f);
			t1.from = 0.0f;
		}
		else
		{
			TweenAlpha t1 = TweenAlpha.Begin(gameObject, fadeTime, 0.0f);
			t1.from = 1.0f;
		}
	}
}
