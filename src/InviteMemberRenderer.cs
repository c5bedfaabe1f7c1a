/*
 * Fills one row of an invite list from a PartyMemberInfo and hands invite clicks back to the
 * caller. SetData stores the member's user ID, online flag and name along with the caller's
 * callback. It then picks the invite button's label and enabled state from party membership, the
 * engine's current CombatType and the member's online flag. OnButtonClick reads that stored state,
 * so SetData must run first. A click either shows an offline notice or invokes the callback and
 * leaves the button in an in-progress state.
 */
using Assets.Script.Engine;
using System;
using ServerLibrary.Packets;

public class InviteMemberRenderer : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UILabel m_nameLabel = null;
    [UnityEngine.SerializeField]
    private UILabel m_inviteButtonLabel = null;
    [UnityEngine.SerializeField]
    private UISprite m_classIcon = null;
    [UnityEngine.SerializeField]
    private UIButton m_inviteButton = null;
    [UnityEngine.SerializeField]
    private LevelBackground m_levelBackground = null;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_backGround = null;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_backGroundPrev = null;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_onlineState = null;

    /// <summary>
    /// Callback supplied by SetData; it receives the member's user ID, online flag and display name
    /// when the invite goes through.
    /// </summary>
    private System.Action<UserID, bool, string> OnInviteButtonClick;
    private UserID m_userID;
    private bool m_bOnline;
    private string m_creatureName = string.Empty;

    public void SetData(PartyMemberInfo info, System.Action<UserID, bool, string> invite)
    {
        this.m_nameLabel.text = info.userInfo.UserName;
        this.m_classIcon.spriteName = UIUnitConverter.ClassIDToClassIcon(new ClassID(info.userInfo.ClassID));

        m_userID = info.userInfo.UserID;
        OnInviteButtonClick = invite;
        m_bOnline = info.isOnline;
        // The button is enabled first so that only the branches below that turn it off leave it
        // disabled, which keeps the row correct if SetData is called again.
        m_inviteButton.isEnabled = true;
        m_creatureName = info.userInfo.UserName;

        if (m_levelBackground != null)
        {
            m_levelBackground.SetData(info.userInfo.Level);
        }

        CombatType combatType = Assets.Script.Engine.Engine.Instance.CombatType;
        bool isPreviousePlayMember = Assets.Script.Engine.Engine.Instance.PartyManager.IsPreviousePlayMember(combatType, info.userInfo.UserID);
        // Exactly one of the two backgrounds is shown, marking members that the party manager
        // reports as previous play members for the current combat type.
        m_backGround.SetActive(!isPreviousePlayMember);
        m_backGroundPrev.SetActive(isPreviousePlayMember);
        m_onlineState.SetActive(info.isOnline);

        // Branch order matters: an existing party member gets a disabled button in every combat
        // type, before guild battle or online status is considered.
        if (Engine.Instance.PartyManager.IsPartyMember(info.userInfo.UserID)!= false)
        {
            m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyMemberValue) + "[-]";
            m_inviteButton.isEnabled = false;
        }    
        else if(Engine.Instance.CombatType == CombatType.GuildBattle)
        {
            // In guild battles the button stays enabled for offline members too and only switches
            // to the AI invite label; the level label child is hidden when it is found.
            var levelLabel = transform.FindChild("LvLabel");
            if(levelLabel != null)
            {
                levelLabel.gameObject.SetActive(false);
            }

            var state = transform.FindChild("Sprite_OnOff");
            if (info.isOnline == true)
            {
                if (state != null)
                {
                    state.GetComponent<UISprite>().spriteName = "friendsUI_on";
                }
                m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameInvite);
                return;
            }

            if (state != null)
            {
                state.GetComponent<UISprite>().spriteName = "friendsUI_off";
            }
            m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AiInviteLabel);
        }
        else if (info.isOnline == false)
        {
            // Offline members can still be invited in Defence, with the AI invite label; in any
            // other combat type the button is disabled and shows the offline label.
            if (Engine.Instance.CombatType == CombatType.Defence)
            {
                var state = transform.FindChild("Sprite_OnOff");
                if (state != null)
                {
                    state.GetComponent<UISprite>().spriteName = "friendsUI_off";
                }
                m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AiInviteLabel);
            }
            else
            {
                m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OffLineGuestbtn);
                m_inviteButton.isEnabled = false;
            }
        }
        else
        {
            m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameInvite);
        }      
    }

    public void OnButtonClick()
    {
        // Outside GuildBattle and Defence, an offline member only gets a notice dialog and the
        // callback is not invoked, the same rule SetData applies when it disables such rows.
        if(Assets.Script.Engine.Engine.Instance.CombatType != CombatType.GuildBattle && 
            Assets.Script.Engine.Engine.Instance.CombatType != CombatType.Defence &&
            m_bOnline == false)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.System),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.OffLineGuestbtn));
            return;
        }

        if(this.OnInviteButtonClick != null)
        {
            this.OnInviteButtonClick(m_userID, m_bOnline, m_creatureName);
        }
        // After a click the row shows the in-progress label and stays disabled, so the button
        // cannot be pressed again until SetData re-enables it.
        m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameInviteProgress);
        m_inviteButton.isEnabled = false;
    }
}
