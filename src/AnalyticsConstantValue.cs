/// <summary>
/// Holds the identifiers used for analytics and ad tracking: QA and live ad space IDs, MAT
/// advertiser and conversion keys with a package name, and two event-name tables. MatEventIDs and
/// AdwordsEventIDs each list nine events in the same order: install or first launch, open, update,
/// login, nickname registration, tutorial start, tutorial end, purchase and level 10. Because of
/// that shared order, one index selects the matching event in both tables.
/// </summary>
public class AnalyticsConstantValue {
    /// <summary>
    /// The QA and live ad space IDs sit side by side, and no code in this class chooses between
    /// them.
    /// </summary>
    public const string IGAWAdspaceIDQA		= "YOUR_IGAW_ADSPACE_ID_QA";
    public const string IGAWAdspaceIDLive	= "YOUR_IGAW_ADSPACE_ID_LIVE";

    public const string MatAdvertiserId		= "YOUR_MAT_ADVERTISER_ID";
    public const string MatConversionKey	= "YOUR_MAT_CONVERSION_KEY";
    public const string MatPackageName		= "com.examplestudio.lostkaos";

    /// <summary>
    /// These arrays can name private consts declared further down because consts are compile-time
    /// values and are not set up in textual order. The position of each entry defines which event
    /// an index means.
    /// </summary>
    public static readonly string[] MatEventIDs = 
    {
        MatEventID_Install,
        MatEventID_Open,
        MatEventID_Update,
        MatEventID_Login,
        MatEventID_Registration,
        MatEventID_TutorialStart,
        MatEventID_TutorialEnd,
        MatEventID_Purchase,
        MatEventID_Level10
    };

    /// <summary>
    /// Index-aligned with MatEventIDs. Index 0 is the first launch here and Install there, and
    /// index 4 is the nickname here and Registration there. Add or move entries in both arrays
    /// together.
    /// </summary>
    public static readonly string[] AdwordsEventIDs = 
    {
        AdwordsEventID_LaunchUnrepeat,
        AdwordsEventID_LaunchRepeat,
        AdwordsEventID_Update,
        AdwordsEventID_Login,
        AdwordsEventID_Nickname,
        AdwordsEventID_TutorialStart,
        AdwordsEventID_TutorialEnd,
        AdwordsEventID_Purchase,
        AdwordsEventID_Level10
    };

    // 첫 실행
    private const string AdwordsEventID_LaunchUnrepeat		= "YOUR_ADWORDS_LAUNCH_UNREPEAT_LABEL";
    // 일반 실행
    private const string AdwordsEventID_LaunchRepeat			= "YOUR_ADWORDS_LAUNCH_REPEAT_LABEL";
    // 업데이트
    private const string AdwordsEventID_Update				= "";
    // 로그인
    private const string AdwordsEventID_Login					= "YOUR_ADWORDS_LOGIN_LABEL";
    // 닉네임 등록
    private const string AdwordsEventID_Nickname				= "YOUR_ADWORDS_NICKNAME_LABEL";
    // 튜토리얼 시작
    private const string AdwordsEventID_TutorialStart			= "YOUR_ADWORDS_TUTORIAL_START_LABEL";
    // 튜토리얼 종료
    private const string AdwordsEventID_TutorialEnd			= "YOUR_ADWORDS_TUTORIAL_END_LABEL";
    // 구매
    private const string AdwordsEventID_Purchase				= "YOUR_ADWORDS_PURCHASE_LABEL";
    // 레벨10 달성
    private const string AdwordsEventID_Level10				= "YOUR_ADWORDS_LEVEL10_LABEL";
    // 이벤트 Tag
    private const string MatEventID_Install					= "Install";
    private const string MatEventID_Open						= "Open";
    private const string MatEventID_Update					= "Update";
    private const string MatEventID_Login						= "Login";
    /// <summary>
    /// Registration is sent under the tag "Nickname", which matches the nickname slot at index 4 of
    /// AdwordsEventIDs.
    /// </summary>
    private const string MatEventID_Registration				= "Nickname";
    private const string MatEventID_TutorialStart				= "TutorialStart";
    private const string MatEventID_TutorialEnd				= "TutorialEnd";
    private const string MatEventID_Purchase					= "Purchase";
    private const string MatEventID_Level10					= "Level 10 Achieved";
}
