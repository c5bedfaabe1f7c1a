// The wiring of the prefabs the jobs of playing together open (see Wiring.cs).
using Assets.Script;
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

        // A battle of several players as its scene holds its logic script: the camera prefab its waiting room and result
        // show through, and a spawn point per member (four, as a room holds at most; a guild battle's two sides of four, the
        // warfare's of five).
        public static void BattleOfSeveral(Component logic)
        {
            if (!(logic is MultiBattleLogicScript) || logic is Assets.Script.Logic.Exploration.ExplorationLogicScript)
                return;
            SceneKit.Set(logic, "m_showWindowCameraPrefab", Resources.Load<GameObject>("ShowWindowCamera"));
            Elements(logic, "m_spawnPositions", logic is GuildBattleLogicScript ? 8 : logic is GuildWarFareLogicScript ? 10 : 4);
            Elements(logic, "m_playerSpawns", 4);
            // The league's fight and the raids have a time limit (90 s, a guess): at its end the league's fighters' HP decide,
            // a raid not cleared is lost (the abyss's clock only runs: its last wave beaten ends it).
            if (logic is PvPLeagueLogicScript || logic is AbstractCoopLogicScript)
                logic.gameObject.AddComponent<CombatTimer>().m_gameTime = BattleSeconds;
            if (logic is CoopLogicScript)
                CoopStage((CoopLogicScript)logic);
            // The abyss's map holds its protect mode beside the logic script (its core: AbyssMap).
            if (logic is DefenceLogicScript)
                logic.gameObject.AddComponent<ProtectModeScript>();
            // The warfare's mini map spans two corners of its map (no art: no texture name).
            if (logic is GuildWarFareLogicScript)
            {
                SceneKit.Set(logic, "m_miniMapLeftTopPosition", new GameObject("MiniMapLeftTop").transform);
                SceneKit.Set(logic, "m_miniMapRightBottomPosition", new GameObject("MiniMapRightBottom").transform);
                SceneKit.Set(logic, "m_mapTextureName", "");
            }
        }

        const float BattleSeconds = 90f;

        /// <summary>
        /// The co-op raid's stage as CoopLogicScript clears it (its StartStageManager, then StageClearScript.IsCleared): the
        /// "Stage"-tagged stage manager with one stage and one sub-stage holding two monsters (LevelTable row 100, the
        /// stages' Monster prefab) a few steps ahead; the battle's start event activates the stage, the sub-stage's monsters
        /// spawn, and with both dead the stage manager clears the level. The stage's and the monsters' net ids are the scene's
        /// own, the same for every member (guessed: the raid's scene is not known). The elite raid's stage is the same
        /// (EliteRaidLogicScript is a CoopLogicScript).
        /// </summary>
        static void CoopStage(CoopLogicScript logic)
        {
            var root = new GameObject("StageManager") { tag = "Stage" };
            root.SetActive(false);
            root.AddComponent<Assets.Script.Logic.Stage.StageManagerScript>();
            var stage = Part(root, "Stage0").AddComponent<Assets.Script.Logic.Stage.StageScript>();
            stage.m_netID = 1000;
            GameObject sub = Part(stage.gameObject, "SubStage0");
            sub.AddComponent<Assets.Script.Logic.Stage.SubStageScript>();
            for (int i = 0; i < 2; i++)
            {
                var monster = Object.Instantiate(Monster(100)).GetComponent<Assets.Script.Engine.CreatureScript>();
                monster.name = "Monster" + i;
                monster.m_netID = 1001 + i;
                monster.transform.SetParent(sub.transform, false);
                monster.transform.position = new Vector3(1.5f * i, 0f, 2.5f);
                monster.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }
            root.SetActive(true);
            logic.m_multiBattleStartEvents = new[] { new EventReceiveSocket(stage.NetID) };
        }

        // The waiting room of a battle of several players: a member's place each (four, the player's first; the guild
        // warfare's own dialog five, as its code holds that many); the start button's label is its child "Label", which
        // the guild modes find by name, as the matching panel's title and modal.
        static readonly bool s_multiPlay = For("MultiPlayDialog", dialog =>
        {
            Elements(dialog, "m_renderers", dialog.name == "_GuildWarFareMultiPlayDialog" ? 5 : 4);
            UILabel label = SceneKit.Get<UILabel>(dialog, "_startButtonLabel");
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "_startButton"), label);
            label.name = "Label";
            GameObject waiting = SceneKit.Get<GameObject>(dialog, "m_waitingDialog");
            SceneKit.Child<UILabel>(waiting, "TitleLabel");
            SceneKit.Child<BoxCollider>(waiting, "Modal");
        });

        // A creature's prefab holds no mount script (CreatureRidableScript, a mount's only; no mount is built): the blank one
        // a blank creature's GetComponent gave made a player at 0 HP a riderless mount, groggy and then dead with no killer.
        static readonly bool s_noMount = For("CreatureRidableScript", ridable => Object.DestroyImmediate(ridable));

        // Nor a breakable's script (CrashScript; no breakable is built): the blank one a hit's GetComponent gave made each
        // hit on a creature in a battle of several players a TriggerRequest, which no server answers.
        static readonly bool s_noCrash = For("CrashScript", crash => Object.DestroyImmediate(crash));

        // The co-op indicator each creature wears (CoopIndicatorType: self, ally, enemy): no art, so an empty path each.
        static readonly bool s_coopIndicators = For("DataManager", manager => SceneKit.Set(manager, "m_coopIndicators", new[] { "", "", "" }));

        // A battle's result: five result lines of the league, the elapsed time's title and data, and three buttons
        // (retry goes back to the mode's menu, exit to the camp, the tower's next floor) with their labels.
        static readonly bool s_battleResult = For("PVPResultScene", scene =>
        {
            foreach (string field in new[] { "m_battleResultGeneral", "m_proofBattleResult" })
            {
                var area = SceneKit.Get<Component>(scene, field);
                Elements(area, "m_pvpResultInfos", 5);
                Elements(area, "m_titleLabels", 1);
                Elements(area, "m_dataLabels", 1);
                Elements(area, "m_buttons", 3);
                Elements(area, "m_buttonLabels", 3);
                UIButton[] buttons = SceneKit.Get<UIButton[]>(area, "m_buttons");
                SceneKit.OnClick(buttons[0], scene, "OnExitToLobbyButtonClick");
                SceneKit.OnClick(buttons[1], scene, "OnButtonClick");
                for (int i = 0; i < buttons.Length; i++)
                    SceneKit.Label(buttons[i], SceneKit.Get<UILabel[]>(area, "m_buttonLabels")[i]);
                // The glow at the end of the exp gauge fades with a tween of its own.
                SceneKit.Get<UISprite>(area, "_expGuageEff").gameObject.AddComponent<TweenAlpha>();
            }
        });

        // A result row of another member draws its name and share in the row's own colours (IsNotMySelf): white, a guess; the
        // blank prefab's clear ones hid them.
        static readonly bool s_resultRow = For("ResultCharacterInfoRenderer", row =>
        {
            SceneKit.Set(row, "otherNameLabelColor", Color.white);
            SceneKit.Set(row, "otherContributeLabelColor", Color.white);
        });

        // A button with one label (the material's dungeon buttons): its button is its own object's, as SetData's fallback and
        // MakingMaterialInfoDialog's GetComponent<UIButton> of the renderer take it.
        static readonly bool s_buttonRenderer = For("UIButtonRenderer", renderer =>
        {
            Empty(renderer, "button");
            SceneKit.ButtonOf(renderer.gameObject);
        });

        // The agit's channel dialog: three channels (button, lock, title, label and member count each); the first two
        // buttons call their channel's handler (the code has two), each with the collider a full channel turns off.
        static readonly bool s_agitChannel = For("GuildAgitChannelDialog", dialog =>
        {
            foreach (string field in new[] { "m_channelButton", "m_ChannelButtonLock", "m_titleChannelLael", "m_channelLael", "m_channelCountLael" })
                Elements(dialog, field, 3);
            UIButton[] channels = SceneKit.Get<UIButton[]>(dialog, "m_channelButton");
            foreach (UIButton channel in channels)
                if (channel.GetComponent<BoxCollider>() == null)
                    channel.gameObject.AddComponent<BoxCollider>();
            SceneKit.OnClick(channels[0], dialog, "OnChannelButton1");
            SceneKit.OnClick(channels[1], dialog, "OnChannelButton2");
            SceneKit.OnClick(SceneKit.Get<UIButton>(dialog, "m_exitButton"), dialog, "OnExitButtonClick");
        });

        // The guild battle's dialog finds labels by name: the anchored member row's six, and each button's label.
        static readonly bool s_guildVersus = For("GuildVersusDialog", dialog =>
        {
            var anchor = SceneKit.Get<GameObject>(dialog, "m_anchorMember");
            foreach (string name in new[] { "my_Label", "Ranking_Label", "LevelLabel", "NameLabel", "ContributeLabel", "ContributeScoreLabel" })
                SceneKit.Child<UILabel>(anchor, name);
            SceneKit.Child<UILabel>(SceneKit.Child<UISprite>(SceneKit.Get<UIButton>(dialog, "m_clearRewardButton").gameObject, "Background").gameObject, "Label");
            foreach (string button in new[] { "m_contributivenessViewButton", "m_contributivenessRewardButton", "m_confirmButton" })
                SceneKit.Child<UILabel>(SceneKit.Get<UIButton>(dialog, button).gameObject, "Label");
            SceneKit.Child<UILabel>(SceneKit.Get<UIButton>(dialog, "m_disableButton").gameObject, "Label_TextTime");
        });

        // The guild's contribution ranking: three titles, three ranking titles and values, two reward labels, the
        // reward button's glow, and the members' rows, which its first tab lists as it opens (as a later open reselects it).
        static readonly bool s_guildRanking = For("GuildRankingDialog", dialog =>
        {
            Rows(dialog, "scrollViewWrap", "GuildRankingRenderer", 5);
            SceneKit.Get<TabContainer>(dialog, "tabContainer").initSelectIndex = 0;
            Elements(dialog, "TitleLabel", 3);
            Elements(dialog, "RankingTitleLabel", 3);
            Elements(dialog, "RankingValueLabel", 3);
            Elements(dialog, "RewardLabel", 2);
            SceneKit.Child<UISprite>(SceneKit.Get<UIButton>(dialog, "RewardButton").gameObject, "Sprite_Effect");
        });

        // The league's reward list: a toggle and its label per league class (0..3).
        static readonly bool s_leagueReward = For("LeagueRewardInfoDialog", dialog =>
        {
            Elements(dialog, "toggles", 4);
            Elements(dialog, "toggleLabels", 4);
            foreach (UIToggle toggle in SceneKit.Get<UIToggle[]>(dialog, "toggles"))
                SceneKit.OnChange(toggle, dialog, "OnChangedToggle");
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
        // (1..10) with its occupation info, the two notices (GuildWarFare, GuildBattle: saved hidden, each with the label of
        // its text on itself, as the time check reads it, and its time label inside) and their three places (CENTER is 2).
        static readonly bool s_guildMain = For("GuildMainDialog", dialog =>
        {
            Elements(dialog, "m_guildMenuButton", 7);
            foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, "m_guildMenuButton"))
                SceneKit.OnClick(button, dialog, "OnButtonClick");
            Elements(dialog, "m_newbadge", 7);
            Elements(dialog, "m_guildTerritoryButton", 10);
            foreach (UIButton territory in SceneKit.Get<UIButton[]>(dialog, "m_guildTerritoryButton"))
            {
                UnityEngine.Host.AddFilled(territory.gameObject, SceneKit.Script("OccupationGuildInfo"));
                SceneKit.OnClick(territory, dialog, "OnTerritoryButtonClick");
            }
            Elements(dialog, "m_guildMainNoticeDialog", 2);
            Elements(dialog, "m_guildMainNoticeTitleLabel", 2);
            Elements(dialog, "m_guildMainNoticeLabel", 2);
            GameObject[] notices = SceneKit.Get<GameObject[]>(dialog, "m_guildMainNoticeDialog");
            for (int i = 0; i < notices.Length; i++)
            {
                notices[i].AddComponent<UILabel>();
                SceneKit.Get<UILabel[]>(dialog, "m_guildMainNoticeLabel")[i].transform.SetParent(notices[i].transform, false);
                notices[i].SetActive(false);
            }
            Elements(dialog, "m_noticePosition", 3);
        });
    }
}
