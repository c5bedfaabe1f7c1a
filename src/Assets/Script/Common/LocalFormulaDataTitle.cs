/*
 * Keys naming the entries of local formula data, each with an explicit value from 0 to 85 with no
 * gaps, and None at Int32.MaxValue. Many keys come in pairs: a live and a QA value under separate
 * keys, or a start and an end index for a stage category at one difficulty.
 */
using System;


namespace Assets.Script.Common
{
    /// <summary>
    /// Each key's integer is set explicitly, so reordering these lines changes no value; a new key
    /// after CustomerInquiryPassword would take 86.
    /// </summary>
    public enum LocalFormulaDataTitle
    {
        FlatRateShowMaxCount = 0,
        /// <summary>
        /// The four honor point keys take 1 to 4, so InfinityTowerRewardHonorPoint0 plus an index
        /// from 0 to 3 gives the key for that index.
        /// </summary>
        InfinityTowerRewardHonorPoint0 = 1,
        InfinityTowerRewardHonorPoint1 = 2,
        InfinityTowerRewardHonorPoint2 = 3,
        InfinityTowerRewardHonorPoint3 = 4,
        RaldFirstPlayerRewardPercent = 5,
        HpPotionUsePossibleCount = 6,
        SpecialPotionUsePossibleCount = 7,
        /// <summary>
        /// The Easy start and end index pairs sit at 8–13, apart from the Normal and Hard pairs at
        /// 34–45.
        /// </summary>
        NormalStageCategoryStartIndex1Easy = 8,
        NormalStageCategoryEndIndex1Easy = 9,
        NormalStageCategoryStartIndex2Easy = 10,
        NormalStageCategoryEndIndex2Easy = 11,
        EliteStageCategoryStartIndex1Easy = 12,
        EliteStageCategoryEndIndex1Easy = 13,
        InfinityTowerReward3OpenCheck = 14,
        NormalStageArea2Lock = 15,
        InfinityTowerJumpStage = 16,
        ItemTradeMaxCount = 17,
        /// <summary>
        /// Address keys pair a live value with a QA value, as 18 and 19 do here and 23 to 28 do for
        /// the notice boards.
        /// </summary>
        AuctionPageUrl = 18,
        AuctionPageUrlQA = 19,
        CommonMenuAuctionEnable = 20,
        ItemMaxLevel = 21,
        PetMaxGrade = 22,
        NotiBoardUrlQA = 23,
        NotiBoardUrlLive = 24,
        EventNotiBoardUrlQA = 25,
        EventNotiBoardUrlLive = 26,
        NotiBoardCheckUrlQA = 27,
        NotiBoardCheckUrlLive = 28,
        CustomerCenterURL = 29,
        TotalClassCount = 30,
        NormalStageLevelLimit1 = 31,
        NormalStageLevelLimit2 = 32,
        EliteStageLevelLimit1 = 33,
        /// <summary>
        /// Normal and Hard variants interleave in fours: start Normal 34, start Hard 35, end Normal
        /// 36, end Hard 37, and the pattern repeats through 45.
        /// </summary>
        NormalStageCategoryStartIndex1Normal = 34,
        NormalStageCategoryStartIndex1Hard = 35,
        NormalStageCategoryEndIndex1Normal = 36,
        NormalStageCategoryEndIndex1Hard = 37,
        NormalStageCategoryStartIndex2Normal = 38,
        NormalStageCategoryStartIndex2Hard = 39,
        NormalStageCategoryEndIndex2Normal = 40,
        NormalStageCategoryEndIndex2Hard = 41,
        EliteStageCategoryStartIndex1Normal = 42,
        EliteStageCategoryStartIndex1Hard = 43,
        EliteStageCategoryEndIndex1Normal = 44,
        EliteStageCategoryEndIndex1Hard = 45,
        UpdateGuideLimitDay = 46,
        NaverCafeIdLive = 47,
        NaverCafeIdQA = 48,
        NaverCafeClientKey = 49,
        NaverCafeSecretNo = 50,
        ProofTowerStartMapID = 51,
        ProofTowerMaxFloorCount = 52,
        /// <summary>
        /// UIControl_ keys run from 53 to 72, twenty keys, each naming one button, tab or banner.
        /// </summary>
        UIControl_CharacterSelect_Button = 53,
        UIControl_Reincarnation = 54,
        UIControl_TreasureBoxButton = 55,
        UIControl_SealedBookButton = 56,
        UIControl_DispatchButton = 57,
        UIControl_AuctionButton = 58,
        UIControl_Skill_CharacteristicButton = 59,
        UIControl_Production_ImmortalityTab = 60,
        UIControl_Production_UltimateTab = 61,
        UIControl_Store_Category_SealStone = 62,
        UIControl_Inventory_Category_SealStone = 63,
        UIControl_Shop_ShopMove_ExplorationButton = 64,
        UIControl_Shop_ExplorationButton = 65,
        UIControl_Shop_Banner_Millege = 66,
        UIControl_Mail_AuctionTab = 67,
        UIControl_Subjugation_GradeButton = 68,
        UIControl_Subjugation_WorldMapButton = 69,
        UIControl_Challenge_ProofTowerButton = 70,
        UIControl_Challenge_ExplorationButton = 71,
        UIControl_Challenge_JermiEventButton = 72,
        Comp1_Tutorial_Index = 73,
        Comp2_Tutorial_Index = 74,
        HardStage_GradeBtn_OpenCondition = 75,
        ElementalEquip_Group = 76,
        PrevTotal_Tutorial_Count = 77,
        Start_AddTutorial_Set = 78,
        Start_AddTutorial_GuideIndex = 79,
        ItemProbabilityInfoUrl = 80,
        TutorialCheckSkip_StartUpgrade = 81,
        TutorialCheckSkip_StartForge = 82,
        TutorialCheckSkip_End = 83,
        CustomerInquiryAddress = 84,
        CustomerInquiryPassword = 85,

        /// <summary>
        /// None sits far above 85, so keys added by counting up from 86 stay clear of it.
        /// </summary>
        None = Int32.MaxValue,
    }
}
