/*
 * Hands out draw depths for creature and player marks and fades a container's alpha in or out.
 */
using UnityEngine;

public class CreatureMarkContainer : MonoBehaviour
{
	#region UnityComponents


	#endregion

	#region static Properties
	private const int Max_Depth = 299;

	public static int m_playerGuildDepth = 1000;

	private static int m_createureMarkGuildDepth = 0;
	public static int CreateureMarkGuildDepth
	{
		get
		{
			if ((m_createureMarkGuildDepth) > Max_Depth)
			{
				m_createureMarkGuildDepth = 0;
			}

			// Yields 0 through 299 and then wraps: after 299 the counter is 300, so the next call
			// resets it and returns 0.
			return m_createureMarkGuildDepth++;
		}
	}

	public static int PlayerMarkGuildDepth
	{
		get
		{
			return m_playerGuildDepth;
		}
	} 
	#endregion

	#region Public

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
	#endregion
}
