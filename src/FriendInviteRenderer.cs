/*
 * Renders one invite row. SetData shows the friend's readable level, name and class icon and
 * stores the user ID and the callback. A click sends the invite through the callback and locks the
 * button.
 */
using System;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class FriendInviteRenderer : MonoBehaviour
{
    public UILabel m_nameLabel;
    public UILabel m_point;
    public UILabel m_inviteButtonLabel;
    public UISprite m_classIcon;
    public UIButton m_inviteButton;

    private Action<UserID> OnInviteButtonClick;

    private UserID m_userID;

    void Start()
    {
        m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameInvite);
    }

    public void SetData(WarppedFriendInfo info, Action<UserID> invite)
    {
        m_nameLabel.text = Util.MakeReadableLevel(info.m_info.Level) + " " + info.m_info.CreatureName;        
        m_classIcon.spriteName = UIUnitConverter.ClassIDToClassIcon(info.m_info.ClassID);
        m_userID = info.m_info.UserID;

        OnInviteButtonClick = invite;
    }

    public void OnButtonClick()
    {
        if (OnInviteButtonClick != null)
            OnInviteButtonClick(m_userID);

        // The progress label and the disabled button stay as they are whatever the server replies,
        // so each row can send only one invite.
        m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameInviteProgress);
        m_inviteButton.isEnabled = false;
    }
}
