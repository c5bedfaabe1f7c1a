// The wiring of the challenge menu's dialogs (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // A tower level (and a raid) joins through OnButtonClick(), which takes no target.
        static readonly bool s_raidRenderer = For("RaidRenderer", renderer => Click(renderer, "m_joinButton", "OnButtonClick"));

        // A day dungeon level: its two recommend values (offence, defence), each with its title; a touch on it picks it.
        static readonly bool s_dayDungeon = For("DayDungeonRenderer", renderer =>
        {
            Elements(renderer, "valuetitleLabel", 2);
            Elements(renderer, "valueLabel", 2);
            Click(renderer, "rendererButton", "OnClickRenderer");
        });

        // The day dungeon's buttons call OnClickButton(UIButton) with the button itself.
        static readonly bool s_dayDungeonDialog = For("DayDungeonDialog", dialog =>
        {
            foreach (string name in new[] { "startButton", "helpButton", "rewardListButton" })
            {
                UIButton button = SceneKit.Get<UIButton>(dialog, name);
                if (button == null)
                    continue;
                var call = new EventDelegate((MonoBehaviour)dialog, "OnClickButton");
                call.parameters[0].obj = button;
                EventDelegate.Add(button.onClick, call);
            }
        });
    }
}
