/*
 * Shows a two-tier map choice: the caller passes two maps with their unlock flags, and each tier's
 * button, icon tint and recommended offence and defence lines are filled from those maps and the
 * player's final stats. Unlocked tiers show the recommended value inside an NGUI color tag, chosen
 * by comparing it with the player's stat. Locked tiers show an unlock message instead, built from
 * the previous map's name. Awake must run before SetData, because it saves the label color that
 * locked tiers fall back to. Clicking a tier hands that map back to the owning
 * ExplorationChoiceDialog and fades this popup out.
 */
using Assets.Script.Engine;
using UnityEngine;

public class ExplorationDifficultChoicePopup : DialogComponent
{
    public UILabel m_mapNameLabel;
    public UILabel m_mapNameTitleLabel;

    [Header("First Class")]
    public UIButton m_firstButton;
    public UITexture m_firstIconTexture;
    public UILabel m_levelFCLabel;
    public UILabel m_recommandFCAttackLabel;
    public UILabel m_recommandFCDeffenceLabel;

    [Header("Second Class")]
    public UIButton m_secondButton;
    public UITexture m_secondIconTexture;
    public UILabel m_levelSCLabel;
    public UILabel m_recommandSCAttackLabel;
    public UILabel m_recommandSCDeffenceLabel;

    private MapTable.MapInfo m_firstMap = null;
    private MapTable.MapInfo m_secondMap = null;

    /// <summary>
    /// Color given to the defence labels of unlocked tiers; locked tiers get the label's original
    /// color, saved in Awake.
    /// </summary>
    private Color m_deffenceColor = new Color(1f, 1f, 1f, 1f);
    private Color m_defaultDeffenceColor;

    private ExplorationChoiceDialog m_dialog;

    void Awake()
    {
        base.Awake();
        // Read from the first tier's label before SetData overwrites it; the locked state of both
        // tiers restores this value.
        m_defaultDeffenceColor = m_recommandFCDeffenceLabel.color;
    }

    public void OnClickFirstClass()
    {
        SelectMap(m_firstMap);
    }

    public void OnClickSecondClass()
    {
        SelectMap(m_secondMap);
    }

    private void SelectMap(MapTable.MapInfo selectMapInfo)
    {
        // Needs SetData to have run first, since m_dialog is assigned only there. The dialog is
        // told about the choice before the popup fades.
        m_dialog.OnSelectMap(selectMapInfo);
        fadeOutEffect(0f);
    }

    public void SetData(ExplorationChoiceDialog dialog, MapTable.MapInfo firstMap, MapTable.MapInfo secondMap, bool isFirstUnlock, bool isSecondUnlock)
    {
        m_firstMap = firstMap;
        m_secondMap = secondMap;
        m_dialog = dialog;
        // The name and title come from the first map only; the second map's name is not shown.
        m_mapNameLabel.text = firstMap.DisplayName;
        m_mapNameTitleLabel.text = firstMap.MapDescTitle;

        m_firstButton.isEnabled = isFirstUnlock;
        // Locked icons get a different tint from the plain white used for unlocked ones.
        m_firstIconTexture.color = isFirstUnlock ? UIUnitConverter.HexToColor("ffffffff") : UIUnitConverter.HexToColor("0096FFFF");
        // The tier number is fixed, 1 here and 2 for the second tier, and is inserted into the
        // grade format string.
        m_levelFCLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationInGameGrade), 1);
        m_recommandFCAttackLabel.text = GetAttackString(firstMap.RecommendInfo.RecommendOffence, Engine.Instance.Player.Stat.FinalOffenceValue, isFirstUnlock);
        // Decoration sprites under the attack label appear only while the tier is locked.
        SetDeco(isFirstUnlock, m_recommandFCAttackLabel);
        m_recommandFCDeffenceLabel.text = GetDeffeceString(firstMap, firstMap.RecommendInfo.RecommendDeffence, Engine.Instance.Player.Stat.FinalDefenceValue, isFirstUnlock);
        m_recommandFCDeffenceLabel.color = isFirstUnlock ? m_deffenceColor : m_defaultDeffenceColor;


        m_secondButton.isEnabled = isSecondUnlock;
        m_secondIconTexture.color = isSecondUnlock ? UIUnitConverter.HexToColor("ffffffff") : UIUnitConverter.HexToColor("0096FFFF");
        m_levelSCLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationInGameGrade), 2);
        m_recommandSCAttackLabel.text = GetAttackString(secondMap.RecommendInfo.RecommendOffence, Engine.Instance.Player.Stat.FinalOffenceValue, isSecondUnlock);
        SetDeco(isSecondUnlock, m_recommandSCAttackLabel);
        m_recommandSCDeffenceLabel.text = GetDeffeceString(secondMap, secondMap.RecommendInfo.RecommendDeffence, Engine.Instance.Player.Stat.FinalDefenceValue, isSecondUnlock);
        m_recommandSCDeffenceLabel.color = isSecondUnlock ? m_deffenceColor : m_defaultDeffenceColor;

    }

    /// <summary>
    /// Turns every child sprite of the label on when locked and off when unlocked. Inactive
    /// children are included, so hidden sprites can be turned back on. Both tiers pass their own
    /// flag despite the parameter name.
    /// </summary>
    void SetDeco(bool isFirstUnlock, UILabel label)
    {
        var decos = label.GetComponentsInChildren<UISprite>(true);
        foreach(var item in decos)
        {
            item.gameObject.SetActive(!isFirstUnlock);
        }
    }

    private string GetDeffeceString(MapTable.MapInfo mapInfo, int recommendDeffence, int defenceValue, bool isUnlock)
    {
        string value = string.Empty;

        if (!isUnlock)
        {
            // Only locked tiers look up the previous map, and its display name fills the unlock
            // message.
            var previous = MapTable.Get(new ServerLibrary.Packets.MapID(mapInfo.PreviousMap));
            value = string.Format(GetStringFormat(mapInfo), previous.DisplayName);
        }
        else
            value = GetRecommandString(UIStringDatas.StringData.RecommendDeffence, recommendDeffence, defenceValue);

        return value;
    }

    private string GetAttackString(int recommendAttack, int playerAttack, bool isUnlock)
    {
        string value = string.Empty;

        if(!isUnlock)
            value = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationInGameUnlock);
        else
        {
            value = GetRecommandString(UIStringDatas.StringData.RecommendOffence, recommendAttack, playerAttack);            
        }

        return value;
    }

    /// <summary>
    /// Grade D maps use the plain stage unlock wording; every other grade uses the elite stage
    /// wording.
    /// </summary>
    private string GetStringFormat(MapTable.MapInfo mapInfo)
    {
        if(mapInfo.Grade == GradeType.D)
            return UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationInGameUnlockStage);
        else
            return UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationInGameUnlockEliteStage);
    }

    private string GetRecommandString(UIStringDatas.StringData recommendDeffence, int standard, int value)
    {
        string colorString = TextColorChanger(standard, value);
        string result = string.Empty;

        // Builds text such as 'label : [FFA012]100[-]', an NGUI color tag around the recommended
        // value. The player's own value only picks the color and is not printed.
        result = UIStringDatas.GetStringData(recommendDeffence) + " : [" + colorString + "]" + standard + "[-]";

        return result;
    }

    /// <summary>
    /// Compares the player's value with the recommendation plus 5%. For standard 100 the cut is
    /// 105: value 110 returns the first code, values from 100 to 105 return the second, and
    /// anything under 100 returns the third.
    /// </summary>
    private string TextColorChanger(int standard, int value)
    {
        float temp = standard * 1.05f;
        if(temp < value)
            return "67AD20";
        else if(standard <= value && temp >= value)
            return "FFA012";
        return "C82D22";
    }
}
