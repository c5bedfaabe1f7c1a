// The wiring of the challenge menu's dialogs (see Wiring.cs).
using System;
using System.Reflection;
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static partial class Wiring
    {
        // A tower level (and a raid) joins through OnButtonClick(), which takes no target.
        static readonly bool s_raidRenderer = For("RaidRenderer", renderer => Click(renderer, "m_joinButton", "OnButtonClick"));

        // A day dungeon level: its two recommend values (offence, defence), each with its title; a touch on it picks it.
        static readonly bool s_dayDungeon = For("DayDungeonRenderer", renderer =>
        {
            Elements(renderer, "valuetitleLabel", 2);
            Elements(renderer, "valueLabel", 2);
            Click(renderer, "rendererButton", "OnClickRenderer");
        });

        // The day dungeon's buttons call OnClickButton(UIButton) with the button itself.
        static readonly bool s_dayDungeonDialog = For("DayDungeonDialog", dialog =>
        {
            foreach (string name in new[] { "startButton", "helpButton", "rewardListButton" })
                Click(dialog, name, "OnClickButton");
        });

        // The infinity tower's floors: its scene's spawn manager (tag SpawnManager) holds one spawn group a floor, in name
        // order. No monster prefabs or tables are in data/, so each floor's group is empty and counts as cleared once it
        // begins (three floors, guessed).
        public static void TowerFloors()
        {
            var manager = new GameObject("SpawnManager") { tag = "SpawnManager" };
            for (int floor = 0; floor < 3; floor++)
            {
                var group = new GameObject("Floor" + floor);
                group.transform.SetParent(manager.transform, false);
                UnityEngine.Host.AddFilled(group, typeof(MonsterSpawnGroup));
            }
            Empty(UnityEngine.Host.AddFilled(manager, typeof(MonsterSpawnManagerScript)), "m_revisionTableFile");
        }

        // The abyss's map: its spawn manager, a group a wave (three waves of stage 1-1's two monsters, guessed), and its core,
        // a statue (HP guessed) that the map's stage object holds and the protect mode beside the logic script
        // defends (m_core). EventStageScript starts its child creatures in its Awake, so the core is placed once the scene
        // is loaded, awake before its stage (the stand-in wakes a scene's objects parent first). Its nav mesh has no monster
        // way (area 3, mask 8: no lane is built), so the waves' monsters are off it and fight at once (on it a defence monster
        // is untargetable and only walks to the core).
        public static void AbyssMap()
        {
            UnityEngine.Host.NavMeshAreas = NavMesh.AllAreas & ~8;
            SpawnManager(s_stageMonsters[1010], s_stageMonsters[1010], s_stageMonsters[1010]);
            SceneManager.sceneLoaded += PlaceCore;
        }

        static void PlaceCore(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= PlaceCore;
            var core = (CreatureScript)SceneKit.Prefab("Assets.Script.Engine.CreatureScript", "Core");
            core.m_creatureType = CreatureType.Statue;
            core.Stat.m_maxHp = 10000;
            var stage = new GameObject("CoreStage");
            var placed = Object.Instantiate(core.gameObject, new Vector3(0f, 0f, 4f), Quaternion.identity, stage.transform);
            UnityEngine.Host.AddFilled(stage, typeof(EventStageScript));
            Object.FindObjectOfType<ProtectModeScript>().m_core = placed.GetComponent<CreatureScript>();
        }

        // A mode result's ranking: a row a member (four, as a room holds at most).
        static readonly bool s_resultRanks = For("PvpSceneRank", rank => Elements(rank, "m_playerInfos", 4));

        // The combat HUD's mission rows (four, guessed), each a label with its check and effect.
        static readonly bool s_missionRows = For("CombatHUDLeftBlockMission", block =>
        {
            FieldInfo rows = block.GetType().GetField("_mapmissionComponents", BindingFlags.Instance | BindingFlags.NonPublic);
            Array parts = Array.CreateInstance(rows.FieldType.GetElementType(), 4);
            for (int i = 0; i < parts.Length; i++)
            {
                object row = Activator.CreateInstance(parts.GetType().GetElementType());
                var label = SceneKit.Child<UILabel>(block.gameObject, "mapmission" + i);
                row.GetType().GetField("label").SetValue(row, label);
                row.GetType().GetField("check").SetValue(row, new GameObject("check") { transform = { parent = label.transform } });
                row.GetType().GetField("completeEff").SetValue(row, new GameObject("completeEff") { transform = { parent = label.transform } });
                parts.SetValue(row, i);
            }
            rows.SetValue(block, parts);
        });

        // The infinity tower's scene starts its combat timer by the logic's start event (the code begins it nowhere, and the
        // floors' time it sends in InfinityTowerEnd_2 and shows as the result's PlayTime is that timer's): the timer holds
        // the scene's own net id (guessed), the start event activates its Start.
        static readonly bool s_towerTimer = For("InfinityTowerLogicScript", logic =>
        {
            var timer = logic.gameObject.AddComponent<CombatTimer>();
            timer.m_netID = 1000;
            ((BattleLogicScript)logic).m_startEvents = new[] { new EventReceiveSocket(timer.NetID) };
        });

        // The proof tower dialog: the player's and the support character's infos, the support slot's empty and chosen
        // states, and its buttons' labels.
        static readonly bool s_proofTower = For("ProofTowerDialog", dialog =>
        {
            Elements(dialog, "m_characterInfos", 2);
            Elements(dialog, "m_subClassStates", 2);
            foreach (string button in new[] { "m_combatButton", "m_selectMemberButton", "m_changeMemberButton" })
                SceneKit.Label(SceneKit.Get<UIButton>(dialog, button), SceneKit.Get<UILabel>(dialog, button + "Label"));
        });

        // The support character picker: a button for each class (its index is the class id; six classes, as the new
        // account's items per class), the main and the support character's infos.
        static readonly bool s_supportPicker = For("ProofTowerSubClassSelectDialog", dialog =>
        {
            Elements(dialog, "m_selectButtons", 6);
            Elements(dialog, "m_charInfos", 2);
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "m_confirmButton"), SceneKit.Get<UILabel>(dialog, "m_confirmButtonLabel"));
        });

        static readonly bool s_supportButton = For("ProofTowerSubClassSelectButton", button => Click(button, "m_button", "OnButtonClick"));

        // An exploration map's entry in the choice dialog: its join button (labelled) picks the map.
        static readonly bool s_explorationMap = For("ExplorationRenderer", renderer =>
        {
            Click(renderer, "m_joinButton", "OnJoinButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(renderer, "m_joinButton"), SceneKit.Get<UILabel>(renderer, "m_buttonLabel"));
        });

        // The dispatch dialog: its four buttons, one character renderer a class (six, TotalClassCount; each a button of
        // its own that picks it); a map of its list is a radio toggle that picks the map.
        static readonly bool s_dispatch = For("DispatchDialog", dialog =>
        {
            Click(dialog, "m_startButton", "ClickDispatchStart");
            Click(dialog, "m_cancelButton", "ClickCancel");
            Click(dialog, "m_immediateButton", "ClickImmadiate");
            Click(dialog, "m_completeButton", "ClickDispatchRewardInfo");
            Elements(dialog, "m_characterRenderers", 6);
        });

        static readonly bool s_dispatchCharacter = For("DispatchCharacterRenderer", character =>
            SceneKit.OnClick(character.gameObject.AddComponent<UIButton>(), character, "OnClickCharacter"));

        static readonly bool s_dispatchMap = For("DispatchMapListRenderer", map =>
        {
            var toggle = map.GetComponent<UIToggle>() ?? map.gameObject.AddComponent<UIToggle>();
            toggle.group = 1;
            EventDelegate.Add(toggle.onChange, new EventDelegate((MonoBehaviour)map, "OnToggleMapList"));
        });

        // The dispatch's start and finish scenes: a slot for each character sent (three at most, as the stand-in takes).
        static readonly bool s_dispatchStart = For("DispatchAnimationEvent", scene =>
        {
            foreach (string slots in new[] { "characterObj", "levelLabel", "nameLabel", "characterImage", "characterFrame" })
                Elements(scene, slots, 3);
        });

        static readonly bool s_dispatchFinish = For("DispatchFinishAnimationEvent", scene =>
        {
            Elements(scene, "characterObj", 3);
            Elements(scene, "characterImage", 3);
        });

        // Treasure chests: a box in the bag and a release slot pass their button to OnClickEvent(GameObject); the open popup's
        // buttons (no field names them; names guessed): close, and in its free layout open (into a release slot) or throw
        // away, in its full layout open at once for gems or throw away.
        static readonly bool s_chestBox = For("TreasureChestInvenSlot", slot => Click(slot, "m_slotButton", "OnClickEvent"));

        static readonly bool s_chestSlot = For("TreasureChestReleaseSlot", slot =>
        {
            foreach (string button in new[] { "m_boxIconButton", "m_actionButton", "m_openActionButton" })
                Click(slot, button, "OnClickEvent");
        });

        static readonly bool s_chestPopup = For("TreasureChestOpenPopupDialog", popup =>
        {
            NewButton(popup, null, "exitButton", "OnClickExit");
            NewButton(popup, "m_freeSlotTypeGO", "openButton", "OnClickConfirm");
            NewButton(popup, "m_freeSlotTypeGO", "throwAwayButton", "OnClickThrowAway");
            NewButton(popup, "m_fullSlotTypeGO", "openNowButton", "OnClickImmediatelyOpen");
            NewButton(popup, "m_fullSlotTypeGO", "throwAwayButton", "OnClickThrowAway");
        });

        // The camp's, the village's and the guild agit's logic objects have the names SystemSettingDialog finds them by
        // (its credit button plays in the one found).
        static readonly bool s_logicNames = LogicNames();

        static bool LogicNames()
        {
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Component logic = Object.FindObjectOfType<CampFireLogicScript>();
                if (logic != null)
                    logic.gameObject.name = "GameLogic";
                logic = Object.FindObjectOfType<VillageLogicScript>();
                if (logic != null)
                    logic.gameObject.name = "VillageGameObject";
                logic = Object.FindObjectOfType<GuildAgitLogicScript>();
                if (logic != null)
                    logic.gameObject.name = "GuildAgitGameObject";
            };
            return true;
        }

        // The settings dialog: an on and an off toggle with its label for each Options.LotionSwitch (17), high, middle
        // and low for the first three, a page for each of its three tabs, the two sign-in buttons of each platform (each
        // with its label). A toggle is a button on its own object that passes that object to its dialog.
        static readonly bool s_settings = For("SystemSettingDialog", dialog =>
        {
            foreach (string row in new[] { "m_onLabels", "m_offLabels", "m_onToggles", "m_offToggles" })
                Elements(dialog, row, Enum.GetValues(typeof(Options.LotionSwitch)).Length);
            foreach (string row in new[] { "m_highLabels", "m_middleLabels", "m_lowLabels", "m_highToggles", "m_middleToggles", "m_lowToggles" })
                Elements(dialog, row, 3);
            Elements(dialog, "m_tabObjects", 3);
            foreach (string platform in new[] { "m_androidButtons", "m_iosButtons" })
            {
                Elements(dialog, platform, 2);
                foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, platform))
                    SceneKit.Child<UILabel>(button.gameObject, "label");
            }
        });

        // The customer inquiry: its send button, and a cancel button the prefab has (no field names it; name guessed).
        static readonly bool s_inquiry = For("CustomerInquiryDialog", dialog =>
        {
            Click(dialog, "m_sendButton", "OnClickSend");
            NewButton(dialog, null, "cancelButton", "OnClickCancel");
        });

        // A drop-down's item (the inquiry's categories) is a button itself: `tap m_renderer(Clone)@CSUICatalog03`.
        static readonly bool s_dropDownItem = For("SimpleDropDownMenuRenderer", item =>
            SceneKit.OnClick(SceneKit.ButtonOf(item.gameObject), item, "OnButtonClick"));

        static readonly bool s_settingsToggle = For("ToggleButtonRenderer", toggle =>
        {
            Empty(toggle, "m_button");
            var button = toggle.gameObject.AddComponent<UIButton>();
            SceneKit.Set(toggle, "m_button", button);
            SceneKit.OnClick(button, toggle, "StateChange");
        });

        // The mode result's two areas (general, proof tower; their rows and buttons are WiringTogether's): the exploration
        // shop and league buttons are saved hidden, BattleResultArea.Start shows each for its own mode.
        static readonly bool s_modeResult = For("PVPResultScene", scene =>
        {
            foreach (string name in new[] { "m_battleResultGeneral", "m_proofBattleResult" })
            {
                var area = SceneKit.Get<Component>(scene, name);
                SceneKit.Hide(area, "m_explorationShopButton");
                SceneKit.Hide(area, "m_pvpLeagueButton");
            }
        });

        // The exploration's scene: the camera prefab its waiting room and result show through, a spawn point per member
        // (four, as a room holds at most) and the two corners its mini map spans (the map's art is missing: no name).
        static readonly bool s_exploration = For("ExplorationLogicScript", logic =>
        {
            SceneKit.Set(logic, "m_showWindowCameraPrefab", Resources.Load<GameObject>("ShowWindowCamera"));
            Elements(logic, "m_spawnPositions", 4);
            SceneKit.Set(logic, "m_miniMapLeftTopPosition", new GameObject("MiniMapLeftTop").transform);
            SceneKit.Set(logic, "m_miniMapRightBottomPosition", new GameObject("MiniMapRightBottom").transform);
            SceneKit.Set(logic, "m_mapTextureName", "");
        });
    }
}
