/*
 * A character detail panel, likely built for NGUI, that shows a creature's stats, level, title,
 * royal rank, kingdom stones and elemental powers, and shows tooltips for the title and rank.
 * Awake fills the fixed name labels once and starts the detail dialog faded out.
 * SetCharacterDetailInfo clears the value labels through ResetAllData and then rebuilds them from
 * a CreatureStat and a CreatureInfo. It also stores the equipped title id and royal rank info,
 * which OnButtonPress later reads to build tooltips. OnClickArrow slides the container and fades
 * the dialog in or out, and OnButtonRelease and fadeOutEffect dispose the open tooltip.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script;
using ServerLibrary.Packets;

public class CharacterInfoDetail : MonoBehaviour
{
    /// <summary>
    /// Root object that OnClickArrow moves between local y 0 and y 531 when the details are shown
    /// or hidden.
    /// </summary>
    public GameObject container;
  
    public UILabel m_attackTitleLabel;
    public UILabel m_deffenceTitleLabel;
    public UILabel m_hpTitleLabel;
    public UILabel m_LevelTitleLabel;
    public UILabel m_titleTitleLabel;
    public UILabel m_royalTitleLabel;

    public UILabel m_attackDataLabel;
    public UILabel m_deffenceDataLabel;
    public UILabel m_hpDataLabel;
    public UILabel m_titleDataLabel;
    public UILabel m_royalDataLabel;
    public UILabel m_levelDataLabel;

    public UILabel m_offenceTitle;
    public UILabel m_deffenceTitle;
    public UILabel m_resistanceTitle;

    /// <summary>
    /// Each *Data label holds a multi-line list of stat names built in Awake, and the *Value label
    /// with the same suffix holds one line per name, filled in SetCharacterDetailInfo. The line
    /// order of each pair must match, or values appear next to the wrong names.
    /// </summary>
    public UILabel m_offenceData;
    public UILabel m_defenceData;
    public UILabel m_resistanceData;
    public UILabel m_offenceData2;
    public UILabel m_defenceData2;
    public UILabel m_resistanceData2;
    public UILabel m_offenceData3;
    public UILabel m_defenceData3;

    /// <summary>
    /// These two labels and m_kingdomstoneValue are built by appending one line per kingdom stone,
    /// so they must be emptied before each refill.
    /// </summary>
    public UILabel m_kingdomstoneData;
    public UILabel m_kingdomstoneSubData;

    public UILabel m_offenceValue;
    public UILabel m_defenceValue;
    public UILabel m_resistanceValue;
    public UILabel m_offenceValue2;
    public UILabel m_defenceValue2;
    public UILabel m_resistanceValue2;
    public UILabel m_offenceValue3;
    public UILabel m_defenceValue3;
    public UILabel m_kingdomstoneValue;

    /// <summary>
    /// Holds the tooltip that is currently shown. OnButtonPress refuses to open another while this
    /// field holds a value.
    /// </summary>
    public TooltipRenderer m_tooltip;

    public UITextureLoaderFromAssetBundle m_titleSprite;
    public UISprite m_royalSprite;

    /// <summary>
    /// Tracks whether the detail dialog is expanded. It starts false to match the fade-out that
    /// Awake requests.
    /// </summary>
    private bool m_characterInfoState = false;
    public GameObject detailInfoDialog;
    public GameObject m_detailShowButtonArrow;

    public LevelBackground m_levelBackground;

    /// <summary>
    /// Copied from the target in SetCharacterDetailInfo. Here -1 means no title is equipped, and
    /// OnButtonPress uses this to choose the tooltip text.
    /// </summary>
    private int EquippedTitleid = -1;
    /// <summary>
    /// Kept from the last SetCharacterDetailInfo call so the royal rank tooltip can read its
    /// OptionID and Rank.
    /// </summary>
    private RoyalRankInfo royalInfo;

    //엘리멘탈 정보창/////////////////////////////
    public UILabel m_elementalLabel;
    public UILabel m_elementalValuelLabel;
    public UILabel m_elementalLabel2;
    public UILabel m_elementalValuelLabel2;
    public UILabel m_elementalSelectTitleLabel;
    public UILabel m_elementalSelectInfoLabel;
    public UISprite m_elementalSprite;
    ///////////////////////////////////////////

    void Awake()
    {
        m_attackTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower);
        m_deffenceTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower);
        m_hpTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.HealthPower);
        // Picks the guardian or normal level title by comparing the local player's level with the
        // Max_Class_Level formula value. SetCharacterDetailInfo sets this label again using the
        // displayed target's level.
        m_LevelTitleLabel.text = Engine.Instance.PlayerInfo.Level > new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value) ? UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianLevelText) : UIStringDatas.GetStringData(UIStringDatas.StringData.LevelText);
        m_titleTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Designation);
        m_royalTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RoyalRank);
        
        m_offenceTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Attack);
        m_deffenceTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Deffence);
        m_resistanceTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Resistance);
        // Each name list is joined with "\n" so that one label shows several rows. The values in
        // SetCharacterDetailInfo are joined the same way and in the same order.
        m_offenceData.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncOffence_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncOffenceToBoss_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncOffenceToRaid_Percent);
        m_defenceData.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncDefence_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncDefenceToBoss_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncDefenceToRaid_Percent);
        m_resistanceData.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecPoisonTime_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecFlameTime_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecFrostTime_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecElectricTime_Percent);
        m_offenceData2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncDamage_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_Reflect_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncSkillDamage_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecCooltime_Percent);
        m_defenceData2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecDamage_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncMaxHp_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncHpPerSec) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncHpOnHit);
        m_offenceData3.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncAttackSpeed_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncCriticalHit_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncCriticalDamage_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_InAccuracyRate_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncAttackStability_Percent);
        m_defenceData3.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncMoveSpeed_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncCriticalResist_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecCriticalDamage_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_DecCriticalAvoid_Percent);
        m_resistanceData2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_PoisoningDebuffImmun_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_FlameDebuffImmun_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_FrostDebuffImmun_Percent) + "\n" +
            UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_ElecticDebuffImmun_Percent);

         // Fire and wood share the first elemental label and water uses the second. The value
         // labels in SetCharacterDetailInfo follow the same split.
         m_elementalLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalAllPowerFire) + "\n" + UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalAllPowerWood);
         m_elementalLabel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalAllPowerWater);

        m_elementalSelectTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectElementalPower);

        // Starts the dialog fading toward transparent so that it matches m_characterInfoState
        // being false.
        SetCharacterInfoAlpha(false);
    }

    /// <summary>
    /// Fills every value label from the given stat block and creature. ResetAllData runs first so
    /// that appended text and optional fields do not keep data from an earlier call. The method
    /// also sets EquippedTitleid and royalInfo for the tooltips, and it creates a temporary mock
    /// creature to read elemental values.
    /// </summary>
    public void SetCharacterDetailInfo(CreatureStat stat, CreatureInfo target)
    {
        // Must come before the kingdom stone loop, which appends with +=. Without it, stones from
        // a previous target would pile up, and a missing title or icon would keep the old one.
        ResetAllData();

        m_attackDataLabel.text = stat.FinalOffenceValue.ToString();
        m_deffenceDataLabel.text = stat.FinalDefenceValue.ToString();
        m_hpDataLabel.text = stat.TotalMaxHp.IntString();
        
        // PercentRaw uses 10000 as the baseline, so subtracting it shows only the bonus. For
        // example, a PercentRaw of 11500 is passed to ToFloatString as 1500. Boss and raid bonuses
        // are printed straight from their own values.
        m_offenceValue.text = ValueBlock.ToFloatString(stat.TotalOffence.PercentRaw - 10000) + "%\n" +
                                                                  stat.IncOffenceToBossPercent.FloatString() + "%\n" +
                                                                  stat.IncOffenceToRaidPercent.FloatString() + "%";
        m_defenceValue.text = ValueBlock.ToFloatString(stat.TotalDefence.PercentRaw - 10000) + "%\n" +
                                                                  stat.IncDefenceToBossPercent.FloatString() + "%\n" +
                                                                  stat.IncDefenceToRaidPercent.FloatString() + "%";

        // The all-debuff reduction is added to each element-specific reduction. With all = 1000
        // and poison = 500, the poison row is formatted from 1500. Longs hold the raw sums.
        long allPerAdd1 = stat.AllDebuffDecreaseTimePercent.Raw;
        long poisonAdd1 = stat.PoisonDecreaseTimePercent.Raw + allPerAdd1;
        long flameAdd1 = stat.FlameDecreaseTimePercent.Raw + allPerAdd1;
        long frostAdd1 = stat.FrostDecreaseTimePercent.Raw + allPerAdd1;
        long electricAdd1 = stat.ElectricDecreaseTimePercent.Raw + allPerAdd1;

        m_resistanceValue.text = ValueBlock.ToFloatString(poisonAdd1) + "%\n" +
                                                                     ValueBlock.ToFloatString(flameAdd1) + "%\n" +
                                                                     ValueBlock.ToFloatString(frostAdd1) + "%\n" +
                                                                     ValueBlock.ToFloatString(electricAdd1) + "%";
        m_offenceValue2.text = stat.IncDamagePercent.FloatString() + "%\n" +
                                                                   stat.ReflectPercent.FloatString() + "%\n" +
                                                                   stat.IncSkillDamagePercent.FloatString() + "%\n" +
                                                                   stat.DecCooltimePercent.FloatString() + "%";
        // Max HP uses the same minus-10000 baseline as offence. The last two rows, HP per second
        // and HP on hit, are flat amounts, so they get no "%" suffix.
        m_defenceValue2.text = stat.DecDamagePercent.FloatString() + "%\n" +
                                                                   ValueBlock.ToFloatString(stat.TotalMaxHp.PercentRaw - 10000) + "%\n" +
                                                                   stat.IncHpPerSec.FloatString() + "\n" +
                                                                   stat.IncHpPerHit.FloatString() ;
        // Attack speed subtracts the 10000 baseline. Accuracy instead adds 10000 to the raw bonus,
        // so a raw 500 shows as 10500, which is the base plus the bonus. Attack stability is
        // passed to ToFloatString directly as a raw value.
        m_offenceValue3.text = ValueBlock.ToFloatString(stat.AttackSpeed.PercentRaw - 10000) + "%\n" +
                                                                    stat.CriticalHitPercent.FloatString() + "%\n" +
                                                                    stat.IncCriticalDamagePercent.FloatString() + "%\n" +
                                                                    ValueBlock.ToFloatString(stat.IncHitRatePercent.Raw + 10000) + "%\n" +
                                                                    ValueBlock.ToFloatString(stat.LimitedAttackStabilityPercent) + "%";
        // Move speed is shown as the bonus above the 10000 baseline, and the other rows are
        // printed as they are.
        m_defenceValue3.text = ValueBlock.ToFloatString(stat.MoveSpeed.PercentRaw - 10000) + "%\n" +
                                                                    stat.CriticalResistPercent.FloatString() + "%\n" +
                                                                    stat.DecCriticalDamagePercent.FloatString() + "%\n" +
                                                                    stat.AvoidPercent.FloatString() + "%";

        // Debuff immunity follows the same pattern as the debuff time reductions above: the
        // general immunity raw value is added to each element's own value before formatting.
        long allPerAdd2 = stat.DebuffImmunPercent.Raw;
        long poisonAdd2 = stat.PoisoningDebuffImmunPercent.Raw + allPerAdd2;
        long flameAdd2 = stat.FlameDebuffImmunPercent.Raw + allPerAdd2;
        long frostAdd2 = stat.FrostDebuffImmunPercent.Raw + allPerAdd2;
        long electricAdd2 = stat.ElectricDebuffImmunPercent.Raw + allPerAdd2;

        m_resistanceValue2.text = ValueBlock.ToFloatString(poisonAdd2) + "%\n" +
                                                                     ValueBlock.ToFloatString(flameAdd2) + "%\n" +
                                                                     ValueBlock.ToFloatString(frostAdd2) + "%\n" +
                                                                     ValueBlock.ToFloatString(electricAdd2) + "%";

        // Levels above the class cap are shown as guardian levels counted from the cap. With a cap
        // of 70 and a RawValue of 75, the label shows 5. The background receives the full level in
        // both branches.
        if (target.Level > new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value))
        {
            m_levelDataLabel.text = (target.Level.RawValue - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value).ToString();
            m_LevelTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianLevelText);
            m_levelBackground.SetData(target.Level);
        }
        else
        {
            m_levelDataLabel.text = target.Level.ToString();
            m_LevelTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LevelText);
            m_levelBackground.SetData(target.Level);
        }

        // Stored even when it is -1, so the title tooltip always reflects the creature shown last.
        EquippedTitleid = target.EquippedTitle;
        // For -1, the no-title text set by ResetAllData stays. For an id with no table entry, the
        // no-title text is written again.
        if (target.EquippedTitle != -1)
        {
            TitleInfo title_info = MissionTable.GetTitle(target.EquippedTitle);
            if (title_info == null)
            {
                m_titleDataLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailNoTitle);
            }
            else
            {
                m_titleDataLabel.text = title_info.Name;
            }
        }

        // The name falls back to the no-rank text when it is null or empty. The icon is set only
        // when IconURL is non-empty, which otherwise leaves the null sprite name from
        // ResetAllData.
        royalInfo = MissionTable.GetRoyalRankInfo(target.RoyalRank);
        if (string.IsNullOrEmpty(royalInfo.Name))
        {
            m_royalDataLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NoRoyalRank);
        }
        else
        {
            m_royalDataLabel.text = royalInfo.Name;
        }

        if(!string.IsNullOrEmpty(royalInfo.IconURL))
        {
            m_royalSprite.spriteName = royalInfo.IconURL;
        }        
 
        if (target.KingdomStoneLevelInfos != null)
        {
            int kingdomstoneCount = 0;
            // Entries with a negative level are skipped. kingdomstoneCount counts only the entries
            // actually shown, so a "\n" is added before every shown stone except the first, which
            // keeps the name, description and value lines aligned across the three labels.
            foreach (KingdomStoneLevelInfo info in target.KingdomStoneLevelInfos)
            {
                if (info.Level.m_value < 0)
                    continue;

                if(kingdomstoneCount != 0)
                {
                    m_kingdomstoneData.text += "\n";
                    m_kingdomstoneSubData.text += "\n";
                    m_kingdomstoneValue.text += "\n";
                }
                KingdomStoneTableInfo stoneInfo = KingdomStoneTable.GetInfo(info.KingdomStoneID);
                m_kingdomstoneData.text += stoneInfo.Name;

                // The stone's option depends on its level. The option's description and value are
                // appended to the sub-data and value labels.
                OptionTableInfo optionInfo = OptionTable.GetInfo(stoneInfo.GetOption(info.Level));

                m_kingdomstoneSubData.text += optionInfo.GetDesc(1, false);
                m_kingdomstoneValue.text += optionInfo.GetValue(1, false);
                kingdomstoneCount++;
            }
        }

        if (target != null)
        {
            // Builds a mock creature only to read its computed elemental values and type. Its
            // GameObject is destroyed at the end of this block.
            CreatureScript script = Engine.Instance.InstantiateMockCreature(target);
            if (script != null)
            {
                int _firePower = 0;
                int _waterPower = 0;
                int _forestPower = 0;

                _firePower = script.FireElementalValue;
                _waterPower = script.WaterElementalValue;
                _forestPower = script.WoodElementalValue;

                // The "#,##0" format adds group separators and always prints at least one digit,
                // so 12345 prints as 12,345 in a culture that uses commas, and 0 prints as 0. Fire
                // and wood share the first label and water uses the second, matching the names
                // from Awake.
                m_elementalValuelLabel.text = _firePower.ToString("#,##0") + "\n" + _forestPower.ToString("#,##0");
                m_elementalValuelLabel2.text = _waterPower.ToString("#,##0");

                // A chosen element gets its icon and a colored name. None passes -1 to the icon
                // lookup and shows the no-element text behind a color tag.
                if (script.ElementalType != ElementalType.None)
                {
                    m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)script.ElementalType);
                    m_elementalSelectInfoLabel.text = SetElementalString(script.ElementalType);
                }
                else
                {
                    m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
                    m_elementalSelectInfoLabel.text = "[8C8B8AFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPowerSetNone);
                }                

                Destroy(script.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns the element's localized name, prefixed with a color tag for the UILabel. None, and
    /// any value without a case, return an empty string.
    /// </summary>
    private string SetElementalString(ElementalType type)
    {
        string tempValue = string.Empty;

        switch(type)
        {
            case ElementalType.None:
                return string.Empty;
            case ElementalType.FireElemental:
                tempValue = "[FF4A4AFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPowerFire);
                break;
            case ElementalType.WaterElemental:
                tempValue = "[3DC7FFFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPowerWater);
                break;
            case ElementalType.WoodElemental:
                tempValue = "[9EFF5BFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPowerWood);
                break;
        }

        return tempValue;
    }

    private void SetTransform(int kingdomstoneCount)
    {
    }

    /// <summary>
    /// Puts the labels that SetCharacterDetailInfo may skip or append to back into their empty
    /// state, and clears the title texture and royal sprite. The multi-row stat labels not listed
    /// here are fully overwritten by every call.
    /// </summary>
    private void ResetAllData()
    {
        m_attackDataLabel.text = "-";
        m_deffenceDataLabel.text = "-";
        m_hpDataLabel.text = "-";
        m_titleDataLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailNoTitle);
        m_royalDataLabel.text = "-";
        m_kingdomstoneData.text = string.Empty;
        m_kingdomstoneSubData.text = string.Empty;
        m_offenceValue.text = string.Empty;
        m_defenceValue.text = string.Empty;
        m_resistanceValue.text = string.Empty;
        m_kingdomstoneValue.text = string.Empty;

        m_titleSprite.SetTextureName(null);
        m_royalSprite.spriteName = null;
    }

#region UI event
    /// <summary>
    /// Branches on the state before it flips: an expanded panel tweens back to the origin and turns
    /// the arrow to 90 degrees, and a collapsed one tweens to y 531 and turns it to -90. The state
    /// is then flipped and the dialog fades to match it.
    /// </summary>
    public void OnClickArrow()
    {
        if (m_characterInfoState == true)
        {
            TweenPosition tween_position = TweenPosition.Begin(container, 0.1f, new Vector3(0f, 0f, 0f));
            tween_position.method = UITweener.Method.EaseInOut;
            m_detailShowButtonArrow.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        }
        else
        {
            TweenPosition tween_position = TweenPosition.Begin(container, 0.1f, new Vector3(0f, 531f, 0f));
            tween_position.method = UITweener.Method.EaseInOut;
            m_detailShowButtonArrow.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        }
        m_characterInfoState = !m_characterInfoState;

        SetCharacterInfoAlpha(m_characterInfoState);
    }

    /// <summary>
    /// Setting from after Begin makes each fade run over the full 0.2 seconds from the opposite
    /// end, even if an earlier fade had not finished.
    /// </summary>
    public void SetCharacterInfoAlpha(bool state)
    {
        if (state)
        {
            TweenAlpha tweenAlpha = TweenAlpha.Begin(detailInfoDialog, 0.2f, 1);
            tweenAlpha.from = 0;
        }
        else
        {
            TweenAlpha tweenAlpha = TweenAlpha.Begin(detailInfoDialog, 0.2f, 0);
            tweenAlpha.from = 1;
        }
    }

    /// <summary>
    /// Pressing the title or royal label opens one tooltip under that label. Any other target, or a
    /// press while m_tooltip is already set, does nothing.
    /// </summary>
    public void OnButtonPress(GameObject target)
    {
        if (target == m_titleDataLabel.gameObject)
        {
            if (m_tooltip != null)
                return;

            string descText = string.Empty;

            UIContainer container = Engine.Instance.UIContainer;

            // With a title equipped, its option's description is shown on one line by replacing
            // newlines with spaces. A title with option id -1 uses a fixed tooltip string, and
            // having no title uses a second one.
            if (EquippedTitleid != -1)
            {
                OptionTableInfo optionInfo;
                int option_id = MissionTable.GetTitle(EquippedTitleid).OptionID;
                if (option_id != -1)
                {
                    optionInfo = OptionTable.GetInfo(new OptionTableID(OptionTableID.OptionCat.Item, option_id));
                    descText = optionInfo != null ? optionInfo.GetDescAppendValue(true).Replace("\n", " ") : string.Empty;
                }
                else
                {
                    descText = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailEquippedTootip1);
                }
            }
            else
            {
                descText = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailEquippedTootip2);
            }

            // The tooltip is created at an offset from the label's world position, then parented
            // to the label with a zero local position, so it ends up at the label's origin and
            // moves with it.
            m_tooltip = container.CreateTooltipRenderer(descText, (int)target.transform.position.x + 10, (int)target.transform.position.y + 80, true);
            m_tooltip.transform.parent = target.transform;
            m_tooltip.transform.localPosition = Vector3.zero;
        }
        else if (target == m_royalDataLabel.gameObject)
        {
            if (m_tooltip != null)
                return;

            string descText = string.Empty;

            UIContainer container = Engine.Instance.UIContainer;

            {
                // The tooltip text comes from royalInfo, as stored by the last
                // SetCharacterDetailInfo call. If its option is not in the table, no tooltip is
                // created.
                OptionTableInfo optionInfo = OptionTable.GetInfo(new OptionTableID(OptionTableID.OptionCat.Item, royalInfo.OptionID));
                if (optionInfo == null)
                    return;

                // Ranks above 1 show the option description with its values. Rank 1 and lower show
                // a fixed royal rank tooltip text.
                descText = royalInfo.Rank > 1 ? optionInfo.GetDescAppendValue(false) : UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterDetailRoyalRankTootip);                
            }

            m_tooltip = container.CreateTooltipRenderer(descText, (int)target.transform.position.x + 10, (int)target.transform.position.y + 80, true);
            m_tooltip.transform.parent = target.transform;
            m_tooltip.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Releasing either tooltip label disposes the open tooltip. This method does not clear the
    /// m_tooltip field itself.
    /// </summary>
    public void OnButtonRelease(GameObject target)
    {
        if (target == m_titleDataLabel.gameObject || target == m_royalDataLabel.gameObject)
        {
            if (m_tooltip == null)
                return;

            m_tooltip.DisposeDialog();
        }
    }
#endregion

    /// <summary>
    /// Disposes any open tooltip, for example when the panel fades out.
    /// </summary>
    protected void fadeOutEffect()
    {
        if (m_tooltip != null)
        {
            m_tooltip.DisposeDialog();
        }
    }
}
