// The wiring of the prefabs the jobs of playing together open (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // A notice writes its text into the label of its icon count (0..2).
        static readonly bool s_notice = For("NoticeWindow", notice => Elements(notice, "m_dataLabel", 3));

        // The input dialog's confirm buttons are proxies: the click comes from the button inside (the guild leave asks
        // its confirm text here).
        static readonly bool s_normalInput = For("NormalInputDialog", dialog =>
        {
            foreach (string proxy in new[] { "confirmButton", "confirmPurchaseButton" })
                SceneKit.OnClick(SceneKit.Get<UIContainerProxy>(dialog, proxy).button, dialog, "OnButtonClick");
        });

        // The guild lists' items: a guild each (tap recommendGuildList0/guildJoinAutoButton).
        static readonly bool s_guildList = For("GuildListDialog", dialog =>
        {
            ListItems(dialog, "recommendGuildList", "GuildItemRenderer", 5);
            ListItems(dialog, "joiningGuildList", "GuildItemRenderer", 3);
        });

        static void ListItems(Component owner, string list, string script, int count)
        {
            var wrap = SceneKit.Get<UIWrapContentEx>(owner, list);
            for (int i = 0; i < count; i++)
            {
                var go = new GameObject(list + i);
                go.layer = wrap.gameObject.layer;
                go.transform.SetParent(wrap.transform, false);
                UnityEngine.Host.AddFilled(go, SceneKit.Script(script));
                wrap.renderers.Add(go.transform);
            }
        }

        // The guild's main screen: a menu button and badge per MenuButtonType (INFO..AGIT), a button per territory
        // (1..10) with its occupation info, the two notices (GuildWarFare, GuildBattle) and their three places (CENTER is 2).
        static readonly bool s_guildMain = For("GuildMainDialog", dialog =>
        {
            Elements(dialog, "m_guildMenuButton", 7);
            foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, "m_guildMenuButton"))
                SceneKit.OnClick(button, dialog, "OnButtonClick");
            Elements(dialog, "m_newbadge", 7);
            Elements(dialog, "m_guildTerritoryButton", 10);
            foreach (UIButton territory in SceneKit.Get<UIButton[]>(dialog, "m_guildTerritoryButton"))
                UnityEngine.Host.AddFilled(territory.gameObject, SceneKit.Script("OccupationGuildInfo"));
            Elements(dialog, "m_guildMainNoticeDialog", 2);
            Elements(dialog, "m_guildMainNoticeTitleLabel", 2);
            Elements(dialog, "m_guildMainNoticeLabel", 2);
            Elements(dialog, "m_noticePosition", 3);
        });
    }
}
