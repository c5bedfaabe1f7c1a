/*
 * Stacks chat bubbles above a character and keeps at most limitCount of them in
 * m_speechBubbleList, with the oldest at index 0 in the lowest position. New bubbles are parented
 * here and given removeList as their callback, so a bubble that finishes fading removes itself
 * from the list. A separate state bubble is created on the first non-empty text and tracked in
 * m_stateDisplayBubble. RemoveStateDisplayBubble clears that reference when the state bubble
 * disposes.
 */
using System.Collections.Generic;
using Assets.Script.Common;
using UnityEngine;

public class SpeechBubbleContainer : MonoBehaviour
{
    public SpeechBubble speechBubble;
    public SpeechBubble BattleStateSpeechBubble;
    public int limitCount = 3;
    private float speechRendererSize = 60.0f;
    private int m_offSet = 60;
    private SpeechBubble m_stateDisplayBubble;
    private List<SpeechBubble> m_speechBubbleList = new List<SpeechBubble>();

    public void CreateSpeechBubble(string _speechBubbleStr, float delayTime, bool forceDestroy)
    {
        // A forced clear starts every fade and drops every bubble from the list at once. Their
        // later remove callbacks then find nothing to remove.
        if (forceDestroy)
        {
            for (int j = 0; j < m_speechBubbleList.Count; j++)
            {
                m_speechBubbleList[j].fadeOut();
            }

            m_speechBubbleList.Clear();
        }

        // With limitCount 3 and three bubbles listed, the oldest bubble is faded and unlisted
        // first, so the list holds three again after the add.
        if (m_speechBubbleList.Count > limitCount - 1)
        {
            SpeechBubble _speechBubbleRemove = m_speechBubbleList[0];
            _speechBubbleRemove.fadeOut();
            m_speechBubbleList.RemoveAt(0);
        }

        SpeechBubble _speechBubbleObj = Instantiate(speechBubble);
        _speechBubbleObj.transform.parent = transform;
        _speechBubbleObj.transform.localScale = Vector3.one;
        _speechBubbleObj.transform.localPosition = Vector3.zero;
        // removeList is passed as the callback, so the list entry is dropped only when the
        // bubble's fade finishes.
        _speechBubbleObj.setData(_speechBubbleStr, removeList, delayTime);

        m_speechBubbleList.Add(_speechBubbleObj);

        sortPosition();
    }

    public void Clear()
    {
        for (int i = 0; i < m_speechBubbleList.Count; i++ )
        {
            // Bubbles are destroyed directly here, so they skip the fade and never call
            // removeList.
            Destroy(m_speechBubbleList[i].gameObject);
        }

        m_speechBubbleList.Clear();

        if (m_stateDisplayBubble != null)
        {
            Destroy(m_stateDisplayBubble.gameObject);
            m_stateDisplayBubble = null;
        }
    }

    public void HideBubble()
    {
        for (int j = 0; j < m_speechBubbleList.Count; j++)
        {
            m_speechBubbleList[j].fadeOut();
        }

        m_speechBubbleList.Clear();
    }

    private void removeArrayTarget(GameObject _target)
    {
        for (int i = 0; i < m_speechBubbleList.Count; i++)
        {
            SpeechBubble _speechBubble = m_speechBubbleList[i];
            GameObject _speechBubbleObj = _speechBubble.transform.gameObject;

            if (_speechBubbleObj == _target)
            {
                m_speechBubbleList.RemoveAt(i);
            }
        }
    }

    private void sortPosition()
    {
        for (int i = 0; i < m_speechBubbleList.Count; i++)
        {
            SpeechBubble _speechBubble = m_speechBubbleList[i];
            // Bubble i sits at y = 60 * i + 60, so three bubbles are placed at 60, 120 and 180,
            // with the newest highest.
            _speechBubble.transform.localPosition = new Vector3(0, (speechRendererSize * i) + m_offSet, 0);
        }
    }

    private void removeList(GameObject _target)
    {
        removeArrayTarget(_target);
    }

    public void StateDisplayBubble(bool display,string speechBubbleStr)
    {
        if (m_stateDisplayBubble == null)
        {
            // No bubble is created for empty text, but an existing state bubble still receives the
            // call.
            if (speechBubbleStr == string.Empty)
                return;

            m_stateDisplayBubble = Instantiate(BattleStateSpeechBubble);
            m_stateDisplayBubble.transform.parent = transform;
            m_stateDisplayBubble.transform.localScale = Vector3.one;
            m_stateDisplayBubble.transform.localPosition = Vector3.zero;
        }
        // With display false, the bubble disposes itself. This nulls m_stateDisplayBubble through
        // the callback, so the next call with text creates a fresh bubble.
        m_stateDisplayBubble.setData(display, speechBubbleStr, RemoveStateDisplayBubble);
    }

    private void RemoveStateDisplayBubble(GameObject target)
    {
        m_stateDisplayBubble = null;
    }
}
