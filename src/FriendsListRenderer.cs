/*
 * Shows one friend row in the list. setData fills the row from a WarppedFriendInfo (class icon,
 * online state, names, guild, level and last connect), moves its ticket-state subscription from
 * the previous info to the new one, and stores five button callbacks. SetType then chooses which
 * buttons and labels appear for the list type. SetTicketTimeRefresh switches the first button
 * between a send icon and a countdown, and OnButtonClick passes the row's current info to the
 * matching callback. setData must run before SetType and before any click, since both read the
 * stored info.
 */
using UnityEngine;
using System;
using Assets.Script;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class FriendsListRenderer : MonoBehaviour
{
    public UISprite m_iconSprite;
    public UISprite m_isOnlineSprite;

    public UILabel m_levelLabel;
    public UILabel m_nameLabel;
    public UILabel m_connectLabel;

    public LevelBackground m_levelBackground;
    
    public UILabel m_buttonLebel0;
    public UILabel m_buttonLebel1;
    public UILabel m_buttonLebel2;
    public UILabel m_buttonLebel3;
    public UILabel m_buttonLebel4;

    public UIButton m_button0;
    public UIButton m_button1;
    public UIButton m_button2;
    public UIButton m_button3;
    public UIButton m_button4;

    public UISprite m_deleteSprite;
    public UISprite m_sendTicketSprite;

    /// <summary>
    /// Holds the shown user's raw ID value, set in setData.
    /// </summary>
    public long rendererIndex;

    public Action<WarppedFriendInfo> m_event0;
    public Action<WarppedFriendInfo> m_event1;
    public Action<WarppedFriendInfo> m_event2;
    public Action<WarppedFriendInfo> m_event3;
    public Action<WarppedFriendInfo> m_event4;

    WarppedFriendInfo m_selectedFriensInfo;
    bool m_otherPlayer = false;

    public bool OtherPlayer
    {
        get { return m_otherPlayer; }
        set { m_otherPlayer = value; }
    }

    public void setData(WarppedFriendInfo data, Action<WarppedFriendInfo> event0, Action<WarppedFriendInfo> event1, Action<WarppedFriendInfo> event2, Action<WarppedFriendInfo> event3, Action<WarppedFriendInfo> event4)
    {
        bool isOnline = data.m_info.IsOnline;
        string classType = string.Empty;

        // Rows get rebound with new data, so the handler is removed from the old info before the
        // reference is replaced.
        if (m_selectedFriensInfo != null)
        {
            m_selectedFriensInfo.m_ticketButtonStateChange -= SetTicketTimeRefresh;
        }
        m_selectedFriensInfo = data;

        classType = UIUnitConverter.ClassIDToClassIcon(data.m_info.ClassID);
        
        m_isOnlineSprite.spriteName = isOnline ? "friendsUI_on" : "friendsUI_off";
        m_iconSprite.spriteName = classType;

        rendererIndex = data.m_info.UserID.RawValue;
        m_levelLabel.text = data.m_info.UserName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage);
        string creatureText = data.m_info.CreatureName;

        m_levelBackground.SetData(data.m_info.Level);

        if (!string.IsNullOrEmpty(data.m_info.GuildName))
        {
            // Shows the guild name in gray using NGUI color tags; [-] ends the color.
            creatureText += " [A3A3A3FF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLabel, data.m_info.GuildName) + "[-]";
        }

        m_nameLabel.text = creatureText;

        // Online rows show the connected text; other rows show the last connect time, converted
        // from ConnectTime after a cast to int.
        m_connectLabel.text = isOnline ? UIStringDatas.GetStringData(UIStringDatas.StringData.Connected) : UIStringDatas.GetStringData(UIStringDatas.StringData.FinalConnectDay) + " : " + UIUnitConverter.SecondToDateConverter((int)data.m_info.ConnectTime);
        
        // Subscribes to the shown info so the row refreshes when its ticket state changes; the
        // previous info is released above and on destroy.
        m_selectedFriensInfo.m_ticketButtonStateChange += SetTicketTimeRefresh;

        m_event0 = event0;
        m_event1 = event1;
        m_event2 = event2;
        m_event3 = event3;
        m_event4 = event4;

        // Sets the first button's ticket state now. For non-friend lists, SetType later overwrites
        // its label and enables it, which is why SetType has to run after setData.
        SetTicketTimeRefresh();
    }

    /// <summary>
    /// Each call re-enables button 0 and resets both sprites, so a reused row does not keep the
    /// layout of its last list type. Button 2 shows on friends and request rows; buttons 3 and 4
    /// show only on friends rows.
    /// </summary>
    public void SetType(FriendListType type)
    {
        m_button0.isEnabled = true;
        m_button0.gameObject.SetActive(true);

        m_button2.gameObject.SetActive(type == FriendListType.FriendList || type == FriendListType.RequestFriendList);
        m_button3.gameObject.SetActive(type == FriendListType.FriendList);
        m_button4.gameObject.SetActive(type == FriendListType.FriendList);

        m_deleteSprite.gameObject.SetActive(false);
        m_sendTicketSprite.gameObject.SetActive(false);

        if (type == FriendListType.FriendList)
        {
            m_deleteSprite.gameObject.SetActive(true);
            m_sendTicketSprite.gameObject.SetActive(true);

            SetTicketTimeRefresh();
            m_buttonLebel1.text = string.Empty;
            m_buttonLebel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Follow);
            m_buttonLebel3.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Visit);
            m_buttonLebel4.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Battle);
        }
        else if (type == FriendListType.RandomList)
        {
            m_buttonLebel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsListRendererInviteFriend);
            m_buttonLebel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Visit);
        }
        else if (type == FriendListType.RequestFriendList)
        {
            m_buttonLebel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Decline);
            m_buttonLebel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Agreement);
            m_buttonLebel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Visit);
        }
        else if (type == FriendListType.InvitedFriendList)
        {
            m_buttonLebel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Cancel);
            m_buttonLebel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Visit);
        }

        // Another player's list hides all five buttons, overriding the per-type choices above.
        if (m_otherPlayer)
        {
            m_button0.gameObject.SetActive(false);
            m_button1.gameObject.SetActive(false);
            m_button2.gameObject.SetActive(false);
            m_button3.gameObject.SetActive(false);
            m_button4.gameObject.SetActive(false);
        }

        // On the IosReview server type, friends rows hide the ticket button.
        if (Assets.Script.Engine.Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview && type == FriendListType.FriendList)
        {
            m_button0.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Button 0 is enabled only when the remaining time is zero or less and IsSend is false. In
    /// that case the label is cleared and the send icon shows; otherwise the label shows
    /// SecondToDays of the remaining time, or the one-minute text if that result is empty. It is
    /// called from setData, SetType, the info's ticket-state event and the dialog's minute timer.
    /// </summary>
    public void SetTicketTimeRefresh()
    {
        int time = m_selectedFriensInfo.GetRemainTime();
        bool temp = (time <= 0 && !m_selectedFriensInfo.m_info.IsSend);

        if (m_button0 != null)
        {
            m_button0.isEnabled = temp;
        }

        if (m_buttonLebel0 != null)
        {
            if (temp)
            {
                m_buttonLebel0.text = string.Empty;

                m_sendTicketSprite.gameObject.SetActive(true);
            }
            else
            {
                string remainTime = UIUnitConverter.SecondToDays(time, true);
                m_buttonLebel0.text = string.IsNullOrEmpty(remainTime) ? UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSet1min) : remainTime;
                m_sendTicketSprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Routes a click to the stored callback for that button, passing the currently bound info.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_button0.gameObject)
        {
            m_event0(m_selectedFriensInfo);
        }
        else if (target == m_button1.gameObject)
        {
            m_event1(m_selectedFriensInfo);
        }
        else if (target == m_button2.gameObject)
        {
            m_event2(m_selectedFriensInfo);
        }
        else if (target == m_button3.gameObject)
        {
            m_event3(m_selectedFriensInfo);
        }
        else if (target == m_button4.gameObject)
        {
            m_event4(m_selectedFriensInfo);
        }
    }

    /// <summary>
    /// Drops the subscription so the info no longer calls into this row after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (m_selectedFriensInfo != null)
        {
            m_selectedFriensInfo.m_ticketButtonStateChange -= SetTicketTimeRefresh;
        }
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }
}
