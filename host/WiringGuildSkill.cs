// The wiring of the guild's warfare skill dialogs: the info's skill rows, the donation popup, the warfare's skill toggles (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The guild info's warfare tab: a row per warfare skill (six, in WarfareSkillType order), each with its level-up
        // button (`tap skillRenderers0/m_levelUpButton`, On Click by the common rule).
        static readonly bool s_warfareInfo = For("GuildWarFareInfoDialog", info =>
        {
            Elements(info, "skillRenderers", 6);
        });

        // The donation popup: gold (0) and gem (1) places of the cost labels and the max, plus and minus buttons, each
        // calling its handler with its object.
        static readonly bool s_skillLevelUp = For("GuildWarfareSkillLevelUpPopUpDialog", dialog =>
        {
            Elements(dialog, "m_costValueLabel", 2);
            foreach (string field in new[] { "m_maxButton", "m_plusButton", "m_minusButton" })
            {
                Elements(dialog, field, 2);
                string method = field == "m_maxButton" ? "OnMaxButton" : field == "m_plusButton" ? "OnPlusButton" : "OnMinusButton";
                foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, field))
                    SceneKit.OnClick(button, dialog, method);
            }
        });

        // The warfare's skill choice: a toggle per skill with its WarfareSkillToggle, whose change calls OnToggleClick.
        static readonly bool s_warfareSkills = For("GuildWarFareDialog", dialog =>
        {
            Elements(dialog, "m_warFareSkillToggle", 6);
            foreach (UIToggle toggle in SceneKit.Get<UIToggle[]>(dialog, "m_warFareSkillToggle"))
            {
                UnityEngine.Host.AddFilled(toggle.gameObject, SceneKit.Script("WarfareSkillToggle"));
                SceneKit.OnChange(toggle, dialog, "OnToggleClick");
            }
        });
    }
}
