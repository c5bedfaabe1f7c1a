/*
 * Fills one reward row from a table entry: its level text, an "x" count and the icon texture named
 * by the entry.
 */
using ServerLibrary.Packets;
using UnityEngine;

public class DayRewardListRenderer : MonoBehaviour {

    public UILabel levelLabel;
    public UILabel countLabel;
    public UITextureLoaderFromAssetBundle iconSprite;

    public void SetData(DayOfWeekInfo info)
    {
        levelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonLevel, info.Level);
        countLabel.text = "x" + info.RewardCount;
        iconSprite.SetTextureName(info.RewardIcon);
    }
}
