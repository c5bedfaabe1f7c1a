/*
 * Shows a timed notice that a treasure box was obtained, then fades out and destroys itself.
 * setData fills the text and icon and starts the close timer. FadeOut can also be called directly,
 * and it stops that timer first.
 */
using UnityEngine;
using System.Collections;

public class TreasureChestNoticeWindow : MonoBehaviour
{
    private const string TreasureIconString = "TreasureNotiIcon";

    public UITextureLoaderFromAssetBundle icoTexture;
    public UILabel stringLabel;

    private TweenAlpha m_noticeWindowAlpha;

    public enum CloseType { Timer = 0, Button = 1, none = 2}

    public void setData(int typeNum, CloseType closeType, float time)
    {
        TreasureBox_RewardInfo treasureboxInfo = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(typeNum);

        string label = treasureboxInfo.Box_Name +
            UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetNotice);

        // The box number is padded to two digits, so 3 gives "TreasureNotiIcon03".
        string iconname = TreasureIconString + typeNum.ToString("d2");

        stringLabel.text = label;
        icoTexture.SetTextureName(iconname);
        StartCoroutine("CloseTime", time);
    }

    public void FadeOut()
    {
        // Stops the pending CloseTime wait, so an early close does not fade out a second time.
        StopAllCoroutines();

        // Tweens alpha to 0 over 0.2 s; when the tween ends, it calls selfDestroy on this object.
        m_noticeWindowAlpha = TweenAlpha.Begin(gameObject, 0.2f, 0f);
        m_noticeWindowAlpha.method = UITweener.Method.EaseInOut;
		m_noticeWindowAlpha.eventReceiver = gameObject;
		m_noticeWindowAlpha.callWhenFinished = "selfDestroy";
    }

	public void selfDestroy()
	{
		Destroy(gameObject);
	}

    public IEnumerator CloseTime(float time)
    {
        yield return new WaitForSeconds(time);
        FadeOut();
    }
}
