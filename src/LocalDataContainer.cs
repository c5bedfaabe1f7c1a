/*
 * Keeps a set of per-device settings, flags, counters and cached strings in static fields and
 * saves them to a plain-text file of key=value lines under Unity's Application.persistentDataPath.
 * LoadFormData reads that file once per process and hands each line to ReadArgument, which picks
 * the target field by key. Property setters change a field and set the shared dirty flag. SaveData
 * rewrites the whole file only while that flag is set. LoadFormData must run before any setter is
 * used and before any SaveData call, or a save can overwrite the stored file with default values.
 */
using System;
using System.IO;
using UnityEngine;

public static class LocalDataContainer
{
    /// <summary>
    /// Set by LoadFormData before it touches the file, so every later call returns at once, even
    /// when the first read failed or found no file.
    /// </summary>
    private static bool m_loaded = false;
    /// <summary>
    /// Shared by every setter and by SetSubClassID and LatestIntroMovieWasPlayed; SaveData writes
    /// the file only while it is true and clears it before writing.
    /// </summary>
    private static bool m_dirtyFlag = false;
    /// <summary>
    /// These five sell-record fields start as HasSellRecoard.No and keep that value when the file
    /// has no matching line.
    /// </summary>
    private static HasSellRecoard m_extremityGradeItemSellRecoard = HasSellRecoard.No;
    private static HasSellRecoard m_extremity2GradeItemSellRecoard = HasSellRecoard.No;
    private static HasSellRecoard m_extremity3GradeItemSellRecoard = HasSellRecoard.No;
    private static HasSellRecoard m_petMaxGradeItemSellRecoard = HasSellRecoard.No;
    private static HasSellRecoard m_heirEquipItemSellRecoard = HasSellRecoard.No;
    /// <summary>
    /// Single file for all values. The path is built once when the class is first initialized and
    /// is the same for every load and save.
    /// </summary>
    private static readonly string LocalDataContainerPath = Application.persistentDataPath + "/LocalDataContainer.dat";

    //local state
    private static bool m_autoClearNoticeShow = false;
    /// <summary>
    /// The fields below hold their defaults until LoadFormData replaces them with values from
    /// matching lines in the file.
    /// </summary>
    private static bool m_isSentInstallEvent = false;
    private static bool m_isSentTutorialStartEvent = false;
    private static bool m_isSentTutorialCompleteEvent = false;
    private static bool m_isFacebookLogedin = false;
    private static bool m_isGoogleLogedin = false;
    private static bool m_isGamecenterIosLogedin = false;
    private static bool m_isGuestLoggedIn = false;
    private static bool m_isLoggedOut = false;
    private static bool m_researchDialogShow = false;
    private static string m_analyticsInfoVersion = string.Empty;
    private static string m_analyticsInfoUnityVersion = string.Empty;
    private static string m_analyticsInfoOsVersion = string.Empty;
    private static int m_analyticsInfoExecuteVersion = 0;
    private static int m_guestLastLoginDay = 0;
    private static int m_flatRateDialogShowDay = 0;
    private static int m_growthPackageShowDay = 0;
    private static int m_flatRateDialogCount = 0;
    /// <summary>
    /// Default used until a LocalPushOptions line is read. The value is stored and compared only as
    /// an int, with no bit or range checks here.
    /// </summary>
    private static int m_localPushOptions = 991;
    private static long m_notiBoardLastStamp = 0;
    private static string m_notiBoardCheckUrl = string.Empty;

    /// <summary>
    /// C# runs every static field initializer before this body, so m_subClassContainers is already
    /// allocated at ClassMax length here. Each slot is set to -1, and GetSubClassID returns -1 for
    /// any class that was never set or loaded.
    /// </summary>
    static LocalDataContainer()
    {
        for ( int i = 0; i < m_subClassContainers.Length; i++ ) {
            m_subClassContainers[i] = -1;
        }
    }

    /// <summary>
    /// Unlike most setters in this class, the five sell-record setters set the dirty flag even when
    /// the value does not change, so assigning the same value still causes the next SaveData to
    /// rewrite the file.
    /// </summary>
    public static HasSellRecoard ExtremityGradeItemSellRecoardState
    {
        get { return m_extremityGradeItemSellRecoard; }
        set
        {
            m_extremityGradeItemSellRecoard = value;
            m_dirtyFlag = true;
        }
    }

    public static HasSellRecoard Extremity2GradeItemSellRecoardState
    {
        get { return m_extremity2GradeItemSellRecoard; }
        set
        {
            m_extremity2GradeItemSellRecoard = value;
            m_dirtyFlag = true;
        }
    }

    public static HasSellRecoard Extremity3GradeItemSellRecoardState
    {
        get { return m_extremity3GradeItemSellRecoard; }
        set
        {
            m_extremity3GradeItemSellRecoard = value;
            m_dirtyFlag = true;
        }
    }

    public static HasSellRecoard PetMaxGradeItemSellRecoardState
    {
        get { return m_petMaxGradeItemSellRecoard; }
        set
        {
            m_petMaxGradeItemSellRecoard = value;
            m_dirtyFlag = true;
        }
    }

    public static HasSellRecoard HeirEquipItemSellRecoardRecoardState
    {
        get { return m_heirEquipItemSellRecoard; }
        set
        {
            m_heirEquipItemSellRecoard = value;
            m_dirtyFlag = true;
        }
    }

    /// <summary>
    /// Setters of this form compare first and leave the dirty flag alone when the value repeats.
    /// Assigning the current value again therefore does not trigger a rewrite.
    /// </summary>
    public static bool AutoClearNoticeShowState
    {
        get { return m_autoClearNoticeShow; }
        set
        {
            if ( m_autoClearNoticeShow != value )
            {
                m_autoClearNoticeShow = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// These strings are the keys written before '=' on each line and matched by ReadArgument.
    /// Changing one means existing files' lines no longer match any case, so that value falls back
    /// to its default after loading.
    /// </summary>
    private const string ExtremityGradeItemSellRecoard = "ExtremityGradeItemSellRecoard";
    private const string Extremity2GradeItemSellRecoard = "Extremity2GradeItemSellRecoard";
    private const string Extremity3GradeItemSellRecoard = "Extremity3GradeItemSellRecoard";
    private const string PetMaxGradeItemSellRecoard = "PetMaxGradeItemSellRecoard";
    private const string HeirEquipItemSellRecoardRecoard = "HeirEquipItemSellRecoardRecoard";
    /// <summary>
    /// The key stored in the file is the string value, not the constant's name.
    /// </summary>
    private const string GuestLoginToken = "GuestLoginID";
    private const string IntroMovieVersion = "IntroMovieVersion";
    private const string IsSentInstallEventString = "IsSentInstallEvent";
    private const string IsSentTutorialStarEventtString = "IsSentTutorialStartEvent";
    private const string IsSentTutorialCompleteEventString = "IsSentTutorialCompleteEvent";
    private const string IsFacebookLogedinString = "IsFacebookLogedin";
    private const string IsGoogleLogedinString = "IsGoogleLogedin";
    private const string IsGamecenterIosLogedinString = "IsGamecenterIosLogedin";
    private const string IsGuestLoggedInString = "IsGuestLoggedInString";
    private const string IsLoggedOutString = "IsLoggedOutStringString";
    private const string AnalyticsInfoVersionString = "LogEventInfo_Version";
    private const string AnalyticsInfoUnityVersionString = "LogEventInfo_UnityVersion";
    private const string AnalyticsInfoOsVersionString = "LogEventInfo_OsVersion";
    private const string AnalyticsInfoExecuteVersionString = "AnalyticsInfoExecuteVersion";
    private const string ResearchDialogShow = "ResearchDialogShow";
    private const string GuestLastLoginDay = "GuestLastLoginDay";
    private const string FlatRateDialogShow = "FlatRateDialogShow";
    private const string GrowthPackageShow = "GrowthPackageShow";
    private const string FlatRateDialogCount = "FlatRateDialogShowCount";
    private const string AutoClearNoticeShow = "AutoClearNoticeShow";
    private const string LocalPushOptionsString = "LocalPushOptions";
    private const string UserIdString = "UserIdString";
    private const string StorageMoveItem = "StorageMoveItem";
    private const string IsVillage = "IsVillage";
    private const string NotiBoardLastStampString = "NotiBoardLastStamp";
    private const string NotiBoardCheckUrlString = "NotiBoardCheckUrl";

    private const string BackupGuildBattleMember1 = "BackupGuildBattleMember1";
    private const string BackupGuildBattleMember2 = "BackupGuildBattleMember2";
    private const string BackupGuildBattleMember3 = "BackupGuildBattleMember3";

    /// <summary>
    /// Compared with the stored m_introMovieVersion, which is 0 when the file has no
    /// IntroMovieVersion line. Raising this constant makes NeedPlayLatestIntroMovie true again on
    /// devices that stored a lower number.
    /// </summary>
    public const int LatestIntroMovieVersion = 1;

    /// <summary>
    /// Example: with no stored line, m_introMovieVersion is 0, so 0 &lt; 1 returns true; after
    /// LatestIntroMovieWasPlayed it is 1, and the method returns false.
    /// </summary>
    public static bool NeedPlayLatestIntroMovie()
    {
        return m_introMovieVersion < LatestIntroMovieVersion;
    }

    /// <summary>
    /// Unlike the property setters, this saves at once. It sets the dirty flag first so that
    /// SaveData does not return early.
    /// </summary>
    public static void LatestIntroMovieWasPlayed()
    {
        m_introMovieVersion = LatestIntroMovieVersion;
        m_dirtyFlag = true;

        SaveData();
    }

    /// <summary>
    /// Saved and restored with bool.ToString and bool.Parse. "True" and "False" round-trip because
    /// bool.Parse ignores case.
    /// </summary>
    public static bool IsSentInstallEvent {
        get { return m_isSentInstallEvent; }
        set
        {
            if ( m_isSentInstallEvent != value )
            {
                m_isSentInstallEvent = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsSentTutorialStartEvent
    {
        get { return m_isSentTutorialStartEvent; }
        set
        {
            if (m_isSentTutorialStartEvent != value)
            {
                m_isSentTutorialStartEvent = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsSentTutorialCompleteEvent
    {
        get { return m_isSentTutorialCompleteEvent; }
        set
        {
            if (m_isSentTutorialCompleteEvent != value)
            {
                m_isSentTutorialCompleteEvent = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsFacebookLogedin
    {
        get { return m_isFacebookLogedin; }
        set
        {
            if (m_isFacebookLogedin != value)
            {
                m_isFacebookLogedin = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsGoogleLogedin
    {
        get { return m_isGoogleLogedin; }
        set
        {
            if (m_isGoogleLogedin != value)
            {
                m_isGoogleLogedin = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsGamecenterIosLogedin
    {
        get { return m_isGamecenterIosLogedin; }
        set
        {
            if (m_isGamecenterIosLogedin != value)
            {
                m_isGamecenterIosLogedin = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsGuestLoggedIn
    {
        get { return m_isGuestLoggedIn; }
        set
        {
            if (m_isGuestLoggedIn != value)
            {
                m_isGuestLoggedIn = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsLoggedOut
    {
        get { return m_isLoggedOut; }
        set
        {
            if ( m_isLoggedOut != value )
            {
                m_isLoggedOut = value;
                m_dirtyFlag = true;
            }
        }
    }
    public static bool ResearchDialogShowState
    {
        get { return m_researchDialogShow; }
        set
        {
            if ( m_researchDialogShow != value )
            {
                m_researchDialogShow = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// The string != comparison is by content, so assigning an equal string built elsewhere does
    /// not set the dirty flag.
    /// </summary>
    public static string AnalyticsInfoVersion
    {
        get { return m_analyticsInfoVersion; }
        set
        {
            if ( m_analyticsInfoVersion != value )
            {
                m_analyticsInfoVersion = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static string AnalyticsInfoUnityVersion
    {
        get { return m_analyticsInfoUnityVersion; }
        set
        {
            if ( m_analyticsInfoUnityVersion != value )
            {
                m_analyticsInfoUnityVersion = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static string AnalyticsInfoOsVersion
    {
        get { return m_analyticsInfoOsVersion; }
        set
        {
            if ( m_analyticsInfoOsVersion != value )
            {
                m_analyticsInfoOsVersion = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// Stored as an int through int.Parse. A non-numeric value in the file throws during loading.
    /// </summary>
    public static int AnalyticsInfoExecuteVersion
    {
        get { return m_analyticsInfoExecuteVersion; }
        set
        {
            if ( m_analyticsInfoExecuteVersion != value )
            {
                m_analyticsInfoExecuteVersion = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// The property name differs from its storage key. It is written and read under the
    /// GuestLastLoginDay key.
    /// </summary>
    public static int GuestLoginDay
    {
        get { return m_guestLastLoginDay; }
        set
        {
            if ( m_guestLastLoginDay != value )
            {
                m_guestLastLoginDay = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static int FlatRateDialogShowDay
    {
        get { return m_flatRateDialogShowDay; }
        set
        {
            if ( m_flatRateDialogShowDay != value )
            {
                m_flatRateDialogShowDay = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// A plain counter. Nothing here caps it or resets it, so callers decide when it rises or
    /// falls.
    /// </summary>
    public static int FlatRateDialogShowCount
    {
        get { return m_flatRateDialogCount; }
        set
        {
            if ( m_flatRateDialogCount != value )
            {
                m_flatRateDialogCount = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static int GrowthPackageDialogShowDay
    {
        get { return m_growthPackageShowDay; }
        set
        {
            if ( m_growthPackageShowDay != value )
            {
                m_growthPackageShowDay = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// Holds 991 until a file line or a caller changes it.
    /// </summary>
    public static int LocalPushOptions
    {
        get { return m_localPushOptions; }
        set
        {
            if ( m_localPushOptions != value )
            {
                m_localPushOptions = value;
                m_dirtyFlag = true;
            }
        }
    }
    /// <summary>
    /// Backed by m_storageMoveItem, which is declared further down. Placement does not matter
    /// because only its false initializer runs before first use.
    /// </summary>
    public static bool StorageMoveState
    {
        get { return m_storageMoveItem; }
        set
        {
            if (m_storageMoveItem != value)
            {
                m_storageMoveItem = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static bool IsVillageState
    {
        get { return m_isVillage; }
        set
        {
            if ( m_isVillage != value )
            {
                m_isVillage = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// These values are written on a single line and read back with ReadLine. A value containing a
    /// line break would come back cut at the break, with the rest read as a separate line. An '='
    /// inside the value is kept because loading splits only at the first '='.
    /// </summary>
    public static string BackupGuildBattleMemberData1
    {
        get { return m_backupGuildBattleMember1; }
        set
        {
            if (m_backupGuildBattleMember1 != value)
            {
                m_backupGuildBattleMember1 = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static string BackupGuildBattleMemberData2
    {
        get { return m_backupGuildBattleMember2; }
        set
        {
            if (m_backupGuildBattleMember2 != value)
            {
                m_backupGuildBattleMember2 = value;
                m_dirtyFlag = true;
            }
        }
    }

    public static string BackupGuildBattleMemberData3
    {
        get { return m_backupGuildBattleMember3; }
        set
        {
            if (m_backupGuildBattleMember3 != value)
            {
                m_backupGuildBattleMember3 = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// Persisted as a long with long.Parse, so values outside the int range survive a save and
    /// load.
    /// </summary>
    public static long NotiBoardLastStamp
    {
        get { return m_notiBoardLastStamp; }
        set
        {
            if (m_notiBoardLastStamp != value)
            {
                m_notiBoardLastStamp = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// Saved as raw text after the key. Loading keeps everything after the first '=', so any '='
    /// characters in the value survive.
    /// </summary>
    public static string NotiBoardCheckUrl
    {
        get { return m_notiBoardCheckUrl; }
        set
        {
            if (m_notiBoardCheckUrl != value)
            {
                m_notiBoardCheckUrl = value;
                m_dirtyFlag = true;
            }
        }
    }

    //クロスプロモーションの押されたカウント
    private const string CrossPromotionNickSendCntString = "CrossPromotionNickSendCnt";
    /// <summary>
    /// These counters use the same key, field and property pattern as the rest. They are only
    /// loaded and saved when ReadArgument and SaveData list their keys, which both do.
    /// </summary>
    private const string CrossPromotionInstallSendCntString = "CrossPromotionInstallSendCnt";
    private static int m_crossPromotionNickSendCnt = 0;
    private static int m_crossPromotionInstallSendCnt = 0;
    public static int CrossPromotionNickSendCnt
    {
        get { return m_crossPromotionNickSendCnt; }
        set
        {
            if (m_crossPromotionNickSendCnt != value)
            {
                m_crossPromotionNickSendCnt = value;
                m_dirtyFlag = true;
            }
        }
    }
    public static int CrossPromotionInstallSendCnt
    {
        get { return m_crossPromotionInstallSendCnt; }
        set
        {
            if (m_crossPromotionInstallSendCnt != value)
            {
                m_crossPromotionInstallSendCnt = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// Runs once per process. It reads the file line by line, splits each line at the first '=',
    /// and lets ReadArgument assign the matching field. One try block surrounds the whole loop, so
    /// a bad value that throws a parse error ends reading at that line. Lines already read keep
    /// their values, and later lines stay at their defaults.
    /// </summary>
    public static void LoadFormData()
    {
        if ( m_loaded ) {
            return;
        }

        // The flag is set before the read, so a failed or partial load is not retried on a later
        // call.
        m_loaded = true;
        Stream stream = null;
        try {
            // With no file, every field keeps its initializer value, such as -1 for each sub-class
            // slot and for m_lastEliteRaidClearStep.
            if ( File.Exists( LocalDataContainerPath ) ) {
                stream = File.OpenRead( LocalDataContainerPath );
                StreamReader sr = new StreamReader( stream );
                while ( !sr.EndOfStream ) {
                    string msg = sr.ReadLine();
                    // The line is split at the first '=' only, so a value that itself contains
                    // '=' is kept whole. Example: "NotiBoardCheckUrl=a=b" yields the key and "a=b".
                    var args = msg.Split( new char[] { '=' }, 2 );
                    // A line without '=' yields a one-element array, which ReadArgument ignores.
                    ReadArgument( args );
                }
            }
        }
        catch ( Exception ) {
        }
        finally {
            // Closes the file stream whether the loop ends normally or by an exception, which the
            // empty catch above swallows.
            if ( stream != null ) {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// The guest token and intro-movie version are declared here but used by the properties and by
    /// ReadArgument and SaveData like the other fields.
    /// </summary>
    private static string m_guestToken = string.Empty;
    private static int m_introMovieVersion = 0;

    public static string GuestLoginTokenValue { 
        get { return m_guestToken; }
        set
        {
            if ( m_guestToken != value ) {
                m_guestToken = value;
                m_dirtyFlag = true;
            }
        }
    }

    private static long m_userID = 0;
    /// <summary>
    /// Stored as a long. It is written with its default ToString and read back with long.Parse.
    /// </summary>
    public static long UserID
    {
        get { return m_userID; }
        set
        {
            if ( m_userID != value ) {
                m_userID = value;
                m_dirtyFlag = true;
            }
        }
    }
    /// <summary>
    /// These defaults stay in place until a StorageMoveItem or IsVillage line is read.
    /// </summary>
    private static bool m_storageMoveItem = false;
    private static bool m_isVillage = false;

    const string SubClassContainer0 = "SubClassContainer0";
    const string SubClassContainer1 = "SubClassContainer1";
    const string SubClassContainer2 = "SubClassContainer2";
    const string SubClassContainer3 = "SubClassContainer3";
    const string SubClassContainer4 = "SubClassContainer4";
    const string SubClassContainer5 = "SubClassContainer5";

    private static string m_backupGuildBattleMember1 = string.Empty;
    private static string m_backupGuildBattleMember2 = string.Empty;
    private static string m_backupGuildBattleMember3 = string.Empty;
    /// <summary>
    /// One slot per ClassType value below ClassMax, indexed by the class ID cast to int. The static
    /// constructor fills it with -1.
    /// </summary>
    private static int[] m_subClassContainers = new int[ (int)ClassType.ClassMax ];

    //ギルド戦私費金額週間結果
    const string GuildWarFareWeeklyResult = "GuildWarFareWeeklyResult";
    private static string m_guildWarFareWeeklyResult = string.Empty;
    /// <summary>
    /// Holds a string that is saved and restored verbatim under the GuildWarFareWeeklyResult key.
    /// </summary>
    public static string WarFareWeeklyResult{
        get{
            return m_guildWarFareWeeklyResult;
        }
        set{
            if( m_guildWarFareWeeklyResult != value ){
                m_guildWarFareWeeklyResult = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// ClassType.INVALID is returned as-is without touching the array. Any other ID is used
    /// directly as an index, so it must lie in 0 to ClassMax-1, or an IndexOutOfRangeException is
    /// thrown.
    /// </summary>
    public static int GetSubClassID( int classID )
    {
        if ( classID == (int)ClassType.INVALID ) {
            return (int)ClassType.INVALID;
        }
        return m_subClassContainers[classID];
    }

	// 極地レイドのコンティニュー用
	const string LastEliteRaidClearStep = "LastEliteRaidClearStep";
	/// <summary>
	/// Starts at -1 and stays -1 until set, either through LastEliteRaidClear or from a
	/// LastEliteRaidClearStep line.
	/// </summary>
	private static int m_lastEliteRaidClearStep = -1;

	public static int LastEliteRaidClear
	{
		get { return m_lastEliteRaidClearStep; }
		set
		{
			if (m_lastEliteRaidClearStep != value)
			{
				m_lastEliteRaidClearStep = value;
				m_dirtyFlag = true;
			}
		}
	}

    // チュートリアル中のプレイヤー作成からバトル前までをチュートリアル済みにするフラグ
    const string AppendTutorialClearString = "AppendTutorialClear";
    /// <summary>
    /// Saved with bool.ToString and restored with bool.Parse under the AppendTutorialClear key.
    /// </summary>
    private static bool m_appendTutorialClear = false;

    public static bool AppendTutorialClear
    {
        get { return m_appendTutorialClear; }
        set
        {
            if ( m_appendTutorialClear != value ) {
                m_appendTutorialClear = value;
                m_dirtyFlag = true;
            }
        }
    }

    // チュートリアル中プレイヤー作成からバトル前までをチュートリアル済みにするためのカウンター
    const string IsNextTutorialCount = "IsNextTutorial";
    /// <summary>
    /// An int counter despite its Is prefix. It is stored under the IsNextTutorial key.
    /// </summary>
    private static int m_isNextTutorial = 0;

    public static int IsNextTutorial
    {
        get { return m_isNextTutorial; }
        set
        {
            if ( m_isNextTutorial != value ) {
                m_isNextTutorial = value;
                m_dirtyFlag = true;
            }
        }
    }

    // [GET]を行った最終日 (アンケート用)
    const string LastPollCheck = "LastPollCheck";
    /// <summary>
    /// A day value kept as an int. It is 0 when never set.
    /// </summary>
    private static int m_lastPollCheckDay = 0;

    public static int LastPollCheckDay
    {
        get { return m_lastPollCheckDay; }
        set
        {
            if ( m_lastPollCheckDay != value ) {
                m_lastPollCheckDay = value;
                m_dirtyFlag = true;
            }
        }
    }

    // プレイしている回数のカウンター
    const string BattleCounter = "BattleCounter";
    /// <summary>
    /// Writes through BattleCount set the dirty flag. A direct write to this public field does not,
    /// so SaveData skips it unless another change set the flag.
    /// </summary>
    public static int m_battleCounter = 0;

    public static int BattleCount
    {
        get { return m_battleCounter; }
        set
        {
            if ( m_battleCounter != value ) {
                m_battleCounter = value;
                m_dirtyFlag = true;
            }
        }
    }

    const string AdjustPurchasedDayString = "AdjustPurchasedDay";
    private static string m_adjustPurchasedDay = string.Empty;
    /// <summary>
    /// Equals is called on the stored string, which starts as string.Empty and is replaced only
    /// from a file line or this setter.
    /// </summary>
    public static string AdjustPurchasedDay
    {
        get { return m_adjustPurchasedDay; }
        set
        {
            if ( m_adjustPurchasedDay.Equals( value ) == false ) {
                m_adjustPurchasedDay = value;
                m_dirtyFlag = true;
            }
        }
    }

    const string AdjustLoginDayString = "AdjustLoginDay";
    private static string m_adjustLoginDay = string.Empty;
    /// <summary>
    /// Uses the same Equals comparison as AdjustPurchasedDay. Equal text leaves the dirty flag
    /// unchanged.
    /// </summary>
    public static string AdjustLoginDay
    {
        get { return m_adjustLoginDay; }
        set
        {
            if ( m_adjustLoginDay.Equals( value ) == false ) {
                m_adjustLoginDay = value;
                m_dirtyFlag = true;
            }
        }
    }

    /// <summary>
    /// Has no bounds check, so mainID must be a valid index below ClassMax. The dirty flag is set
    /// even when subID equals the stored value.
    /// </summary>
    public static void SetSubClassID( int mainID, int subID )
    {
        m_subClassContainers[mainID] = subID;
        m_dirtyFlag = true;
    }

    /// <summary>
    /// Needs exactly two parts, key and value; other lines are skipped. Keys that match no case are
    /// ignored. Most cases assign the field directly and leave the dirty flag alone.
    /// </summary>
    private static void ReadArgument( string[] args ) {
        if ( args.Length != 2 ) {
            return;
        }

        switch ( args[0] ) {
        // These first three cases go through the property setters, which always set the dirty
        // flag. Loading a file that contains any of them therefore makes the next SaveData rewrite
        // the file.
        case ExtremityGradeItemSellRecoard:
            // Enum.Parse accepts the member name that SaveData writes through the enum's ToString.
            // An unknown name throws, which stops LoadFormData at this line.
            ExtremityGradeItemSellRecoardState = (HasSellRecoard)Enum.Parse( typeof(HasSellRecoard), args[1] );
            break;

        case Extremity2GradeItemSellRecoard:
            Extremity2GradeItemSellRecoardState = (HasSellRecoard)Enum.Parse( typeof(HasSellRecoard), args[1] );
            break;

        case Extremity3GradeItemSellRecoard:
            Extremity3GradeItemSellRecoardState = (HasSellRecoard)Enum.Parse( typeof(HasSellRecoard), args[1] );
            break;

        case PetMaxGradeItemSellRecoard:
            // Assigns the field directly, unlike the three cases above, so loading this key does
            // not set the dirty flag.
            m_petMaxGradeItemSellRecoard = (HasSellRecoard)Enum.Parse( typeof(HasSellRecoard), args[1] );
            break;

        case HeirEquipItemSellRecoardRecoard:
            m_heirEquipItemSellRecoard = (HasSellRecoard)Enum.Parse( typeof(HasSellRecoard), args[1] );
            break;

        case GuestLoginToken:
            m_guestToken = args[1];
            break;

        case IntroMovieVersion:
            // int.Parse throws on text that is not a number. The exception ends loading at this
            // line.
            m_introMovieVersion = int.Parse( args[1] );
            break;

        case IsSentInstallEventString:
            // bool.Parse accepts the "True" and "False" strings that SaveData writes for bools.
            m_isSentInstallEvent = bool.Parse( args[1] );
            break;

        case IsSentTutorialStarEventtString:
            m_isSentTutorialStartEvent = bool.Parse( args[1] );
            break;

        case IsSentTutorialCompleteEventString:
            m_isSentTutorialCompleteEvent = bool.Parse( args[1] );
            break;

        case IsFacebookLogedinString:
            m_isFacebookLogedin = bool.Parse( args[1] );
            break;

        case IsGoogleLogedinString:
            m_isGoogleLogedin = bool.Parse( args[1] );
            break;

        case IsGamecenterIosLogedinString:
            m_isGamecenterIosLogedin = bool.Parse( args[1] );
            break;

        case IsGuestLoggedInString:
            m_isGuestLoggedIn = bool.Parse( args[1] );
            break;

        case IsLoggedOutString:
            m_isLoggedOut = bool.Parse( args[1] );
            break;

        case ResearchDialogShow:
            m_researchDialogShow = bool.Parse( args[1] );
            break;

        case AnalyticsInfoVersionString:
            m_analyticsInfoVersion = args[1];
            break;

        case AnalyticsInfoUnityVersionString:
            m_analyticsInfoUnityVersion = args[1];
            break;

        case AnalyticsInfoOsVersionString:
            m_analyticsInfoOsVersion = args[1];
            break;

        case AnalyticsInfoExecuteVersionString:
            m_analyticsInfoExecuteVersion = int.Parse(args[1]);
            break;

        case GuestLastLoginDay:
            m_guestLastLoginDay = int.Parse(args[1]);
            break;

        case FlatRateDialogShow:
            m_flatRateDialogShowDay = int.Parse(args[1]);
            break;

        case GrowthPackageShow:
            m_growthPackageShowDay = int.Parse(args[1]);
            break;

        case FlatRateDialogCount:
            m_flatRateDialogCount = int.Parse( args[1] );
            break;

        case AutoClearNoticeShow:
            m_autoClearNoticeShow = bool.Parse(args[1]);
            break;

        case LocalPushOptionsString:
            m_localPushOptions = int.Parse(args[1]);
            break;
        case UserIdString:
            // long.Parse matches the long ToString output that SaveData writes for the user ID.
            m_userID = long.Parse(args[1]);
            break;
         case LastEliteRaidClearStep:
             m_lastEliteRaidClearStep = int.Parse(args[1]);
             break;

        case GuildWarFareWeeklyResult:
            m_guildWarFareWeeklyResult = args[1];
            break;

        case StorageMoveItem:
            m_storageMoveItem = bool.Parse(args[1]);
            break;

        case IsVillage:
            m_isVillage = bool.Parse(args[1]);
            break;

        case NotiBoardLastStampString:
            m_notiBoardLastStamp = long.Parse(args[1]);
            break;

        case NotiBoardCheckUrlString:
            m_notiBoardCheckUrl = args[1];
            break;

        case BackupGuildBattleMember1:
            m_backupGuildBattleMember1 = args[1];
            break;
        case BackupGuildBattleMember2:
            m_backupGuildBattleMember2 = args[1];
            break;
        case BackupGuildBattleMember3:
            m_backupGuildBattleMember3 = args[1];
            break;
        // Keys 0 to 5 map to fixed ClassType members. This mapping must match the one in SaveData,
        // or values come back in the wrong class slot.
        case SubClassContainer0:
            m_subClassContainers[(int)ClassType.WARRIOR] = int.Parse( args[1] );
            break;
        case SubClassContainer1:
            m_subClassContainers[(int)ClassType.MAGE] = int.Parse( args[1] );
            break;
        case SubClassContainer2:
            m_subClassContainers[(int)ClassType.RANGER] = int.Parse( args[1] );
            break;
        case SubClassContainer3:
            m_subClassContainers[(int)ClassType.CLERIC] = int.Parse( args[1] );
            break;
        case SubClassContainer4:
            m_subClassContainers[(int)ClassType.PALADIN] = int.Parse( args[1] );
            break;
        case SubClassContainer5:
            m_subClassContainers[(int)ClassType.TAOIST] = int.Parse( args[1] );
            break;
        case CrossPromotionNickSendCntString:
            m_crossPromotionNickSendCnt = int.Parse(args[1]);
            break;
        case CrossPromotionInstallSendCntString:
            m_crossPromotionInstallSendCnt = int.Parse(args[1]);
            break;
        case AppendTutorialClearString:
            m_appendTutorialClear = bool.Parse( args[1] );
            break;
        case IsNextTutorialCount:
            m_isNextTutorial = int.Parse( args[1] );
            break;
        case LastPollCheck:
            m_lastPollCheckDay = int.Parse( args[1] );
            break;
        case BattleCounter:
            m_battleCounter = int.Parse( args[1] );
            break;
        // Both Adjust day strings are kept as text, with no parsing or format check.
        case AdjustPurchasedDayString:
            m_adjustPurchasedDay = args[1];
            break;
        case AdjustLoginDayString:
            m_adjustLoginDay = args[1];
            break;
        };
    }

    /// <summary>
    /// Returns without touching the file when nothing has changed since the last load or save.
    /// Otherwise it replaces the file with one line per key. The line order does not matter,
    /// because loading matches each line by key.
    /// </summary>
    public static void SaveData()
    {
        if ( !m_dirtyFlag ) {
            return;
        }
        // The flag is cleared before writing. If File.Create or a write throws, the flag stays
        // false, so the next SaveData does not retry until some setter marks the data dirty again.
        m_dirtyFlag = false;

        // File.Create truncates an existing file, so every key must be written below, or its value
        // is lost on the next load.
        var fs = File.Create( LocalDataContainerPath );
        var sw = new StreamWriter( fs );
        // Enum values format as their member names, which ReadArgument turns back into values with
        // Enum.Parse.
        sw.WriteLine( "{0}={1}", ExtremityGradeItemSellRecoard, m_extremityGradeItemSellRecoard );
        sw.WriteLine( "{0}={1}", Extremity2GradeItemSellRecoard, m_extremity2GradeItemSellRecoard );
        sw.WriteLine( "{0}={1}", Extremity3GradeItemSellRecoard, m_extremity3GradeItemSellRecoard );
        sw.WriteLine( "{0}={1}", PetMaxGradeItemSellRecoard, m_petMaxGradeItemSellRecoard );
        sw.WriteLine( "{0}={1}", HeirEquipItemSellRecoardRecoard, m_heirEquipItemSellRecoard );
        sw.WriteLine( "{0}={1}", GuestLoginToken, m_guestToken );
        sw.WriteLine( "{0}={1}", IntroMovieVersion, m_introMovieVersion );
        // These lines read through the properties rather than the fields. The getters return the
        // fields unchanged, so the output is the same.
        sw.WriteLine( "{0}={1}", IsSentInstallEventString, IsSentInstallEvent );
        sw.WriteLine( "{0}={1}", IsSentTutorialStarEventtString, IsSentTutorialStartEvent );
        sw.WriteLine( "{0}={1}", IsSentTutorialCompleteEventString, IsSentTutorialCompleteEvent );
        sw.WriteLine( "{0}={1}", IsFacebookLogedinString, IsFacebookLogedin );
        sw.WriteLine( "{0}={1}", IsGoogleLogedinString, IsGoogleLogedin );
        sw.WriteLine( "{0}={1}", IsGamecenterIosLogedinString, IsGamecenterIosLogedin );
        sw.WriteLine( "{0}={1}", IsGuestLoggedInString, IsGuestLoggedIn );
        sw.WriteLine( "{0}={1}", IsLoggedOutString, IsLoggedOut );
        sw.WriteLine( "{0}={1}", AnalyticsInfoVersionString, AnalyticsInfoVersion );
        sw.WriteLine( "{0}={1}", AnalyticsInfoUnityVersionString, AnalyticsInfoUnityVersion );
        sw.WriteLine( "{0}={1}", AnalyticsInfoOsVersionString, AnalyticsInfoOsVersion );
        sw.WriteLine( "{0}={1}", AnalyticsInfoExecuteVersionString, AnalyticsInfoExecuteVersion );
        sw.WriteLine( "{0}={1}", GuestLastLoginDay, m_guestLastLoginDay );
        sw.WriteLine( "{0}={1}", ResearchDialogShow, m_researchDialogShow );
        sw.WriteLine( "{0}={1}", FlatRateDialogShow, m_flatRateDialogShowDay );
        sw.WriteLine( "{0}={1}", GrowthPackageShow, m_growthPackageShowDay );
        sw.WriteLine( "{0}={1}", FlatRateDialogCount, m_flatRateDialogCount );
        sw.WriteLine( "{0}={1}", AutoClearNoticeShow, m_autoClearNoticeShow);
        sw.WriteLine( "{0}={1}", LocalPushOptionsString, m_localPushOptions);
        sw.WriteLine( "{0}={1}", UserIdString, m_userID );
        sw.WriteLine( "{0}={1}", StorageMoveItem, m_storageMoveItem);
        sw.WriteLine( "{0}={1}", IsVillage, m_isVillage );
        sw.WriteLine( "{0}={1}", NotiBoardLastStampString, m_notiBoardLastStamp);
        sw.WriteLine( "{0}={1}", NotiBoardCheckUrlString, m_notiBoardCheckUrl);
        sw.WriteLine( "{0}={1}", BackupGuildBattleMember1, m_backupGuildBattleMember1 );
        sw.WriteLine( "{0}={1}", BackupGuildBattleMember2, m_backupGuildBattleMember2 );
        sw.WriteLine( "{0}={1}", BackupGuildBattleMember3, m_backupGuildBattleMember3 );
        // Uses the same key-to-class mapping as ReadArgument, which keeps each sub-class ID in its
        // class slot across a save and load.
        sw.WriteLine( "{0}={1}", SubClassContainer0, m_subClassContainers[(int)ClassType.WARRIOR] );
        sw.WriteLine( "{0}={1}", SubClassContainer1, m_subClassContainers[(int)ClassType.MAGE] );
        sw.WriteLine( "{0}={1}", SubClassContainer2, m_subClassContainers[(int)ClassType.RANGER] );
        sw.WriteLine( "{0}={1}", SubClassContainer3, m_subClassContainers[(int)ClassType.CLERIC] );
        sw.WriteLine( "{0}={1}", SubClassContainer4, m_subClassContainers[(int)ClassType.PALADIN] );
        sw.WriteLine( "{0}={1}", SubClassContainer5, m_subClassContainers[(int)ClassType.TAOIST] );
		// Written even when still -1, so a reload restores the -1 explicitly rather than relying
		// on the default.
		sw.WriteLine( "{0}={1}", LastEliteRaidClearStep, m_lastEliteRaidClearStep );
		sw.WriteLine( "{0}={1}", GuildWarFareWeeklyResult, m_guildWarFareWeeklyResult );
        sw.WriteLine( "{0}={1}", CrossPromotionNickSendCntString, CrossPromotionNickSendCnt );
        sw.WriteLine( "{0}={1}", CrossPromotionInstallSendCntString, CrossPromotionInstallSendCnt );
        sw.WriteLine( "{0}={1}", AppendTutorialClearString, m_appendTutorialClear );
        sw.WriteLine( "{0}={1}", IsNextTutorialCount, m_isNextTutorial );
        sw.WriteLine( "{0}={1}", LastPollCheck, m_lastPollCheckDay );
        sw.WriteLine( "{0}={1}", BattleCounter, m_battleCounter );
        // Both Adjust strings are written verbatim after the key. If a value is empty, the line
        // reads "key=" and loads back as an empty string.
        sw.WriteLine( "{0}={1}", AdjustPurchasedDayString, m_adjustPurchasedDay );
        sw.WriteLine( "{0}={1}", AdjustLoginDayString, m_adjustLoginDay );

        // Flush pushes the buffered lines to the file. Closing the StreamWriter also closes the
        // FileStream it wraps.
        sw.Flush();
        sw.Close();
    }
}
