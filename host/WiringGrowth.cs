// The wiring of the growth and standing dialogs (see Wiring.cs): the skill dialog, its SP purchase dialog, the mastery
// set box, the event missions.
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        static readonly bool s_skill = For("SkillDialog", dialog =>
        {
            Click(dialog, "m_buySPButton", "OnBuySPPointButtonClick");
            Click(dialog, "m_skillPointRefreshButton", "CreateSkillRefreshDialog");
            Click(dialog, "m_skillModeButton", "OnChangeMode");
            Click(dialog, "m_masteryModeButton", "OnChangeMode");
        });

        // A skill tree cell is a button itself (`tap SkillRenderer0000`: row 00, column 00).
        static readonly bool s_skillCell = For("SkillDialogRenderer", cell =>
            SceneKit.OnClick(cell.gameObject.GetComponent<UIButton>() ?? cell.gameObject.AddComponent<UIButton>(), cell, "OnButtonClick"));

        static readonly bool s_skillPointBuy = For("SkillPointBuyDialog", dialog =>
        {
            foreach (string button in new[] { "exitButton", "countPlusButton", "countMinusButton", "countMaxButton", "confirmButton" })
                Click(dialog, button, "OnClickButton");
        });

        // The mastery set box: a labelled item button and a lock for each of the three sets (`tap m_mainButton` opens
        // the list, `tap m_itemButtons1` picks set B).
        static readonly bool s_masteryBox = For("MasteryComboBox", box =>
        {
            Click(box, "m_mainButton", "OnMainButtonClick");
            Elements(box, "m_itemButtons", 3);
            Elements(box, "m_itemLocks", 3);
            foreach (UIButton item in SceneKit.Get<UIButton[]>(box, "m_itemButtons"))
            {
                var label = new GameObject("label");
                label.transform.SetParent(item.transform, false);
                label.AddComponent<UILabel>();
                SceneKit.OnClick(item, box, "OnItemButtonClick");
            }
        });

        // A gauge label, mark and icon for each of the first three star rewards, which the code indexes; the exit button.

        static readonly bool s_eventMission = For("EventMissionDialog", dialog =>
        {
            Elements(dialog, "m_gaugeLabel", 3);
            Elements(dialog, "m_gaugeMark", 3);
            Elements(dialog, "m_gaugeRewardIcon", 3);
            Click(dialog, "m_exitButton", "OnExitButtonClick");
        });

        // A mission row's reward button (`tap m_receiveButton@ReceiveReward`); its second reward (the royal rank exp)
        // shows its icon on a child the code finds by name.
        static readonly bool s_missionRow = For("MissionListRenderer", row =>
        {
            Click(row, "m_receiveButton", "RewardRecieveButtonClick");
            var container = SceneKit.Get<GameObject>(row, "m_rewardItemContainer2");
            if (container == null)
                return;
            var icon = new GameObject("IconImage");
            icon.transform.SetParent(container.transform, false);
            UnityEngine.Host.AddFilled(icon, typeof(UITextureLoaderFromAssetBundle));
        });

        // The time-limit missions' row (a prefab the dialog copies, not a row of its own), its guardian list (tab 0 selects
        // its first row) and that mission's reward icons; a new mark for each of its four tabs.
        static readonly bool s_timeLimit = For("MissionTimeLimitDialog", dialog =>
        {
            OwnPrefab(dialog, "MissionListRenderer");
            Rows(dialog, "m_scrollViewWrap", "GuardianMissionListRenderer", 4);
            Rows(dialog, "m_rewardScrollViewWrap", "EliteRaidItemRenderer", 4);
            Elements(dialog, "m_newIconSprites", 4);
        });

        // The diary's new marks: one for each of its four clear counts (MissionTable.GetClearCountForTab); its mission,
        // title and royal rank rows are prefabs the dialog copies.
        static readonly bool s_diary = For("MissionDiaryDialog", dialog =>
        {
            Elements(dialog, "m_newIconSprites", 4);
            foreach (string row in new[] { "MissionListRenderer", "TitleRenderer", "m_royalRankRenderer" })
                OwnPrefab(dialog, row);
        });
    }
}
