/*
 * Shows a two-choice reset dialog, a group reset and a full reset, used for either skill resets or
 * mastery resets. SetSkillReset or SetDataMastery fills the title, button labels, descriptions,
 * price icons and event badges for one mode. SetData supplies the action behind each button, and
 * OnButtonClick runs the chosen action and closes the dialog.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class SkillTreeResetDialog : DialogComponent
{
    /// <summary>
    /// Used only to pick the skill-reset cost formula.
    /// </summary>
    enum ResetType
    {
        Group,
        All,
    }


    public UILabel m_titleLabel;
    public UILabel m_descLabel;
    public UIButton m_closeButton;

    public UIButton m_button0;
    public UILabel m_buttonLabel0;
    public UISprite m_buttonPriceIcon0;
    public UILabel m_buttonPriceLabel0;

    public UIButton m_button1;
    public UILabel m_buttonLabel1;
    public UISprite m_buttonPriceIcon1;
    public UILabel m_buttonPriceLabel1;
    /// <summary>
    /// Filled at indices 0 to 3, so at least four labels must be assigned.
    /// </summary>
    public UILabel[] m_descLabels;

    private Action OnSelectType0;
    private Action OnSelectType1;


    public void SetSkillReset()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetSkill);
        m_descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetSkillDesc);
        m_buttonLabel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetGroupSkill);
        // Skill-reset prices are in gold and go through the Skill_Init event adjustment, unlike
        // the gem prices shown in mastery mode.
        m_buttonPriceLabel0.text = Util.GetCurrencyFormat(GetResetCost(SkillTreeResetDialog.ResetType.Group));
        m_buttonLabel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetAllSkills);
        m_buttonPriceLabel1.text = Util.GetCurrencyFormat(GetResetCost(SkillTreeResetDialog.ResetType.All));

        m_descLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetGroupSkill);
        m_descLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetGroupSkillDesc);
        m_descLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetAllSkills);
        m_descLabels[3].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetAllSkillsDesc);

        m_buttonPriceIcon0.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(PurchaseType.Gold);
        m_buttonPriceIcon1.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(PurchaseType.Gold);
        // Both buttons get the Skill_Init badge, and each badge is refreshed right away.
        var evBadge0 = m_button0.GetComponent<EventBadge>();
        evBadge0.serverEventType = new ServerEventType[] { ServerEventType.Skill_Init };
        evBadge0.SetEventBadge();
        var evBadge1 = m_button1.GetComponent<EventBadge>();
        evBadge1.serverEventType = new ServerEventType[] { ServerEventType.Skill_Init };
        evBadge1.SetEventBadge();
    }

    /// <summary>
    /// A button is enabled only when its action is non-null, so one choice can be offered on its
    /// own.
    /// </summary>
    public void SetData(
        Action selectAction0,
        Action selectAction1
        )
    {
        OnSelectType0 = selectAction0;
        OnSelectType1 = selectAction1;
        m_button0.isEnabled = OnSelectType0 != null;
        m_button1.isEnabled = OnSelectType1 != null;
    }

    public void SetDataMastery()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetMastery);
        m_descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetMasteryDesc);
        m_buttonLabel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetGroupMastery);
        // Mastery prices are the formula values shown as they are, with no event adjustment.
        m_buttonPriceLabel0.text = Util.GetCurrencyFormat(FormulaTable.Get(FormulaDataTitle.Mastery_Group_Init_Gem).Value);
        m_buttonLabel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetAllMastery);
        m_buttonPriceLabel1.text = Util.GetCurrencyFormat(FormulaTable.Get(FormulaDataTitle.Mastery_All_Init_Gem).Value);

        m_descLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetGroupMastery);
        m_descLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetGroupMasteryDesc);
        m_descLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetAllMastery);
        m_descLabels[3].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResetAllMasteryDesc);

        m_buttonPriceIcon0.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(PurchaseType.Gem);
        m_buttonPriceIcon1.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(PurchaseType.Gem);
        var evBadge0 = m_button0.GetComponent<EventBadge>();
        // The badges are detached from any event and hidden, so a badge left over from skill mode
        // does not stay visible.
        evBadge0.serverEventType = null;
        evBadge0.m_eventBadge.SetActive(false);
        var evBadge1 = m_button1.GetComponent<EventBadge>();
        evBadge1.serverEventType = null;
        evBadge1.m_eventBadge.SetActive(false);
    }

    int GetResetCost(SkillTreeResetDialog.ResetType resetType)
    {
        // All uses the full-reset formula; any other type uses the group formula.
        var formulaType = resetType == SkillTreeResetDialog.ResetType.All
            ? FormulaDataTitle.All_Skill_Init_Gold
            : FormulaDataTitle.Group_Skill_Init_Gold;
        var origin = FormulaTable.Get(formulaType).Value;
        return UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Skill_Init, origin);
    }

    /// <summary>
    /// The dialog closes after any click routed here, including clicks on neither option button.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_button0.gameObject)
        {
            if (OnSelectType0 != null) OnSelectType0();
        }
        else if (target == m_button1.gameObject)
        {
            if (OnSelectType1 != null) OnSelectType1();
        }
        fadeOutEffect(0.0f);
    }
}
