/*
 * Holds the widgets for one party member row, along with that member's user id and a flag for a
 * pending button action.
 */
using UnityEngine;

using ServerLibrary.Packets;
using ServerLibrary;

public class PartyMemberListRenderer : MonoBehaviour
{
    /// <summary>
    /// Receives the user id of the member to be removed.
    /// </summary>
    public System.Action<UserID> m_banishEvent;

    public UILabel m_staticLabelPartyMemberOut;
    
    public UILabel m_staticLabelPartyMemberInvite;
    
    public UILabel m_staticLabelPartyLeader;

    public UILabel m_partyMemberLabel;

    public UISprite m_selectSprite;

    public UIButton m_partyMemberOutButton;
    public UIButton m_partyMemberInviteButton;

    public GameObject m_partyLeader;

    public LevelBackground m_levelBackground;

    private UserID m_userId;

    bool m_isButtonWait;
}
