/*
 * Shows one lap-reward entry in the marble dialog: its required lap count, its name and icon, and
 * a state of None, Possible or Complete shown through two masks. Clicks reach the assigned
 * callback only while the state is Possible.
 */
using System;
using UnityEngine;

public class MarbleFinishRewardRenderer : MonoBehaviour
{
    public enum EState : byte
    {
        None,
        Possible,
        Complete,
    }

    [SerializeField]
    private GameObject m_completeMask;
    [SerializeField]
    private GameObject m_possibleMask;
    [SerializeField]
    private UILabel m_countLabel;
    [SerializeField]
    private UILabel m_rewardNameLabel;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_rewardICon;
    [SerializeField]
    private Animator m_completeAnim;

    /// <summary>
    /// Starts as None, so a first SetState(None) changes neither mask.
    /// </summary>
    private EState m_eState;

    public Action OnClickButton { get; set; }
    public int Index { get; set; }

    public void SetCount(int count)
    {
        m_countLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EventMarbleStringFinishAmount,
            count);
    }

    public void SetName(string name)
    {
        m_rewardNameLabel.text = name;
    }

    public void SetIcon(string textureName)
    {
        m_rewardICon.SetTextureName(textureName);
    }

    public void SetState(EState state, bool isPlayAnim = false)
    {
        // Masks change, and the animation can play, only on an actual state change, so repeated
        // refreshes do not replay the completion animation.
        if (m_eState != state)
        {
            m_eState = state;
            m_completeMask.SetActive(state == EState.Complete);
            m_possibleMask.SetActive(state == EState.Possible);
            if (isPlayAnim)
            {
                m_completeAnim.Play("DiceRewardComplete"); 
            }
        }
    }

    public void OnClickReward()
    {
        if (OnClickButton != null && m_eState == EState.Possible)
        {
            OnClickButton.Invoke();
        }
    }
}
