/*
 * Runs a popup where the player spends gold or gems on a guild warfare skill, previews the level
 * that spending would reach, and sends a donation request. OpenSkillLevelUpDialog loads the
 * skill's current level and exp and the per-unit cost formulas. It then resets the chosen count
 * and currency and refreshes the gauge and buttons. The max, plus and minus handlers all go
 * through AddCount, which clamps a unit count and passes the resulting cost to SetCost. SetCost
 * writes the cost into that currency's label and recomputes the gauge and button states. The cost
 * label text is also the stored state: GetCost parses it back, so each label must always hold a
 * numeric string.
 */
using UnityEngine;
using ServerLibrary.Packets.Guild;
using Assets.Script.Engine;
using Assets.Script.Common;

public class GuildWarfareSkillLevelUpPopUpDialog : DialogComponent
{
    /// <summary>
    /// [UI Manager]
    /// </summary>
    [SerializeField]
    GameObject m_objectManager;
    [SerializeField]
    UILabel m_skillLevelLabel;
    [SerializeField]
    UILabel m_skillDescLable;
    [SerializeField]
    UILabel m_expLabel;

    /// <summary>
    /// Indexed by (int)NeedPossessionType; the text is the current cost in that currency and is
    /// parsed back by GetCost.
    /// </summary>
    [SerializeField]
    UILabel[] m_costValueLabel;

    /// <summary>
    /// The max, plus and minus arrays are indexed by (int)NeedPossessionType, like the cost labels.
    /// </summary>
    [SerializeField]
    UIButton[] m_maxButton;
    [SerializeField]
    UIButton[] m_plusButton;
    [SerializeField]
    UIButton[] m_minusButton;
    [SerializeField]
    UIButton m_levelUpButton;
    [SerializeField]
    UIButton m_closeButton;

    [SerializeField]
    UIProgressBar m_expGauge;
    [SerializeField]
    UITextureLoaderFromAssetBundle m_skillIconTexture;

    private WarfareSkillType m_currentType;
    
    /// <summary>
    /// Value is the price of one unit in that currency; one unit grants the exp given by the
    /// matching Gold_Exp or Gem_Exp formula.
    /// </summary>
    private GuildFormulaTable.GuildFormulaInfo m_goldInfo;
    private GuildFormulaTable.GuildFormulaInfo m_gemInfo;

    /// <summary>
    /// Snapshot of the skill's level and exp, taken when the dialog opens and used as the starting
    /// point for every preview.
    /// </summary>
    private WarfareSkillInfo m_mySkillInfo;
    private long m_expPoint;

    /// <summary>
    /// Number of units the player has chosen; zero disables the level-up button and frees both
    /// currencies' buttons.
    /// </summary>
    private int m_addCount;
    /// <summary>
    /// Currency the units are counted in; Free until a button picks Gold or Gem.
    /// </summary>
    private NeedPossessionType m_selectType;

    protected override void Awake()
    {
        base.Awake();

        m_objectManager.SetActive(false);
        Engine.Instance.UIContainer.BlockScreen( false, 2f );
    }

    public void OpenSkillLevelUpDialog( WarfareSkillType useType )
    {
        Engine.Instance.UIContainer.DisableDimmer();

        m_objectManager.SetActive( true );

        m_currentType = useType;

        m_mySkillInfo = Engine.Instance.GuildManager.GetGuildWarFareSkillInfo(m_currentType);

        m_goldInfo = GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.GuildWarfareSkill_Need_Gold);
        m_gemInfo = GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.GuildWarfareSkill_Need_Gem);

        m_addCount = 0;
        m_selectType = NeedPossessionType.Free;

        GuildWarFareSkillInfo info = GuildWarFareSkillTable.Get(m_currentType);
        m_skillDescLable.text = info.m_desc;
        m_skillIconTexture.SetTextureName(info.m_iconURL);

        // Both labels must be reset to "0" before SetExpGauge runs, because it parses them with
        // long.Parse.
        m_costValueLabel[(int)NeedPossessionType.Gold].text = "0";
        m_costValueLabel[(int)NeedPossessionType.Gem].text = "0";

        SetExpGauge();
        SetAddButton();
        SetConfirmButton();
    }

    /// <summary>
    /// Turns each shown cost back into units (cost divided by unit price), multiplies by that
    /// currency's exp per unit, and adds the stored exp. It then spends the total down the level
    /// table. Example: stored exp 50 plus 3 gold units at 100 exp gives 350. If the current level
    /// needs 200, the total drops to 150 and the level rises by one. If the next level needs 300,
    /// the total stays at 150.
    /// </summary>
    private void SetExpGauge() 
    {
        long goldExp = Mathf.RoundToInt((GetCost( NeedPossessionType.Gold ) / m_goldInfo.Value)) * GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.GuildWarfareSkill_Gold_Exp).Value;
        long gemExp = Mathf.RoundToInt((GetCost( NeedPossessionType.Gem ) / m_gemInfo.Value)) * GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.GuildWarfareSkill_Gem_Exp).Value;

        long totalExp = m_mySkillInfo.Exp + goldExp + gemExp;
        long nextExp = 0;
        int currentLevel = m_mySkillInfo.Level;

        int totalCount = GuildWarFareSkillLevelTable.GetTableCount();
        // Each pass looks up the table row for currentLevel, which only advances when the total
        // covers it, so the number of passes is the table count minus the starting level.
        for (int i = m_mySkillInfo.Level; i < GuildWarFareSkillLevelTable.GetTableCount(); i++)
        {
            nextExp = GuildWarFareSkillLevelTable.Get(currentLevel).NextLevelExp;
            if (totalExp >= nextExp)
            {
                totalExp -= nextExp;
                currentLevel++;
            }
        }

        m_skillLevelLabel.text = string.Format("[{0}]", UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevel, currentLevel));

        // Reaching the table count means no further level exists, so the gauge is shown full with
        // the maximum-exp text instead of a ratio.
        if( currentLevel >= totalCount )
        {
            m_expGauge.value = 1.0f;
            m_expLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevelMaximumExp);
        }
        else
        {
            // nextExp is the requirement of the last level checked; for example 150 left against
            // 300 gives 0.5.
            m_expGauge.value = (totalExp <= 0) ? 0 : (float)((double)totalExp / (double)nextExp);
            m_expLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.StageClearRewardProgressbarFormat, totalExp, nextExp);
        }
    }

    /// <summary>
    /// Counts the units of one currency needed to climb from the current level and exp to the end
    /// of the level table. For each level it buys ceil(need / exp per unit) units and carries the
    /// surplus into the next level. Example: exp 50, requirement 200, 100 exp per unit gives need
    /// 150, count 2 and carry 50. A level whose requirement the carried exp already covers adds no
    /// units and leaves the carry as it is.
    /// </summary>
    private int CheckMaxLevelCount( NeedPossessionType type )
    {
        long totalExp = m_mySkillInfo.Exp;
        long nextExp = 0;
        long addExp = (type == NeedPossessionType.Gold) ? GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.GuildWarfareSkill_Gold_Exp).Value : GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.GuildWarfareSkill_Gem_Exp).Value;
        int totalCount = 0;
        for (int i = m_mySkillInfo.Level; i < GuildWarFareSkillLevelTable.GetTableCount(); i++)
        {
            nextExp = GuildWarFareSkillLevelTable.Get(i).NextLevelExp;
            if (totalExp < nextExp)
            {
                long need = nextExp - totalExp;
                float result = (float)need / (float)addExp;
                int count = Mathf.CeilToInt(result);
                // Exp bought beyond this level's need becomes the starting exp for the next level,
                // clamped so it is never negative.
                totalExp = (count * addExp) - need;
                totalExp = (totalExp > 0) ? totalExp : 0;
                totalCount += count;
            }
        }

        return totalCount;
    }
    /// <summary>
    /// The level-up button is enabled only when at least one unit has been chosen.
    /// </summary>
    private void SetConfirmButton()
    {
        bool active = true;
        if( m_addCount == 0 )
        {
            active = false;
        }
        m_levelUpButton.isEnabled = active;
    }

    /// <summary>
    /// With no units chosen, both currencies' buttons are enabled; once a count exists, only the
    /// selected currency's buttons stay enabled. Afterwards, a currency whose balance is below one
    /// unit's price is disabled whatever the selection.
    /// </summary>
    private void SetAddButton()
    {
        bool activeG = true;
        bool activeD = true;

        if( m_addCount == 0 )
        {
            activeG = true;
            activeD = true;
        }
        else if( m_selectType == NeedPossessionType.Gold )
        {
            activeG = true;
            activeD = false;
        }
        else if( m_selectType == NeedPossessionType.Gem )
        {
            activeG = false;
            activeD = true;
        }
        else
        {
            // error
            activeG = true;
            activeD = true;
        }

        // 골드 없으면.
        if( (Engine.Instance.InventoryManager.CurrentGold.RawValue < m_goldInfo.Value) )
        {
            activeG = false;
        }

        // 다이아 없으면.
        if( (Engine.Instance.InventoryManager.CurrentGem.RawValue < m_gemInfo.Value) )
        {
            activeD = false;
        }

        // One flag drives max, plus and minus together, so minus is disabled as well whenever the
        // balance falls short of one unit.
        m_maxButton[(int)NeedPossessionType.Gold].isEnabled = activeG;
        m_plusButton[(int)NeedPossessionType.Gold].isEnabled = activeG;
        m_minusButton[(int)NeedPossessionType.Gold].isEnabled = activeG;
        
        m_maxButton[(int)NeedPossessionType.Gem].isEnabled = activeD;
        m_plusButton[(int)NeedPossessionType.Gem].isEnabled = activeD;
        m_minusButton[(int)NeedPossessionType.Gem].isEnabled = activeD;
    }

    /// <summary>
    /// Returns the balance divided by the unit price, rounded to whole units and multiplied back by
    /// the price, so the result is a whole number of units; Free returns 0.
    /// </summary>
    private long GetCurrentMaxValue( NeedPossessionType type )
    {
        switch( type )
        {
            case NeedPossessionType.Gold:
                long goldMax = Mathf.RoundToInt((Engine.Instance.InventoryManager.CurrentGold.RawValue / m_goldInfo.Value))*m_goldInfo.Value;
                return goldMax;

            case NeedPossessionType.Gem:
                long gemMax = Mathf.RoundToInt((Engine.Instance.InventoryManager.CurrentGem.RawValue / m_gemInfo.Value))*m_gemInfo.Value;
                return gemMax;
        }

        return 0;
    }

    /// <summary>
    /// Takes the units the balance can pay for and caps them at the units needed to reach the last
    /// level, returning the smaller. Example: 1000 gold at 100 per unit affords 10; if 7 units
    /// reach the top, the method returns 7. Free returns 0.
    /// </summary>
    private int GetCurrentMaxCount( NeedPossessionType type )
    {
        int maxCount = 0;
        
        switch( type )
        {
            case NeedPossessionType.Gold:
                int goldMax = Mathf.RoundToInt((Engine.Instance.InventoryManager.CurrentGold.RawValue/m_goldInfo.Value));
                maxCount = CheckMaxLevelCount(NeedPossessionType.Gold);
                goldMax = (maxCount > goldMax)?goldMax:maxCount;
                return goldMax;

            case NeedPossessionType.Gem:
                int gemMax = Mathf.RoundToInt((Engine.Instance.InventoryManager.CurrentGem.RawValue/m_gemInfo.Value));
                maxCount = CheckMaxLevelCount(NeedPossessionType.Gem);
                gemMax = (maxCount>gemMax)?gemMax:maxCount;
                return gemMax;
        }

        return 0;
    }

    private void SetSelectType( NeedPossessionType type )
    {
        m_selectType = type;
    }

    /// <summary>
    /// 재화 사용하는곳. + 
    /// </summary>
    private void AddCost( NeedPossessionType type, long addCost )
    {
        long cost = GetCost( type );

        long max = GetCurrentMaxValue(type);
        long min = 0;
        cost += addCost;

        // The cost is capped at the affordable maximum, then floored at zero.
        cost = ( cost > max ) ? max : cost;
        cost = ( cost > min ) ? cost : 0;

        SetCost( type, cost );
    }
    /// <summary>
    /// The limit is read from m_selectType before the possible SetSelectType below; every handler
    /// in this class sets the selection first, so type and m_selectType agree. The count is clamped
    /// to 0..max and turned into a cost as count times unit price. Example: 3 units, plus pressed,
    /// max 4 gives 4 units, which costs 400 at a price of 100.
    /// </summary>
    private void AddCount( NeedPossessionType type, int count )
    {
        int maxCount = GetCurrentMaxCount( m_selectType );
        int minCount = 0;

        long value = (m_selectType == NeedPossessionType.Gold) ? m_goldInfo.Value : m_gemInfo.Value;
        if( m_addCount == 0 )
        {
            SetSelectType( type );
        }

        m_addCount += count;

        // The cap is applied before the floor, so a maximum of 0 always yields 0 units.
        m_addCount = ( m_addCount > maxCount ) ?  maxCount : m_addCount;
        m_addCount = ( m_addCount > minCount ) ?  m_addCount : minCount;

        value *= m_addCount;

        SetCost( m_selectType, value );
    }
    /// <summary>
    /// UI edit와 스킬 레벨 계산한다.
    /// </summary>
    private void SetCost( NeedPossessionType type, long cost )
    {
        // The label must be written before the refresh calls, because SetExpGauge reads the cost
        // back from this text.
        m_costValueLabel[(int)type].text = cost.ToString();

        SetExpGauge();
        SetAddButton();
        SetConfirmButton();
    }

    /// <summary>
    /// long.Parse throws on any non-numeric label text, so every writer must store plain digits.
    /// </summary>
    private long GetCost( NeedPossessionType type )
    {
        int index = (int)type;
        return long.Parse(m_costValueLabel[index].text);
    }

    /// <summary>
    /// Any target other than the gold max button is treated as gem. The maximum is added on top of
    /// the current count and AddCount clamps it back, so the result always equals the maximum; for
    /// example 3 + 7 is clamped to 7.
    /// </summary>
    public void OnMaxButton( GameObject target )
    {
        NeedPossessionType type = NeedPossessionType.Free;
        if( target == m_maxButton[(int)NeedPossessionType.Gold].gameObject )
        {
            type = NeedPossessionType.Gold;
            SetSelectType(type);
            AddCount(type, GetCurrentMaxCount(type) );
        }
        else
        {
            type = NeedPossessionType.Gem;
            SetSelectType(type);
            AddCount(type, GetCurrentMaxCount(type) );
        }
    }
    /// <summary>
    /// Adds one unit; AddCount stops the count at the affordable or level-cap maximum.
    /// </summary>
    public void OnPlusButton( GameObject target )
    {
        NeedPossessionType type = NeedPossessionType.Free;
        if( target == m_plusButton[(int)NeedPossessionType.Gold].gameObject )
        {
            type = NeedPossessionType.Gold;
            SetSelectType(type);
            AddCount(type, 1 );
        }
        else
        {
            type = NeedPossessionType.Gem;
            SetSelectType(type);
            AddCount(type, 1 );
        }
    }
    /// <summary>
    /// Removes one unit; at zero the count stays at zero.
    /// </summary>
    public void OnMinusButton( GameObject target )
    {
        NeedPossessionType type = NeedPossessionType.Free;
        if( target == m_minusButton[(int)NeedPossessionType.Gold].gameObject )
        {
            type = NeedPossessionType.Gold;
            SetSelectType(type);
            AddCount(type, -1);
        }
        else
        {
            type = NeedPossessionType.Gem;
            SetSelectType(type);
            AddCount(type, -1);
        }
    }
    /// <summary>
    /// The request carries the selected currency and unit count, not the cost, with null as the
    /// last argument. The dialog is disposed right away without waiting for any reply.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if( target == m_levelUpButton.gameObject )
        {
            Engine.Instance.GuildManager.SendGuildWarfareSkillDonationRequestPacket( m_currentType, m_selectType, m_addCount, null);

            Dispose();
        }
        else if( target == m_closeButton.gameObject )
        {
            Dispose();
        }
    }
}
