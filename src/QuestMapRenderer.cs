using System;
using UnityEngine;

/// <summary>
/// One category button on the quest map. SetData stores the category, shows its reward and clear
/// icons, title and display number, and picks the art by level. The button is enabled only for
/// categories up to ClearIndex, and a click passes the stored category to the callback.
/// </summary>
public class QuestMapRenderer : MonoBehaviour
{
    public UILabel m_titleLabel;
    public UILabel m_rendererIndexLabel;

    public GameObject newSprite;
    public GameObject rewardIcon;
    public GameObject clearIcon;

    public UISprite m_levelDisplaySprite;

    public UIButton m_button;
    private Action<int> OnClick;

    private int m_selectedIndex;
    
    /// <summary>
    /// The button stays disabled until SetData decides whether the category is open.
    /// </summary>
    private void Awake()
    {
        m_button.isEnabled = false;
        newSprite.SetActive(false);
    }

    public void SetData(QuestMapDialog.QuestMapInfo info, Action<int> clickEvent, WorldMapDisplayType displayType)
    {
        m_selectedIndex = info.index;

        rewardIcon.SetActive(info.HaveRecieveReward);
        clearIcon.SetActive(info.ClearQuest);
        m_titleLabel.text = info.QuestTitle;
        m_rendererIndexLabel.text = WorldMapCategorySelector.CategoryToDisplayInt(m_selectedIndex).ToString();

        int currentLevel = WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel;
        //제일 첫번째 열리지 않은 맵이 아니라면
        m_button.isEnabled = m_selectedIndex <= WorldMapCategorySelector.NowShowType.ClearIndex[currentLevel];

        OnClick = clickEvent;

        string spriteName = string.Empty;

        // Level 1 uses "btn_map_normal" and every other level uses "btn_map".
        switch(currentLevel)
        {
            case 1:
                spriteName = "btn_map_normal";
                break;
            default:
                spriteName = "btn_map";
                break;
        }

        m_levelDisplaySprite.spriteName = spriteName;
        // The normal sprite is set as well, so the button does not switch back to its old art when
        // its state changes.
        m_button.normalSprite = spriteName;
    }

    public void OnButtonClick(GameObject target)
    {
        if (OnClick != null)
        {
            OnClick(m_selectedIndex);
        }
    }
}
