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

        // The skill (and mastery) reset dialog: the four texts it indexes, the event badge on each reset button.
        static readonly bool s_skillReset = For("SkillTreeResetDialog", dialog =>
        {
            Elements(dialog, "m_descLabels", 4);
            foreach (string button in new[] { "m_button0", "m_button1" })
            {
                var go = SceneKit.Get<UIButton>(dialog, button)?.gameObject;
                if (go != null && go.GetComponent<EventBadge>() == null)
                    UnityEngine.Host.AddFilled(go, typeof(EventBadge));
            }
        });

        // A skill tree cell is a button itself (`tap SkillRenderer0000`: row 00, column 00).
        static readonly bool s_skillCell = For("SkillDialogRenderer", cell =>
            SceneKit.OnClick(SceneKit.ButtonOf(cell.gameObject), cell, "OnButtonClick"));

        static readonly bool s_skillPointBuy = For("SkillPointBuyDialog", dialog =>
        {
            foreach (string button in new[] { "exitButton", "countPlusButton", "countMinusButton", "countMaxButton", "confirmButton" })
                Click(dialog, button, "OnClickButton");
        });

        // The mastery view: its four slots (MaxSlotCount) and the choices of the slot selected (a tab's slot has two
        // here), each a toggle and a button (`tap m_SkillMasteryEffects0` picks the first choice).
        static readonly bool s_masteryView = For("SkillMasteryView", view =>
        {
            Elements(view, "m_SkillMasterySlots", 4);
            Elements(view, "m_SkillMasteryEffects", 4);
        });

        // A mastery cell is a toggle and a button; its selection frame has three sprites (the code keeps their colours).
        static readonly bool s_masteryCell = For("SkillMasteryDialogRenderer", cell =>
        {
            var selection = SceneKit.Get<UISprite>(cell, "m_selection");
            for (int i = 0; selection != null && i < 2; i++)
                SceneKit.Child<UISprite>(selection.gameObject, "over" + i);
            cell.gameObject.AddComponent<UIToggle>();
            SceneKit.OnClick(cell.gameObject.AddComponent<UIButton>(), cell, "OnButtonClick");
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

        // A gauge label, mark and icon for each of the first three star rewards, which the code indexes; the exit button;
        // the mission rows (TimeLimitMissionTable's three Jermi_Event missions), each taking its reward from its button;
        // the star reward's button, labelled.
        static readonly bool s_eventMission = For("EventMissionDialog", dialog =>
        {
            Rows(dialog, "m_wrapContent", "EventMissionRenderer", 3);
            Elements(dialog, "m_gaugeLabel", 3);
            Elements(dialog, "m_gaugeMark", 3);
            Elements(dialog, "m_gaugeRewardIcon", 3);
            Click(dialog, "m_exitButton", "OnExitButtonClick");
            Click(dialog, "m_rewardMileageButton", "OnRewardButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "m_rewardMileageButton"), SceneKit.Get<UILabel>(dialog, "m_rewardMileageButtonLabel"));
        });

        static readonly bool s_eventMissionRow = For("EventMissionRenderer", row =>
        {
            Click(row, "m_rewardButton", "RewardButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(row, "m_rewardButton"), SceneKit.Get<UILabel>(row, "m_rewardButtonLabel"));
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
            Click(dialog, "m_royalRankLevelUpButton", "OnRankUpButtonClick");
            Click(dialog, "m_leftButton", "MoveRoyalRankList");
            Click(dialog, "m_rightButton", "MoveRoyalRankList");
        });

        // The ranking: its row is a prefab the dialog copies ten times; the cheer and buff buttons; the own row's speech
        // (`type m_rankingMessageInput TEXT`) is sent when submitted.
        static readonly bool s_ranking = For("RankingListDialog", dialog =>
        {
            OwnPrefab(dialog, "m_rankingRenderer");
            Click(dialog, "m_supportButton", "OnClickButton");
            Click(dialog, "m_buffButton", "OnClickButton");
            var speech = SceneKit.Get<UIInput>(dialog, "m_rankingMessageInput");
            if (speech != null)
                EventDelegate.Add(speech.onSubmit, new EventDelegate((MonoBehaviour)dialog, "OnSubmitChanageSpeech"));
        });

        // A ranked row: a touch shows the character (`tap RankingRenderer1`), its show button the details.
        static readonly bool s_rankingRow = For("RankingRenderer", row =>
        {
            Click(row, "m_showButton", "OnButtonClick");
            SceneKit.OnClick(SceneKit.ButtonOf(row.gameObject), row, "OnClickRenerer");
        });

        // The quest book (the world map's quest button): its row is a prefab the dialog copies four times; a row's reward
        // button, labelled (`tap m_rewardButton@ReceiveReward`), takes its reward, a touch on the row selects it.
        static readonly bool s_questBook = For("QuestDialog", dialog => OwnPrefab(dialog, "m_questListRenderer"));

        static readonly bool s_questRow = For("QuestRenderer", row =>
        {
            var reward = SceneKit.Get<UIButton>(row, "m_rewardButton");
            SceneKit.Get<UILabel>(row, "m_buttonLabel")?.transform.SetParent(reward?.transform, false);
            Click(row, "m_rewardButton", "RewardButtonClick");
            SceneKit.OnClick(SceneKit.ButtonOf(row.gameObject), row, "OnClickEvent");
        });

        // The royal rank up and guardian reborn shows: a scene the level loads on top of itself, whose SceneEventScript
        // (no trigger sockets) plays for its time and then hands back to the code that asked for it.
        static readonly bool s_shows = Shows();

        static bool Shows()
        {
            foreach (string scene in Assets.Script.Engine.Engine.SceneEvents)
                UnityEngine.Host.RegisterScene(scene, () => SceneScript(SceneKit.Root("SceneEventScript", "SceneEventScript")));
            return true;
        }

        // The selected title's receive button (its diary mission's reward) and its wear button.
        static readonly bool s_titleWindow = For("TitleInfoAndEquipWindow", window =>
        {
            Click(window, "m_confirmButton", "OnButtonClick");
            Click(window, "m_equipButton", "OnButtonClick");
        });

        // The world map's star reward steps (one label a StoryModeMissionTable row of the category; three here).
        static readonly bool s_starRewardSteps = For("WorldMapDialog", dialog => Elements(dialog, "m_starRewardsStepLabels", 3));

        // The reborn completion screen closes on a touch anywhere (`tap RebornDialog`, its label TouchScreen).
        static readonly bool s_rebornDone = For("RebornDialog", dialog =>
            SceneKit.OnClick(SceneKit.ButtonOf(dialog.gameObject), dialog, "CloseDialog"));

        // The marble board's throw cost ("-" and FormulaTable's Using_Marble_Point) is the throw button's label: alone it
        // read as a stray "-1".
        static readonly bool s_marbleThrowCost = For("MarbleEventDialog", dialog =>
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "m_throwButton"), SceneKit.Get<UILabel>(dialog, "m_throwPointLabel")));

        // A growth package row's receive button (its level's reward: MissionReward) and its label, with its collider: NGUI disables a
        // button with none when it turns it off, and so hid level 10's button instead of showing it disabled.
        static readonly bool s_growthPackageReceive = For("GrowthPackageItemRenderer", row =>
        {
            Click(row, "m_receiveButton", "OnButtonClick");
            SceneKit.Get<UIButton>(row, "m_receiveButton")?.gameObject.AddComponent<BoxCollider>();
            SceneKit.Label(SceneKit.Get<UIButton>(row, "m_receiveButton"), SceneKit.Get<UILabel>(row, "m_receiveButtonLabel"));
        });

        // Another player's character info (the ranking row's show button, the community menu's info): the four texts of
        // each of its rows it indexes, its kingdom stone and sealed book rows (prefabs it copies), each tab's empty notice
        // in that tab's list (a guess), its close, the equipment/costume switch (the button its label names), the pet and
        // friend buttons.
        static readonly bool s_characterInfo = For("CharacterInfoDialog", dialog =>
        {
            OwnPrefab(dialog, "_KingdomStoneRenender");
            OwnPrefab(dialog, "_sealedBookRenderer");
            SceneKit.Get<UILabel>(dialog, "m_emptyKingdomStoneLabel")?.transform.SetParent(SceneKit.Get<GameObject>(dialog, "m_kingdomstoneListObject")?.transform, false);
            SceneKit.Get<UILabel>(dialog, "m_emptySealedBookLabel")?.transform.SetParent(SceneKit.Get<GameObject>(dialog, "m_sealedBookListObject")?.transform, false);
            foreach (string labels in new[] { "m_basicTitleLabels", "m_basicDataLabels", "m_challangeTitleLabels", "m_challangeDataLabels" })
                Elements(dialog, labels, 4);
            NewButton(dialog, null, "m_exitButton", "OnExitButtonClick");
            var costume = SceneKit.Get<UILabel>(dialog, "showEquipTypeButtonLabel");
            if (costume != null)
                SceneKit.OnClick(SceneKit.ButtonOf(costume.gameObject), dialog, "OnShowEquipSlotTypeClick");
            Click(dialog, "m_showPetButton", "OnClickPetInfoButton");
            Click(dialog, "m_BtnFriend", "OnInviteFriendClick");
            // The equipment's slots in the equipment container, the costumes' (EquipIndex 10-15) in the costume one.
            var slots = SceneKit.Get<ObjectInstantiator[]>(SceneKit.Get<Component>(dialog, "equipedItemDisplayer"), "_equipedSlotInstantiators");
            for (int i = 0; slots != null && i < slots.Length; i++)
                slots[i].transform.SetParent(SceneKit.Get<GameObject>(dialog, i >= 10 && i <= 15 ? "equipCostumeContainer" : "equipItemContainer").transform, false);
        });
    }
}
