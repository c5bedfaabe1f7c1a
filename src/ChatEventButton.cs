/*
 * Chat button with a notice bubble and a new-message badge. While enabled, it subscribes to the
 * chat manager's added, notice and new-chat events. Messages from other users fade the bubble in,
 * and when that fade ends, HideLookTarget fades it out after a 3 second delay. On Start it hides
 * the bubble and lights the badge if any chat channel has unread messages. Clicking the button
 * toggles the chat dialog.
 */
using Assets.Script.Engine;
using UnityEngine;

public class ChatEventButton : MonoBehaviour {

    [SerializeField]
    private UISprite m_noticeWindow;
    [SerializeField]
    private UILabel m_noticeLabel;

    [SerializeField]
    private GameObject m_BadgeObj;

    [SerializeField]
    private System.Collections.Generic.List<PlaceInfo> m_placeInfos;
    void Start () {
        m_noticeWindow.alpha = 0.0f;

        InitNewBadge();
    }

    void OnEnable()
    {
        // OnDisable removes these same three handlers, so enable and disable cycles never stack
        // duplicate subscriptions.
        Engine.Instance.ChatManager.OnAddedChat += AddChatNotice;
        Engine.Instance.ChatManager.OnNoticeChat += AddChatNotice;
        Engine.Instance.ChatManager.OnNewChat += SetNewChat;
    }

    void OnDisable()
    {
        Engine.Instance.ChatManager.OnNewChat -= SetNewChat;
        Engine.Instance.ChatManager.OnNoticeChat -= AddChatNotice;
        Engine.Instance.ChatManager.OnAddedChat -= AddChatNotice;
    }
    
    /// <summary> 하단의 말풍선을 활성화 시키는 함수 </summary>
    public void SetNotice(string message)
    {
        TweenAlpha _alphaMotion = TweenAlpha.Begin(m_noticeWindow.gameObject, 0.5f, 1.0f);
        _alphaMotion.delay = 0.0f;

        m_noticeLabel.text = message;

        // The finish callback is looked up by method name on this object, so HideLookTarget must
        // keep its name.
        _alphaMotion.eventReceiver = gameObject;
        _alphaMotion.callWhenFinished = "HideLookTarget";
    }

    private void InitNewBadge()
    {
        // Channels are tested as bit flags, one per ChatType name; with five names it checks 1, 2,
        // 4, 8 and 16. The first channel with new chat turns the badge on and stops the loop.
        for(int i = 0; i < System.Enum.GetNames(typeof(ChatType)).Length; i++)
        {
            if (Engine.Instance.ChatManager.HasNewChat((ChatType)(1 << i)))
            {
                SetNewChat(true);
                break;
            }
        }
    }

    /// <summary> 말풍선을 닫는 함수 </summary>
    void HideLookTarget()
    {
        TweenAlpha _alphaMotion = TweenAlpha.Begin(m_noticeWindow.gameObject, 0.5f, 0.01f);
        // The fade-out waits 3 seconds, so each notice stays fully visible for about 3 s after its
        // 0.5 s fade-in.
        _alphaMotion.delay = 3.0f;
    }

    /// <summary> 버튼 클릭시 채팅창을 활성화시키기 위한 버튼설정. </summary>
    public void OnButtonClick()
    {
        ChatDialog dialog = Engine.Instance.UIContainer.GetChatDialog;

        if (dialog != null)
        {
            // The window is toggled first, so the collider call reads the new WindowActivate
            // value.
            dialog.ChatWindowState(!dialog.WindowActivate);
            dialog.OnEnableModelCollider(dialog.WindowActivate);
        }
    }

    public enum E_PLACE
    {
        Village,
        PvpLobby,
        FreeForAllLobby,
        MultiLobby,
        Ingame,
        Result,
        PartyCamp,
        /// <summary>
        /// _MAX_ is pinned to 7, one past PartyCamp at 6.
        /// </summary>
        _MAX_ = 7
    }

    [System.Serializable]
    public struct PlaceInfo
    {
        public E_PLACE place;
        public Vector3 position;
    }

    public void SetUsingPlace(E_PLACE placeType)
    {
        // The first entry with a matching place wins. If none matches, the button stays where it
        // is.
        for(int i = 0; i < m_placeInfos.Count; i++ )
        {
            if(m_placeInfos[i].place == placeType)
            {
                transform.localPosition = m_placeInfos[i].position;
                break;
            }
        }
    }

    public void SetNewChat(bool bNew)
    {
        m_BadgeObj.SetActive(bNew);
    }

    void AddChatNotice(ChatLog chatLog)
    {
        // Own messages are skipped, so only other users' chat raises the notice.
        if (chatLog.fromUid != Engine.Instance.UserID)
        {
            AddChatNotice(chatLog.GetChatString(true, true, false));
        }
    }

    void AddChatNotice(string message)
    {
        SetNotice(message);
    }
}
