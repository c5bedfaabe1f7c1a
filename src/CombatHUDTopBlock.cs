/*
 * Drives the top strip of the combat HUD: the player's level, HP and EXP, boss and target HP bars,
 * the raid groggy bar, the two PvP side gauges, the tag-battle swap controls, earned currency
 * counters, multi-kill banners and combo-kill popups. Awake builds the gauge lookup by type and
 * switches to the tag panel before Start reads that lookup and sets visibility per
 * Engine.Instance.CombatType. Target bars only redraw for NetIDs first registered through
 * TargetViewVisibleStatus. A tag swap lowers the sub-character widget depths and runs a coroutine
 * cooldown whose end, TagTimerEnd, restores those depths and reopens swapping. OnDisable stops
 * that cooldown through TagEndGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Logic.Exploration;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class CombatHUDTopBlock : MonoBehaviour
{
    /// <summary>
    /// Depth the sub-character frame sprite reaches after TagCharacterChangeDepth lowers it by 4;
    /// finding this value means the lowering already happened, so the shift is not applied twice.
    /// With the default 23, a frame resting at 27 drops to 23 on a swap and TagTimerEnd returns it
    /// to 27.
    /// </summary>
    [Header("Tag Info")]
    [SerializeField]
    private int m_IsTagDepthValue = 23;

    #region Object & Variables

    public GameObject gaugesContainer;
    public GameObject topBlockObject;

    /// <summary>
    /// Inspector list of boss gauges, one entry per CombatGaugeType, which Awake indexes into
    /// m_combatGaugesList.
    /// </summary>
    [Header("Boss Gauges")]
    public CombatGauge[] combatGauges;

    private GameObject[] combatGaugesObjects;
    /// <summary>
    /// Built in Awake from combatGauges; looking up a type with no entry throws
    /// KeyNotFoundException, and Start already looks up NormalGauge.
    /// </summary>
    private Dictionary<CombatGaugeType, CombatGauge> m_combatGaugesList;
    /// <summary>
    /// NetIDs whose HP bar is currently tracked, mapped to the last HP drawn for them. New ids
    /// start at -1 so the first real HP value differs and gets drawn; SetTargetData ignores ids
    /// that are not here.
    /// </summary>
    private readonly Dictionary<NetID, int> m_targetViewDictionary = new Dictionary<NetID, int>();

    [Header("Groggy Gauges")]
    public UISprite groggyProgressBarSprite0;
    public UISprite groggyProgressBarSprite1;
    public UISlider groggyGauge;
    public UISlider groggyGaugeShadow;
    public UISlider skullGauge;

    [Header("PVP Guages")]
    public UILabel allieNameLabel;

    public UILabel enemyNameLabel;

    public UITextureLoaderFromAssetBundle alliePortrait;
    public UITextureLoaderFromAssetBundle enemyPortrait;

    public UITextureLoaderFromAssetBundle allieFrameLoader;
    public UITextureLoaderFromAssetBundle enemyFrameLoader;

    public UILabel pvpTimerLabel;

    public UIProgressBar allieGauge;
    public UIProgressBar enermyGauge;

    public UISprite allieLight;
    public UISprite enermyLight;

    public UILabel allieHpLabel;
    public UILabel enemyHpLabel;

    public LevelBackground m_allieLevelBackground;
    public LevelBackground m_enemyLevelBackground;

    public UISprite m_allieEmentalSprite;
    public UISprite m_enemyElementalSprite;

    public GameObject pvpVSGameObject;

    public UITextureLoaderFromAssetBundle myLeagueRank;
    public UITextureLoaderFromAssetBundle enemyLeagueRank;

    /// <summary>
    /// goodsLabel shows gold, or honor in InfinityTower, outside Exploration; goldSmallLabel and
    /// akkadLabel are written only in Exploration, see InitGoodsData and UpdateGoldLabel.
    /// </summary>
    [Header("재화 표시 부분")]
    public UILabel goodsLabel;
    public UILabel getItemCountLabel;
    public UILabel goldSmallLabel;
    public UILabel akkadLabel;

    public UISprite goldSprite;
    public UISprite honorSprite;

    #endregion

    #region Tag Variables

    [Header("Tag MainCharacter")]
    public GameObject tagCombatPCInfoContainer;
    public UIProgressBar tagCombatPCHPGauge;
    public UILabel tagPlayerHpLabel;
    public UILabel tagPlayerLevelLabel;
    public UITextureLoaderFromAssetBundle tagPlayerIconTexture;
    public UITextureLoaderFromAssetBundle tagPlayerIconFrameTexture;
    public UISprite tagPlayerInfoFrameSprite;
    public UISprite tagPlayerElementalSprite;

    // 태그 애니메이터
    [Header("Tag SubCharacter")]
    public Animator tagChangeAnimator;

    public UILabel tagTimerLabel;
    public UISprite tagSubCombatPCHPGauge;
    public UISprite tagChangeIconSprite;
    public UISprite tagSubPlayerFrameSprite;
    public UISprite tagSubPlayerElementalSprite;
    public UITextureLoaderFromAssetBundle tagSubPlayerIconTexture;
    public UITextureLoaderFromAssetBundle tagSubPlayerIconDelayTexture;

    [Header("Tag Effect")]
    public GameObject m_skillEffectActive;
    public GameObject m_confirmButtonMainHitEffect;
    public GameObject m_confirmButtonSubHitEffect;
    public GameObject m_confirmButtonLoopEffect;
    public GameObject m_coolTimeLine;
    public UIPanel m_tagPanel;

    // 태그 정보 변수
    private bool isTagCombat;
    /// <summary>
    /// When true, OnTagChangeButton ignores presses; changed only through SetIsTagGroggy.
    /// </summary>
    private bool isTagGroggy;
    /// <summary>
    /// Handle of the running TagTimer cooldown, or null; TagUIrefresh and TagEndGame stop it and
    /// clear it before anything else is started.
    /// </summary>
    private Coroutine isTagTimeCoroutine;

    #endregion

    #region Combat Variables

    [Header("채팅")]
    public ChatEventButton chatEventButton;

    [Header("멀티킬")]
    public Transform m_multiKillPosition;

    [Header("콤보 표시")]
    public ComboComponentV2 comboComponent;
    public ComboKillComponent comboKillComponent;

    #endregion

    #region Player Variables

    [Header("Player Info")]
    public GameObject combatPCInfoContainer;
    public UIProgressBar combatPCEXPGauge;
    public UIProgressBar combatPCHPGauge;
    public UILabel playerHpLabel;
    public UILabel playerLevelLabel;
    public UITextureLoaderFromAssetBundle playerIconTexture;
    public UITextureLoaderFromAssetBundle playerIconFrameTexture;
    public UISprite playerInfoFrameSprite;
    public UISprite playerInfoElementalSprite;

    /// <summary>
    /// Last raw level drawn by SetPlayerName; it starts at 0, so the first call with a nonzero
    /// level writes the label, and later calls return early while the level is unchanged.
    /// </summary>
    private int m_playerLevel;

    #endregion

    #region Unity Functions

    /// <summary>
    /// Runs before Start, so the gauge lookup exists when Start queries NormalGauge. In a tag
    /// battle (a valid sub class id and a tag combat type) it swaps the normal player panel for the
    /// tag panel, sets isTagCombat so OnTagChangeButton accepts the first swap, shows the loop
    /// effect, and keeps the swap animator disabled until TagUIrefresh enables it.
    /// </summary>
    private void Awake()
    {
        InitGaugesList();

        if (Engine.Instance.BattleTagSubClassId != ClassID.Invalid.RawValue && Engine.Instance.IsBattleTagType)
        {
            isTagCombat = true;

            combatPCInfoContainer.gameObject.SetActive(false);
            tagCombatPCInfoContainer.gameObject.SetActive(true);
            tagChangeAnimator.enabled = false;
            m_confirmButtonLoopEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Sets visibility per combat type and seeds the labels. The EXP bar is hidden only in
    /// Tutorial, the network state area appears only for network combat types, and AsyncBattle
    /// hides both league rank icons. In tag battles it fills the main panel from the current player
    /// and the sub panel from the sub class's PlayerInfo.
    /// </summary>
    private void Start()
    {
        m_targetViewDictionary.Clear();

        combatPCEXPGauge.gameObject.SetActive(!(Engine.Instance.CombatType == CombatType.Tutorial));

        var partical = m_combatGaugesList[CombatGaugeType.NormalGauge].gaugeObject.GetComponentInChildren<UIParticleSystem>();
        if (partical != null)
        {
            // Sets NotUseParticleEnable on the normal gauge's child particle system; the tag hit
            // and ready effects set the same flag to false after spawning.
            partical.NotUseParticleEnable = true;
        }
        InitGoodsData();
        InitChatButtonState();

        if (CombatTypeHelper.IsNetworkPlay(Engine.Instance.CombatType))
        {
            m_networkStateComponent.gameObject.SetActive(true);
        }

        if (Engine.Instance.CombatType == CombatType.AsyncBattle)
        {
            myLeagueRank.transform.parent.gameObject.SetActive(false);
            enemyLeagueRank.transform.parent.gameObject.SetActive(false);
        }

        if (Engine.Instance.BattleTagSubClassId != ClassID.Invalid.RawValue && Engine.Instance.IsBattleTagType)
        {
            TagMainCharacterInfo(Engine.Instance.Player);
            TagSubCharacterInfo(Engine.Instance.BattleTagSubClassId, Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId).MaxHp);
        }

        m_dynamicBathInfo.Initialize();
    }

    /// <summary>
    /// Stops the tag cooldown and hides its timer, line and loop effect whenever this component is
    /// disabled, clearing the coroutine handle so a later TagUIrefresh does not try to stop a
    /// finished one.
    /// </summary>
    public void OnDisable()
    {
        TagEndGame();
    }

    #endregion

    #region variable Datas && Functions (Combat Things)

    // 사용자 정보 세팅 부분 (최상단)
    public void UpdateTopBlockData()
    {
        // Each of these three updaters compares against its cached value first, so frequent calls
        // only touch labels when a value actually changes.
        SetPlayerName();
        UpdateGoldLabel();
        UpdateGetItemLabel();
    }

    /// <summary>
    /// Hides the chat button for PvPLeague, FreeForAll, GuildBattle and Tutorial; for other types
    /// the button keeps its scene state.
    /// </summary>
    private void InitChatButtonState()
    {
        if (Engine.Instance.CombatType == CombatType.PvPLeague || Engine.Instance.CombatType == CombatType.FreeForAll || Engine.Instance.CombatType == CombatType.GuildBattle || Engine.Instance.CombatType == CombatType.Tutorial)
        {
            chatEventButton.gameObject.SetActive(false);
        }
    }

    #region Combat Target UI

    /// <summary>
    /// Dictionary.Add throws on a repeated gaugeType, so each type may appear once in combatGauges.
    /// </summary>
    private void InitGaugesList()
    {
        m_combatGaugesList = new Dictionary<CombatGaugeType, CombatGauge>();

        for (int i = 0; i < combatGauges.Length; ++i)
        {
            m_combatGaugesList.Add(combatGauges[i].gaugeType, combatGauges[i]);
        }
    }

    /// <summary>
    /// Hides every boss gauge object except, in EliteRaid, the RaidGauge, which is left as it is.
    /// Registered ids stay in m_targetViewDictionary, so a later SetTargetData for one of them
    /// reactivates its gauge.
    /// </summary>
    public void DeactivateCombatTargetGameObjects()
    {
        for (int i = 0; i < combatGauges.Length; ++i)
        {
            if (Engine.Instance.CombatType == CombatType.EliteRaid && combatGauges[i].gaugeType == CombatGaugeType.RaidGauge)
                continue;

            combatGauges[i].gaugeObject.SetActive(false);
        }
    }

    /// <summary>
    /// True while netID is registered through TargetViewVisibleStatus.
    /// </summary>
    public bool IsContainTargetNetID(NetID id)
    {
        return m_targetViewDictionary.ContainsKey(id);
    }

    /// <summary>
    /// Registers or unregisters a target. Showing activates the gauge chosen by GetCurrentGaugeType
    /// and adds the id with HP -1; hiding only removes the id and leaves the gauge object active,
    /// which DeactivateCombatTargetGameObjects turns off.
    /// </summary>
    public void TargetViewVisibleStatus(NetID netID, bool visible, bool useGroggyValue, bool isStatue, bool isMidBoss)
    {
        // Guards calls that arrive before Awake has built the lookup.
        if (m_combatGaugesList == null)
            return;

        if (visible)
        {
            var gaugeType = GetCurrentGaugeType(useGroggyValue, isStatue, isMidBoss);
            m_combatGaugesList[gaugeType].gaugeObject.SetActive(true);

            // An id already present keeps its stored HP, so SetTargetData still skips a repeat of
            // that same value.
            if (m_targetViewDictionary.ContainsKey(netID))
                return;

            m_targetViewDictionary.Add(netID, -1);
        }
        else
        {
            if (!m_targetViewDictionary.ContainsKey(netID))
                return;

            m_targetViewDictionary.Remove(netID);
        }
    }

    /// <summary>
    /// Draws a multi-bar HP gauge. hpRate counts bars of HP: its ceiling is the bar count and index
    /// is the top, partly filled slider. Sliders below index are full, those above are empty, the
    /// top one shows the fraction. Example: hpRate 2.4 gives grpah 3 and index 2, sliders 0 and 1
    /// at 1, slider 2 at 0.4, label x3. hpRate must not exceed uiSliders.Length, or
    /// uiSliders[index] throws.
    /// </summary>
    public void SetTargetData(NetID netID, int currentHp, string creatureName, bool useGroggyValue, bool isStatue, bool isMidBoss, ElementalType type, float hpRate)
    {
        if (m_combatGaugesList == null)
            return;

        // Ignores ids not registered through TargetViewVisibleStatus.
        if (!m_targetViewDictionary.ContainsKey(netID))
            return;

        // 이전에 입력된 HP값과 동일할 경우 갱신 및 전송을 하지 않는다.
        if (m_targetViewDictionary[netID] == currentHp)
            return;

        // Caches this HP before drawing so an identical next call returns at the check above.
        m_targetViewDictionary[netID] = currentHp;
        int grpah = (int)Mathf.Ceil(hpRate);
        // Max keeps index at 0 when hpRate is 0, where the ceiling is also 0.
        int index = Mathf.Max(0, grpah - 1);

        var gaugeType = GetCurrentGaugeType(useGroggyValue, isStatue, isMidBoss);
        var gauge = m_combatGaugesList[gaugeType];

        // Reactivates the gauge if DeactivateCombatTargetGameObjects hid it while the id stayed
        // registered.
        if (!m_combatGaugesList[gaugeType].gaugeObject.activeSelf)
            m_combatGaugesList[gaugeType].gaugeObject.SetActive(true);

        // width and height feed the light position below; statue and plain normal gauges get a
        // width, while raid and mid-boss gauges keep 0, which places their light at the origin.
        float width = 0;
        float height = 0;
        if (isStatue)
        {
            width = 398;
            height = 0;
        }
        else if (!useGroggyValue && !isMidBoss)
        {
            width = 393;
            height = 0;
        }

        for (int i = 0; i < gauge.uiSliders.Length; ++i)
        {
            if (i > index)
            {
                gauge.uiSliders[i].value = 0;
            }
            else
            {
                gauge.uiSliders[i].value = 1;
            }
        }

        gauge.titleLabel.text = creatureName;
        gauge.uiSliders[index].value = hpRate - index;

        // The light shows only while the top bar's fraction lies strictly between 0.1 and 0.95;
        // for hpRate 2.4 the fraction 0.4 qualifies and, on a normal gauge, the light x is 393 *
        // 0.4 = 157.2.
        bool isLight = (hpRate - index < 0.95f) && (hpRate - index > 0.1f);
        if (gauge.lightObject != null)
            gauge.lightObject.SetActive(isLight);
        if (isLight && gauge.lightObject != null)
            gauge.lightObject.transform.localPosition = (new Vector3(width * (hpRate - index), height, 0f));

        // A single bar (index 0) shows no multiplier; otherwise "x" followed by the bar count,
        // e.g. x3.
        gauge.hpGraphNumberLabel.text = index == 0 ? string.Empty : "x" + grpah;

        // Gauges without an elemental sprite skip this; ElementalType.None is passed to the icon
        // lookup as -1.
        if (gauge.ElementalSprite != null)
        {
            if (type != ElementalType.None)
                gauge.ElementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)type);
            else
                gauge.ElementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
        }
    }

    /// <summary>
    /// Priority is statue, then groggy, then mid-boss, else normal, so a statue flagged as groggy
    /// still uses ArtifactGauge. TargetViewVisibleStatus and SetTargetData must receive the same
    /// flags for one target, or they act on different gauges.
    /// </summary>
    private CombatGaugeType GetCurrentGaugeType(bool useGroggyValue, bool isStatue, bool isMidBoss)
    {
        CombatGaugeType returnValue = CombatGaugeType.NormalGauge;

        if (isStatue)
            returnValue = CombatGaugeType.ArtifactGauge;
        else if (useGroggyValue)
            returnValue = CombatGaugeType.RaidGauge;
        else if (isMidBoss)
            returnValue = CombatGaugeType.MidBossGauges;

        return returnValue;
    }

    /// <summary>
    /// Hiding returns before any value is written. The bar fills to 1 - percent, so 0.3 shows 0.7;
    /// at or below 0.8 both bar sprites use bar01, above it bar02.
    /// </summary>
    public void SetTargetGroggyData(bool visible, float percent)
    {
        groggyGauge.gameObject.SetActive(visible);
        if (!visible)
            return;

        var gauge = 1f - percent;
        groggyGauge.value = gauge;
        groggyGaugeShadow.value = gauge;

        if (percent <= 0.8f)
        {
            groggyProgressBarSprite0.spriteName = "Raid_groggyGage_bar01";
            groggyProgressBarSprite1.spriteName = "Raid_groggyGage_bar01";
        }
        else
        {
            groggyProgressBarSprite0.spriteName = "Raid_groggyGage_bar02";
            groggyProgressBarSprite1.spriteName = "Raid_groggyGage_bar02";
        }
    }

    #endregion

    #region PvP Gauges

    public void SetActivePvpGaugeObject(bool val)
    {
        pvpVSGameObject.SetActive(val);
    }

    public void SetPvpTimer(string value)
    {
        pvpTimerLabel.text = value;
    }

    /// <summary>
    /// Fills the ally side from CreatureInfo: the Guardian frame texture is chosen when the level
    /// reports IsGuardianLevel, and element None maps to icon -1.
    /// </summary>
    public void SetAllieInfo(CreatureInfo info, int classId)
    {
        allieNameLabel.text = info.CreatureName;
        alliePortrait.SetTextureName(UIUnitConverter.GetIconTextureSpriteByClassID(classId));

        string textureName = (info.Level.IsGuardianLevel()) ? "cha_thumb_frame_Guardian" : "cha_thumb_frame";
        allieFrameLoader.SetTextureName(textureName);

        m_allieLevelBackground.SetData(info.Level);

        if (info.ElementalType != ElementalType.None)
            m_allieEmentalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)info.ElementalType);
        else
            m_allieEmentalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
    }

    /// <summary>
    /// Same steps as SetAllieInfo applied to the enemy widgets.
    /// </summary>
    public void SetEnemyInfo(CreatureInfo info, int classId)
    {
        enemyNameLabel.text = info.CreatureName;
        enemyPortrait.SetTextureName(UIUnitConverter.GetIconTextureSpriteByClassID(classId));

        string textureName = (info.Level.IsGuardianLevel()) ? "cha_thumb_frame_Guardian" : "cha_thumb_frame";
        enemyFrameLoader.SetTextureName(textureName);

        m_enemyLevelBackground.SetData(info.Level);

        if (info.ElementalType != ElementalType.None)
            m_enemyElementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)info.ElementalType);
        else
            m_enemyElementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
    }

    /// <summary>
    /// Both strings go straight to SetTextureName; Start hides the parents of both icons in
    /// AsyncBattle, so there they stay invisible.
    /// </summary>
    public void SetLeagueRankIcon(string myLeagueIconURL, string enemyLeagueIconUrl)
    {
        myLeagueRank.SetTextureName(myLeagueIconURL);
        enemyLeagueRank.SetTextureName(enemyLeagueIconUrl);
    }

    /// <summary>
    /// _value is a 0..1 rate. The label shows GetGaugeInfo of the percent; the light shows between
    /// 0.133 and 0.918 and sits at x = -255 + 255 * _value, so 0.5 puts it at -127.5.
    /// </summary>
    public void SetAllieGauge(float _value)
    {
        allieGauge.value = _value;
        allieHpLabel.text = GetGaugeInfo(_value * 100f) + " %";

        if (_value <= 0.918 && _value >= 0.133)
        {
            allieLight.gameObject.SetActive(true);
            allieLight.transform.localPosition = new Vector3(-255f - (-255f * _value), 0f, 0f);
        }
        else
        {
            allieLight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Mirror of SetAllieGauge with the sign flipped: x = 255 - 255 * _value, so 0.5 gives 127.5.
    /// </summary>
    public void SetEnermyGauge(float _value)
    {
        enermyGauge.value = _value;
        enemyHpLabel.text = GetGaugeInfo(_value * 100f) + " %";

        if (_value <= 0.918 && _value >= 0.133)
        {
            enermyLight.gameObject.SetActive(true);
            enermyLight.transform.localPosition = new Vector3(255f - (255f * _value), 0f, 0f);
        }
        else
        {
            enermyLight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rounds a percent up for display while keeping any nonzero HP visible: 0 stays 0, 0.3 becomes
    /// 1, 42.1 becomes 43.
    /// </summary>
    private float GetGaugeInfo(float value)
    {
        if (value == 0f)
            return 0f;

        if (value < 1f)
            return 1f;

        return Mathf.Ceil(value);
    }

    #endregion

    #region Player UI

    /// <summary>
    /// Writes the displayed level into whichever player panel is active, returning early when there
    /// is no player or the raw level equals the cached one. Raw levels above Max_Class_Level from
    /// FormulaTable get one gradient pair, others the white-to-grey pair.
    /// </summary>
    private void SetPlayerName()
    {
        CreatureScript player = Engine.Instance.Player;
        if (player == null || m_playerLevel == player.Stat.Level.RawValue)
            return;

        m_playerLevel = player.Stat.Level.RawValue;

        // The panel choice follows combatPCInfoContainer being active, which Awake turns off in
        // tag battles.
        if (combatPCInfoContainer.gameObject.activeSelf)
        {
            playerLevelLabel.text = player.Stat.Level.DisplayValue.ToString();
            if (m_playerLevel > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
            {
                playerLevelLabel.gradientTop = new Color(1f, 0.92156863f, 0.7372549f);
                playerLevelLabel.gradientBottom = new Color(0.7411765f, 0.5294118f, 0.27058825f);
            }
            else
            {
                playerLevelLabel.gradientTop = Color.white;
                playerLevelLabel.gradientBottom = new Color(0.7019608f, 0.7019608f, 0.7019608f);
            }
        }
        else
        {
            tagPlayerLevelLabel.text = player.Stat.Level.DisplayValue.ToString();
            if (m_playerLevel > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
            {
                tagPlayerLevelLabel.gradientTop = new Color(1f, 0.92156863f, 0.7372549f);
                tagPlayerLevelLabel.gradientBottom = new Color(0.7411765f, 0.5294118f, 0.27058825f);
            }
            else
            {
                tagPlayerLevelLabel.gradientTop = Color.white;
                tagPlayerLevelLabel.gradientBottom = new Color(0.7019608f, 0.7019608f, 0.7019608f);
            }
        }
    }

    /// <summary>
    /// Level comes from Engine.Instance.PlayerInfo, not from classID. Levels at or below
    /// Max_Class_Level use ch_status_00 and the plain frame, higher ones ch_status_01 and the
    /// Guardian frame. The element icon goes to the normal panel's sprite in both branches, and
    /// InfinityTower shows the -1 icon.
    /// </summary>
    public void SetPlayerIconTexture(int classID)
    {
        if (combatPCInfoContainer.activeSelf)
        {
            playerIconTexture.SetTextureName(UIUnitConverter.GetPCJobTextureName(classID));
            playerInfoFrameSprite.spriteName = (Engine.Instance.PlayerInfo.Level <= new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)) ? "ch_status_00" : "ch_status_01";

            var textureName = (Engine.Instance.PlayerInfo.Level <= new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)) ? "cha_thumb_frame" : "cha_thumb_frame_Guardian";
            playerIconFrameTexture.SetTextureName(textureName);
        }
        else
        {
            tagPlayerIconTexture.SetTextureName(UIUnitConverter.GetPCJobTextureName(classID));
            tagPlayerInfoFrameSprite.spriteName = (Engine.Instance.PlayerInfo.Level <= new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)) ? "ch_status_00" : "ch_status_01";

            var textureName = (Engine.Instance.PlayerInfo.Level <= new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)) ? "cha_thumb_frame" : "cha_thumb_frame_Guardian";
            tagPlayerIconFrameTexture.SetTextureName(textureName);
        }

        if (Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ElementalType != ElementalType.None && Engine.Instance.CombatType != CombatType.InfinityTower)
            playerInfoElementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ElementalType);
        else
            playerInfoElementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
    }

    public void SetEXPGauge(float val)
    {
        combatPCEXPGauge.value = val;
    }

    /// <summary>
    /// Writes to the normal or tag main HP bar, whichever container is active.
    /// </summary>
    public void SetHPGauge(float _value)
    {
        if (combatPCInfoContainer.gameObject.activeSelf)
        {
            combatPCHPGauge.value = _value;
        }
        else
        {
            tagCombatPCHPGauge.value = _value;
        }
    }

    /// <summary>
    /// In FreeForAll, GuildBattle and GuildWarFare the label shows a whole percent, otherwise
    /// current / max. The percent uses integer math: 1234 of 5000 gives 123400 / 5000 = 24, and 15
    /// of 5000 gives 0, raised to 1 so nonzero HP never reads 0 %.
    /// </summary>
    public void SetHPLabel(int value, int maxValue)
    {
        // The "##,###" format prints nothing for zero, hence the explicit "0"; nonzero values get
        // thousands separators, e.g. 12345 becomes 12,345.
        string showValue = value != 0 ? value.ToString("##,###") : "0";

        if (Engine.Instance.CombatType == CombatType.FreeForAll || Engine.Instance.CombatType == CombatType.GuildBattle || Engine.Instance.CombatType == CombatType.GuildWarFare)
        {
            float getPercentResult = 0;
            if (value != 0)
            {
                var valueRate = (value * 100) / maxValue;
                getPercentResult = valueRate < 1 ? 1 : valueRate;
            }

            if (combatPCInfoContainer.gameObject.activeSelf)
            {
                playerHpLabel.text = string.Format("{0} %", Mathf.Floor(getPercentResult));
            }
            else
            {
                tagPlayerHpLabel.text = string.Format("{0} %", Mathf.Floor(getPercentResult));
            }
        }
        else
        {
            if (combatPCInfoContainer.gameObject.activeSelf)
            {
                playerHpLabel.text = showValue + " / " + maxValue.ToString("##,###");
            }
            else
            {
                tagPlayerHpLabel.text = showValue + " / " + maxValue.ToString("##,###");
            }
        }
    }

    /// <summary>
    /// Shows or hides both player panels together with the EXP bar, so passing true makes the
    /// normal and tag panels visible at the same time.
    /// </summary>
    public void SetActiveCombatPCGauge(bool val)
    {
        combatPCInfoContainer.gameObject.SetActive(val);
        tagCombatPCInfoContainer.gameObject.SetActive(val);
        combatPCEXPGauge.gameObject.SetActive(val);
    }

    #endregion

    #region TagCharacter

    #region Tag Info

    public void SetIsTagCombat(bool isTag)
    {
        isTagCombat = isTag;
    }

    public bool GetIsTagCombat()
    {
        return isTagCombat;
    }

    public void SetIsTagGroggy(bool isTag)
    {
        isTagGroggy = isTag;
    }

    public bool GetIsTagGroggy()
    {
        return isTagGroggy;
    }

    #endregion

    /// <summary>
    /// Runs after a swap: lowers the sub widget depths, blocks further swaps by clearing
    /// isTagCombat, hides timer, loop effect and cool-time line, redraws with the incoming
    /// character as main, then restarts the cooldown. If the outgoing character has no HP left no
    /// cooldown starts, so swaps stay blocked until SetIsTagCombat(true) is called.
    /// </summary>
    public void TagUIrefresh(CreatureScript outCreatureScript, CreatureScript inCreatureScript)
    {
        TagCharacterChangeDepth();

        SetIsTagCombat(false);
        tagChangeAnimator.enabled = true;
        tagTimerLabel.gameObject.SetActive(false);
        m_confirmButtonLoopEffect.SetActive(false);
        m_coolTimeLine.gameObject.SetActive(false);

        TagChangeCharacterInfo(outCreatureScript, inCreatureScript);

        // Stops a cooldown still running from an earlier swap before starting another.
        if (isTagTimeCoroutine != null)
            StopCoroutine(isTagTimeCoroutine);
        isTagTimeCoroutine = null;

        if (outCreatureScript.Hp.RawValue > 0)
            isTagTimeCoroutine = StartCoroutine(TagTimer());
    }

    /// <summary>
    /// Ignores presses while groggy, while swaps are blocked, or when the top block sprite's alpha
    /// is at or below 0.005. Otherwise it asks CombatHUDScene to swap away from the current player
    /// class and spawns hit effects on both portraits, with their particles placed at the next free
    /// depth under each portrait.
    /// </summary>
    public void OnTagChangeButton()
    {
        if (GetIsTagGroggy())
            return;

        if (!GetIsTagCombat() || topBlockObject.GetComponent<UISprite>().alpha <= 0.005f)
            return;

        Engine.Instance.UIContainer.CombatHUDScene.OnTagChange(Engine.Instance.Player.ClassID);

        var mainEffect = NGUITools.AddChild(tagPlayerIconTexture.gameObject, m_confirmButtonMainHitEffect);
        var subEffect = NGUITools.AddChild(tagSubPlayerIconDelayTexture.gameObject, m_confirmButtonSubHitEffect);
        var mainParticle = mainEffect.GetComponent<UIParticleSystem>();
        var subParticle = subEffect.GetComponent<UIParticleSystem>();

        if (subParticle != null)
        {
            mainParticle.depth = NGUITools.CalculateNextDepth(tagPlayerIconTexture.gameObject);
            mainParticle.NotUseParticleEnable = false;

            subParticle.depth = NGUITools.CalculateNextDepth(tagSubPlayerIconDelayTexture.gameObject);
            subParticle.NotUseParticleEnable = false;
        }
    }

    /// <summary>
    /// Returns without drawing while the engine player's class is Invalid, even though the drawn
    /// data comes from inCreatureScript. The shared player setters pick the tag panel because Awake
    /// hid the normal one; the tag element icon is set here.
    /// </summary>
    public void TagMainCharacterInfo(CreatureScript inCreatureScript)
    {
        if (Engine.Instance.Player.ClassID == ClassID.Invalid.RawValue)
            return;

        SetPlayerIconTexture(inCreatureScript.m_classID);
        SetHPGauge(inCreatureScript.HpRate);
        SetHPLabel(inCreatureScript.Hp.RawValue, inCreatureScript.Stat.TotalMaxHp.Int);

        if (inCreatureScript.ElementalType != ElementalType.None)
            tagPlayerElementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)inCreatureScript.ElementalType);
        else
            tagPlayerElementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
    }

    /// <summary>
    /// gauge is written directly into the sub HP sprite's fillAmount; the icon and its delay copy
    /// both get the class's job texture.
    /// </summary>
    public void TagSubCharacterInfo(int classID, float gauge)
    {
        if (classID == ClassID.Invalid.RawValue)
            return;

        tagSubCombatPCHPGauge.fillAmount = gauge;
        tagSubPlayerIconTexture.SetTextureName(UIUnitConverter.GetPCJobTextureName(classID));
        tagSubPlayerIconDelayTexture.SetTextureName(UIUnitConverter.GetPCJobTextureName(classID));

        if (Engine.Instance.GetPlayerInfo(classID).ElementalType != ElementalType.None)
            tagSubPlayerElementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)Engine.Instance.GetPlayerInfo(classID).ElementalType);
        else
            tagSubPlayerElementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
    }

    /// <summary>
    /// Swaps roles: the incoming character becomes the main portrait and the outgoing one the sub;
    /// a dead outgoing character also gets its portrait fill set to 0.
    /// </summary>
    public void TagChangeCharacterInfo(CreatureScript outCreatureScript, CreatureScript inCreatureScript)
    {
        TagMainCharacterInfo(inCreatureScript);
        TagSubCharacterInfo(outCreatureScript.m_classID, outCreatureScript.HpRate);

        if (outCreatureScript.Hp.RawValue <= 0)
            tagSubPlayerIconTexture.gameObject.GetComponent<UITexture>().fillAmount = 0f;
    }

    /// <summary>
    /// Raises the tag panel depth by 4 and lowers the sub frame, icon and delay icon by 4;
    /// TagTimerEnd undoes exactly these four changes. When the frame already sits at
    /// m_IsTagDepthValue it only enables the animator, so back-to-back swaps do not stack the
    /// shift.
    /// </summary>
    private void TagCharacterChangeDepth()
    {
        if (tagSubPlayerFrameSprite.depth == m_IsTagDepthValue)
        {
            tagChangeAnimator.enabled = true;
            return;
        }

        tagChangeAnimator.enabled = true;
        // Both assignments target the same field, so the net result is the old depth plus 4.
        m_tagPanel.depth = m_tagPanel.depth += 4;
        tagSubPlayerFrameSprite.depth = tagSubPlayerFrameSprite.GetComponent<UISprite>().depth - 4;
        tagSubPlayerIconTexture.GetComponent<UITexture>().depth = tagSubPlayerIconTexture.GetComponent<UITexture>().depth - 4;
        tagSubPlayerIconDelayTexture.GetComponent<UITexture>().depth = tagSubPlayerIconDelayTexture.GetComponent<UITexture>().depth - 4;
    }

    /// <summary>
    /// Counts m_tagChangeTime down in 0.1 s steps, setting the sub icon fill to the elapsed
    /// fraction and moving the cool-time line to (height - 13) * fraction - 33. Example: 10 s total
    /// with 4 s left gives fill 0.6, and with height 100 the line y is 87 * 0.6 - 33 = 19.2. A
    /// total of 0 skips the loop and goes straight to TagTimerEnd.
    /// </summary>
    private IEnumerator TagTimer()
    {
        float TagTime = Engine.Instance.DataManager.m_tagChangeTime;

        float coolTime = Engine.Instance.DataManager.m_tagChangeTime;
        // Starts the fill at 0 so it grows toward 1 as the cooldown runs.
        tagSubPlayerIconTexture.gameObject.GetComponent<UITexture>().fillAmount = 0f;
        m_confirmButtonLoopEffect.SetActive(false);
        tagChangeIconSprite.gameObject.SetActive(true);
        m_coolTimeLine.gameObject.SetActive(true);

        while (coolTime > 0)
        {
            //변환후 원래 각도 까지 시간 추가
            float percentage = (TagTime - coolTime) / TagTime;
            var texture = tagSubPlayerIconTexture.gameObject.GetComponent<UITexture>();
            texture.fillAmount = percentage;
            float effectY = (texture.height - 13) * percentage;

            if (m_coolTimeLine.activeSelf)
                m_coolTimeLine.transform.localPosition = new Vector3(m_coolTimeLine.transform.localPosition.x, effectY - 33, m_coolTimeLine.transform.localPosition.z);

            // Once the time left reaches m_tagDelayTime the label shows whole seconds, truncated,
            // so 2.7 reads 2.
            if (coolTime <= Engine.Instance.DataManager.m_tagDelayTime)
            {
                if (!tagTimerLabel.gameObject.activeSelf)
                {
                    tagTimerLabel.gameObject.SetActive(true);
                }
                int tempTime = (int)coolTime;
                tagTimerLabel.text = tempTime.ToString();
            }

            // WaitForSeconds uses scaled time, so the cooldown slows or pauses with
            // Time.timeScale.
            yield return new WaitForSeconds(0.1f);
            coolTime -= 0.1f;
        }

        TagTimerEnd();
    }

    /// <summary>
    /// Reopens swapping: plays the ready effect on the delay icon, hides the timer label, line and
    /// swap icon, sets isTagCombat, shows the loop effect only while the top block's alpha is above
    /// 0.005, and reverses TagCharacterChangeDepth by lowering the panel 4 and raising the three
    /// sub widgets 4.
    /// </summary>
    private void TagTimerEnd()
    {
        var skillEffect = NGUITools.AddChild(tagSubPlayerIconDelayTexture.gameObject, m_skillEffectActive);
        var skillParticle = skillEffect.GetComponent<UIParticleSystem>();
        if (skillParticle != null)
        {
            skillParticle.depth = NGUITools.CalculateNextDepth(tagSubPlayerIconDelayTexture.gameObject);
            skillParticle.NotUseParticleEnable = false;
        }

        if (tagTimerLabel.gameObject.activeSelf)
        {
            tagTimerLabel.gameObject.SetActive(false);
        }
        SetIsTagCombat(true);
        tagChangeAnimator.enabled = true;
        m_coolTimeLine.gameObject.SetActive(false);
        tagChangeIconSprite.gameObject.SetActive(false);

        if (topBlockObject.GetComponent<UISprite>().alpha > 0.005f)
        {
            m_confirmButtonLoopEffect.SetActive(true);
        }

        m_tagPanel.depth = m_tagPanel.depth -= 4;
        tagSubPlayerFrameSprite.depth = tagSubPlayerFrameSprite.GetComponent<UISprite>().depth + 4;
        tagSubPlayerIconTexture.GetComponent<UITexture>().depth = tagSubPlayerIconTexture.GetComponent<UITexture>().depth + 4;
        tagSubPlayerIconDelayTexture.GetComponent<UITexture>().depth = tagSubPlayerIconDelayTexture.GetComponent<UITexture>().depth + 4;
    }

    // c 키를 통한 체력 갱신
    public void TagHPBless(CreatureScript outCreatureScript)
    {
        // Copies the outgoing character's HpRate into the sub HP fill without touching the
        // portrait.
        tagSubCombatPCHPGauge.fillAmount = outCreatureScript.HpRate;
    }

    //블래스 상자 이펙트 온오프 담당. 블레스 이펙트 주고받을 때 호출
    public void TagEffectState(bool state)
    {
        // 정상상황
        if (GetIsTagCombat() && state)
            m_confirmButtonLoopEffect.SetActive(true);
        else
            m_confirmButtonLoopEffect.SetActive(false);
    }

    // 종료 시 데이터 및 오브젝트 초기화
    public void TagEndGame()
    {
        // Resets only the coroutine and the three cooldown visuals; widget depths and isTagCombat
        // keep their current values.
        if (isTagTimeCoroutine != null)
            StopCoroutine(isTagTimeCoroutine);
        isTagTimeCoroutine = null;

        if (m_confirmButtonLoopEffect.activeSelf)
            m_confirmButtonLoopEffect.SetActive(false);

        if (tagTimerLabel.gameObject.activeSelf)
            tagTimerLabel.gameObject.SetActive(false);

        if (m_coolTimeLine.gameObject.activeSelf)
            m_coolTimeLine.gameObject.SetActive(false);
    }

    #endregion

    #region Combat UI

    #region Combat Data Variables

    // 획득한 골드 수치
    private long m_earnGold;

    // 획득한 명예 수치
    private int m_earnHonorPoint;

    // 획득한 아이템 개수
    private int m_earnItems;

    // 획득한 악카드 개수
    private int m_earnAkkad;

    // 획득한 보상 정보
    private EarnedGoldNoticeLabel m_earnedGoldNoticeLabel;

    /// <summary>
    /// Initialized at the end of Start; SetActiveGoodsContainer toggles it.
    /// </summary>
    [Header("")]
    [SerializeField]
    private CombatHUDDynamicBathInfo m_dynamicBathInfo;

    /// <summary>
    /// Activated in Start only when CombatTypeHelper reports a network combat type.
    /// </summary>
    [SerializeField]
    private CombatHUDSceneNetworkArea m_networkStateComponent;

    #endregion

    #region Defalt Setting

    // 획득한 재화 부분 초기화
    private void InitGoodsData()
    {
        m_earnGold = 0L;
        m_earnItems = 0;
        m_earnAkkad = 0;

        // Exploration uses the small gold and akkad labels; other types use goodsLabel, which
        // InfinityTower turns into an honor counter by showing the honor icon and blanking the
        // gold sprite.
        if (Engine.Instance.CombatType == CombatType.Exploration)
        {
            goldSmallLabel.text = "0";
            akkadLabel.text = "0";
        }
        else
        {
            // m_earnGold is 0 here and "##,###" formats 0 as empty, so this writes "0".
            goodsLabel.text = m_earnGold.ToString("##,###") != string.Empty ? m_earnGold.ToString("##,###") : "0";
            getItemCountLabel.text = "0";

            if (Engine.Instance.CombatType == CombatType.InfinityTower)
            {
                honorSprite.gameObject.SetActive(true);
                honorSprite.spriteName = "HonorIcon";
                goldSprite.spriteName = string.Empty;
            }
            else
            {
                goldSprite.spriteName = "GoldIcon";
            }
        }
    }

    public void SetActiveGoodsContainer(bool isActive)
    {
        m_dynamicBathInfo.SetActive(isActive);
    }

    // 획득한 골드 수치 갱신
    private void UpdateGoldLabel()
    {
        // Each branch compares against its cached counter and rewrites the label only on change:
        // InfinityTower tracks honor points, Exploration tracks gold plus akkad, every other type
        // tracks gold in goodsLabel.
        if (Engine.Instance.CombatType == CombatType.InfinityTower)
        {
            var honorPoint = Engine.Instance.CombatRecorder.HonorPoint;

            if (m_earnHonorPoint != honorPoint)
            {
                m_earnHonorPoint = honorPoint;
                goodsLabel.text = m_earnHonorPoint.ToString("##,###") != string.Empty ? m_earnHonorPoint.ToString("##,###") : "0";
            }
        }
        else if (Engine.Instance.CombatType == CombatType.Exploration)
        {
            var getGold = Engine.Instance.CombatRecorder.GetTotalWinGold();

            long winGold = getGold.RawValue;

            if (m_earnGold != winGold)
            {
                m_earnGold = winGold;
                goldSmallLabel.text = m_earnGold.ToString("##,###") != string.Empty ? m_earnGold.ToString("##,###") : "0";
            }

            int akkadCount = Engine.Instance.CombatRecorder.ExplorationAkkadCount;

            if (m_earnAkkad != akkadCount)
            {
                // Only an increase raises a notice, for the difference: going from 2 to 5 akkad
                // queues a reward of 3, while a drop just updates the label.
                if (m_earnAkkad < akkadCount)
                {
                    int akkadValue = akkadCount - m_earnAkkad;
                    ShowRewardAkkadNotice(akkadValue);
                }

                m_earnAkkad = akkadCount;
                akkadLabel.text = m_earnAkkad.ToString("##,###") != string.Empty ? m_earnAkkad.ToString("##,###") : "0";
            }
        }
        else
        {
            long winGold = Engine.Instance.CombatRecorder.GetTotalWinGold().RawValue;
            if (m_earnGold != winGold)
            {
                m_earnGold = winGold;
                goodsLabel.text = m_earnGold.ToString("##,###") != string.Empty ? m_earnGold.ToString("##,###") : "0";
            }
        }
    }

    /// <summary>
    /// Cached on the first ShowRewardAkkadNotice; while none exists, FindObjectOfType runs again on
    /// each call.
    /// </summary>
    private ExplorationLogicScript m_logic;

    /// <summary>
    /// Queues an akkad reward notice on the scene's ExplorationLogicScript; with none present the
    /// notice is dropped.
    /// </summary>
    public void ShowRewardAkkadNotice(int value)
    {
        if (m_logic == null)
        {
            m_logic = FindObjectOfType<ExplorationLogicScript>();
        }

        RewardInfo info = new RewardInfo(RewardType.Akkad, value);

        if (m_logic != null)
        {
            m_logic.m_uiNotice.AddNoticeQueue(info);
        }
    }

    // 획득한 아이템 개수 갱신 
    private void UpdateGetItemLabel()
    {
        // Only the array length is compared, so a change of contents with the same count leaves
        // the label as it is.
        var itemArray = Engine.Instance.CombatRecorder.GetItems;
        int itemCount = itemArray.Length;

        if (m_earnItems != itemCount)
        {
            m_earnItems = itemCount;
            getItemCountLabel.text = m_earnItems != 0 ? m_earnItems.ToString("##,###") : "0";
        }
    }

    #endregion

    #region Combo

    /// <summary>
    /// Current banner and the delayed max banner; each new kill count destroys both before
    /// spawning.
    /// </summary>
    private MultiKillComponent multiKillEff;
    private MultiKillComponent multiKillMaxEff;

    /// <summary>
    /// Replaces any banner on screen. Counts 1 to 5 pick their own string, while 0 and anything
    /// above 5 use the CombatHudSceneMultiKill6 string; the effect level is clamped to 0..6.
    /// Exactly 6 also schedules the max banner. A max coroutine already waiting is not cancelled
    /// here.
    /// </summary>
    public void ShowMultiKillEffect(int killCount)
    {
        if (killCount < 0)
            return;

        if (multiKillEff != null)
        {
            Destroy(multiKillEff.gameObject);
            multiKillEff = null;
        }

        if (multiKillMaxEff != null)
        {
            Destroy(multiKillMaxEff.gameObject);
            multiKillMaxEff = null;
        }

        string text;
        switch (killCount)
        {
            case 1: text = UIStringDatas.GetStringData(UIStringDatas.StringData.CombatHudSceneMultiKill1); break;
            case 2: text = UIStringDatas.GetStringData(UIStringDatas.StringData.CombatHudSceneMultiKill2); break;
            case 3: text = UIStringDatas.GetStringData(UIStringDatas.StringData.CombatHudSceneMultiKill3); break;
            case 4: text = UIStringDatas.GetStringData(UIStringDatas.StringData.CombatHudSceneMultiKill4); break;
            case 5: text = UIStringDatas.GetStringData(UIStringDatas.StringData.CombatHudSceneMultiKill5); break;
            default: text = UIStringDatas.GetStringData(UIStringDatas.StringData.CombatHudSceneMultiKill6); break;
        }

        multiKillEff = Instantiate(Engine.Instance.DataManager.m_multiKillEffect);
        multiKillEff.transform.parent = m_multiKillPosition;
        multiKillEff.transform.localPosition = Vector3.zero;
        multiKillEff.transform.localScale = Vector3.one;

        multiKillEff.AttachEffect(Mathf.Clamp(killCount, 0, 6), text, false);

        if (killCount == 6)
        {
            ShowMultiKillMaxEffect();
        }
    }

    private void ShowMultiKillMaxEffect()
    {
        StartCoroutine(ShowMultiKillMaxEffectCo());
    }

    /// <summary>
    /// After 1.5 s it destroys whatever banners exist, including one spawned by a newer kill count,
    /// then shows the max banner at level 6 with the flag set to true.
    /// </summary>
    private IEnumerator ShowMultiKillMaxEffectCo()
    {
        yield return new WaitForSeconds(1.5f);

        if (multiKillEff != null)
        {
            Destroy(multiKillEff.gameObject);
            multiKillEff = null;
        }

        if (multiKillMaxEff != null)
        {
            Destroy(multiKillMaxEff.gameObject);
            multiKillMaxEff = null;
        }

        multiKillMaxEff = Instantiate(Engine.Instance.DataManager.m_multiKillEffect);
        multiKillMaxEff.transform.parent = m_multiKillPosition;
        multiKillMaxEff.transform.localPosition = Vector3.zero;
        multiKillMaxEff.transform.localScale = Vector3.one;

        multiKillMaxEff.AttachEffect(6, UIStringDatas.GetStringData(UIStringDatas.StringData.CombatHudSceneMultiKillMax), true);
    }
    #region ComboKillComponent

    /// <summary>
    /// One combo-kill popup waiting while another is on screen; Type is passed to BackGroundState.
    /// </summary>
    class ComboKillContents
    {
        public string Title;
        public string Info;
        public string Reward;
        public bool Type;

        public ComboKillContents(string title, string info, string reward, bool type)
        {
            Title = title;
            Info = info;
            Reward = reward;
            Type = type;
        }
    }

    /// <summary>
    /// Only one popup is kept in reserve, so a newer result overwrites an older waiting one.
    /// </summary>
    private ComboKillContents m_reservedComboKillContents;
    private bool m_nowShowingResult;

    /// <summary>
    /// Results are dropped entirely while HideInteractiveUI is set; while a popup is showing, the
    /// new one goes to the reserve slot.
    /// </summary>
    private void ComboKillComponentState(string title, string info, string reward, bool type)
    {
        if (Engine.Instance.HideInteractiveUI)
            return;

        if (m_nowShowingResult)
        {
            m_reservedComboKillContents = new ComboKillContents(title, info, reward, type);
        }
        else
        {
            DisplayComboKillState(title, info, reward, type);
            m_reservedComboKillContents = null;
        }
    }

    /// <summary>
    /// Marks a popup as showing so ComboKillComponentState reserves later results, then fills and
    /// shows the component.
    /// </summary>
    private void DisplayComboKillState(string title, string info, string reward, bool type)
    {
        m_nowShowingResult = true;

        comboKillComponent.gameObject.SetActive(true);
        comboKillComponent.OnEventFinished += ComboKillComponentReset;
        comboKillComponent.SetData(title, info, reward);
        comboKillComponent.BackGroundState(type);
    }

    /// <summary>
    /// Runs on OnEventFinished: hides the finished popup, then shows the reserved one if present
    /// and clears the reserve.
    /// </summary>
    private void ComboKillComponentReset()
    {
        comboKillComponent.gameObject.SetActive(false);

        if (m_reservedComboKillContents != null)
        {
            DisplayComboKillState(m_reservedComboKillContents.Title, m_reservedComboKillContents.Info, m_reservedComboKillContents.Reward,
                m_reservedComboKillContents.Type);
            m_reservedComboKillContents = null;
        }

        m_nowShowingResult = false;
    }

    /// <summary>
    /// Skips a combo value of 0; otherwise forwards every argument to comboComponent, while
    /// SetComboComponent forwards without this check.
    /// </summary>
    public void ComboData(int _value, bool _effectType, int killNumber = 0, int executionNumber = 0, int flurryKillNumber = 0, float durationTime = 3)
    {
        if (_value == 0)
        {
            return;
        }

        comboComponent.SetData(_value, _effectType, killNumber, executionNumber, flurryKillNumber, durationTime);
    }

    /// <summary>
    /// type picks title and reward: 0 ComboKill and 1 Massacre reward Exp with background false, 2
    /// Smash and 3 Annihilate reward Gold with background true; other values show nothing. The kill
    /// count is wrapped in an NGUI color tag. Example: type 2, result 12, appendValue 500 gives a
    /// Smash popup showing 12 kills and Gold + 500.
    /// </summary>
    public void SetComboResult(int type, int result, int appendValue)
    {
        if (type == 0)
        {
            ComboKillComponentState(UIStringDatas.GetStringData(UIStringDatas.StringData.ComboKill), UIStringDatas.GetStringData(UIStringDatas.StringData.Monster) + " [FFAE66]" + result + "[-] " + UIStringDatas.GetStringData(UIStringDatas.StringData.CountKill),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Exp) + " + " + appendValue, false);
        }
        else if (type == 1)
        {
            ComboKillComponentState(UIStringDatas.GetStringData(UIStringDatas.StringData.Massacre), UIStringDatas.GetStringData(UIStringDatas.StringData.Monster) + " [FFAE66]" + result + "[-] " + UIStringDatas.GetStringData(UIStringDatas.StringData.CountKill),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Exp) + " + " + appendValue, false);
        }
        else if (type == 2)
        {
            ComboKillComponentState(UIStringDatas.GetStringData(UIStringDatas.StringData.Smash), UIStringDatas.GetStringData(UIStringDatas.StringData.Monster) + " [FFAE66]" + result + "[-] " + UIStringDatas.GetStringData(UIStringDatas.StringData.CountKill),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Gold) + " + " + appendValue, true);
        }
        else if (type == 3)
        {
            ComboKillComponentState(UIStringDatas.GetStringData(UIStringDatas.StringData.Annihilate), UIStringDatas.GetStringData(UIStringDatas.StringData.Monster) + " [FFAE66]" + result + "[-] " + UIStringDatas.GetStringData(UIStringDatas.StringData.CountKill),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Gold) + " + " + appendValue, true);
        }
    }
    #endregion

    public void SetComboComponent(int value, bool effectType, int killNumber, int executionNumber, int flurryKillNumber, float durationTime)
    {
        comboComponent.SetData(value, effectType, killNumber, executionNumber, flurryKillNumber, durationTime);
    }

    #endregion

    #endregion
    #endregion

    /// <summary>
    /// One boss gauge layout set in the inspector. SetTargetData fills uiSliders from index 0
    /// upward; lightObject and ElementalSprite may be null, while titleLabel, hpGraphNumberLabel
    /// and uiSliders are used without checks.
    /// </summary>
    [Serializable]
    public struct CombatGauge
    {
        public CombatGaugeType gaugeType;
        public GameObject gaugeObject;
        public UILabel titleLabel;
        public GameObject lightObject;
        public UISlider[] uiSliders;
        public UILabel hpGraphNumberLabel;
        public UISprite ElementalSprite;
    }

    /// <summary>
    /// Keys of m_combatGaugesList; GetCurrentGaugeType maps the statue, groggy and mid-boss flags
    /// to the last three and everything else to NormalGauge.
    /// </summary>
    public enum CombatGaugeType
    {
        NormalGauge = 0,
        RaidGauge = 1,
        ArtifactGauge = 2,
        MidBossGauges = 3,
    }
}
