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
    }
}
