using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region P3.1 팀 명령어 메시지
/// <summary>
/// 명령어 팝업창
/// </summary>
public class NoticeWindow : MonoBehaviour
{ 
    #region 클래스 멤버 변수

    // 이미지를 넣을 백그로운 스프라이트
    public GameObject backgroundSprite;
    // 긍정/부정 여부에 따라 색이 바뀌는 스프라이트
    public UISprite m_growSprite;
    // notice 문구
    public UILabel[] m_dataLabel;
    // Tip 문구
    public UILabel m_dataTipLabel;
    // skip버튼 
    public ButtonRenderer skipButton;
    // 텍스쳐를 보여줄 이미지
    public UISprite _imageSprite;
    // UI 갱신요청(명령어를 보냈을 때 띄우는 UI에서 사용)
    public GameObject _RefreshUILabel;

	#region create
	// TweenAlpha가 끝났을 때 수행할 델리게이트
	public System.Action onTweenAlphaFinished; 
	// Destory되었을 때의 작업
	public System.Action DestroyComplete;
	#endregion

	#endregion

    #region private 클래스 멤버 변수

    // 코드 상에서 처리해줄 알파값 처리 스크립트
    private TweenAlpha m_noticeWindowAlpha;
    // 팝업이 끝났을 때 알파값을 처리해줄 스크립트
    private TweenAlpha m_fadeOutTarget;
    // 해당 팝업창 존재 시 skip버튼 존재
    private ButtonRenderer m_skipButton;

    // 팝업 실행 구조체
    private struct Schedule
    {
        public string message;
        public string imageUrl;
        public float delayTime;
        public float durationTime;
        public bool isPositive;
        public CloseType closeType;
        public string messageTip;
        public string[] imageNoticeIconURL;      // 이미지 오른쪽에 이미지 넣어주는 곳
    }
    // 팝업 실행 큐를 설정해주기 위한 스크립트
	private Queue<Schedule> m_queueSchedule = new Queue<Schedule>();
    // 팝업 실행이 한번 되었는지 체크하는 스크립트
    private bool m_bProcessOnce = false;
    // 팝업 실행(떠오를 때) 시간
    private float m_fadeinTime;
    // 팝업 종료시 걸리는 시간
    private float m_fadeoutTime;
    #endregion


    #region 이미지패턴별 아이콘 넣어주기

    public UISprite[] m_imageNoticeIconURL1;
    public UISprite[] m_imageNoticeIconURL2;
    public UISprite[] m_imageNoticeIconURL3;
    public GameObject m_imageNoticeObj2;
    public GameObject m_imageNoticeObj3;

    #endregion

    #region 클래스 Enum

    /// <summary>
    /// 언제 팝업창을 종료 할 것인지
    /// Timer 일정시간이 지나면 종료
    /// Button 팝업창의 스킵 버튼을 누르면 종료
    /// </summary>
    public enum CloseType
    {
        Timer = 0,
        Button = 1,
        none = 2,
        BOTH = 3,
        OK = Button,
    }
    #endregion

    #region CLASS_FUNCTIONS

    /// <summary>
    /// 이펙트 명령어 팝업창의 데이터를 읽어오는 부분 2015-02-10
    /// </summary>
    /// <param name="refreshData"></param>
    /// <param name="_noticeStr"></param>
    /// <param name="_noticeTipStr"></param>
    /// <param name="_imageUrl"></param>
    /// <param name="closeType"></param>
    /// <param name="time"></param>
    /// <param name="isPositive"></param>
    /// <param name="durationTime"></param>
    /// <param name="fadeIntime"></param>
    /// <param name="fadeoutTime"></param>
    public void SetData(bool refreshData, string _noticeStr, string _noticeTipStr, string _imageUrl, CloseType closeType, float time, bool isPositive = false, float durationTime = 1, float fadeIntime = 0.2f, float fadeoutTime = 0.5f)
    {
        // Passing true drops every queued notice and clears the started flag, so this call starts
        // a new schedule at once even while one is showing.
        if (refreshData)
        {
            m_queueSchedule.Clear();
            m_bProcessOnce = false;
        }

        Schedule schedule = new Schedule();
        schedule.message = _noticeStr;
        schedule.messageTip = _noticeTipStr;
        schedule.imageUrl = _imageUrl;
        schedule.delayTime = time;
        schedule.durationTime = durationTime;
        schedule.isPositive = isPositive;
        schedule.closeType = closeType;
        // Null here makes ProcessSchedule take the no-icon branch and write the message into label
        // 0.
        schedule.imageNoticeIconURL = null;

        // Fade times are stored once for the whole window, so the last call's values apply to
        // every queued notice, including ones queued earlier.
        m_queueSchedule.Enqueue(schedule);
        m_fadeinTime = fadeIntime;
        m_fadeoutTime = fadeoutTime;

        // Only the first call after a reset starts processing; later calls just queue and wait for
        // fadeOut to dequeue them.
        if (!m_bProcessOnce)
        {
            m_bProcessOnce = true;
            ProcessSchedule();
        }
    }


    /// <summary>
    /// 팝업창의 데이터를 읽어오는 부분
    /// </summary>
    /// <param name="refreshData"></param>
    /// <param name="_noticeStr"></param>
    /// <param name="_imageUrl"></param>
    /// <param name="closeType"></param>
    /// <param name="time"></param>
    /// <param name="isPositive"></param>
    /// <param name="durationTime"></param>
    /// <param name="fadeIntime"></param>
    /// <param name="fadeoutTime"></param>
    public void setData(bool refreshData, string _noticeStr, string _imageUrl, CloseType closeType, float time, bool isPositive = false, float durationTime = 1, float fadeIntime = 0.2f, float fadeoutTime = 0.5f)
    {
        if (refreshData)
        {
            m_queueSchedule.Clear();
            m_bProcessOnce = false;
        }

        Schedule schedule = new Schedule();
        schedule.message = _noticeStr;
        schedule.imageUrl = _imageUrl;
        schedule.delayTime = time;
        schedule.durationTime = durationTime;
        schedule.isPositive = isPositive;
        schedule.closeType = closeType;
        schedule.imageNoticeIconURL = null;

        m_queueSchedule.Enqueue(schedule);
        m_fadeinTime = fadeIntime;
        m_fadeoutTime = fadeoutTime;

        if (!m_bProcessOnce)
        {
            m_bProcessOnce = true;
            ProcessSchedule();
        }
    }

	/// <summary>
	/// 팝업창의 데이터를 읽어오는 부분
	/// </summary>
	/// <param name="refreshData"></param>
	/// <param name="_noticeStr"></param>
	/// <param name="_imageNoticeIconURL"></param>
	/// <param name="closeType"></param>
	/// <param name="time"></param>
	/// <param name="isPositive"></param>
	/// <param name="durationTime"></param>
	/// <param name="fadeIntime"></param>
	/// <param name="fadeoutTime"></param>
	public void setData(bool refreshData, string _noticeStr, string[] _imageNoticeIconURL, CloseType closeType, float time, bool isPositive = false, float durationTime = 1, float fadeIntime = 0.2f, float fadeoutTime = 0.5f)
	{
		if (refreshData)
		{
			m_queueSchedule.Clear();
			m_bProcessOnce = false;
		}

		Schedule schedule = new Schedule();
		schedule.message = _noticeStr;
        // Icon notices carry an empty sprite name for the main image, which ProcessSchedule still
        // assigns to the image sprite.
        schedule.imageUrl = string.Empty;
		schedule.delayTime = time;
		schedule.durationTime = durationTime;
		schedule.isPositive = isPositive;
		schedule.closeType = closeType;
		// The array length (0 to 3) picks which icon layout and which label index are used; a
		// length above 3 matches no case, so no label gets the message.
		schedule.imageNoticeIconURL = _imageNoticeIconURL;

		m_queueSchedule.Enqueue(schedule);
		m_fadeinTime = fadeIntime;
		m_fadeoutTime = fadeoutTime;

		if (!m_bProcessOnce)
		{
			m_bProcessOnce = true;
			ProcessSchedule();
		}
	}


    /// <summary>
    /// 팝업창 데이터가 넘어오는 부분을 처리
    /// </summary>
    private void ProcessSchedule()
    {
        // Dequeue throws on an empty queue; callers only reach here right after an Enqueue or when
        // Count is above zero.
        Schedule schedule = m_queueSchedule.Dequeue();

        if (_imageSprite != null)
        {
            _imageSprite.spriteName = schedule.imageUrl;
        }
        
        if (m_dataTipLabel != null)
        {
            m_dataTipLabel.text = schedule.messageTip;
        }

        int imageTextureCount = 0;

        if (schedule.imageNoticeIconURL != null)
        {
            imageTextureCount = schedule.imageNoticeIconURL.Length;
        }

        // Layouts that do not match this notice's icon count are hidden.
        if (m_imageNoticeIconURL1 != null && m_imageNoticeIconURL1.Length > 0 && m_imageNoticeIconURL1[0] != null)
            m_imageNoticeIconURL1[0].gameObject.SetActive(imageTextureCount == 1);
        if (m_imageNoticeObj2 != null)
            m_imageNoticeObj2.SetActive(imageTextureCount == 2);
        if (m_imageNoticeObj3 != null)
            m_imageNoticeObj3.SetActive(imageTextureCount == 3);

        // Each count selects its own sprite array and label index, e.g. two icons fill
        // m_imageNoticeIconURL2 and write the message into m_dataLabel[2].
        switch (imageTextureCount)
        {
            case 0:
                SetImageIconURL(0, null, null, schedule.message);
            break;
            case 1:
			    m_imageNoticeIconURL1[0].gameObject.SetActive(schedule.imageNoticeIconURL.Length == 1);
			    SetImageIconURL(schedule.imageNoticeIconURL.Length, schedule.imageNoticeIconURL, m_imageNoticeIconURL1, schedule.message);
            break;
            case 2:
			    m_imageNoticeObj2.SetActive(schedule.imageNoticeIconURL.Length == 2);
			    SetImageIconURL(schedule.imageNoticeIconURL.Length, schedule.imageNoticeIconURL, m_imageNoticeIconURL2, schedule.message);
            break;
            case 3:
			    m_imageNoticeObj3.SetActive(schedule.imageNoticeIconURL.Length == 3);
			    SetImageIconURL(schedule.imageNoticeIconURL.Length, schedule.imageNoticeIconURL, m_imageNoticeIconURL3, schedule.message);
            break;
        }

        // Begin fades in over m_fadeinTime, but duration is then replaced by the schedule's
        // durationTime, so the visible fade-in length is durationTime after delayTime seconds.
        m_noticeWindowAlpha = TweenAlpha.Begin(gameObject, m_fadeinTime, 1);
        m_noticeWindowAlpha.method = UITweener.Method.EaseInOut;
        m_noticeWindowAlpha.delay = schedule.delayTime;
        m_noticeWindowAlpha.duration = schedule.durationTime;
        m_noticeWindowAlpha.eventReceiver = gameObject;

        CreateSkipButton(schedule.closeType);

        // Timer notices chain straight into fadeOut when the fade-in ends; Button notices have no
        // finish callback and wait for the skip button.
        if (CloseByTimer(schedule.closeType))
        {
            m_noticeWindowAlpha.callWhenFinished = "fadeOut";
        }

        // With CloseType.none the window stays up and only raises onTweenAlphaFinished; closing is
        // left to the receiver.
        if (schedule.closeType == CloseType.none)
        {
            m_noticeWindowAlpha.callWhenFinished = "onTweenFinished";
        }
    
        if (m_growSprite != null)
        {
            if (schedule.isPositive)
            {
                m_growSprite.color = NGUIMath.HexToColor(0x146FB0FF);
            }
            else
            {
                m_growSprite.color = NGUIMath.HexToColor(0x4A0000FF);
            }
        }
    }

    /// <summary>
    /// 오디오 플레이 해주는것
    /// </summary>
    /// <param name="soundID"></param>
    public void PlaySound(string soundID)
    {
        // An empty id is skipped; a null id is not equal to String.Empty and is passed on to
        // AudioController.
        if (soundID != String.Empty)
        {
            AudioController.Play(soundID);
        }
    }
    #endregion

    #region IMPLEMENT
    
    #region 팝업창에 스킵 버튼을 띄워주고 빼주고를 결정해주는 부분

    private void CreateSkipButton(CloseType closeType)
    {
        // Returns when there is no prefab or when the type is not closed by the skip button.
        if (skipButton == null || CloseBySkipButton(closeType) == false)
        {
            return;
        }

        m_skipButton = Instantiate(skipButton) as ButtonRenderer;
        m_skipButton.gameObject.transform.parent = backgroundSprite.transform;
        m_skipButton.gameObject.transform.localScale = Vector3.one;
        m_skipButton.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        string skipStr = UIStringDatas.GetStringData(UIStringDatas.StringData.SkipStr);

        m_skipButton.setData(new ButtonRendererData(0, skipStr), skipAction);
        // Clicking runs skipAction through setData and closeEvent through this delegate, which
        // disposes the button and advances the queue.
        m_skipButton._buttonClickAction += closeEvent;
    }

    /// <summary>
    /// 스킵 버튼 누르면 동작해주는 곳
    /// </summary>
    /// <param name="index"></param>
    private void skipAction(int index)
    {
        
    }

    /// <summary>
    /// 팝업창을 닫는 이벤트 CloseByButton
    /// </summary>
    /// <param name="index"></param>
    private void closeEvent(int index)
    {
        m_skipButton.Dispose();
        fadeOut();
    }

    /// <summary>
    /// 팝업창을 어떤타입에 의해서 닫을지
    /// </summary>
    /// <param name="closeType"></param>
    /// <returns></returns>
    private static bool CloseByTimer(CloseType closeType)
    {
        return closeType == CloseType.Timer;
    }

    /// <summary>
    /// 팝업창을 색제 버튼을 눌러서 닫는여부 판단
    /// </summary>
    /// <param name="closeType"></param>
    /// <returns></returns>
    private static bool CloseBySkipButton(CloseType closeType)
    {
        // BOTH has no timer (CloseByTimer), so its skip button is what closes it.
        return closeType == CloseType.Button || closeType == CloseType.BOTH;
    }

    #endregion

    /// <summary>
    /// 팝업창을 닫는 처리를 해줌 fadeOut 해주는 것
    /// </summary>
    public void fadeOut()
    {
        // Closing a notice shows the next queued one without fading out; the window only fades to
        // zero and destroys itself once the queue is empty.
        if (m_queueSchedule.Count > 0)
        {
            ProcessSchedule();
        }
        else
        {
            m_fadeOutTarget = TweenAlpha.Begin(gameObject, m_fadeoutTime, 0);
            m_fadeOutTarget.method = UITweener.Method.EaseInOut;
            m_fadeOutTarget.eventReceiver = gameObject;
            m_fadeOutTarget.callWhenFinished = "selfDestroy";
        }
    }

    /// <summary>
    /// Called by name from the fade-out tween; DestroyComplete runs before the object is destroyed
    /// so listeners still see a live window.
    /// </summary>
    public void selfDestroy()
    {
        #region create

        if(DestroyComplete != null)
			DestroyComplete();

        Destroy(this.gameObject);
        #endregion
    }


    #region create

    /// <summary>
    /// Called by name from the fade-in tween for CloseType.none notices.
    /// </summary>
    private void onTweenFinished()
    {
		Debug.LogError("---");
        if (onTweenAlphaFinished != null)
            onTweenAlphaFinished();
    }

    #endregion

    #endregion

    #region 이펙트 아이콘 넣어주기 2015-02-22
    private void SetImageIconURL(int count, string[] listStrings, UISprite[] listSprites, string message)
    {
        if (m_dataLabel != null)
        {
            for (int i = 0; i < m_dataLabel.Length; i++)
            {
                if (i != count && m_dataLabel[i] != null)
                    m_dataLabel[i].gameObject.SetActive(false);
            }
            // The label at index count is indexed directly, so m_dataLabel needs at least count +
            // 1 entries.
            if (false == m_dataLabel[count].gameObject.activeSelf)
            {
                m_dataLabel[count].gameObject.SetActive(true);
            }
            m_dataLabel[count].text = message;
        }

        if (listSprites == null || listStrings == null)
        {
            return;
        }
        // Walks the sprite array, so listStrings must have at least as many entries as the layout
        // has sprites.
        for (int i = 0; i < listSprites.Length; i++)
        {
            listSprites[i].spriteName = listStrings[i];
        }
    }
    #endregion
}

#endregion
