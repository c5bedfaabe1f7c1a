/*
 * Declares the game-wide engine contract through which scripts reach shared services and session
 * state. It covers timing and slow motion, loading combat, PvP, peace and guild-agit scenes, and
 * the player's creatures and their info. It also exposes read-only accessors for the many manager
 * and repository objects. Three network connections (game, village, guild agit) each sit beside a
 * get-only liveness flag. UI coordinate conversion, music, random numbers, stage bless arrays and
 * a group of cheat and debug flags are on the same interface, so whatever implements it carries
 * all of this state for every caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using ServerLibrary.Packets.Guild;

namespace Assets.Script.Common
{
    public interface IEngine
    {
        /// <summary>
        /// Every time property is get-only, so code using this interface changes time state only
        /// through methods such as InitTime, Slow and EndSlow.
        /// </summary>
        float DeltaTime { get; }
        float FixedDeltaTime { get; }
        float CurrentTime { get; }
        float UnscaledDeltaTime { get; }
        float UnscaledTimeSinceLevelLoad { get; }
        float PrevUnscaledTimeSinceLevelLoad { get; }
        CameraTracingOption CameraTracing { get; }

        void InitTime();
        /// <summary>
        /// Two overloads exist: this one puts isPlayer ahead of the shared delay, rate, time and
        /// fadeOutTime parameters. Both default forceSlow to false, so a call that omits it never
        /// passes true.
        /// </summary>
        void Slow(bool isPlayer, float delay, float rate, float time, float fadeOutTime, bool forceSlow = false);

        void Slow(float delay, float rate, float time, float fadeOutTime, bool forceSlow = false);
        void EndSlow();

        string NextLevelName { get; }
        int NextLevelVariation { get; }
        string NextAddSceneName { get; }
        ICameraScript Camera { get; set; }
        IStageClearScript StageClearScript { get; set; }
        /// <summary>
        /// The list reference is get-only, but List&lt;T&gt; itself stays mutable, so callers can
        /// still add or remove entries through it.
        /// </summary>
        List<CreatureScript> Players { get; }
        /// <summary>
        /// Player is settable while MainPlayer next to it has a getter only.
        /// </summary>
        CreatureScript Player { get; set; }
        CreatureScript MainPlayer { get; }
        int MatchingRoomID { get; set; }
        MapID MapID { get; set; }
        GuardinRewardType GuardinRewardType { get; set; }
        MapID reservedStageToOpenOnVillage { get; set; }
        AuthorizeConfirmPacket.AttendInfo[] EventAttendInfos { get; set; }
        AuthorizeConfirmPacket.AttendInfo[] PurchaseAttendInfos { get; set; }
        int AttendRewardID { get; set; }
        sbyte AttendCount { get; set; }
        bool AttendReward { get; set; }
        bool IsShowHalidomInfo { get; set; }
        int RegionID { get; set; }
        long RoyalRankExp { get; set; }
        sbyte RoyalRankSkillIndex { get; set; }
        Vector3 BaseCampPosition { get; set; }
        Vector3 BossSpawnPosition { get; set; }
        bool FindBossSpawnPosition { get; set; }
        /// <summary>
        /// Each bless array is get-only, so callers cannot replace the array, yet the bool elements
        /// stay writable through the returned reference.
        /// </summary>
        bool[] RebornGuideDialog { get; }
        bool[] StageBlessEnableArray { get; }
        bool[] InfinityStageBlessEnableArray { get; }
        bool[] AbyssdungeonStageBlessEnableArray { get; }
        bool[] WeekdayDungeonStageBlessEnableArray { get; }
        bool[] ProofTowerStageBlessEnableArray { get; }
        WarfareSkillInfo[] GuildWarFareSelectSkills { get; }
        List<MissionQuestBookInfo> QuestCompleteList { get; set; }

        /// <summary>
        /// Takes exactly four enable flags. The combat type defaults to CombatType.Normal, so a
        /// call without it passes Normal.
        /// </summary>
        void SetStageBlessEnable(bool enable1, bool enable2, bool enable3, bool enable4, CombatType type = CombatType.Normal);

        /// <summary>
        /// The backup arrays are get-only, like the live ones, so their contents can change only
        /// through methods or the returned references.
        /// </summary>
        bool[] InfinityBackupedStageBlessEnableArray { get; }
        
        bool[] AbyssdungeonBackupedStageBlessEnableArray { get; }
        bool[] WeekdayDungeonBackupedStageBlessEnableArray { get; }
        bool[] ProofTowerBackupedStageBlessEnableArray { get; }
        bool[] GuildWarFareBackupedStageBlessEnableArray { get; }

        bool[] BackupedStageBlessEnableArray { get; }
        List<IOptionHandle> StageBlessOptionHandleArray { get; set; }

        /// <summary>
        /// Accepts up to three skill and level pairs. Every omitted pair defaults to
        /// WarfareSkillType.None at level 1, so a call with no arguments supplies three None
        /// entries at level 1.
        /// </summary>
        void SetGuildWarFareSelectSkillID(
            WarfareSkillType skillID0 = WarfareSkillType.None,
            int skillLevel0 = 1,
            WarfareSkillType skillID1 = WarfareSkillType.None,
            int skillLevel1 = 1,
            WarfareSkillType skillID2 = WarfareSkillType.None,
            int skillLevel2 = 1);

        /// <summary>
        /// This is the shortest load call: the ticket type defaults to Normal and serverConnection
        /// defaults to true.
        /// </summary>
        void LoadCombatLevel(MapID mapID, CombatTicketType ticketType = CombatTicketType.Normal, bool serverConnection = true);
        /// <summary>
        /// This overload adds the opponent, room and notify arguments ahead of the same two
        /// defaults as the overload above.
        /// </summary>
        void LoadCombatLevel(MapID mapID, UserID opponentID, int roomID, bool hasToNotify, CombatTicketType ticketType = CombatTicketType.Normal, bool serverConnection = true);

        /// <summary>
        /// Unlike LoadCombatLevel, the combat type is a required argument here and there is no
        /// serverConnection parameter.
        /// </summary>
        void LoadPvpLevel(MapID mapID, UserID opponentID, int roomID, bool hasToNotify, CombatType combatType, CombatTicketType ticketType = CombatTicketType.Normal);
        /// <summary>
        /// showLoading defaults to true, so a call with only a level name passes true.
        /// </summary>
        void LoadPeaceLevel(string levelName, bool showLoading = true);
        void LoadGuildAgitLevel();
        void LoadLevelAfterLoading(string levelName);
        EquipmentSlotGroup CurrentEquipmentSlotGroup { get; set; }
        int AccrueTimeRewardStep { get; set; }
        CombatType CombatType { get; set; }
        CombatTicketType CombatTicketType { get; set; }
        bool CanFight { get; set; }
        bool IsCombatLevel { get; set; }
        bool IsMatchFailed { get; set; }
        bool IsAutoPlay { get; set; }
        bool IsAutoSkill { get; set; }
        float AddCombatTime { get; set; }
        bool MoveRequested { get; set; }
        /// <summary>
        /// The manager and repository accessors from here on are get-only, so callers share
        /// whatever instances the implementation holds and cannot swap them.
        /// </summary>
        InventoryManager InventoryManager { get; }
        ShopDataManager ShopDataManager { get; }
        SkillGrownLockManager SkillGrownLockManager { get; }
        StorageManager StorageManager { get; }
        MailBoxManager MailBoxManager { get; }
        DataManager DataManager { get; }
        SupportGiveBirthRepository SupportGiveBirthRepository { get; }
        SupportSkillRepository SupportSkillRepository { get; }
        void ActivateSupportGiveBirth();
        FriendsListManager FriendsManager { get; }
        TutorialGuideManager TutorialGuideManager { get; }
        TutorialChecker TutorialChecker { get; }
        IBloodDecalMaker BloodDecalMaker { get; }
        IColliderPicker ColliderPicker { get; }
        GameObjectPool GameObjectPool { get; }
        AssetManager AssetManager { get; }
        AudioController AudioController { get; }
        /// <summary>
        /// Unlike AudioController just above, this second controller has a setter, so callers can
        /// replace it.
        /// </summary>
        AudioController AdditionalAudioController { get; set; }
        TimeOptionManager TimeOptionManager { get; }
        EventInfoManager EventInfoManager { get; }
        TreasureChestManager TreasureChestManager { get; }
        DispatchManager DispatchManager { get; }
        MyAssetHolder MyAssetHolder { get; }
        PartsAssetHolder PartsAssetHolder { get; }
        bool IsPaused { get; set; }
        GameObject UIRoot { get; set; }
        UIContainer UIContainer { get; set; }
        Camera UICamera { get; }
        void SetCreatureLevelExp(ServerLibrary.Packets.Level playerLevel, Exp playerExp);
        CreatureInfo PlayerInfo { get; }
        /// <summary>
        /// Looks up the stored info by class id, while PlayerInfo above takes no argument.
        /// </summary>
        CreatureInfo GetPlayerInfo(int classID);
        KingdomStoneInfo[] PlayerHaveKingdomStone { get; set; }
        KingdomStoneInfo GetCurrentKingdomStoneInfo(int id);
        /// <summary>
        /// There are two setters: this one takes an array of infos, and SetPlayerInfo below takes a
        /// single one.
        /// </summary>
        void SetPlayerInfos(CreatureInfo[] playerInfos);
        void SetPlayerInfo(CreatureInfo playerInfo);
        Level GetCharacterMaxLevel();
        CreatureInfo GetMaxLevelCharacter();

        // 복장 관련
        bool InvisibleHelmet { get; set; }
        bool InvisibleCloak { get; set; }
        bool InvisibleCostumeWeapon { get; set; }
        bool InvisibleCostumeArmor { get; set; }
        bool InvisibleCostumeUnderwear { get; set; }
        bool InvisiblePet { get; set; }

        /// <summary>
        /// Queries visibility by equipment slot instead of reading the individual flag properties
        /// above.
        /// </summary>
        bool IsInvisibleEquip(EquipIndex equipIndex);

        int PCClassID { get; set; }
        int CampSelectClassID { get; set; }
        ClassID GetPcClassID();
        StageEnvironment StageEnvironment { get; set; }
        /// <summary>
        /// Each of the three connections (game, village, guild agit) is settable and has its own
        /// get-only IsAlive flag declared next to it.
        /// </summary>
        INetwork Network { get; set; }
        PacketPopLocker PacketPopLocker { get; }
        bool NetworkIsAlive { get; }
        INetwork VillageNetwork { get; set; }
        bool VillageNetworkIsAlive { get; }
        INetwork GuildAgitNetwork { get; set; }
        bool GuildAgitNetworkIsAlive { get; }
        bool OnAllCharacterController { get; set; }
        int GoldRemainTicket { get; set; }
        int BattleTagSubClassId { get; set; }
        DateTime EliteRaidStartTime { get; set; }
        DateTime EliteRaidEndTime { get; set; }
        CreatureRepository CreatureRepository { get; set; }
        CrashObjectRepository CrashObjectRepository { get; set; }
        TriggerRepository TriggerRepository { get; set; }
        EventReceiverRepository EventReceiverRepository { get; set; }
        CombatRecorder CombatRecorder { get; set; }
        CombatAction CombatAction { get; set; }
        string UserName { get; set; }
        Level PlayerOldLevel { get; set; }
        Exp PlayerOldExp { get; set; }
        int PlayerOldFinalOffenceValue { get; set; }
        int PlayerOldFinalDefenceValue { get; set; }
        int PlayerOldTotalMaxHpValue { get; set; }
        /// <summary>
        /// Six separate replacement slots are declared. GetCreatureContentsReplacement below
        /// selects one by an int class id.
        /// </summary>
        CreatureContentsReplacement Pc1Replacement { get; set; }
        CreatureContentsReplacement Pc2Replacement { get; set; }
        CreatureContentsReplacement Pc3Replacement { get; set; }
        CreatureContentsReplacement Pc12Replacement { get; set; }
        CreatureContentsReplacement Pc22Replacement { get; set; }
        CreatureContentsReplacement Pc32Replacement { get; set; }
        CreatureContentsReplacement GetCreatureContentsReplacement(int classID);

        /// <summary>
        /// All seven prefab-name getters share one signature: a replacement and a creature in, a
        /// string name out.
        /// </summary>
        string GetMotionEffectPrefabName(CreatureContentsReplacement replacement, CreatureScript creature);
        string GetMotionSoundPrefabName(CreatureContentsReplacement replacement, CreatureScript creature);
        string GetCameraAttachmentPrefabName(CreatureContentsReplacement replacement, CreatureScript creature);
        string GetAnimatorPrefabName(CreatureContentsReplacement replacement, CreatureScript creature);
        string GetSkillScriptPrefabName(CreatureContentsReplacement replacement, CreatureScript creature);
        string GetGiveBirthPrefabName(CreatureContentsReplacement replacement, CreatureScript creature);
        string GetArchmageOrbScriptPrefabName(CreatureContentsReplacement replacement, CreatureScript creature);

        void PlayResultCameraAnimation(BattleResultType brt, CameraAnimationCasting casting, bool enableCameraLight, float cameraLightIntensity, bool applyCameraLightToBg);
        void GotoResultTarget(DummyTargetScript stageClearTarget, bool disableNavMeshWhenClear);

        /// <summary>
        /// This overload also names the creature to move; the one above takes none.
        /// </summary>
        void GotoResultTarget(DummyTargetScript stageClearTarget, bool disableNavMeshWhenClear, CreatureScript creature);

        /// <summary>
        /// These members convert between world, viewport, screen and UI space.
        /// GetScreenToUIPosition takes integer screen coordinates, and GetUIToScreen returns a
        /// Vector2.
        /// </summary>
        Vector2 NdcToUI { get; }
        Vector2 UIPositionToViewport(Vector2 uiPos);
        Vector3 GetWorldToUIPosition(Vector3 position);
        Vector3 GetViewportToUIPosition(Vector3 viewportPoint);
        Vector3 GetScreenToUIPosition(int xPosition, int yPosition);
        Vector2 GetUIToScreen(Vector3 uiPos);
        int UIWidth { get; }
        int UIHeight { get; }
        TicketManager TicketManager { get; }
        RestManager RestManager { get; }
        ConnectKeepManager ConnectKeepManager { get; }
        ChallengeModeDataManager ChallengeModeDataManager { get; set; }
        ChatManager ChatManager { get; }
        GuildManager GuildManager { get; }
        PartyManager PartyManager { get; }
        ContentsLogicManager ContentsLogicManager { get; }
        EventUIManager EventUIManager { get; }
        BetterEquipedItemManager BetterEquipedItemManager { get; }
        BattleInviteManager BattleInviteManager { get; }
        SurveyManager SurveyManager { get; }
        MarbleEventManager MarbleEventManager { get; }

        MapClearInfo[] MapClearInfos { get; set; }
        MapID LastCleardMapID { get; }
        InfinityTowerAdvancedStartAvailableInfo[] InfinityTowerInfos { get; set; }
        /// <summary>
        /// Because the extra map IDs are a params array, callers may pass none, a list of IDs or an
        /// array.
        /// </summary>
        bool IsClearedMap(MapID mapID, params MapID[] appendixClearMaIds);
        bool IsOpenedMap(MapID mapId);
        int GetMapClearLevelInCategory(List<MapID> mapIds);
        int[] EarnedTitles { get; set; }
        int VillageID { get; set; }
        bool FlatRateCRMShowState { get; set; }
        DialogOpener.DialogOpenerReserveInfo villageDialogOpener { get; set; }
        void SetDataManager(DataManager dataManager);
        CreatureScript InstantiateCreature(int classID, Vector3 position, float rotationY);
        CreatureScript InstantiateMockCreature(CreatureInfo creatureInfo);
        void InitSession();
        void ClearSession();
        void CreateUIRoot();
        void CreateGameObjectPool();
        void CreateAudioController();
        void CreateBloodDecalMaker();
        void Update();
        void CreateNotice(bool refreshData, string text);
        /// <summary>
        /// This overload builds the player from a position and a Y rotation; the next one takes an
        /// existing CreatureScript instead.
        /// </summary>
        void CreateMyPlayer(Vector3 position, float rotationY, int netID, GameObject characterLight, CreatureEventScript creatureEventScript, TimeOptionManagerWrap timeOptionManagerWrap);
        void CreateMyPlayer(CreatureScript creatureScript, int netID, GameObject characterLight, CreatureEventScript creatureEventScript, TimeOptionManagerWrap timeOptionManagerWrap);
        /// <summary>
        /// The position and the offset are separate arguments. master defaults to null and
        /// enableTrail to true.
        /// </summary>
        void CreateMyFriend(CreatureInfo friendInfo, Vector3 position, UnityEngine.Vector3 offset, float rotationY, SystemAIType aiType, CreatureScript master = null, bool enableTrail = true);
        void ApplicationQuit();
        bool[] GetStageBlessArray();

        bool[] GetStageBlessArray(CombatType combatType);

        /// <summary>
        /// Takes two callbacks: one with no data for the connection, and one receiving the login
        /// confirm result type.
        /// </summary>
        void ConnectToGameServer(Action onConnected, Action<LoginConfirmPacket.ResultType> onLoginConfirm);
        string KnightAgeName { get; set; }

        void ReconnectGameServer(Action<ProgressResult> resultCallback);
        void DisconnectGameServer();

        /// <summary>
        /// Returns an IEnumerator, so the check advances only while the caller iterates it. The int
        /// result arrives through onResult rather than as a return value.
        /// </summary>
        IEnumerator KnightageNameCheck(string name, Action<int> onResult);

        void SetConnectServerType(bool type);
        ServerConnectorScript ServerConnector { get; set; }
        VillageServerConnectorScript VillageServerConnector { get; }
        GuildAgitServerConnectorScript GuildAgitServerConnector { get; }
        SyncTo HasToSync { get; set; }
        GraphicQualityOption GraphicOption { get; set; }
        bool HideInteractiveUI { get; set; }

        /// <summary>
        /// Each of these five halts is a get-only UserControlHalt object, not a bool. Callers act
        /// through that object's members and cannot assign a new instance.
        /// </summary>
        UserControlHalt UserControlHalt { get; }
        UserControlHalt HideCharacterMark { get;  }
        UserControlHalt HideCharacterSpeechBubble { get; }
        UserControlHalt BattleHalt { get; }
        UserControlHalt NoDamage { get; }
        bool ButtonPressed { get; set; }
        bool AttackButtonPressed { get; set; }
        UserID UserID { get; set; }
        NetID VillageNetID { get; set; }
        bool IsFps { get; set; }
        VillagePlayerPositionBackUp VillagePlayerPositionBackup { get; set; }
        bool IsDebugMode { get; set; }
        CreatureInfo AsyncBattleOpponentCreatureInfo { get; set; }
        float ComboValidInterval { get; }
        float CounterAttackTime { get; }

        void SendCreaturePacket(ServerLibrary.IPacket packet);
        void AppendMapClearInfo(MapClearInfo mapclearInfo);
        /// <summary>
        /// Going by the parameter names, the float overload includes both ends while the int
        /// overload excludes the maximum. For example, RandomRange(0, 3) with ints yields 0, 1 or
        /// 2.
        /// </summary>
        float RandomRange(float inclusiveMin, float inclusiveMax);
        int RandomRange(int inclusiveMin, int exclusiveMax);
        void OnSelectCreatureReceived(SelectCreatureConfirmPacket packet);
        bool IsHost { get; set; }
        bool IsWaitingRoomHost { get; set; }
        CreatureScript Core { get; set; }
        LatWeekRankerInfo[] InfinityTowerRankerInfos { get; set; }
        void Vibrate();
        /// <summary>
        /// Each dynamic ID getter has an Init counterpart below. InitDynamicCreatureNetID takes a
        /// player index that defaults to 0.
        /// </summary>
        int GetDynamicNetID();
        int GetDynamicCreatureNetID();
        void InitDynamicNetID();
        void InitDynamicCreatureNetID(int playerIndex = 0);
        float GetMusicTime();
        /// <summary>
        /// startTime defaults to 0 for both play calls, and StopMusic's fade length defaults to -1
        /// when omitted.
        /// </summary>
        void PlayMusic(string audioId, float startTime = 0);
        void PlayFinishMusic(string audioId, float startTime = 0);
        void StopMusic(float fadeOutLength = -1);
        MoveController MoveController { get; set; }
        GameObject CoreTargetingEffect { get; set; }
        IEnumerable<AggroData> LastAggroSyncData { get; set; }
        bool IsRegularStart { get; set; }

        NetID CurrentTargetNetID { get; set; }
        bool MoveDeactivate { get; set; }
        bool GameFinish { get; set; }
        bool FinishMusicPlayed { get; set; }
        bool IsAutoPlayed { get; set; }
        bool HideWeatherEffect { get; set; }

        AutoGameMode AutoGameMode { get; set; }
        bool AutoGameModeLock { get; set; }
        bool IsExplorationAutoMove { get; set; }
        bool IsExplorationAutoPointMove { get; set; }
        bool IsAutoPlayBackup { get; set; }
        void ApplyStageBless(CreatureScript otherMember, bool[] usingBless);
        MapID SeleteLevelChoice { get; set; }
        /// <summary>
        /// A settable delegate property: assigning it replaces any earlier handler, while += reads,
        /// combines and writes it back.
        /// </summary>
        Action OnLoadLevelSuccessd { get; set; }
        bool IsConquestMap { get; }
        void PlayBossEncounterSound();
        void Destroy();
        void BackupPlayerVillagePosition();

        bool SetOneKill { get; set; }

        bool IdealRequirementMode { get; set; }

        bool PlayerUndeadable { get; set; }

        bool MasterSkill { get; set; }

        int IsInfinityJump { get; set; }
        SceneLogicType SceneLogicType { get; set; }
        CombatType PvpCombatType { get; set; }

        bool SkipSkillCamera { get; set; }
        bool SkipCutScene { get; set; }
        bool SaveSkipCutScene { get; set; }
        void ResetForGraphicQuality();

        bool IsShowStatMode { get; set; }
        bool IsShowCombo { get; set; }
        bool IsShowAllDamage { get; set; }

        float ShowDamageCheatTimer { get; set; }
        int ShowDamageCheatAllDamage { get; set; }
        /// <summary>
        /// A rectangular two-dimensional int array, indexed as [row, column].
        /// </summary>
        int[,] DamageAndComboCheatArray { get; set; }
        int ShowDamageCheatIndex { get; set; }
        List<ShowDamageAndCritical> DamageAndCriticals { get; set; }
        HitAndCriticalCount HitAndCriticalCount { get; set; }

        bool CheatForAdjustStat { get; set; }
        AdjustStatStruct AdjustStat { get; set; }

        SkillMasteryType OpenSkillMastery { get; set; }

        PlayerCombatUIManager PlayerCombatUIManager { get; }

        GuildAgitInfo AgitInfo { get; set; }

        bool IsBattleTagType { get; set; }
    }
}
