/*
 * Draws one selectable character slot on a dispatch screen and reports clicks back by class ID.
 * SetData stores the click callback, resets and re-applies the state visuals through SetStateType,
 * and loads the class portrait. OnClickCharacter later passes the stored class ID to that
 * callback. Awake must run first because every state change uses the button it caches.
 */
using System;
using UnityEngine;

public class DispatchCharacterRenderer : MonoBehaviour
{
    public UITextureLoaderFromAssetBundle m_textureLoader;
    public UILabel m_dispatchStateLabel;
    public UISprite m_choiceSprite;
    public UISprite m_locksprite;
    public UILabel m_shortageLabel;
    public UISprite m_actionSelectSprite;
    
    private Action<int> OnClickAction;
    private UIButton m_button;
    /// <summary>
    /// Stays -1 until the first SetData, so the first call with any valid class ID loads a
    /// portrait.
    /// </summary>
    private int m_classID = -1;

    private void Awake()
    {
        m_button = GetComponent<UIButton>();
    }

    public void SetData(int classID, DispatchManager.CharacterDispatchStateType state, bool isDispatch, bool isDispatchMap, Action<int> onToggleChangeAction)
    {
        OnClickAction = onToggleChangeAction;

        SetStateType(state, isDispatchMap);
        // Runs after SetStateType because several states re-enable the button. This keeps an
        // already dispatched character unclickable whatever its state.
        if (isDispatch)
        {
            m_button.isEnabled = false;
        }

        // The portrait texture loads only when classID changes; later calls with the same classID keep
        // the loaded image.
        if (m_classID != classID)
        {
            m_textureLoader.SetTextureName(GetPCJobTextureName(classID));
        }

        m_classID = classID;
    }

    private void SetStateType(DispatchManager.CharacterDispatchStateType type, bool isDispatchMap)
    {
        // Every call starts from a disabled button with all markers hidden. Each case then turns
        // on only what its state shows, so nothing carries over from the previous state.
        HidState();
        switch (type)
        {
            case DispatchManager.CharacterDispatchStateType.Dispatch:
                // The same progress text goes to the state label with a selection marker on a
                // dispatch map, and to the shortage label elsewhere. The button stays disabled
                // either way.
                if (isDispatchMap)
                {
                    m_actionSelectSprite.gameObject.SetActive(true);
                    m_dispatchStateLabel.gameObject.SetActive(true);
                    m_dispatchStateLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchProgress);
                }
                else
                {
                    m_shortageLabel.gameObject.SetActive(true);
                    m_shortageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchProgress);
                }
                break;

            // StandBy and None enable the button and show nothing else.
            case DispatchManager.CharacterDispatchStateType.StandBy:
                m_button.isEnabled = true;
                break;
            // Only Choice both enables the button and shows the selection markers and label.
            case DispatchManager.CharacterDispatchStateType.Choice:
                m_button.isEnabled = true;
                m_choiceSprite.gameObject.SetActive(true);
                m_dispatchStateLabel.gameObject.SetActive(true);
                m_dispatchStateLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchChoice);
                m_actionSelectSprite.gameObject.SetActive(true);
                break;
            // Shortage, NonePlayer and Player differ only in the shortage label's text. Like
            // Complete, they leave the button disabled.
            case DispatchManager.CharacterDispatchStateType.Shortage:
                m_shortageLabel.gameObject.SetActive(true);
                m_shortageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughDispatchCondition);
                break;
            case DispatchManager.CharacterDispatchStateType.NonePlayer:
                m_shortageLabel.gameObject.SetActive(true);
                m_shortageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchSelectCharNone);
                break;
            case DispatchManager.CharacterDispatchStateType.Player:
                m_shortageLabel.gameObject.SetActive(true);
                m_shortageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughDispatchCharacter);
                break;
            case DispatchManager.CharacterDispatchStateType.Complete:
                m_dispatchStateLabel.gameObject.SetActive(true);
                m_dispatchStateLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinish);
                break;
            case DispatchManager.CharacterDispatchStateType.None:
                m_button.isEnabled = true;
                break;
            default:
                break;
        }
    }

    private void HidState()
    {
        m_button.isEnabled = false;
        m_dispatchStateLabel.gameObject.SetActive(false);
        m_shortageLabel.gameObject.SetActive(false);
        m_choiceSprite.gameObject.SetActive(false);
        m_locksprite.gameObject.SetActive(false);
        m_actionSelectSprite.gameObject.SetActive(false);
    }

    public void OnClickCharacter()
    {
        // No callback exists before SetData, so clicks are ignored until then.
        if (OnClickAction == null)
            return;

        OnClickAction(m_classID);
    }

    /// <summary>
    /// Maps class IDs 0–5 to their portrait texture names and returns an empty string for any other
    /// ID.
    /// </summary>
    public static string GetPCJobTextureName(int classID)
    {
        switch (classID)
        {
            case 0:
                return "Dispatch_ch_00";
            case 1:
                return "Dispatch_ch_01";
            case 2:
                return "Dispatch_ch_02";
            case 3:
                return "Dispatch_ch_03";
            case 4:
                return "Dispatch_ch_04";
            case 5:
                return "Dispatch_ch_05";
            default:
                return string.Empty;
        }
    }
}
