/*
 * Shows a purchase attendance board: it creates one renderer per container, marks each day as
 * claimed or today, and describes today's reward in a side panel. SetData must run before Start,
 * because Start reads the table ID, the attendance count and the first-time flag. Start sets the
 * title, then calls the base OnBuildIt, which creates renderers through MakeInstance. It then
 * fills them in Init and picks the background. Each AttendRenderer handles its own icon, labels
 * and check animation. The dialog only decides which days are past and which one is today.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Common;

/// <summary>
/// 구매 출석 UI.
/// </summary>
public class AttendPurchaseDialog : BaseAttendDialog
{
    [SerializeField]
    [Header("Prefab")]
    AttendRenderer m_smallRendererPrefab; ///< 작은 렌더러 프리팹.
    [SerializeField]
    AttendRenderer m_bigRendererPrefab; ///< 큰 렌더러 프리팹.
    [SerializeField]
    [Space]
    UILabel m_titleLabel; ///< 타이틀 라벨.
    [SerializeField]
    UILabel m_dailyTitleLabel; ///< 금일 보상 타이틀.
    [SerializeField]
    UILabel m_dailyInformationLabe; ///< 금일 보상 안내.
    [SerializeField]
    UITextureLoaderFromAssetBundle m_dailyItemIcon; ///< 금일 보상 아이콘.
    [SerializeField]
    UIButton m_closeButton; ///< 닫기 버튼.

    int m_tableID; ///< 출석 테이블 아이디.
    int m_attendCount; ///< 출석 횟수.
    /// <summary>
    /// When true, today's renderer plays its reveal and check animation instead of showing the
    /// select effect.
    /// </summary>
    bool m_bFirstTime; ///< 금일 첫 출석 여부.

    /// <summary>
    /// Empty override, so base.Awake is not invoked for this dialog.
    /// </summary>
    protected override void Awake()
    {
    }

    protected override void Start()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Days14Package);
        // Renderers must exist before Init reads them through GetRenderer. OnBuildIt creates one
        // per container and adds them in container order.
        OnBuildIt();
        Init();
        InitBackGround();
    }

    protected override AttendRenderer MakeInstance(int nIndex)
    {
        // Only index 13, shown as day 14 because SetDay uses i + 1, gets the big prefab. Every
        // other slot gets the small one.
        AttendRenderer prefab = nIndex != 13 ? m_smallRendererPrefab : m_bigRendererPrefab;
        return Instantiate(prefab);
    }

    void Init()
    {
        // The attendance count is 1-based. A count of 3 gives index 2, so days 1 and 2 (i = 0, 1)
        // are marked claimed and day 3 is today. Later days keep their prefab state. A count of 0
        // gives -1, which matches no index.
        int todayIndex = m_attendCount - 1;
        for (int i = 0; i < RendererCount; i++)
        {
            AttendRenderer renderer = GetRenderer(i);
            // GetRenderer returns null for an out-of-range index, and that slot is skipped.
            if (renderer == null)
                continue;

            // Info is null when the table has fewer entries than there are renderers. The reward
            // and day number are then left unset.
            EventAttendInfo info = GetInfo(m_tableID, i);
            if (info != null)
            {
                renderer.SetData(info.ProductType, info.RewardValue);
                renderer.SetDay(i + 1);
            }

            if (i < todayIndex)
            {
                renderer.RewardState(false);
            }
            else if (todayIndex == i)
            {
                // On a first visit the renderer hides its content, then reveals it with the check
                // box. Otherwise the check shows at once and the select effect highlights today.
                renderer.OnEnableSelectEffect(!m_bFirstTime);
                renderer.RewardState(m_bFirstTime);
                // The side panel describes only today's reward.
                SetDailyInforamtion(info, i + 1);
            }
        }
    }

    void InitBackGround()
    {
        EventAttendTitleInfo titleInfo = AttendTable.GetEventInfoTitle(m_tableID);
        // Falls back to the 14attendBG texture name when the table has no title entry.
        if (titleInfo != null)
            SetBackGround(titleInfo.m_backGroundURL);
        else
            SetBackGround("14attendBG");
    }

    EventAttendInfo GetInfo(int tableID, int nDay)
    {
        EventAttendInfo[] infos = AttendTable.GetEventInfos(tableID);
        // nDay here is a 0-based index. Any index at or past the table's end yields null.
        if (nDay < infos.Length)
            return infos[nDay];

        return null;
    }

    /// <summary>
    /// 데이터 세팅.
    /// </summary>
    /// <param name="tableID"></param>
    /// <param name="attendCount"></param>
    /// <param name="firstTime"></param>
    public void SetData(int tableID, int attendCount, bool firstTime = false)
    {
        m_tableID = tableID;
        m_attendCount = attendCount;
        m_bFirstTime = firstTime;
    }

    public void OnButtonClick(GameObject button)
    {
        // Only the close button is handled. Any other button routed here is ignored.
        if (m_closeButton.gameObject == button)
        {
            fadeOutEffect(0f);
        }
    }

    void SetDailyInforamtion(EventAttendInfo info, int nDay)
    {
        // Uses the same icon mapping as AttendRenderer.SetData, so the panel icon matches the
        // renderer icon.
        string icon = UIUnitConverter.ProductTypeToIcon(info.ProductType, info.RewardValue);
        m_dailyItemIcon.SetTextureName(icon);
        // Both labels format the 1-based day number into their string templates.
        m_dailyTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayCountReward, nDay);
        m_dailyInformationLabe.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayCountRewardGetMessage, nDay);
        StartCoroutine(OnPlayIconEffects());
    }

    IEnumerator OnPlayIconEffects()
    {
        // Tweeners are reset first so the icon stays in its start pose while its texture loads.
        UITweener[] tweeners = m_dailyItemIcon.GetComponents<UITweener>();
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].ResetToBeginning();

        // Waits one frame at a time until the asset bundle texture reports IsDone.
        while (!m_dailyItemIcon.IsDone)
            yield return null;

        // Adds a 0.05 second pause after loading before the tweens play forward.
        yield return new WaitForSeconds(0.05f);

        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].PlayForward();
    }
}

/// <summary>
/// 출석 정보 랜더러.
/// </summary>
public class AttendRenderer : MonoBehaviour
{
    /// <summary>
    /// Made transparent on today's reveal and faded back to alpha 1 by OnCompleteAlphaTween.
    /// </summary>
    public GameObject m_enabled; ///< 활성화.
    public TweenScale m_tweenScale; ///< 트위닝 스케일.
    public UITextureLoaderFromAssetBundle m_image; ///< 이미지.
    public UILabel m_dayCount; ///< 지급 기일.
    public UILabel m_countLabel; ///< 갯수 라벨.
    public UILabel m_nameLabel; ///< 이름라벨.
    public GameObject m_checkBox; ///< 박스 체크.
    public GameObject m_todayEffect; ///< 금일 이펙트.
    
    TweenAlpha m_tweenAlpha; ///< 트윙 알파.
    /// <summary>
    /// Counts down from the scale tween's delay. Reaching zero triggers the check reveal.
    /// </summary>
    float m_alphaTweenUpdateTime; ///< 알파트윗 갱신 시간. // 업데이트 내에서 delay를 관리하기 위함.
    /// <summary>
    /// True while today's countdown runs. Update returns at once otherwise.
    /// </summary>
    bool m_todayTween;

    /// <summary>
    /// 데이터 세팅.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void SetData(ProductType type, int value)
    {
        string icon = UIUnitConverter.ProductTypeToIcon(type, value);
        m_image.SetTextureName(icon);

        // Package types show a grade or a count. Every other type shows a name or an amount.
        if (type != ProductType.PackageItem &&
            type != ProductType.LevelPackageItem)
        {
            UIUnitConverter.PackageItemDisplayData data = UIUnitConverter.ProductTypeToString(type, value);

            // SelectedItem만 아이템의 등급을 m_countLabel에 직접 세팅
            if (type == ProductType.SelectedItem)
            {
                m_countLabel.gameObject.SetActive(true);
                m_countLabel.text = data.DisplayGrade;
                m_nameLabel.text = data.DisplayName;
            }
            else if (type == ProductType.SelectedRune || type == ProductType.AccessoriesSelect)
            {
                // SelectedRune은 룬 이름만 세팅. count에 등급은 없다(무조건 1개이기 때문에)
                m_nameLabel.text = data.Name;
            }
            else
            {
                // For plain amounts, 12500 shows as 12,500 with the culture's group separator. 0
                // shows as an empty string, because every digit placeholder in the format is
                // optional.
                m_nameLabel.text = value.ToString("##,###");
            }
        }
        else
        {
            UIUnitConverter.PackageItemDisplayData data = UIUnitConverter.ProductTypeToString(type, value);

            // 등급이 있다면 등급을 세팅
            // 등급이 없다면 갯수를 세팅
            if (string.IsNullOrEmpty(data.RewardGrade) == false)
            {
                m_countLabel.gameObject.SetActive(true);
                m_countLabel.text = data.RewardGrade;
            }
            else
            {
                // With neither a grade nor a count, the count label keeps its prefab active state.
                if (data.RewardCount != 0)
                {
                    m_countLabel.gameObject.SetActive(true);
                    // A count of 3 shows as "x 3".
                    m_countLabel.text = ("x " + data.RewardCount);
                }
            }

            m_nameLabel.text = data.Name;
        }
    }

    void Update()
    {
        if (false == m_todayTween)
            return;

        // Subtracts the engine's UnscaledDeltaTime each frame. With a delay of 0.5, the reveal
        // fires on the first frame where at least 0.5 has accumulated.
        m_alphaTweenUpdateTime -= Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;
        if (0 >= m_alphaTweenUpdateTime)
        {
            OnCompleteAlphaTween();
            // Clearing the flag means the reveal fires once per RewardState(true) call.
            m_alphaTweenUpdateTime = 0f;
            m_todayTween = false;
        }
    }

    /// <summary>
    /// 지급 상태.
    /// </summary>
    /// <param name="isToday"></param>
    public void RewardState(bool isToday = false)
    {
        // Today starts the countdown and the scale tween. Any other day is marked claimed at once.
        m_todayTween = isToday;
        m_tweenScale.enabled = isToday;
        if (isToday)
        {
            AudioController.Play("UI_stagecleargrade", 1f, 0.6f, 0f);
            // The countdown length equals the scale tween's delay.
            m_alphaTweenUpdateTime = m_tweenScale.delay;
            // A zero duration makes m_enabled fully transparent right away. It becomes visible
            // again in OnCompleteAlphaTween.
            m_tweenAlpha = TweenAlpha.Begin(m_enabled, 0, 0);
        }
        else
        {
            m_checkBox.gameObject.SetActive(true);
        }

        // Both branches activate m_enabled. In the today branch it stays transparent until the
        // countdown ends.
        m_enabled.SetActive(true);
    }

    public void OnEnableSelectEffect(bool bEnabled = true)
    {
        m_todayEffect.SetActive(bEnabled);
    }

    /// <summary>
    /// 출석 지급 일.
    /// </summary>
    /// <param name="nDay"></param>
    public void SetDay(int nDay)
    {
        m_dayCount.text = nDay.ToString();
    }

    void OnCompleteAlphaTween()
    {
        m_tweenAlpha = null;
        // A zero-duration tween back to alpha 1, so the content and the check box appear in the
        // same frame.
        m_tweenAlpha = TweenAlpha.Begin(m_enabled, 0, 1);
        m_checkBox.gameObject.SetActive(true);
    }
}
