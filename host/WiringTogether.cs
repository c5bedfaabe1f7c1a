// The wiring of the prefabs the jobs of playing together open (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The screen dimmer plays its own alpha tween (Dimmer.Awake takes it); every start button dims through it.
        static readonly bool s_dimmer = For("Dimmer", dimmer =>
        {
            if (dimmer.GetComponent<UITweener>() == null)
                dimmer.gameObject.AddComponent<TweenAlpha>();
        });

        // A notice writes its text into the label of its icon count (0..2).
        static readonly bool s_notice = For("NoticeWindow", notice => Elements(notice, "m_dataLabel", 3));

        // The input dialog's confirm buttons are proxies: the click comes from the button inside (the guild leave asks
        // its confirm text here).
        static readonly bool s_normalInput = For("NormalInputDialog", dialog =>
        {
            foreach (string proxy in new[] { "confirmButton", "confirmPurchaseButton" })
                SceneKit.OnClick(SceneKit.Get<UIContainerProxy>(dialog, proxy).button, dialog, "OnButtonClick");
        });

        // The guild's main screen: a menu button and badge per MenuButtonType (INFO..AGIT), a button per territory
        // (1..10), the two notices (GuildWarFare, GuildBattle) and their three places (CENTER is 2).
        static readonly bool s_guildMain = For("GuildMainDialog", dialog =>
        {
            Elements(dialog, "m_guildMenuButton", 7);
            foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, "m_guildMenuButton"))
                SceneKit.OnClick(button, dialog, "OnButtonClick");
            Elements(dialog, "m_newbadge", 7);
            Elements(dialog, "m_guildTerritoryButton", 10);
            Elements(dialog, "m_guildMainNoticeDialog", 2);
            Elements(dialog, "m_guildMainNoticeTitleLabel", 2);
            Elements(dialog, "m_guildMainNoticeLabel", 2);
            Elements(dialog, "m_noticePosition", 3);
        });
    }
}
