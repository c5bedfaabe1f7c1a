// The wiring of the guild battle (see Wiring.cs): the waiting room's invite list, the invited member's notice, the sides'
// member rows (and the warfare's sides, with their skill slots).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The guild members online to invite (`tap InviteMemberRenderer0/m_inviteButton`), and its close button.
        static readonly bool s_inviteMembers = For("InviteMemberDialog", dialog =>
        {
            Rows(dialog, "m_wrapContentEx", "InviteMemberRenderer", 4);
            NewButton(dialog, null, "m_closeButton", "OnButtonClick");
        });

        // A row's invite button, with its label (GameInvite).
        static readonly bool s_inviteMember = For("InviteMemberRenderer", row =>
        {
            Click(row, "m_inviteButton", "OnButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(row, "m_inviteButton"), SceneKit.Get<UILabel>(row, "m_inviteButtonLabel"));
        });

        // The invited member's notice: its accept and refuse buttons, each holding its label
        // (`tap m_confirmButton@ParticipationPartyInvite`, `tap m_denyButton`).
        static readonly bool s_partyEntrance = For("PartyEntraceNoticeDialog", dialog =>
        {
            SceneKit.Label(NewButton(dialog, null, "m_confirmButton", "OnClickConfirm"), SceneKit.Get<UILabel>(dialog, "m_confirmButtonLabel"));
            SceneKit.Label(NewButton(dialog, null, "m_denyButton", "OnClickDeny"), SceneKit.Get<UILabel>(dialog, "m_denyButtonLabel"));
        });

        // The warfare's two sides are its own renderer (made before the rows below), each with three territory-skill slots
        // (an icon and its level, as many as a side chooses).
        static readonly bool s_warfareSides = For("GuildWarfareInGameDialog", dialog =>
        {
            foreach (string side in new[] { "m_redTeam", "m_blueTeam" })
            {
                Empty(dialog, side);
                Component team = UnityEngine.Host.AddFilled(Part(dialog.gameObject, side), typeof(GuildWarfareTeamRenderer));
                var slots = new GuildWarfareTeamRenderer.SkillInfo[3];
                for (int i = 0; i < slots.Length; i++)
                {
                    GameObject slot = Part(team.gameObject, "m_skillInfos" + i);
                    slots[i].Icon = (UITextureLoaderFromAssetBundle)UnityEngine.Host.AddFilled(Part(slot, "Icon"), typeof(UITextureLoaderFromAssetBundle));
                    slots[i].Level = (UILabel)UnityEngine.Host.AddFilled(Part(slot, "Level"), typeof(UILabel));
                }
                SceneKit.Set(team, "m_skillInfos", slots);
                SceneKit.Set(dialog, side, team);
            }
        });

        // The intro's and the result's two sides: a row for each member (four a side, five in the warfare, as the waiting
        // rooms hold), with its kills on the result (a guild battle's row has no relic or tank label).
        static readonly bool s_guildBattleSides = For("GuildBattleInGameDialog", dialog =>
        {
            foreach (string side in new[] { "m_redTeam", "m_blueTeam" })
            {
                Component team = SceneKit.Get<Component>(dialog, side);
                Elements(team, "m_playerRenderers", dialog is GuildWarfareInGameDialog ? 5 : 4);
                foreach (GuildBattlePlayerRanderer row in SceneKit.Get<GuildBattlePlayerRanderer[]>(team, "m_playerRenderers"))
                {
                    Empty(row, "m_relicLabel");
                    Empty(row, "m_tankLabel");
                }
            }
        });

        // A member row's score labels are under its score root, which the intro hides.
        static readonly bool s_guildBattleRow = For("GuildBattlePlayerRanderer", row =>
        {
            foreach (string label in new[] { "m_killLabel", "m_relicLabel", "m_tankLabel" })
                SceneKit.Get<UILabel>(row, label).transform.SetParent(SceneKit.Get<GameObject>(row, "m_scoreRoot").transform, false);
        });
    }
}
