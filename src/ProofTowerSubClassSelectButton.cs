/*
 * Drives one class portrait button in the sub-class picker. The dialog sets its class ID, lock
 * state and selection highlight, and a click reports the stored class ID through OnClicked.
 */
using System;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;

public class ProofTowerSubClassSelectButton : MonoBehaviour
{

    [SerializeField] private UITextureLoaderFromAssetBundle m_portrait;
    [SerializeField] private GameObject m_lockObject;
    [SerializeField] private GameObject m_selectObject;
    [SerializeField] private UILabel m_lockLabel;
    [SerializeField] private UIButton m_button;
    /// <summary>
    /// Only changes through the ClassID setter.
    /// </summary>
    private int m_classID;

    public Action<int> OnClicked { get; set; }

    public enum ELockState
    {
        None,
        Empty,
        Dispatch,
        MainCharacter
    }

    public ELockState LockState
    {
        set
        {
            // Any state other than None shows the lock overlay and disables the button, so locked
            // classes cannot be clicked.
            m_lockObject.SetActive(value != ELockState.None);
            m_button.isEnabled = (value == ELockState.None);

            if (value == ELockState.MainCharacter)
            {
                m_lockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerMainChar);
            }
            else if (value == ELockState.Dispatch)
            {
                m_lockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Dispatch);
            }
            else
            {
                // None and Empty both end up here. With None the overlay is hidden, so this text
                // is not seen.
                m_lockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SubCharacterSelectCreateNone);
            }
        }
    }

    public bool IsSelect
    {
        set
        {
            m_selectObject.SetActive(value);
        }
    }

    public int ClassID
    {
        get
        {
            return m_classID;
        }

        set
        {
            m_classID = value;
            // Setting the ID also swaps the portrait texture to match.
            m_portrait.SetTextureName(UIDefines.ClassIDToTextureName(value));
        }
    }

    public void OnButtonClick()
    {
        if (OnClicked != null)
        {
            OnClicked(m_classID);
        }
    }
}
