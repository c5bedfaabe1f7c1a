/*
 * Tells the player a bless has already been received, showing the activated hall-of-fame bless and
 * the remaining time in minutes. SetData looks up the active entry and formats the time string
 * into fields before calling SetBlessInfo, which reads both, so that order must hold.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
public class BlessNoticeDialog : DialogComponent 
{
    public UITextureLoaderFromAssetBundle m_iconTexture;

    public UILabel m_titleLabel;
    public UILabel m_notice1Label;
    public UILabel m_notice2Label;
    public UILabel m_blessInfoLable;
    public UILabel m_remainTimeLabel;

    public UIButton m_closeButton;

    HallOfFameInfo m_hallOfFameInfo;
    string m_remainTime;

    public void SetData(int remainTime)
    {
        m_hallOfFameInfo = Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();
        // Any value below one, including zero and negatives, uses the TimeSet1minWithin string;
        // otherwise the number is prefixed to the TimeSetMinMode1 suffix, so 5 becomes "5"
        // followed by that suffix.
        m_remainTime = remainTime < 1 ?
            UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSet1minWithin) :
            remainTime + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetMinMode1);

        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessTitle);
        m_notice1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessAlreadyRecievedNotice);
        m_notice2Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessNotice2);

        SetBlessInfo();
    }

    void SetBlessInfo()
    {
        m_iconTexture.SetTextureName(m_hallOfFameInfo.Select_Icon);

        m_blessInfoLable.text = m_hallOfFameInfo.Desc;
        // The remaining-time label is the RankingblessRemainTime prefix directly joined with the
        // string built in SetData.
        m_remainTimeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingblessRemainTime) + m_remainTime;
    }

    public void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
