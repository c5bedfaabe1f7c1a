/*
 * Shows a daily attendance board on top of BaseAttendDialog. Each day gets a renderer copied from
 * a small or big template. Init fills each renderer from AttendTable for the current reward id,
 * marks earlier days as rewarded and highlights today. m_nState steps through 0, 1 and 2: entering
 * starts AnimationStart, which marks today's reward and advances the state, and a click at state 2
 * fades the dialog out. For first-time attendance, the first click triggers the entrance;
 * otherwise Init starts it directly.
 */
using Assets.Script.Engine;
using System.Collections;
using UnityEngine;

/// <summary>
/// 이벤트 출석 창 하나.
/// </summary>
public class AttendDialog : BaseAttendDialog
{
    #region Editable Parameteres
    /// <summary>
    /// 렌더러의 원본.
    /// </summary>
    [SerializeField]
    private AttendRenderer m_attendRendererSmallType;

    [SerializeField]
    private AttendRenderer m_attendRendererBigType;

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_infoLabel;

    [SerializeField]
    private UILabel m_clickLabel;
    #endregion

    #region Private Fields
    private bool m_bFirstTime = false;

    /// <summary>
    /// OnEntranceState moves this from 0 to 1, and AnimationStart moves it to 2 when done; clicks
    /// at state 1 do nothing.
    /// </summary>
    private int m_nState = (int) EState.Init;    // AnimationStart가 끝난후 상태로 이행할 번호
    #endregion

    #region enum EState
    private enum EState: int
    {
        Init = 0,
        Complete = 1
    }
    #endregion
    
    #region Unity override
    protected override void Awake() 
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttendEvent);
        m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardSendMailBox);
        m_clickLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TouchScreen);
        SetBackGround("AttendEventBack");
    }

    protected override void Start()
    {
        // OnBuildIt runs first; Init then reads renderers through GetRenderer and skips any that
        // are null.
        OnBuildIt();
        Init();
    }
    #endregion

    #region BaseAttendDialog override
    protected override AttendRenderer MakeInstance(int nIndex)
    {
        // Every seventh day uses the big template; for example, index 6 gives 7 % 7 == 0 (big),
        // while indexes 0 to 5 are small.
        AttendRenderer srcAttendRenderer = ((nIndex + 1) % 7 != 0) ?
            m_attendRendererSmallType : m_attendRendererBigType;
            
        return Instantiate(srcAttendRenderer) as AttendRenderer;
    }
    #endregion
    
    #region Util
    private IEnumerator AnimationStart()
    {
        /// 최초 시작이라면, 대화 상자의 등/퇴장 시간 이후에 작용하도록..
        if (m_bFirstTime)
        {
            // On first attendance, waits half a second so the dialog's entrance finishes before
            // today's reward is shown.
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return null;
        }

        // AttendCount counts from 1, so today's renderer sits at AttendCount - 1.
        int todayRendererIndex = Engine.Instance.AttendCount - 1;
        var renderer = GetRenderer(todayRendererIndex);
        if (renderer != null)
        {
            renderer.RewardState(m_bFirstTime);
            renderer.OnEnableSelectEffect(false);
        }
        m_nState++;
    }

    private void Init()
    {
        // 선택 이펙트를 넣을 인덱스
        int nSelectEffectIndex = Engine.Instance.AttendCount - 1;

        // 렌더러들을 찾아 전달할 데이터를 표시한다.
        for (int i = 0; i < RendererCount; i++)
        {
            var renderer = GetRenderer(i);
            if (renderer == null)
            {
                continue;
            }

            // 렌더러 각각에 넣을 정보 들을 만든다.
            AttendInfo info = AttendTable.GetInfo(Engine.Instance.AttendRewardID, i + 1);
            if (info != null)
            {
                renderer.SetData(info.m_rewardType, info.m_count);
                renderer.SetDay(i + 1);
            }
            // 지나간 출석한 날의 보상은 보상됨으로 처리
            if (((i + 1) < Engine.Instance.AttendCount))
            {
                // Days before today are shown as already rewarded without animation.
                renderer.RewardState(false);
            }

            // 오늘 출석이라면
            if (nSelectEffectIndex == i)
            {
                renderer.OnEnableSelectEffect(true);
            }
        }

        // 기존 출석자 출석 보상 랜더링
        if (!m_bFirstTime)
        {
            // For an attendance that is not first-time, the entrance starts immediately, without
            // waiting for a click.
            OnEntranceState();
        }
    }
    
    public void OnClickStep()
    {
        // Clicks are ignored until the background has loaded.
        if(!IsLoadedBackGround)
            return;
        
        if(m_nState == (int) EState.Init)    // 입장
        {
            OnEntranceState();
        }
        else if(m_nState == 2)    // 퇴장
        {
            fadeOutEffect(0.0f);
        }
    }
    
    private void OnEntranceState()
    {
        StartCoroutine(AnimationStart());
        m_nState++;
    }
    #endregion

    public void SetFirstTime(bool bFirst)
    {
        // Must be set before Start, because Init and AnimationStart read it.
        m_bFirstTime = bFirst;
    }
}
