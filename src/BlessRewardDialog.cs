/*
 * Announces a ranker's bless reward. SetData formats the rank and name into a localized template,
 * shows the passed message, and shows the icon and description of the currently activated
 * hall-of-fame bless. The confirm button only closes it.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
public class BlessRewardDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle m_iconTexture;
    public UILabel m_nameLabel;
    public UILabel m_activeMessageLabel;
    public UILabel m_iconLabel;
    public UILabel m_confirmButtonLabel;

    public UIButton m_confirmButton;

    public void SetData(int rank, string name, string message)
    {
        // The template receives rank as argument {0} and name as argument {1}.
        m_nameLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessRewardRankerInfo), rank, name);
        m_activeMessageLabel.text = message;
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
        SetIconData();
    }

    void SetIconData()
    {
        HallOfFameInfo info = Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();
        m_iconTexture.SetTextureName(info.Select_Icon);
        m_iconLabel.text = info.Desc;
    }

    public void OnClickConfirmButton()
    {
        fadeOutEffect(0f);
    }
}
