/*
 * Shows a story line after a real-time delay and fades the dialog out when a countdown set by
 * SetData runs out. The dialog's button stays unclickable until a second countdown ends, and the
 * info label is revealed at the same moment. Update does nothing until SetData sets m_isStart. A
 * click activates each stored EventReceiveSocket with the engine's player and then fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StorytellingDialog : DialogComponent 
{
    public UILabel m_storytellingLabel;
    public UILabel m_informationLabel;
    public UIButton m_dialogButton;

    public float m_interpolationTime = 3.5f;    // 기본 dialogTime

    private EventReceiveSocket[] m_eventReceiveSockets;

    /// <summary>
    /// Positive while the button is still waiting to be shown. Zero or below means it was already
    /// shown, or was shown at once by SetData.
    /// </summary>
    private float m_buttonShowDelayTime = 0.0f;    // 보여질때 disable 시키기 위하여

    private bool m_isStart = false;

    // Update is called once per frame
    void Update () 
    {
        if (!m_isStart)
            return;

        m_interpolationTime -= Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;

        if (m_interpolationTime < 0.0f)
        {
            fadeOutEffect(0.0f);
        }

        // Example: buttonShowTime 2 is counted down frame by frame until it crosses zero.
        // ShowButtonEvent then runs once, and the value is clamped to 0 so this return stops any
        // later call.
        if (m_buttonShowDelayTime <= 0.0f)
            return;


        m_buttonShowDelayTime -= Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;

        if (m_buttonShowDelayTime <= 0.0f)
        {
            ShowButtonEvent();
            m_buttonShowDelayTime = 0.0f;    // 0보다 작아지는걸 막기위해
        }
    }
   
    // 버튼 활성화 
    private void ShowButtonEvent()
    {
        // Re-enabling the collider makes the button clickable again. SetData disabled it.
        BoxCollider buttonC = m_dialogButton.GetComponent<BoxCollider>();
        buttonC.enabled = true;

        m_informationLabel.gameObject.SetActive(true);
    }

    // 외부에서 처리
    public void SetData(string data, float interpolationTime,float delay, float buttonShowTime, string showInfo ,EventReceiveSocket[] targets = null)
    {
        // The text appears after the delay in unscaled time, like the close countdown.
        StartCoroutine(SetTextWithDelay(data, delay));

        m_interpolationTime = interpolationTime;
        m_isStart = true;

        SetFadeOutTime(1.5f);

        m_informationLabel.text = showInfo;        
        m_informationLabel.gameObject.SetActive(false);


        // A null targets argument keeps whatever sockets were stored before.
        if(targets != null)
            m_eventReceiveSockets = targets;

        /*>> : 버튼의 경우 처음 dialog를 보여줄때 disable 하였다가 특수한 제어를 하여 활성화  */
        m_buttonShowDelayTime = buttonShowTime;

        // The collider is disabled before the check below. A buttonShowTime of zero or less
        // therefore re-enables it in the same call.
        BoxCollider buttonC = m_dialogButton.GetComponent<BoxCollider>();
        buttonC.enabled = false;

        if (m_buttonShowDelayTime <= 0.0f)
            ShowButtonEvent();
    }

    IEnumerator SetTextWithDelay(string dataText, float delay)
    {
        // WaitForSecondsRealtime is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);
        m_storytellingLabel.text = dataText;
    }

    /*>> OnButtonClick  */
    public void OnButtonClick(GameObject target)
    {
        // With no sockets stored, a click neither activates anything nor fades the dialog out.
        if (m_eventReceiveSockets == null)
            return;

        for (int i = 0; i < m_eventReceiveSockets.Length; ++i)
        {
            m_eventReceiveSockets[i].Activate(Assets.Script.Engine.Engine.Instance.Player, target);
        }

        fadeOutEffect(0.0f);
    }

    public override void DisposeDialog()
    {
    }
}
