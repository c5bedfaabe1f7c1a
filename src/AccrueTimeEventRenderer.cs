using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// 시간 누적 이벤트 리스트 렌더러
/// </summary>
public class AccrueTimeEventRenderer : MonoBehaviour
{
    /// <summary>
    /// The dialog passes its claim request, which takes no tier id, so every tier's button sends
    /// the same request.
    /// </summary>
    public Action m_onButton = null;

    /// <summary>
    /// 아이템 개수 라벨
    /// </summary>
    [SerializeField]
    UILabel m_countLabel;

    /// <summary>
    /// 아이템 등급 라벨
    /// </summary>
    [SerializeField]
    UILabel m_GradeLabel;

    /// <summary>
    /// 보상 시간 라벨
    /// </summary>
    [SerializeField]
    UILabel m_timeLabel;

    /// <summary>
    /// 선택이 가능할때 표시되는 텍스쳐
    /// </summary>
    [SerializeField]
    UISprite m_selectSprite;

    /// <summary>
    /// 보상을 받았을 때 표시되는 텍스쳐
    /// </summary>
    [SerializeField]
    UISprite m_clearSprite;

    /// <summary>
    /// 아이템 프레임
    /// </summary>
    [SerializeField]
    UISprite m_frameSprite;

    /// <summary>
    /// 아이템 텍스쳐 로더
    /// </summary>
    [SerializeField]
    UITextureLoaderFromAssetBundle m_itemTextureLoader;

    /// <summary>
    /// 선택 가능 여부
    /// </summary>
    public bool m_isSelect = false;

    /// <summary>
    /// 보상을 받았는지 확인하는 플래그
    /// </summary>
    public bool m_isClear = false;

    /// <summary>
    /// 초기화
    /// </summary>
    public void SetData(AccrueRewardInfo accrueRewardInfo, Action onButton = null)
    {
        m_onButton = onButton;

        // Both flags are reset so a renderer given a new entry keeps no state from the previous
        // one.
        m_isSelect = false;
        m_isClear = false;

        SetInfo(accrueRewardInfo.m_type, accrueRewardInfo.m_value);
        SetTime(accrueRewardInfo.m_time);
        SetDisplayState(accrueRewardInfo);
    }

    /// <summary>
    /// 보상 타입에 따라 정보를 세팅한다.
    /// </summary>
    public void SetInfo(RewardType itemType, int itemValue)
    {
        // There is no default case; any other type leaves the icon and labels from before.
        switch (itemType)
        {
            case RewardType.HonorPoint:
            case RewardType.Ticket:
            case RewardType.Gold:
            case RewardType.Gem:
            case RewardType.Akkad:
                {
                    m_itemTextureLoader.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(itemType, itemValue));   
                    // "###,#0" groups thousands and always prints at least one digit: 12345 gives
                    // "12,345" and 0 gives "0".
                    m_countLabel.text = UIUnitConverter.MissionRewardTypeToString(itemType, itemValue) + itemValue.ToString("###,#0");
                    m_GradeLabel.text = UIUnitConverter.GetPackageItemGradeName(itemType, itemValue);
                    m_frameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
                }
                break;
            case RewardType.PackageItem:
                {
                    var packageData = PackageItemTable.Get(itemValue);

                    m_itemTextureLoader.SetTextureName(packageData.IconURL);
                    m_countLabel.text = packageData.UIDiaplayName + " x " + packageData.DisplayCount.ToString("###,#0");
                    m_GradeLabel.text = UIUnitConverter.GetPackageItemGradeName(itemType, itemValue);
                    m_frameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(packageData.GradeType);
                }
                break;
            case RewardType.LevelPackageItem:
                {
                    var packageData = LevelPackageItemTable.Get(itemValue);

                    m_itemTextureLoader.SetTextureName(packageData.IconURL);
                    m_countLabel.text = packageData.Name + " x " + packageData.ItemCount.ToString("###,#0");
                    m_GradeLabel.text = UIUnitConverter.GetPackageItemGradeName(itemType, itemValue);
                    m_frameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(packageData.GradeType);
                }
                break;
        }
    }

    /// <summary>
    /// 시간을 표시해준다.
    /// </summary>
    public void SetTime(int time)
    {
        m_timeLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.AccrueRewardTimeNotice, time);
    }

    /// <summary>
    /// 보상이 받을 수 있는지 여부 확인
    /// </summary>
    public void SetDisplayState(AccrueRewardInfo accrueRewardInfo)
    {
        // The same cap as the dialog's label, but in minutes. The table must hold an entry whose
        // id equals its count.
        var maxTime = AccrueRewardTable.Get(AccrueRewardTable.GetTableCount()).m_time;
        var currentTime = Math.Min(Util.GetAccrueTimeMinute(), maxTime);

        // A tier counts as claimed once the server step reaches its id. It is selectable only when
        // unclaimed and the capped minutes reach its time. With step 2 and 45 minutes, tier 3 at
        // 30 minutes is selectable.
        m_isClear = Engine.Instance.AccrueTimeRewardStep >= accrueRewardInfo.m_id;
        m_isSelect = m_isClear ? false : currentTime >= accrueRewardInfo.m_time;
        m_clearSprite.gameObject.SetActive(m_isClear);
        m_selectSprite.gameObject.SetActive(m_isSelect);
    }

    /// <summary>
    /// 선택 가능 또는 보상을 받았으면 true
    /// </summary>
    public bool IsSelectState()
    {
        // The dialog uses this to skip renderers that need no further refresh.
        if (m_isClear == true)
        {
            return true;
        }
        
        return m_isSelect;
    }

    /// <summary>
    /// 버튼 이벤트 처리
    /// </summary>
    public void OnButtonClick()
    {
        if (m_onButton != null)
        {
            m_onButton();
        }
    }
}
