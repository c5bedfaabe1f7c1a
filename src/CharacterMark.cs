/*
 * Drives the overhead mark of one character: the name label, HP and shield gauges, guild emblem,
 * title prefix, elemental icon, and an off-screen indicator that Awake clones beside the mark.
 * SetVisibleStatus stores whether the name and the HP bar are allowed at all. The SetVisible
 * methods then show or hide them through alpha, but only when allowed, and they cache the last
 * requested state so repeated calls do nothing. OnEnable resets to a hidden HP bar and an empty
 * name, OnDisable clears both permissions, and OnDestroy removes the indicator clone.
 * SetTitleLabel must run before SetNameMark for the title to appear outside combat levels.
 */
using Assets.Script.Common;
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Assets.Script.Engine;

using Assets.Script.Engine;

public class CharacterMark : MonoBehaviour
{
    public const int _speechBubbleHeight = 70;

    public UIProgressBar _HpGauge;
    public UIProgressBar _ShildGauge;
    public UISprite HPBgSprite;
    public UISprite m_royalLankIcon;
    public CharacterMarkIndicator Indicator;

    public UILabel _CharacterNameLabel;
    public SpeechBubbleContainer _speechBubbleContainer;
    public UISprite m_hpGaugeSpriteBG;
    public UISprite m_hpGaugeSprite;

    /// <summary>
    /// Per-instance clone of the Indicator prefab. It lives under this mark's parent rather than
    /// under the mark, so this class hides and destroys it explicitly.
    /// </summary>
    private CharacterMarkIndicator m_indicator;
    private bool m_hasNameMark;
    private bool m_hasHpBar;

    private bool m_nameMarkStatus;
    private bool m_hpBarStatus;

    /// <summary>
    /// Nothing in this class resets the flag, so it also survives OnEnable and OnDisable.
    /// </summary>
    private bool m_shieldBarDisabled; // 쉴드바 강제 정지 실드값이 0이되면 다시 볼 수 없음

    public UILabel m_guildNameLabel;
    private string m_guildName;
    private string m_titleName;

    public GameObject m_guildMark;
    public UISprite guildMarkSprite;

    public UISprite guildMainBackgroundSprite;
    public UISprite guildMainEdgeSprite;

    public UISprite m_elementalSprite;

    private void Awake()
    {
        if (Indicator != null)
        {
            m_indicator = Instantiate(Indicator);
            m_indicator.name = transform.name + "_Indicator";
            // Parenting to transform.parent makes the indicator a sibling of the mark, so the
            // localPosition given in ShowIndicator is in the same space as the mark.
            m_indicator.transform.parent = transform.parent;
        }
    }

    private void OnEnable()
    {
        if (m_indicator != null)
        {
            m_indicator.gameObject.SetActive(false);
        }

        // The HP bar starts hidden with m_hpBarStatus false, so a later SetVisibleHpBar(true) is
        // not skipped by the cached-state check.
        HPBgSprite.alpha = 0;
        _HpGauge.alpha = 0;
        if (_ShildGauge != null)
            _ShildGauge.alpha = 0;
        m_hpBarStatus = false;

        if (m_hasNameMark)
        {
            _CharacterNameLabel.alpha = 1;
            m_nameMarkStatus = true;
        }
        else
        {
            _CharacterNameLabel.alpha = 0;
            m_nameMarkStatus = false;
        }

        _CharacterNameLabel.text = string.Empty;
    }

    private void OnDisable()
    {
        // Clearing both permissions means that after re-enable the mark stays blank until
        // SetVisibleStatus is called again with true values.
        SetVisibleStatus(false, false);
        if (m_indicator != null)
        {
            m_indicator.gameObject.SetActive(false);
        }
    }

    public void SetType(CreatureType creatureType)
    {
        if (m_indicator != null)
        {
            m_indicator.SetType(creatureType);
        }
    }

    public void ShowIndicator(bool enable, Vector3 position, float rotation)
    {
        if (m_indicator == null)
        {
            return;
        }

        m_indicator.gameObject.SetActive(enable);
        if (enable)
        {
            m_indicator.transform.localPosition = position;
            m_indicator.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);

            // The mark sprite gets the opposite angle. With rotation 30, the indicator turns 30
            // degrees and its mark turns -30 degrees relative to it, so the arrow points while the
            // mark stays upright.
            m_indicator.RotationMark(-rotation);
        }
    }

    public void SetVisibleNameMark(bool status)
    {
        // The early return compares the requested state, not the visible result. A call with true
        // while m_hasNameMark is false records true and leaves the label hidden.
        if (m_nameMarkStatus == status)
        {
            return;
        }

        if (status && m_hasNameMark)
        {
            _CharacterNameLabel.alpha = 1;
        }
        else
        {
            _CharacterNameLabel.alpha = 0;
        }

        m_nameMarkStatus = status;
    }

    public void SetVisibleHpBar(bool status)
    {
        if (m_hpBarStatus == status)
        {
            return;
        }

        // The gauges show only when both the request and the stored permission are true. The
        // shield gauge is optional and is skipped when unassigned.
        if (status && m_hasHpBar)
        {
            HPBgSprite.alpha = 1;
            _HpGauge.alpha = 1;
            if (_ShildGauge != null)
                _ShildGauge.alpha = 1;
        }
        else
        {
            HPBgSprite.alpha = 0;
            _HpGauge.alpha = 0;
            if (_ShildGauge != null)
                _ShildGauge.alpha = 0;
        }

        m_hpBarStatus = status;

        // The elemental icon follows the requested status directly, even when m_hasHpBar keeps the
        // gauges hidden.
        if (m_elementalSprite != null)
            m_elementalSprite.gameObject.SetActive(status);
    }

    public void SetHpPercent(float _HpPercent)
    {
        // Values are ignored while the HP bar is not permitted, so the gauge keeps its last value.
        if (!m_hasHpBar)
        {
            return;
        }

        _HpGauge.value = _HpPercent;
    }

    public void SetShieldPercent(float value)
    {
        if (_ShildGauge == null) return;
        if (m_shieldBarDisabled) return;

        _ShildGauge.value = value;
        // A shield value of exactly 0 hides the shield gauge and blocks all later updates. Any
        // other value only moves the gauge.
        if (value == 0)
        {
            m_shieldBarDisabled = true;
            _ShildGauge.alpha = 0;
        }
    }

    public void SetNameMark(string _characterName, int royalRank = -1)
    {
        if (!m_hasNameMark)
        {
            return;
        }

        // Combat levels show the bare name. Elsewhere, the stored title is wrapped in an NGUI
        // color tag closed by "[-]" and placed before the name, so title "Hero" and name "Unit1"
        // show a colored "Hero" followed by " Unit1".
        var combatLevel = Assets.Script.Engine.Engine.Instance.IsCombatLevel;
        if (combatLevel)
            _CharacterNameLabel.text = _characterName;
        else
            _CharacterNameLabel.text = "[febd09]" + m_titleName + "[-] " + _characterName;
    }

    public void SetVisibleStatus(bool hasNameMark, bool hasHpBar)
    {
        m_hasNameMark = hasNameMark;
        m_hasHpBar = hasHpBar;

        // Applying through the setters lets their cached-state check skip redundant alpha changes.
        SetVisibleNameMark(m_hasNameMark);
        SetVisibleHpBar(m_hasHpBar);
    }

    public void SetRoyalRankIcon(string value)
    {
    }

    // 길드 마스터 엠블럼 적용
    #region GUILD_EMBLEM_MASTER
    public void SetGuildLabel(string nameStaring, string markString) // guild name, emblem
    {
        if (m_guildNameLabel == null)
        {
            return;
        }

        // Null and empty names are both stored and shown as an empty string, which clears the
        // label.
        m_guildName = string.IsNullOrEmpty(nameStaring) ? string.Empty : nameStaring;

        m_guildNameLabel.text = m_guildName;        
    }

    // 길드 마스터 엠블럼 적용 v2
    public void SetGuildMarkLabel(GuildEmblemMiniInfo markInfo)
    {
        // A MainIndex of -1 hides the emblem object and leaves its sprites untouched.
        if (markInfo.MainIndex == -1)
        {
            m_guildMark.gameObject.SetActive(false);
            return;
        }

        m_guildMark.gameObject.SetActive(true);

        // activeSelf is true right after SetActive(true), so this block always runs. MainIndex
        // picks the icon name from the main mark table, and each color int is converted through
        // Util.IntToColor.
        if (m_guildMark.gameObject.activeSelf)
        {
            guildMarkSprite.spriteName = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(markInfo.MainIndex).IconName;
            guildMarkSprite.color = Util.IntToColor(markInfo.MainColor);
            guildMainBackgroundSprite.color = Util.IntToColor(markInfo.BaseInnerColor);
            guildMainEdgeSprite.color = Util.IntToColor(markInfo.BaseOutterColor);
        }
    }

    #endregion

    #region GUILD_EMBLEM_OTHERS

    // 타인 엠블럼 적용 v1
    public void SetGuildChangeLabel(string nameStaring, string markString) // guild name, emblem overlapping when ordered packet.
    {
        if (m_guildNameLabel == null)
        {
            return;
        }

        m_guildName = string.IsNullOrEmpty(nameStaring) ? string.Empty : nameStaring;

        m_guildNameLabel.text = m_guildName;       
    }

    // 타인 엠블럼 적용 v2
    public void SetGuildChangeMarkLabel(GuildEmblemMiniInfo markInfo)
    {
        // Same steps as SetGuildMarkLabel: -1 hides the emblem, and any other index sets the icon
        // and its three colors.
        if (markInfo.MainIndex == -1)
        {
            m_guildMark.gameObject.SetActive(false);
            return;
        }

        m_guildMark.gameObject.SetActive(true);

        if (m_guildMark.gameObject.activeSelf)
        {
            guildMarkSprite.spriteName = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(markInfo.MainIndex).IconName;
            guildMarkSprite.color = Util.IntToColor(markInfo.MainColor);
            guildMainBackgroundSprite.color = Util.IntToColor(markInfo.BaseInnerColor);
            guildMainEdgeSprite.color = Util.IntToColor(markInfo.BaseOutterColor);
        }
    }
    #endregion

    public void SetTitleLabel(string value)
    {
        // The title is only stored here. It takes effect on the next SetNameMark call outside a
        // combat level.
        m_titleName = string.IsNullOrEmpty(value) ? string.Empty : value;
    }

    private void OnDestroy()
    {
        if (m_indicator != null)
        {
            Destroy(m_indicator.gameObject);
            m_indicator = null;
        }
    }

    public void SetNameLabelColor(Color labelColor)
    {
        _CharacterNameLabel.color = labelColor;
    }

    public void SetGuildFlagDepth(bool isMySelf)
    {
        int allMarkDepth = 0;
        int guildMarkDepth = 0;

        if (isMySelf)
        {
            // For the own character, the guild sprite sits one depth above everything else. For
            // example, a PlayerMarkGuildDepth of 10 gives 10 to all widgets and 11 to the emblem.
            // Other characters use one depth for both.
            allMarkDepth = CreatureMarkContainer.PlayerMarkGuildDepth;
            // all depth 값보다 길드마크의 depth가 1높게 한다.
            guildMarkDepth = allMarkDepth + 1;
        }
        else
        {
            allMarkDepth = CreatureMarkContainer.CreateureMarkGuildDepth;
            guildMarkDepth = CreatureMarkContainer.CreateureMarkGuildDepth;
        }

        // The true argument includes inactive children, so hidden gauges and the emblem also
        // receive the depth.
        var widget = gameObject.GetComponentsInChildren<UIWidget>(true);
        foreach (var iter in widget)
        {
            // 길드마크가 아닌 다른 마크라면 조상한테 셋팅된 depth 값으로 셋해준다.
            if (iter.gameObject == guildMarkSprite.gameObject)
            {
                guildMarkSprite.depth = guildMarkDepth;
            }
            else
            {
                iter.depth = allMarkDepth;
            }
        }
    }
    
    public void SetElemental(ElementalType type = ElementalType.None)
    {
        if (m_elementalSprite == null)
            return;

        // Only Normal combat shows a real element. A type of None, or any other combat type,
        // passes -1 to the converter.
        if(Assets.Script.Engine.Engine.Instance.CombatType == CombatType.Normal)
        {
            if (type != ElementalType.None)
                m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)type);
            else
                m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
        }
        else
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
        }
    }
}
