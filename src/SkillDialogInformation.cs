/*
 * Fills one skill detail panel in two modes. SetData shows an ordinary skill: its icon, the learn
 * condition, the before and after descriptions, and the seal information. SetDataMastery reuses
 * the same title and description labels for a mastery slot, and hides the skill icon, seal slot
 * and seal text. Both modes write the shared labels, so SetData writes the default titles back and
 * switches the mastery block off every time. MakeSealDesc builds the seal text from the lines of
 * MakeSealEffectDesc and wraps them in one NGUI color tag.
 */
using Assets.Script.Engine;
using UnityEngine;

public class SkillDialogInformation : MonoBehaviour
{
    public UITextureLoaderFromAssetBundle m_skillIconTexture;
    public GameObject m_skillIconSealSlot;
    public UITextureLoaderFromAssetBundle m_skillIconSealIcon;
    public UILabel titleLabel;
    public UILabel subTitleLabel;

    public UILabel skillInfoTitleBeforeLabel;
    public UILabel skillInfoDescBeforeLabel;
    public UILabel skillInfoTitleAfterLabel;
    public UILabel skillInfoDescAfterLabel;

    public UILabel sealDescLabel;
    /// <summary>
    /// These three colors go into the seal text as six-digit hex color tags. The title color is for
    /// the heading line, the emphasize color is for the line that matches the current seal
    /// attribute, and the default color is for every other line.
    /// </summary>
    public Color sealHelpTitleColor;
    public Color SealHelpDefaultColor;
    public Color SealHelpEmphasizeColor;

    [Header("Mastery Icon")]
    public UITextureLoaderFromAssetBundle m_skillMasteryIcon;

    public GameObject m_skillMasteryGo;
    public UITextureLoaderFromAssetBundle m_skillMasteryAttributeIcon;

    public GameObject m_skillMasteryLock;


    public void Start()
    {
        // These titles are also rewritten at the end of SetData. Only later calls can undo what
        // SetDataMastery puts into these labels.
        skillInfoTitleBeforeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillInfoTitle);
        skillInfoTitleAfterLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillBeforeAfterTitle);
    }

    /// <summary>
    /// hasSealSlot is both a flag and a type. -1 means the skill has no seal slot; 0 to 3 choose
    /// which seal attributes MakeSealEffectDesc lists. requireLevel is shown only when
    /// learnPossible is false.
    /// </summary>
    public void SetData(string iconURL, bool learnPossible, int requireLevel, string name, string beforeDesc, string afterDesc,
        int hasSealSlot, BuffAttribute sealAttribute, string sealIconSpriteName)
    {
        // skill icon
        m_skillIconTexture.gameObject.SetActive(true);
        m_skillIconTexture.SetTextureName(iconURL);

        // name
        titleLabel.text = name;
        subTitleLabel.gameObject.SetActive(true);
        // The subtitle stays active even when learning is possible; it is just emptied. For
        // example, learnPossible false and requireLevel 30 put Util.MakeReadableLevel(30) into the
        // SkillAcquirementCondition format string.
        subTitleLabel.text = learnPossible
            ? string.Empty
            : string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillAcquirementCondition), Util.MakeReadableLevel(requireLevel));

        // content(description)
        skillInfoDescBeforeLabel.text = beforeDesc;

        // A null or empty afterDesc hides both the after title and its text. The label keeps its
        // old text but stays hidden until a later call with a description turns it back on.
        if (string.IsNullOrEmpty(afterDesc))
        {
            skillInfoTitleAfterLabel.gameObject.SetActive(false);
            skillInfoDescAfterLabel.gameObject.SetActive(false);
        }
        else
        {
            skillInfoTitleAfterLabel.gameObject.SetActive(true);
            skillInfoDescAfterLabel.gameObject.SetActive(true);
            skillInfoDescAfterLabel.text = afterDesc;
        }

        // sealslot check // skill seal
        bool sealAttached = UIUnitConverter.CheckSealEffectEnable(hasSealSlot, sealAttribute);
        // The seal icon texture is set even when sealAttached is false, so the icon is ready while
        // its slot object stays hidden.
        m_skillIconSealSlot.SetActive(sealAttached);
        m_skillIconSealIcon.SetTextureName(sealIconSpriteName);
        // With no slot (-1), the label is hidden and MakeSealDesc also returns an empty string, so
        // no stale text is left behind.
        sealDescLabel.gameObject.SetActive(hasSealSlot != -1);
        sealDescLabel.text = MakeSealDesc(sealAttribute, hasSealSlot);

        // SetDataMastery_Normal
        m_skillMasteryGo.SetActive(false);

        // SetDataMastery puts the mastery titles into these two labels, so they are written back
        // here for a normal skill.
        skillInfoTitleBeforeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillInfoTitle);
        skillInfoTitleAfterLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkillBeforeAfterTitle);
    }

    /// <summary>
    /// usePossibleType is the same value as hasSealSlot. -1 gives no text; any other value wraps
    /// the lines from MakeSealEffectDesc in the default color.
    /// </summary>
    private string MakeSealDesc(BuffAttribute sealAttribute, int usePossibleType)
    {
        if (usePossibleType == -1)
        {
            return string.Empty;
        }

        // color
        string defaultColor = ColorUtility.ToHtmlStringRGB(SealHelpDefaultColor);

        // desc
        string[] attributeDescs = MakeSealEffectDesc(sealAttribute, usePossibleType);
        // ColorUtility.ToHtmlStringRGB gives six hex digits without a '#'. For example, white
        // gives "[FFFFFF]line1\nline2[-]", and the inner per-line tags override this outer color.
        return "[" + defaultColor + "]" + string.Join("\n", attributeDescs) + "[-]";
    }

    /// <summary>
    /// Each line comes from a format string that receives one hex color, so the attribute that
    /// matches effect stands out in the emphasize color. Type 3 lists all three attributes with no
    /// closing line. Types 0 to 2 list only their own attribute and then a failure line.
    /// </summary>
    private string[] MakeSealEffectDesc(BuffAttribute effect, int usePossibleType)
    {
        string defaultColor = ColorUtility.ToHtmlStringRGB(SealHelpDefaultColor);

        // 폭발-냉기-뇌전형 모두 사용 가능
        if (usePossibleType == 3)
        {
            string[] returnValue = new string[4];
            returnValue[0] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescTitle), ColorUtility.ToHtmlStringRGB(sealHelpTitleColor));

            returnValue[1] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescFrame),
                effect == BuffAttribute.Flame ? ColorUtility.ToHtmlStringRGB(SealHelpEmphasizeColor) : defaultColor);

            returnValue[2] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescElectric),
                effect == BuffAttribute.Electric ? ColorUtility.ToHtmlStringRGB(SealHelpEmphasizeColor) : defaultColor);

            // Frost and Freezing both count as the frost attribute, so either one highlights this
            // line.
            returnValue[3] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescFrost),
                ( effect == BuffAttribute.Frost ||  effect == BuffAttribute.Freezing ) ? ColorUtility.ToHtmlStringRGB(SealHelpEmphasizeColor) : defaultColor);

            return returnValue;
           
        }

        // For example, usePossibleType 1 with effect Freezing gives: the title, the frost line in
        // the emphasize color, and the failure line in the default color.
        string[] result = new string[3];
        result[0] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescTitle), ColorUtility.ToHtmlStringRGB(sealHelpTitleColor));

        switch (usePossibleType)
        {
            case 0: // 폭발형만
                result[1] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescFrame),
                effect == BuffAttribute.Flame ? ColorUtility.ToHtmlStringRGB(SealHelpEmphasizeColor) : defaultColor);
                break;

            case 1: // 냉기형만
                result[1] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescFrost),
                (effect == BuffAttribute.Frost || effect == BuffAttribute.Freezing) ? ColorUtility.ToHtmlStringRGB(SealHelpEmphasizeColor) : defaultColor);
                break;

            case 2: // 뇌전형만
                result[1] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescElectric),
                effect == BuffAttribute.Electric ? ColorUtility.ToHtmlStringRGB(SealHelpEmphasizeColor) : defaultColor);
                break;
        }

        // In the single-attribute cases, the failure line is always last and always uses the
        // default color.
        result[2] = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SkillSealDescFailed), ColorUtility.ToHtmlStringRGB(SealHelpDefaultColor));

        return result;
    }

    /// <summary>
    /// useSPcount against require_SP decides whether the slot counts as set. masteryData decides
    /// between a locked placeholder and the chosen mastery's icon, name and description.
    /// masterSlotIdx only changes the text shown for an unset slot.
    /// </summary>
    public void SetDataMastery(int tabIdx, int useSPcount, int require_SP, SkillMasteryTable.SkillMasteryData masteryData, string attributeName, int masterSlotIdx)
    {
        // For example, useSPcount 4 and require_SP 5 give true, and the slot shows the "none" text
        // instead of the table description.
        bool isNoneSetMastery = useSPcount < require_SP;

        this.m_skillMasteryGo.SetActive(true);

        // With no chosen mastery, the panel shows the lock and the mastery type name from the
        // table row for this class, tab and SP amount, and blanks the descriptions.
        if (masteryData == null)
        {
            SkillMasteryTable.SkillMasteryData data = SkillMasteryTable.GetSkillMasteryData(Engine.Instance.PCClassID, tabIdx , require_SP);

            this.m_skillMasteryIcon.gameObject.SetActive(false);

            this.m_skillMasteryLock.SetActive(true);
            this.titleLabel.text = data.Mastery_Type_Name;
            this.skillInfoDescBeforeLabel.text = string.Empty;
            this.skillInfoDescAfterLabel.gameObject.SetActive(false);
        }
        else
        {
            this.m_skillMasteryIcon.gameObject.SetActive(true);
            this.m_skillMasteryIcon.SetTextureName(masteryData.InPattern_Icon);

            this.m_skillMasteryLock.SetActive(false);
            // The chosen mastery's description goes into the after label, while the before label
            // is filled below from the type description or the "none" text.
            LabelSetActive(this.titleLabel, true, masteryData.Mastery_Name );
            LabelSetActive(this.skillInfoDescAfterLabel, true, masteryData.Mastery_Desc);
        }

        if( !isNoneSetMastery)
        {
            SkillMasteryTable.SkillMasteryData skilMastery_data = SkillMasteryTable.GetSkillMasteryData(Engine.Instance.PCClassID, tabIdx, require_SP);

            if (skilMastery_data != null)
            {
                // MasteryTypeDesc must exactly name a member of StringData, because Enum.Parse
                // throws ArgumentException otherwise.
                UIStringDatas.StringData enumData = (UIStringDatas.StringData)System.Enum.Parse(typeof(UIStringDatas.StringData), skilMastery_data.MasteryTypeDesc);
                this.skillInfoDescBeforeLabel.text = UIStringDatas.GetStringData(enumData);
            }
        }
        else
        {
            // 슬롯별 미선택시 Description 다르게 
            string strNone = ( masterSlotIdx == 3 )? 
                UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryPartyNone) // 파티효과 
                : string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryNone), require_SP ); // 본인 효과
            // 세팅
            this.skillInfoDescBeforeLabel.text = strNone;
        }

        this.m_skillMasteryAttributeIcon.SetTextureName(attributeName);
        LabelSetActive(this.skillInfoTitleAfterLabel, true, UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryAbility )); // 스킬 능력        
        LabelSetActive(this.skillInfoTitleBeforeLabel, true, UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryExplanation));  // 스킬 설명

        // The steps below run after both branches, so they decide what is finally shown. The lock
        // appears only when too little SP is spent and no mastery is given, overriding what the
        // branches above set. The attribute icon appears only once enough SP is spent.
        this.subTitleLabel.gameObject.SetActive(false);

        // lock
        this.m_skillMasteryLock.SetActive(isNoneSetMastery && masteryData == null);

        // attribute,
        this.m_skillMasteryAttributeIcon.gameObject.SetActive(!isNoneSetMastery);

        // invalid
        this.m_skillIconTexture.gameObject.SetActive(false);
        // Skill-mode elements are switched off here. SetData turns the skill icon back on, and
        // sets the seal slot and label again, when the panel returns to a normal skill.
        this.m_skillIconSealSlot.SetActive(false);
        this.sealDescLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaving text out clears the label, because the default is an empty string.
    /// </summary>
    void LabelSetActive(UILabel label, bool isActive , string text = "")
    {
        label.gameObject.SetActive(isActive);
        label.text = text;
    }
}
