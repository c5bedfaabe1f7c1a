/*
 * Shows an event attendance board whose parallel UI arrays hold one slot per day. SetData looks up
 * the title, background and daily rewards by the event table id. It labels each day by the
 * reward's product type, sets its icon, shows check marks on attended days and plays the animation
 * on the latest one. Any button click fades the dialog out.
 */
using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Common;

public class AttendEventDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle m_backGroundTexture;
    public UILabel m_titleDataLabel;
    public UILabel m_subTitleDataLabel;
    public UILabel m_touchScreenLabel;
    public UILabel m_attendInfoLabel;

    public UITextureLoaderFromAssetBundle[] m_valueSprites;
    public UISprite[] m_checkMarkSprites;
    public UILabel[] m_checkCompleteLabels;
    public UILabel[] m_dayTitleLabels;
    public UILabel[] m_valueLabels;

    protected override void Start()
    {
        base.Start();

        m_attendInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EventAttendScreenTouchStr);

        // Every completion label gets the same reward-complete text, whether or not that day is
        // later checked.
        for (int index = 0; index < m_checkCompleteLabels.Length; index++)
        {
            m_checkCompleteLabels[index].text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardComplete);
        }
    }

    public void SetData(AuthorizeConfirmPacket.AttendInfo info)
    {
        EventAttendTitleInfo dataStringId = AttendTable.GetEventInfoTitle(info.EventRewardTableID);
        m_titleDataLabel.text = dataStringId.m_title;
        m_subTitleDataLabel.text = dataStringId.m_subTitle;
        m_backGroundTexture.SetTextureName(dataStringId.m_backGroundURL);
        
        // Each UI array must have at least as many elements as this array, because they are all
        // indexed with the same index.
        EventAttendInfo[] valueInfos = AttendTable.GetEventInfos(info.EventRewardTableID);
      
        // 각각에 넣을 정보 들을 만든다.
        for (int index = 0; index < valueInfos.Length; index++)
        {
            // Day numbers start at 1, followed by the localized day text.
            m_dayTitleLabels[index].text = (index + 1) + UIStringDatas.GetStringData(UIStringDatas.StringData.Day);

            if (valueInfos[index].ProductType == ProductType.PackageItem)
            {
                // Package items show only the package table's name.
                m_valueLabels[index].text = PackageItemTable.Get(valueInfos[index].RewardValue).Name;
            }
            else if (valueInfos[index].ProductType == ProductType.LevelPackageItem)
            {
                m_valueLabels[index].text = UIUnitConverter.ProductTypeToString(valueInfos[index].ProductType, 
                    valueInfos[index].RewardValue).MakeString(UIUnitConverter.PackageItemNameDiplayType.NameCountLineChange);
            }
            else if (valueInfos[index].ProductType == ProductType.AccessoriesSelect)
            {
                // Accessory selections show the reward entry's own description.
                m_valueLabels[index].text = valueInfos[index].Description;
            }
            else if (valueInfos[index].ProductType == ProductType.SelectedItem || valueInfos[index].ProductType == ProductType.SelectedRune)
            {
                // Selected items and runes show the name alone, without the count line.
                m_valueLabels[index].text = UIUnitConverter.ProductTypeToString(valueInfos[index].ProductType, valueInfos[index].RewardValue).Name;
            }
            else
            {
                // Level packages and all other types use the name-and-count text with a line
                // break.
                m_valueLabels[index].text = UIUnitConverter.ProductTypeToString(valueInfos[index].ProductType, 
                    valueInfos[index].RewardValue).MakeString(UIUnitConverter.PackageItemNameDiplayType.NameCountLineChange);
            }

            m_valueSprites[index].SetTextureName(UIUnitConverter.ProductTypeToIcon(valueInfos[index].ProductType,
                valueInfos[index].RewardValue));
            
            // With AttendCount 3, days 0 to 2 get check marks and the animation plays on index 2;
            // later days keep whatever state the mark already had.
            if (index < info.AttendCount)
            {
                m_checkMarkSprites[index].gameObject.SetActive(true);

                if (index == info.AttendCount - 1)
                {
                    UnityEngine.Animation animation = m_checkMarkSprites[index].GetComponentInChildren<UnityEngine.Animation>();

                    // The check-mark object may have no Animation child, and the play call is
                    // skipped in that case.
                    if (animation != null)
                    {
                        animation.Play();
                    }
                }
            }
        }
    }

    public void OnButtonClick(GameObject target)
    {
        fadeOutEffect();
    }
}
