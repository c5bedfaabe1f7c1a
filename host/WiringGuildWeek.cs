// The wiring of guild warfare's weekly reward and the territory's (agit's) tax reward (see Wiring.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The warfare dialog's weekly reward buttons (the list to view, the reward to take) call OnWeeklyRewardButtonClick.
        static readonly bool s_warfareWeek = For("GuildWarFareDialog", dialog =>
        {
            foreach (string button in new[] { "m_weeklyRewardViewButton", "m_weeklyRewardReceiveButton" })
                SceneKit.OnClick(SceneKit.Get<UIButton>(dialog, button), dialog, "OnWeeklyRewardButtonClick");
        });

        // A reward list's row (RewardsListDialog: the warfare's weekly rewards) has three grade badges with their labels.
        static readonly bool s_rewardRow = For("RewardDescRenderer", row =>
        {
            Elements(row, "gradeGameOjects", 3);
            Elements(row, "gradeLabels", 3);
        });

        // The agit HUD's tax button (its label GuildAgitNPC1 and badge the HUD sets) calls OnTaxRewardNpcButton.
        static readonly bool s_agitTax = For("GuildAgitHUDScene", hud =>
        {
            var button = SceneKit.Child<UIButton>(hud.gameObject, "m_agitTaxButton");
            button.gameObject.AddComponent<BoxCollider>();
            SceneKit.Label(button, SceneKit.Get<UILabel>(hud, "m_agitTaxLabel"));
            SceneKit.Get<GameObject>(hud, "m_agitTaxButtonBadge").transform.SetParent(button.transform, false);
            SceneKit.OnClick(button, hud, "OnTaxRewardNpcButton");
        });

        // The tax dialog: its reward slot is a prefab of its own (one copy a reward), confirm takes the tax, exit closes.
        static readonly bool s_territoryTax = For("ItemRewardDialog", dialog =>
        {
            SceneKit.OwnPrefab(dialog, "m_rewardInfoRenderer", "InventoryEquipSlot");
            SceneKit.OnClick(SceneKit.Get<UIButton>(dialog, "m_confirmButton"), dialog, "OnConfirmButtonClick");
            SceneKit.OnClick(SceneKit.Get<UIButton>(dialog, "m_exitButton"), dialog, "OnExitButtonClick");
        });
    }
}
