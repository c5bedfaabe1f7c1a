/*
 * Holds inspector-assigned game data on one Unity component: creature prefabs, effect prefabs,
 * lookup tables, sound names and tuning numbers for each combat mode, plus methods that look these
 * up by class ID, creature type, groggy type or combat type. Awake initializes the AI table and
 * builds the blood effect dictionary from the per-class array, so GetBloodEffect works only after
 * Awake has run. Most class-ID lookups return null or 0 when their array is missing or the ID is
 * past its end. The creature prefab getters index directly and rely on the caller passing a valid
 * ID. GetTeamCostumeItems combines the private item helpers into one list for each combat type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Engine.AI;
using Assets.Script.Engine.Effect;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Indexed directly by class ID in GetCreaturePrefab, so slot N must hold the prefab for class
    /// N.
    /// </summary>
    [SerializeField]
    GameObject[] m_creatures;
    /// <summary>
    /// Indexed by class ID the same way as m_creatures.
    /// </summary>
    [SerializeField]
    GameObject[] m_mockupCreatures;
    
    /// <summary>
    /// Stored as path strings rather than object references; the attribute records the expected
    /// asset type.
    /// </summary>
    [AssetBundlePathAttribute(typeof(SupportSkillScript))]
    public string[] m_supportSkills;
    [AssetBundlePathAttribute(typeof(SupportGiveBirthSet))]
    public string[] m_supportGiveBirthSets;
    public SpeechBubbleContainer m_speechBubbleContainer;
    public SpeechBubbleContainer m_enemySpeechBubbleContainer;
    public GameObject m_gameObjectPool;
    public GameObject m_uiRoot;
    public AudioController m_audioControllerPrefab;
    public GameObject m_bloodDecalMaker;
    public GameObject m_hpPotionEffect;
    public GameObject m_exclamationEffect;
    public GameObject m_dustEffect;
    public GameObject m_invalidHitEffect;
    public AnimationClip m_counterAttackCameraAnimation;
    public float       m_counterAttackCameraFadeTime;
    public GameObject m_levelUpEffect;
    public GameObject m_targetWarningEffect;
    public GameObject m_targetWarningEffectSmall;
    public BloodEffectSet       m_defaultBloodEffectSet;
    public BloodEffectSet[]     m_bloodEffectSetByClass;
    public GameObject m_allieDecal;
    public GameObject m_enemyDecal;
    public GameObject m_shadowDecal;
    [AssetBundlePathAttribute(typeof(GameObject))]
    public string[] m_coopIndicators;
    public GameObject m_friendMarkPrefab;
    public GameObject m_enemyMarkPrefab;
    public GameObject m_guildWarFareFriendMarkPrefab;
    public GameObject m_guildWarFareEnemyMarkPrefab;
    public GameObject m_damageMarkPrefab;
    public GameObject m_characterLockPrefab;
    public GameObject m_characterDispatchPrefab;
    public Vector3 m_characterDispatchOffset;
    public AfterImageElement[] m_dashAfterImages;
    public AfterImageElement[] m_breakGuardAfterImages;
    public AfterImageElement[] m_ignoreGuardAfterImages;
    public AfterImageElement[] m_powerAttackAfterImages;
    public Texture2D m_dustTexture;
    public float m_dustWaitTime = 2f;  // 먼지 이펙트를 출발시키고 보니스를 강제 비활성화 하기까지 대기 시간
    public float m_toDustTime = 1f; // 동의 이펙트의 일반 출력 시간
    /// <summary>
    /// Sum of the two dust timings above; with the defaults this is 2 + 1 = 3 seconds.
    /// </summary>
    public float UnspawnInterval { get { return m_dustWaitTime + m_toDustTime; } }
    public PartsTable m_partsTable;
    public GameObject m_petPrefab;
    public AIInfoScript m_aiTable;
    public BuffTable m_buffTable;
    public TagBuffTable m_tagBuffTable;
    public EffectPrefabTableScript m_effectPrefabTable;
    public Material m_multiPlayWaitingBgMaterial;
    public float m_soldierSupportSimulateDistance = 10f;
    public float m_soldierSupportNeedWarpDistance = 15f;
    public float m_soldierSupportMinimumDistance = 5f;
    /// <summary>
    /// The Range attribute limits the inspector slider to 0 through 1; a value set from code is not
    /// clamped by it.
    /// </summary>
    [Range(0,1)]
    public float m_otherPlayerVolume = 0.5f;
    public float m_buffContentsSpeed = 0.333f;
    public int m_buffApplyCountOfDeal = 10;
    public int m_buffSpreadCount = 3;

    /// <summary>
    /// Per-mode combat multipliers. This class only stores them: the PvP and free-for-all HP
    /// factors default to 30, and every other factor defaults to 1.
    /// </summary>
    public float m_pvpHpOffenceFactor = 30f;
    public float m_freeForAllHpOffenceFactor = 30f;
    public float m_freeForAllOffenceFactor = 1f;
    public float m_freeForAllDefenceFactor = 1f;
    public float m_guildBattleHpOffenceFactor = 1f;
    public float m_guildBattleOffenceFactor = 1f;
    public float m_guildBattleDefenceFactor = 1f;
    public float m_guildWarFareHpOffenceFactor = 1f;
    public float m_guildWarFareOffenceFactor = 1f;
    public float m_guildWarFareDefenceFactor = 1f;
    public float m_pvpOffenceFactor = 1f;
    public float m_pvpDefenceFactor = 1f;
        
    public AttackTable.BasicCameraQuake	BasicCameraQuake;
    public AttackTable.BasicCameraQuake CameraQuakeWithSemiboss;
    public AttackTable.BasicCameraQuake CameraQuakeWithBoss;
    public float m_comboValidInterval;
    public float m_counterAttackTime;
    public float m_commandSkillCooltimeShortenWhenKill;
    public ResultCameraAnimation[] m_resultCameraAnimations;
    public ResultCameraAnimation[] m_resultFailCameraAnimations;
    public ResultCameraAnimation[] m_resultDeadCameraAnimations;
    public float[] m_cameraDistanceOffsets;
    public float[] m_cameraFovOffsets;
    public GameObject m_coinDropEffectMonster;
    public GameObject m_coinDropEffectSemiBoss;
    public GameObject m_coinDropEffectBoss;
    public GameObject m_groggyEffectPrefab;
    public GameObject m_groggyDownEffectPrefab;
    public GameObject m_groggyRidableEffectPrefab;
    public GameObject m_groggyTargetEffectPrefab;
    public GameObject m_groggyDownTargetEffectPrefab;
    public GameObject m_groggyRidableTargetEffectPrefab;
    public GameObject m_groggyTargetIndicatorPrefab;
    public GameObject m_groggyDownTargetIndicatorPrefab;
    public GameObject m_groggyRidableTargetIndicatorPrefab;
    public Light m_cutSceneCameraLight;

    // 보스 등장, 클리어, 승패 사운드
    public string m_bosseEcounterSound;
    public float m_bosseEcounterSoundLoopDelay;
    public string m_bosseEcounterSoundLoop;
    public string m_bossClearSound1;
    public string m_bossClearSound2;
    public string m_pvpWinSound1;
    public string m_pvpWinSound2;
    public string m_pvpLoseSound1;
    public string m_pvpLoseSound2;

    /// <summary>
    /// Built in Awake from m_bloodEffectSetByClass and keyed by each set's m_classID; it stays null
    /// until Awake runs.
    /// </summary>
    Dictionary<int, BloodEffectSet> m_bloodEffectSet;
    // 타격율 %
    public float m_monsterHitRatePercent;
    public float m_semiBossMonsterHitRatePercent;
    public float m_bossMonsterHitRatePercent;
    public float m_chapterBossMonsterHitRatePercent;
    public float m_raidBossMonsterHitRatePercent;
    public MultiKillComponent m_multiKillEffect;
    // Rolling CoolTime Info
    public CoolTimeInfo m_rollingCoolTimePvp;
    public CoolTimeInfo m_rollingCoolTimeFreeForAll;
    public CoolTimeInfo m_rollingCoolTimeGuildBattle;
    public CoolTimeInfo m_rollingCoolTimeGuildWarFare;
    // taghunt에서 사용할 월드맵에 8배맵 구분용..
    public WorldmapCategoryTable m_worldMapDatas;

    public string m_tagBuffIconURL;
    public int m_onePercentPerElementalValue = 1000;

    #region 공용 파츠류
    [Header ("Team Items")]

    public int[] m_teamWeaponItems;
    public int[] m_teamCostumeItems;
    public int[] m_guildBattleMyTeamCostumeItems;
    public int[] m_guildBattleTargetTeamCostumeItems;

    #endregion

    #region 캐릭터 파츠
    // isBoss(true),Normal(false)
    public BestPartsInfos[] m_bestPartsInfos = new BestPartsInfos[6];
    #endregion

    public float m_multiBattlePingInterval = 0.5f;

    public float m_invincibleDamageRateWhenGuardInPvp = 0.2f;
    public float m_invincibleDamageRateWhenGuardInFreeForAll = 0.2f;
    public float m_invincibleDamageRateWhenGuardInGuildBattle = 0.2f;
    public float m_invincibleDamageRateWhenGuardInGuildWarFare = 0.2f;
    public float m_invincibleDamageRateWhenGuardInfinityTower = 0.2f;
    public float m_invincibleDamageRateInHardMode = 0.2f;
    public float m_invincibleDamageRateInEliteRaid = 0.2f;
    public float m_bossGroggyButtonMinInterval = 0.1f; // 보스의 스턴 상태에서 빠르게 버튼을 누를경우 추가 스턴이 걸리지 않도록 하는 최소 간격

    #region 태그헌트전용
    public float m_tagChangeTime = 45f; 
    public float m_tagStrStrikeDelayTime = 40f;
    public float m_tagDelayTime = 11f; 

    public float m_tagHpRecoveryRate = 0.3f;
    public float m_tagHpRecoverySecondRate = 0.005f;
    #endregion
    /// <summary>
    /// Plain flag with a getter and setter and no other logic here. It starts as true.
    /// </summary>
    bool m_timeCheckNotify = true;
    public void SetTimeCheckNotify(bool state) {
        m_timeCheckNotify = state;
    }
    public bool GetTimeCheckNotify() {
        return m_timeCheckNotify;
    }

    /// <summary>
    /// The AI table is initialized first, then the blood effect dictionary is filled.
    /// Dictionary.Add throws on a repeated key, so each m_classID may appear only once in
    /// m_bloodEffectSetByClass; a repeat would stop Awake after the AI table is already
    /// initialized.
    /// </summary>
    void Awake()
    {
        m_aiTable.Init();

        m_bloodEffectSet = new Dictionary<int, BloodEffectSet>();

        foreach (BloodEffectSet s in m_bloodEffectSetByClass)
        {
            m_bloodEffectSet.Add(s.m_classID, s);
        }
    }

    #region worldmapDataTable
    public WorldmapCategoryTable WorldmapDatas {
        get {
            return m_worldMapDatas;
        }
    }
    #endregion

    #region GroggyEffect
    /// <summary>
    /// Maps each of the three groggy types to its own prefab field; any other GroggyType value
    /// returns null. The two methods below follow the same pattern for target effects and
    /// indicators.
    /// </summary>
    public GameObject GetGroggyEffectPrefab(GroggyType groggyType) {
        switch (groggyType) {
        case GroggyType.Groggy:
            return m_groggyEffectPrefab;
        case GroggyType.GroggyDown:
            return m_groggyDownEffectPrefab;
        case GroggyType.GroggyRidable:
            return m_groggyRidableEffectPrefab;
        }
        return null;
    }
    public GameObject GetGroggyTargetEffectPrefab(GroggyType groggyType) {
        switch (groggyType) {
        case GroggyType.Groggy:
            return m_groggyTargetEffectPrefab;
        case GroggyType.GroggyDown:
            return m_groggyDownTargetEffectPrefab;
        case GroggyType.GroggyRidable:
            return m_groggyRidableTargetEffectPrefab;
        }
        return null;
    }
    public GameObject GetGroggyTargetIndicatorPrefab(GroggyType groggyType) {
        switch (groggyType) {
        case GroggyType.Groggy:
            return m_groggyTargetIndicatorPrefab;
        case GroggyType.GroggyDown:
            return m_groggyDownTargetIndicatorPrefab;
        case GroggyType.GroggyRidable:
            return m_groggyRidableTargetIndicatorPrefab;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// No range check: classID must lie between 0 and m_creatures.Length - 1, or the array access
    /// throws. GetCreatureScriptPrefab and GetCreatureDefaultReplacements inherit the same
    /// precondition.
    /// </summary>
    public GameObject GetCreaturePrefab(int classID)
    {
        return m_creatures[classID];
    }

    public GameObject GetMockCreaturePrefab(int classID) {
        return m_mockupCreatures[classID];
    }

    /// <summary>
    /// Treats a missing array as zero creatures instead of throwing.
    /// </summary>
    public int PcCreatureCount
    {
        get
        {
            if (m_creatures == null) return 0;
            return m_creatures.Length;
        }
    }

    /// <summary>
    /// Returns null for an empty prefab slot, and also when the prefab has no CreatureScript,
    /// because GetComponent returns null in that case.
    /// </summary>
    public CreatureScript GetCreatureScriptPrefab(int classID)
    {
        GameObject creature = GetCreaturePrefab(classID);
        if (creature == null) return null;

        return creature.GetComponent<CreatureScript>();
    }

    /// <summary>
    /// Chains through GetCreatureScriptPrefab and stops at the first null. A missing prefab or
    /// script therefore yields null rather than an exception.
    /// </summary>
    public CreatureContentsReplacement GetCreatureDefaultReplacements(int classID)
    {
        CreatureScript script = GetCreatureScriptPrefab(classID);
        if (script == null) return null;

        return script.m_defaultReplacement;
    }

    /// <summary>
    /// Only the upper bound is checked, so classID must be non-negative. For a 3-element array,
    /// classID 3 returns null and classID 2 returns the last entry. The fail and dead variants
    /// below use the same guard.
    /// </summary>
    public ResultCameraAnimation GetResultCameraAnimation(int classID)
    {
        if (m_resultCameraAnimations == null) return null;
        if (classID >= m_resultCameraAnimations.Length) return null;

        return m_resultCameraAnimations[classID];
    }

    public ResultCameraAnimation GetResultFailCameraAnimation(int classID) {
        if (m_resultFailCameraAnimations == null) return null;
        if (classID >= m_resultFailCameraAnimations.Length) return null;
        return m_resultFailCameraAnimations [classID];
    }

    public ResultCameraAnimation GetResultDeadCameraAnimation(int classID) {
        if (m_resultDeadCameraAnimations == null) return null;
        if (classID >= m_resultDeadCameraAnimations.Length) return null;
        return m_resultDeadCameraAnimations [classID];
    }

    /// <summary>
    /// Returns 0 as the neutral offset when no value is configured. For example, with two offsets,
    /// classID 2 gives 0 and classID 1 gives the second offset.
    /// </summary>
    public float GetCameraDistanceOffset(int classID)
    {
        if (m_cameraDistanceOffsets == null) return 0;
        if (classID >= m_cameraDistanceOffsets.Length) return 0;
        return m_cameraDistanceOffsets[classID];
    }

    public float GetCameraFovOffset(int classID)
    {
        if (m_cameraFovOffsets == null) return 0;
        if (classID >= m_cameraFovOffsets.Length) return 0;
        return m_cameraFovOffsets[classID];
    }

    #region CoinDropEffect
    /// <summary>
    /// Boss, raid boss and chapter boss share one coin effect. Any creature type not listed returns
    /// null.
    /// </summary>
    public GameObject GetCoinEffect(CreatureType creatureType) {
        switch ( creatureType ) {
        case CreatureType.Monster:
            return m_coinDropEffectMonster;
        case CreatureType.SemiBossMonster:
            return m_coinDropEffectSemiBoss;
        case CreatureType.BossMonster:
        case CreatureType.RaidBossMonster:
        case CreatureType.ChapterBossMonster:
            return m_coinDropEffectBoss;
        }
        return null;
    }
    #endregion CoinDropEffect
    #region BloodEffect
    /// <summary>
    /// Falls back to the default set when classID is -1 or has no entry in the dictionary. In both
    /// branches the set's Get chooses the effect from the given height.
    /// </summary>
    public GameObject GetBloodEffect(int classID, float height)
    {
        if (classID == -1 || !m_bloodEffectSet.ContainsKey(classID)) {
            // 없는 경우..
            return m_defaultBloodEffectSet.Get(height);
        } else {
            // 있으면
            return m_bloodEffectSet[classID].Get(height);
        }
    }
    #endregion

    #region TeamWeaponItems
    /// <summary>
    /// isMyTeam selects which guild-battle array is read. An item ID of 0 or less marks no item and
    /// returns null. For example, {0, 501} with classId 1 gives item 501 at level 0, and with
    /// classId 0 gives null.
    /// </summary>
    Assets.Script.DummyItem GetGuildBattleTeamCostumeItem(bool isMyTeam, int classId)
    {
        int[] teamCostumeItems = isMyTeam ? m_guildBattleMyTeamCostumeItems : m_guildBattleTargetTeamCostumeItems;

        if (teamCostumeItems == null) return null;
        if (teamCostumeItems.Length <= classId) return null;
        int itemId = teamCostumeItems[classId];

        if (itemId <= 0) return null;
        return new Assets.Script.DummyItem { ItemTableID = itemId, Level = 0 };
    }

    /// <summary>
    /// Same guard order as the costume helpers: null array, then index past the end, then a
    /// non-positive ID, each returning null.
    /// </summary>
    Assets.Script.DummyItem GetTeamWeaponItem(int classId)
    {
        if (m_teamWeaponItems == null) return null;
        if (m_teamWeaponItems.Length <= classId) return null;
        int itemId = m_teamWeaponItems[classId];

        if (itemId <= 0) return null;
        return new Assets.Script.DummyItem { ItemTableID = itemId, Level = 0 };
    }

    Assets.Script.DummyItem GetTeamCostumeItem(int classId)
    {
        if (m_teamCostumeItems == null) return null;
        if (m_teamCostumeItems.Length <= classId) return null;
        int itemId = m_teamCostumeItems[classId];

        if (itemId <= 0) return null;
        return new Assets.Script.DummyItem { ItemTableID = itemId, Level = 0 };
    }

    /// <summary>
    /// Guild battle and guild warfare use the team-specific guild costume; free-for-all,
    /// exploration and defence use the shared team costume. Both paths add the costume first and
    /// the weapon second, and each Add runs even when the helper returns null, so the list always
    /// has two entries and either may be null. Any other combat type returns an empty list.
    /// </summary>
    public List<Assets.Script.DummyItem> GetTeamCostumeItems(CombatType combatType, bool isMyTeam, int classId)
    {
        List<Assets.Script.DummyItem> items = new List<Assets.Script.DummyItem>();

        switch (combatType)
        {
            case CombatType.GuildBattle:
            case CombatType.GuildWarFare:
                items.Add(GetGuildBattleTeamCostumeItem(isMyTeam, classId));
                items.Add(GetTeamWeaponItem(classId));
                break;
            case CombatType.FreeForAll:
            case CombatType.Exploration:
            case CombatType.Defence:
                items.Add(GetTeamCostumeItem(classId));
                items.Add(GetTeamWeaponItem(classId));
                break;
        }

        return items;
    }

    #endregion
}
