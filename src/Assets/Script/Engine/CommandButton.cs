/*
 * Command-skill button: the constructor sets the HUD's Command slot status, and a press launches
 * the player's command skill only while the command skill manager reports the button enabled.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CommandButton : IActionButton
    {
        public CommandButton(CombatHUDScene uiCombatScene)
        {
            uiCombatScene.SetButtonStatus(CombatButtonType.Command, false, string.Empty, 1.0f, false, 0);
        }

        public void Update()
        {
        }

        public void OnButtonDown()
        {
            if (Engine.Instance.Player.CommandSkillManager.ButtonEnabled == true)
                Engine.Instance.Player.CommandSkillManager.Launch();
        }

        public void OnButtonUp()
        {
        }

        public void OnButtonDoubleClick()
        {
        }
    }
}
