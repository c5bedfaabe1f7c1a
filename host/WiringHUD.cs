// The wiring of the HUD screens and the dialogs every screen opens (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        static readonly bool s_hud = For("HUDScene", hud =>
        {
            OwnPrefab(hud, "_SystemDialog");
            OwnPrefab(hud, "_systemSettingDialog");
        });

        static readonly bool s_villageHud = For("VillageHUDScene", hud =>
        {
            Click(hud, "m_guardianMissionButton", "OnGuardianMissionButton");
            // Saved empty: CreateWorldMapDialog makes them from the container's world-map prefab.
            Empty(hud, "m_worldMapDialog");
            Empty(hud, "m_eliteWorldMapDialog");
        });

        static readonly bool s_goodsBar = For("VillageTypeTopGoodsBar", bar =>
        {
            Click(bar, "m_guildAgitExitButton", "OnExtiButton");
            // Saved hidden: only the guild agit shows them.
            SceneKit.Hide(bar, "m_guildAgitExitButton");
            SceneKit.Hide(bar, "m_guildPoint");
            SceneKit.Hide(bar, "m_guildGold");
            NewButton(bar, null, "m_settingButton", "OnClickSettingButton");
        });

        static readonly bool s_systemDialog = For("SystemDialog", dialog =>
        {
            foreach (string button in new[] { "_Button0", "_Button1", "_Button2", "_Button3" })
                Click(dialog, button, "onMouseClick");
        });

        static readonly bool s_normalDialog = For("NormalDialog", dialog =>
        {
            Click(dialog, "ConfirmButton", "onButtonClick");
            Click(dialog, "CancelButton", "onButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "ConfirmButton"), SceneKit.Get<UILabel>(dialog, "ConfirmLabel"));
        });

        static readonly bool s_chatDialog = For("ChatDialog", dialog =>
        {
            var input = SceneKit.Get<UIInput>(dialog, "m_chatInputField");
            if (input != null)
                EventDelegate.Add(input.onSubmit, new EventDelegate((MonoBehaviour)dialog, "OnSubmitChatInput"));
        });
    }
}
