/*
 * Shows a notice that fades out after a delay. setData starts CloseTime, which waits the given
 * seconds and calls FadeOut. FadeOut stops pending coroutines, fades the alpha to 0 over 0.2
 * seconds, then destroys the object.
 */
using UnityEngine;
using System.Collections;
using ServerLibrary.Packets;

public class TreasureChestFullNoticeWindow : MonoBehaviour 
{	
	private TweenAlpha m_noticeWindowAlpha;

	public void setData( float time )
	{	
		StartCoroutine( "CloseTime" , time );
	}

	public void FadeOut()
	{
		StopAllCoroutines();
		m_noticeWindowAlpha = TweenAlpha.Begin(gameObject , 0.2f , 0f );
		m_noticeWindowAlpha.method = UITweener.Method.EaseInOut;
		m_noticeWindowAlpha.eventReceiver	= gameObject;
		m_noticeWindowAlpha.callWhenFinished = "selfDestroy"; 		
	}	
	
	public void selfDestroy()
	{
		Destroy(gameObject);
	}	
	
	public IEnumerator CloseTime( float time )
	{
		yield return new WaitForSeconds(time);
		FadeOut();
	}
}
