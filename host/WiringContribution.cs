// The wiring of the guild mission dialog, whose missions' rewards give guild contribution (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The guild missions' list: three rows (`tap MissionListRenderer0/m_receiveButton`), each with the third reward
        // place IconImageBG2 (its IconImage and IconImageLabel) that the guild missions' setData finds by name.
        static readonly bool s_guildMission = For("GuildMissionDialog", dialog =>
        {
            Rows(dialog, "m_wrapContent", "MissionListRenderer", 3);
            foreach (MissionListRenderer row in dialog.GetComponentsInChildren<MissionListRenderer>(true))
            {
                var place = new GameObject("IconImageBG2");
                place.transform.SetParent(row.transform, false);
                var icon = new GameObject("IconImage");
                icon.transform.SetParent(place.transform, false);
                UnityEngine.Host.AddFilled(icon, typeof(UITextureLoaderFromAssetBundle));
                var label = new GameObject("IconImageLabel");
                label.transform.SetParent(place.transform, false);
                label.AddComponent<UILabel>();
            }
        });
    }
}
