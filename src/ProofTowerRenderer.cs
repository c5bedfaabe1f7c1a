/*
 * Displays one tower floor: its label, background, lock, open and select effects, and reward
 * icons. The dialog calls SetData first to set the floor index and click callback. It then calls
 * UpdateSelection, SetFirstRewardCheck and SetRewardData. OnClick reports the floor index back.
 * Floor 0 uses the base background, and the last floor also shows the top background.
 */
using UnityEngine; 
using Assets.Script.Common;

public class ProofTowerRenderer : MonoBehaviour 
{
	/// <summary>
	/// Stage00 sprites are for floor 0 and Stage01 for every other floor; the _selected forms are
	/// used while a floor is highlighted.
	/// </summary>
	const string BASE_FLOOR_BACKGROUND = "ProofTowerStage00";
	const string BASE_FLOOR_BACKGROUND_SELECT = "ProofTowerStage00_selected";
	
	const string FLOOR_BACKGROUND = "ProofTowerStage01";
	const string FLOOR_BACKGROUND_SELECT = "ProofTowerStage01_selected";

    [SerializeField]
    UILabel m_floorInfoLabel;

    [SerializeField]
    UIButton m_button;

    [Header("Reward Information")]
    [SerializeField]
    GameObject m_rewardContainer;
    [SerializeField]
    UILabel m_rewardGradeLabel;
    [SerializeField]
    UISprite[] m_rewardItems;

    [Header("First Reward Information")]
    [SerializeField]
    GameObject m_firstRewardContainer;
    [SerializeField]
    UITextureLoaderFromAssetBundle m_firstRewardIcon;
    [SerializeField]
    GameObject m_firstRewardChecker; // 보상을 다 받은 경우 체크 표시
    [SerializeField]
    UILabel m_firstRewardTitleLabel;
    [SerializeField]
    UILabel m_firstRewardCountLabel;
    
    [Header("Backgrounds")]
    [SerializeField]
    UISprite m_floorBG;
    [SerializeField]
    UISprite m_baseFloorBG;
    [SerializeField]
    UISprite m_topFloorBG;

    [Header("Effects")]
    [SerializeField]
    GameObject m_openEffect;
    [SerializeField]
    GameObject m_selectEffect;
    [SerializeField]
    GameObject m_lockEffect;
    [SerializeField]
    TweenPosition m_rewardTweenEffect;
    
    [Header("Alpha Container")]
    [SerializeField]
    UIWidget[] m_alphaContainers;

    /// <summary>
    /// Set only by SetData. Lock state, background and the reported click all depend on it.
    /// </summary>
    int m_nFloorIndex = 0;
    System.Action<int> m_onSelectFloor = null;

    public ProofTowerRenderer() : base()
    {
    }

    public void SetFirstRewardCheck(bool isChecked)
    {
        m_firstRewardChecker.SetActive(isChecked);
    }

    /// <summary>
    /// With no elite stage info it changes nothing. Stone rewards fill the sprite slots in order;
    /// stones beyond the last slot are dropped. Only the first icon reward sets the first-reward
    /// icon and count. Unfilled slots are not deactivated here.
    /// </summary>
    public void SetRewardData(string rewardName, EliteStageTable.EliteStageInfo eliteStageInfo)
    {
        if (eliteStageInfo == null)
        {
            return;
        }

        m_rewardGradeLabel.text = rewardName;

        System.Collections.Generic.List<EliteStageTable.GachaInfo> iconRewards = new System.Collections.Generic.List<EliteStageTable.GachaInfo>();

        int sealStoneIndex = 0;

        for (int rewardIndex = 0; rewardIndex < eliteStageInfo.Count; ++rewardIndex)
        {
            var rewardInfo = eliteStageInfo.RewardInfos[rewardIndex];

            if (sealStoneIndex < m_rewardItems.Length && rewardInfo.RewardItemType == GachaType.Stone)
            {
                m_rewardItems[sealStoneIndex].gameObject.SetActive(true);
                m_rewardItems[sealStoneIndex].spriteName = UIDefines.GetSealStoneIcon(rewardInfo.RewardItemID);
                ++sealStoneIndex;
            }
            else if (rewardInfo.RewardItemType == GachaType.Icon)
            {
                iconRewards.Add(rewardInfo);
            }
        }

        if (iconRewards.Count > 0)
        {
            var iconReward = iconRewards[0];

            m_firstRewardIcon.SetTextureName(iconReward.IconName);
            m_firstRewardCountLabel.text = "x" + iconReward.RewardItemCount.ToString();
        }
    }

    /// <summary>
    /// A floor more than one above the last cleared is locked and returns before its background is
    /// set: with floor 2 cleared, floor 3 is open and floor 4 and up are locked.
    /// </summary>
    public void UpdateSelection(int selectedFloor, int nlastClearFloorIndex)
    {	
        if(m_nFloorIndex > nlastClearFloorIndex + 1)
        {
            m_openEffect.SetActive(false);
            m_selectEffect.SetActive(false);
            m_lockEffect.SetActive(true);
            return;
        }

        bool isMySelect = m_nFloorIndex == selectedFloor;
        m_openEffect.SetActive(isMySelect == false);
        m_selectEffect.SetActive(isMySelect);
        m_lockEffect.SetActive(false);
        
        // Unselected floors stop the reward tween and snap it back to its start value, so a later
        // selection plays it from the beginning.
        if(isMySelect == true)
        {
            m_rewardTweenEffect.PlayForward();
        }
        else
        {
            m_rewardTweenEffect.enabled = false;
            m_rewardTweenEffect.value = m_rewardTweenEffect.from;
        }

        SetBackground(isMySelect);
    }
    
    void SetBackground(bool isSelect)
    {
        string image = string.Empty;		
        // Floor 0 uses the base sprite, matching the visibility set in SetBaseBackgroundImages.
        UISprite backImage = m_nFloorIndex == 0 ? m_baseFloorBG : m_floorBG;
        
        if(isSelect == true)
        {
            if(m_nFloorIndex == 0)
            {
                image = BASE_FLOOR_BACKGROUND_SELECT;
            }
            else
            {
                image = FLOOR_BACKGROUND_SELECT;
            }
        }
        else
        {
            if(m_nFloorIndex == 0)
            {
                image = BASE_FLOOR_BACKGROUND;
            }
            else
            {
                image = FLOOR_BACKGROUND;
            }
        }		
        
        backImage.spriteName = image;
    }

    /// <summary>
    /// Must be called before UpdateSelection, because lock state and background use the floor
    /// index. The floor label is one-based.
    /// </summary>
    public void SetData(int nFloorIndex, System.Action<int> onSelectFloor)
    {
        m_nFloorIndex = nFloorIndex;
        m_onSelectFloor = onSelectFloor;
        
        SetBaseBackgroundImages(m_nFloorIndex == 0);
        SetTopFloorBackgroundImage();

        m_floorInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerFloor, m_nFloorIndex + 1);
        m_firstRewardTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerFirstReward);
    }
	
    void SetTopFloorBackgroundImage()
    {
        int maxFloorCount = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerMaxFloorCount).Value;
        
        // Only the last index, maxFloor - 1, shows the top background: with 10 floors, index 9.
        if(m_nFloorIndex + 1 >= maxFloorCount)
        {
            m_topFloorBG.gameObject.SetActive(true);
        }
        else
        {
            m_topFloorBG.gameObject.SetActive(false);
        }
    }

    void SetBaseBackgroundImages(bool isBaseFloor)
    {
        m_floorBG.gameObject.SetActive(isBaseFloor == false);
        m_baseFloorBG.gameObject.SetActive(isBaseFloor);
    }	

    public void OnClick()
    {
        if(m_onSelectFloor != null)
        {
            m_onSelectFloor(m_nFloorIndex);
        }
    }
}
