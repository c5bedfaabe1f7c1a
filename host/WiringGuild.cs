// The wiring of the guild's dialogs for its rewards and management (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The guild info's flag hangs under TabGuildInfo/GuildFlagObject at its Anchor (the code finds them by name; without
        // them the info threw before the member tab and its attend reward button were drawn).
        static readonly bool s_guildInfo = For("GuildInfoDialog", dialog =>
        {
            var tab = new GameObject("TabGuildInfo");
            tab.transform.SetParent(dialog.transform, false);
            var flag = new GameObject("GuildFlagObject");
            flag.transform.SetParent(tab.transform, false);
            new GameObject("Anchor").transform.SetParent(flag.transform, false);
        });

        // The admin tab's join method toggles (0 by hand, 1 all at once): a radio pair on the proxies' own objects, whose
        // change calls OnToggleSelected with the toggle's object (the code compares the proxy's object and reads its toggle).
        static readonly bool s_guildAdmin = For("GuildInfoAdminDialog", dialog =>
        {
            var toggles = new UIContainerProxy[2];
            for (int i = 0; i < toggles.Length; i++)
            {
                var go = new GameObject("m_JoiningMethodToggles" + i);
                go.transform.SetParent(dialog.transform, false);
                toggles[i] = (UIContainerProxy)UnityEngine.Host.AddFilled(go, typeof(UIContainerProxy));
                toggles[i].toggle = go.AddComponent<UIToggle>();
                toggles[i].toggle.group = 1;
                toggles[i].button = go.AddComponent<UIButton>();
                SceneKit.OnChange(toggles[i].toggle, dialog, "OnToggleSelected");
            }
            SceneKit.Set(dialog, "m_JoiningMethodToggles", toggles);
            // Its member list: a row each (kick: `tap m_MemberList1/button2`).
            ListItems(dialog, "m_MemberList", "GuildMemberItemRenderer", 5);
        });
    }
}
