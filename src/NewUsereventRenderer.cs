/*
 * Fills one day's slot in the new-user attendance reward list and switches its claimed look.
 * SetData writes the day label, then builds m_rewardInfoList either by merging a package's rewards
 * through Sort and AddItem or by taking one ready-made reward. It then copies as many entries as
 * there are icon slots into the parallel UI arrays. UpdateData is called separately to show the
 * unclaimed, just-rewarded or completed look.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;


// 신규 유저 이벤트 출석체크 내부용 Tab 
public class NewUserEventRenderer : MonoBehaviour
{
    [SerializeField]
    private UITextureLoaderFromAssetBundle[] m_rewardIconTexture;
    /// <summary>
    /// The name, grade and value label arrays are indexed by the same slot as m_rewardIconTexture,
    /// so each must be at least as long as it; that array's length sets the slot count in SetData.
    /// </summary>
    [SerializeField]
    private UILabel[] m_rewardNamelabel;
    [SerializeField]
    private UILabel[] m_rewardGradNmaelabel;
    [SerializeField]
    private UILabel[] m_rewardValueLabel;
    [SerializeField]
    private UILabel m_rewardCountlabel;
    [SerializeField]
    private GameObject m_rewardCompleteObj;
    [SerializeField]
    private GameObject m_rewardEffect;
    [SerializeField]
    private GameObject m_rewardCompleteMark;
    /// <summary>
    /// Hidden while the reward effect plays and shown again once the slot is complete.
    /// </summary>
    [SerializeField]
    private UISprite m_rewardCompleteBG;

    /// RewardItemList Class
    public class NewUserRewardInfo
    {
        public string IconURL;
        public string ItemName;
        public string ItemGradName;
        /// <summary>
        /// The shown quantity; Sort adds to it when rewards are merged.
        /// </summary>
        public int Count;
        /// <summary>
        /// Table key for selectable and package rewards, which Sort compares before merging;
        /// AddItem leaves it 0 for all other types.
        /// </summary>
        public int ItemValue;
        public ProductType Type;

        public NewUserRewardInfo(string iconURLString, string name, string gradname, int countValue, int itemValueCount, ProductType type)
        {
            IconURL = iconURLString;
            ItemName = name;
            ItemGradName = gradname;
            Count = countValue;
            ItemValue = itemValueCount;
            Type = type;
        }
    }

    /// <summary>
    /// SetData does not clear this, so each call appends to entries left from earlier calls.
    /// </summary>
    private List<NewUserRewardInfo> m_rewardInfoList = new List<NewUserRewardInfo>();

    public void SetData(PackageCommonInfo packageCommonData, NewUserRewardInfo rewardInfo, int Count)
    {
        // Count is zero-based, so index 0 shows as 1 followed by the localized day text.
        m_rewardCountlabel.text = Count + 1 + UIStringDatas.GetStringData(UIStringDatas.StringData.Day);

        // A package takes precedence, and the single reward is used only when no package is
        // passed; with both null the list is left as it was.
        if (packageCommonData != null)
        {
            Sort(packageCommonData);
        }
        else if (rewardInfo != null)
        {
            m_rewardInfoList.Add(rewardInfo);
        }

        // <ui> 아이템 정보 셋팅
        for (int arrayCount = 0; arrayCount < m_rewardIconTexture.Length; arrayCount++)
        {
            // Slots past the end of the list, and entries with an empty icon URL, get their
            // texture and labels cleared.
            if (arrayCount < m_rewardInfoList.Count)
            {
                if (m_rewardInfoList[arrayCount].IconURL != string.Empty)
                {
                    m_rewardIconTexture[arrayCount].SetTextureName(m_rewardInfoList[arrayCount].IconURL);
                    m_rewardNamelabel[arrayCount].text = m_rewardInfoList[arrayCount].ItemName;
                    m_rewardValueLabel[arrayCount].text = "X" + m_rewardInfoList[arrayCount].Count.ToString();
                    // The grade label is only switched on here; a slot with an empty grade keeps
                    // its previous active state and text.
                    if (m_rewardInfoList[arrayCount].ItemGradName != string.Empty)
                    {

                        m_rewardGradNmaelabel[arrayCount].gameObject.SetActive(true);
                        m_rewardGradNmaelabel[arrayCount].text = m_rewardInfoList[arrayCount].ItemGradName;
                    }
                }
                else
                {
                    m_rewardIconTexture[arrayCount].SetTextureName(string.Empty);
                    m_rewardNamelabel[arrayCount].text = string.Empty;
                    m_rewardValueLabel[arrayCount].text = string.Empty;
                    m_rewardGradNmaelabel[arrayCount].text = string.Empty;
                }
            }
            else
            {
                m_rewardIconTexture[arrayCount].SetTextureName(string.Empty);
                m_rewardNamelabel[arrayCount].text = string.Empty;
                m_rewardValueLabel[arrayCount].text = string.Empty;
                m_rewardGradNmaelabel[arrayCount].text = string.Empty;
            }
        }
    }


    public void UpdateData(AttendNewUserEventDialog.RewardState State)
    {
        switch (State)
        {
            case AttendNewUserEventDialog.RewardState.NONE:
                // NONE hides the whole claimed overlay.
                m_rewardCompleteObj.gameObject.SetActive(false);
                break;
            case AttendNewUserEventDialog.RewardState.REWARD:

                // REWARD shows the overlay, starts the mark's Animator and any child Animation,
                // and shows the effect with the background hidden.
                m_rewardCompleteObj.gameObject.SetActive(true);
                m_rewardCompleteMark.GetComponent<Animator>().enabled = true;
                Animation anim = m_rewardCompleteMark.GetComponentInChildren<Animation>();
                if (anim != null)
                {
                    anim.Play();
                }
                m_rewardEffect.SetActive(true);
                m_rewardCompleteBG.transform.gameObject.SetActive(false);

                break;
            case AttendNewUserEventDialog.RewardState.COMPLETE:

                // COMPLETE shows the finished claimed look: overlay and background on, effect off.
                m_rewardCompleteObj.gameObject.SetActive(true);
                m_rewardEffect.SetActive(false);
                m_rewardCompleteBG.transform.gameObject.SetActive(true);

                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Walks the package rewards in order and folds each one into the list. itemrewardCount stays
    /// at 0 for the first entry and moves up with each later AddItem. So when the list starts empty
    /// it points at the last added entry, and only runs of consecutive matching rewards merge. A
    /// matching reward that comes after a different one becomes a new entry.
    /// </summary>
    public void Sort(PackageCommonInfo data)
    {
        int itemrewardCount = 0;

        // 한개씩 돌면서
        // 만약에 같은 애라면..새로 생성하지 않고 개수만 늘려주면 된다.
        for (int count = 0; count < data.Rewards.Length; count++)
        {
            // 첫번째 아이템 추가
            if (m_rewardInfoList.Count == 0)
            {
                // The first reward creates an entry without advancing itemrewardCount, which
                // already points at index 0.
                AddItem(data, count);
                continue;
            }

            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     m_rewardInfoList[itemrewardCount].ItemValue == data.Rewards[count].RewardValue &&
                     data.Rewards[count].RewardType == ProductType.SelectedItem)
            {
                // Selected item, rune and accessory rewards merge only when both type and table
                // value match, adding one per duplicate.
                m_rewardInfoList[itemrewardCount].Count += 1;
            }
            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     m_rewardInfoList[itemrewardCount].ItemValue == data.Rewards[count].RewardValue &&
                     data.Rewards[count].RewardType == ProductType.SelectedRune)
            {
                m_rewardInfoList[itemrewardCount].Count += 1;
            }
            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     m_rewardInfoList[itemrewardCount].ItemValue == data.Rewards[count].RewardValue &&
                     data.Rewards[count].RewardType == ProductType.AccessoriesSelect)
            {
                m_rewardInfoList[itemrewardCount].Count += 1;
            }
            // 패키지 템이면
            // ( 처리 순서상 PackageItem이 보상 아이템에 대한 정보를 가지고 있어서 )
            // packageItem.DisplayCount 개수만큼 Count 보상템 수치에 입력
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     data.Rewards[count].RewardType == ProductType.PackageItem &&
                     m_rewardInfoList[itemrewardCount].ItemValue == data.Rewards[count].RewardValue)
            {
                // A package adds its DisplayCount, with 0 counted as 1; for example, two identical
                // packages with DisplayCount 5 give a Count of 5 from AddItem plus 5 here, so 10.
                int ItemCount = PackageItemTable.Get(data.Rewards[count].RewardValue).DisplayCount == 0 ? 1 : PackageItemTable.Get(data.Rewards[count].RewardValue).DisplayCount;
                m_rewardInfoList[itemrewardCount].Count += ItemCount;
            }
            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     data.Rewards[count].RewardType == ProductType.Gem)
            {
                // Gem, Gold, Ticket, HonorPoint and Akkad merge on type alone and add the raw
                // RewardValue to Count; for example, a Gold reward of 500 after a Gold entry adds
                // 500 to whatever Count AddItem gave that entry.
                m_rewardInfoList[itemrewardCount].Count += data.Rewards[count].RewardValue;
            }
            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     data.Rewards[count].RewardType == ProductType.Gold)
            {
                m_rewardInfoList[itemrewardCount].Count += data.Rewards[count].RewardValue;
            }
            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     data.Rewards[count].RewardType == ProductType.Ticket)
            {
                m_rewardInfoList[itemrewardCount].Count += data.Rewards[count].RewardValue;
            }
            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     data.Rewards[count].RewardType == ProductType.HonorPoint)
            {
                m_rewardInfoList[itemrewardCount].Count += data.Rewards[count].RewardValue;
            }
            // 동일한 아이템 있으면 수량 증가
            else if (m_rewardInfoList[itemrewardCount].Type == data.Rewards[count].RewardType &&
                     data.Rewards[count].RewardType == ProductType.Akkad)
            {
                m_rewardInfoList[itemrewardCount].Count += data.Rewards[count].RewardValue;
            }
            // 보상 정보가 다르면 아이템 추가
            else
            {
                // A mismatch, or a type not handled above, adds a new entry and moves
                // itemrewardCount onto it.
                AddItem(data, count);
                itemrewardCount++;

            }
        }

    }
    // 보상 아이템을 리스트에 추가 
    public void AddItem(PackageCommonInfo data, int index)
    {
        // Starts with empty strings, zero counts and ItemBox as a placeholder type; every branch
        // below sets the real type.
        NewUserRewardInfo rewardinfo = new NewUserRewardInfo(string.Empty, string.Empty, string.Empty, 0, 0, ProductType.ItemBox);

        // UI에 표시할 아이템 정보 받아오기
        UIUnitConverter.PackageItemDisplayData item = UIUnitConverter.ProductTypeToString(data.Rewards[index].RewardType, data.Rewards[index].RewardValue);
        // ItemBox일 때 Reward Item
        if (data.Rewards[index].RewardType == ProductType.SelectedItem)
        {
            // Selected items take their icon, name and grade from SelectedItemTable and start at a
            // count of one.
            rewardinfo.IconURL = SelectedItemTable.Get(data.Rewards[index].RewardValue).m_iconID;
            rewardinfo.ItemName = SelectedItemTable.Get(data.Rewards[index].RewardValue).m_uiDisplayName;
            rewardinfo.ItemGradName = SelectedItemTable.Get(data.Rewards[index].RewardValue).m_uiDisplayGrade;
            rewardinfo.Count = 1;
            rewardinfo.ItemValue = data.Rewards[index].RewardValue;
            rewardinfo.Type = ProductType.SelectedItem;
        }
        // Selcet Rune Reward Item
        else if (data.Rewards[index].RewardType == ProductType.SelectedRune)
        {
            rewardinfo.IconURL = SelectedRuneTable.Get(data.Rewards[index].RewardValue).m_iconID;
            rewardinfo.ItemName = SelectedRuneTable.Get(data.Rewards[index].RewardValue).m_desc;
            // Runes and accessories take their grade from the converter result computed above, not
            // from their own tables.
            rewardinfo.ItemGradName = item.DisplayGrade;
            rewardinfo.Count = 1;
            rewardinfo.ItemValue = data.Rewards[index].RewardValue;
            rewardinfo.Type = ProductType.SelectedRune;
        }
        // Select Accessoris Reward Item
        else if (data.Rewards[index].RewardType == ProductType.AccessoriesSelect)
        {
            rewardinfo.IconURL = AccessoriesSelectTable.Get(data.Rewards[index].RewardValue).Icon_ID;
            rewardinfo.ItemName = AccessoriesSelectTable.Get(data.Rewards[index].RewardValue).Desc;
            rewardinfo.ItemGradName = item.DisplayGrade;
            rewardinfo.Count = 1;
            rewardinfo.ItemValue = data.Rewards[index].RewardValue;
            rewardinfo.Type = ProductType.AccessoriesSelect;
        }
        // Package Reward Item
        else if (data.Rewards[index].RewardType == ProductType.PackageItem)
        {
            rewardinfo.IconURL = PackageItemTable.Get(data.Rewards[index].RewardValue).IconURL;
            // A DisplayCount of 0 is shown as a count of 1, the same rule Sort uses when merging.
            int ItemCount = PackageItemTable.Get(data.Rewards[index].RewardValue).DisplayCount == 0 ? 1 : PackageItemTable.Get(data.Rewards[index].RewardValue).DisplayCount;

            rewardinfo.ItemName = PackageItemTable.Get(data.Rewards[index].RewardValue).UIDiaplayName;
            rewardinfo.ItemGradName = PackageItemTable.Get(data.Rewards[index].RewardValue).DisplayGrade;
            rewardinfo.Count = ItemCount;

            rewardinfo.ItemValue = data.Rewards[index].RewardValue;
            rewardinfo.Type = ProductType.PackageItem;
        }
        else
        {
            // Other types take icon, name, grade and count from the converter, and ItemValue stays
            // 0; Sort merges the currency types among them on type alone.
            rewardinfo.IconURL = UIUnitConverter.ProductTypeToIcon(data.Rewards[index].RewardType, data.Rewards[index].RewardValue);
            rewardinfo.ItemName = UIUnitConverter.ProductTypeToString(data.Rewards[index].RewardType, data.Rewards[index].RewardValue).Name;

            rewardinfo.ItemGradName = UIUnitConverter.ProductTypeToString(data.Rewards[index].RewardType, data.Rewards[index].RewardValue).DisplayGrade;
            rewardinfo.Count = UIUnitConverter.ProductTypeToString(data.Rewards[index].RewardType, data.Rewards[index].RewardValue).RewardCount;

            rewardinfo.Type = data.Rewards[index].RewardType;
        }

        m_rewardInfoList.Add(rewardinfo);
    }
}
