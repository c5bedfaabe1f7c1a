// The stages' parts of the game's prefabs and stage scenes (see Wiring.cs): the world map's chapter titles the data
// manager holds, its stage nodes and grade toggle, the room dialog's blessings, and a normal stage's clear condition.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Engine.AI;
using Assets.Script.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static partial class Wiring
    {
        // How long a normal stage's countdown runs; its time-over is the timer's default result, a victory (a guess: the
        // stages' times are not in data/; a stage without monsters ends so).
        public static float StageSeconds = 30f;

        // The one chapter of normal stages (category 3001 in MapTable and LocalFormulaTable): its title is NameTable's
        // row 3001, its background none.
        static readonly bool s_worldMapTitles = For("WorldmapCategoryTable", table =>
        {
            SceneKit.Set(table, "NormalMapTitleStrs1", new[] { 3001 });
            SceneKit.Set(table, "NormalMapBackgroundURL1", new[] { string.Empty });
        });

        // A stage node: its flag per map level (easy, normal, hard) for each kind of stage: blank images.
        static readonly bool s_stageFlags = For("WorldMapDungeonRenderer", node =>
        {
            foreach (string field in new[] { "WorldMapFlagData", "WorldMapFlagMissionData", "WorldMapFlagSemiBossData",
                "WorldMapFlagBossData", "WorldMapRaidData", "WorldMapEliteNormalData" })
                SceneKit.Set(node, field, new[] { new MapRendererDisplayData(), new MapRendererDisplayData(), new MapRendererDisplayData() });
            // A tap on the node selects its stage.
            SceneKit.OnClick(SceneKit.ButtonOf(node.gameObject), node, "OnButtonClick");
        });

        // The world map's grade toggle: a slot each for normal and hard.
        static readonly bool s_gradeToggle = For("WorldmapLevelSelectToggle", toggle =>
        {
            Elements(toggle, "m_renderers", 2);
            SceneKit.Set(toggle, "m_imageURLs", new[] { string.Empty, string.Empty });
        });

        // The sweep's first-time notice: its buttons call OnClickButton (the confirm runs the sweep).
        static readonly bool s_passTicketNotice = For("PassTicketNoticeDialog", dialog =>
        {
            Click(dialog, "m_confrimButton", "OnClickButton");
            Click(dialog, "m_closeButton", "OnClickButton");
        });

        // The sweep tickets' purchase (the room dialog's ticket extension): its buttons call OnClickButton too (the confirm
        // buys the count shown).
        static readonly bool s_passTicketBuy = For("PassTicketBuyDialog", dialog =>
        {
            foreach (string button in new[] { "m_closeButton", "m_confirmButton", "m_plusButton", "m_minusButton", "m_maxButton" })
                Click(dialog, button, "OnClickButton");
        });

        // The room dialog's four stage blessings (StageBlessTable's Element1..4).
        static readonly bool s_blessings = For("StageBlessSelector", selector =>
        {
            var buttons = new StageBlessSelector.StageBlessSelectButton[4];
            for (int i = 0; i < buttons.Length; i++)
            {
                var go = new GameObject("buttons" + i);
                go.transform.SetParent(selector.transform, false);
                buttons[i].toggle = go.AddComponent<UIToggle>();
                go.AddComponent<UIButton>();
                buttons[i].icon = SceneKit.Child<UISprite>(go, "icon");
                buttons[i].nameLabel = SceneKit.Child<UILabel>(go, "nameLabel");
                buttons[i].priceIcon = SceneKit.Child<UISprite>(go, "priceIcon");
                buttons[i].priceLabel = SceneKit.Child<UILabel>(go, "priceLabel");
            }
            SceneKit.Set(selector, "buttons", buttons);
        });

        /// <summary>
        /// A script a scene saved (a level's logic script, the engine initializer) as the serializer loads it: its arrays
        /// and lists never null, a [Serializable] class field an instance, as deep as the fields go (object references
        /// stay as the scene left them); then its script's wiring.
        /// </summary>
        public static Component SceneScript(Component script)
        {
            if (script == null)
                return null;
            Saved(script, new List<Type>());
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                List<Action<Component>> list;
                if (s_scripts != null && s_scripts.TryGetValue(t.Name, out list))
                    foreach (Action<Component> wire in list)
                        wire(script);
            }
            return script;
        }

        static void Saved(object target, List<Type> path)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(FieldFlags))
                {
                    Type type = field.FieldType;
                    if (field.IsInitOnly || field.IsLiteral || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                        || field.IsDefined(typeof(NonSerializedAttribute), false) || path.Contains(type))
                        continue;
                    object value = field.GetValue(target);
                    if (value == null && type.IsArray)
                        field.SetValue(target, value = Array.CreateInstance(type.GetElementType(), 0));
                    else if (value == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(target, value = Activator.CreateInstance(type));
                    else if (value == null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false)
                        && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
                        field.SetValue(target, value = Activator.CreateInstance(type));
                    if (value != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable) && !(value is Object))
                    {
                        path.Add(type);
                        Saved(value, path);
                        path.Remove(type);
                    }
                }
        }

        // The tutorial's hero as its scene sets it (guessed: the scene's values are not known): each class wears its own
        // level-1 weapon and armour (ItemTable 10001 + class, 20001 + class), a hero's plain stats, and keeps the player's
        // name (no NameTable row of its own).
        static readonly bool s_tutorial = For("TutorialLogicScript", logic =>
        {
            string[] fields = { "m_pc01Items", "m_pc02Items", "m_pc03Items", "m_pc12Items", "m_pc22Items", "m_pc32Items" };
            for (int c = 0; c < fields.Length; c++)
                SceneKit.Set(logic, fields[c], HeroItems(c));
            SceneKit.Set(logic, "m_playerMinHp", 1);
            SceneKit.Set(logic, "m_playerMaxHp", 1000);
            SceneKit.Set(logic, "m_playerOffence", 100);
            SceneKit.Set(logic, "m_playerDefence", 50);
            SceneKit.Set(logic, "m_useOtherPlayerName", false);
        });

        // The offline start's player (DummyStartInfo, which the editor's engine initializer holds): level 1, each class in
        // its own level-1 weapon and armour, as the new account's (guessed: the scene's values are not known).
        static readonly bool s_dummyStart = For("EngineInitializerScript", initializer =>
        {
            var info = SceneKit.Get<DummyStartInfo>(initializer, "m_dummyStartInfo");
            if (info == null)
                return;
            info.m_level = 1;
            info.m_pc01Items = HeroItems(0);
            info.m_pc02Items = HeroItems(1);
            info.m_pc03Items = HeroItems(2);
            info.m_pc12Items = HeroItems(3);
            info.m_pc22Items = HeroItems(4);
            info.m_pc32Items = HeroItems(5);
        });

        static DummyItem[] HeroItems(int classID)
        {
            return new[] { new DummyItem { ItemTableID = 10001 + classID, Level = 1 }, new DummyItem { ItemTableID = 20001 + classID, Level = 1 } };
        }

        // The combat HUD's target gauges, one of each type (CombatGaugeType: normal, raid, artifact, mid-boss), each with
        // its title, light and one health bar.
        static readonly bool s_combatGauges = For("CombatHUDTopBlock", block =>
        {
            var gauges = new CombatHUDTopBlock.CombatGauge[4];
            for (int i = 0; i < gauges.Length; i++)
            {
                var go = Part(block.gameObject, "combatGauges" + i);
                gauges[i].gaugeType = (CombatHUDTopBlock.CombatGaugeType)i;
                gauges[i].gaugeObject = go;
                gauges[i].titleLabel = SceneKit.Child<UILabel>(go, "titleLabel");
                gauges[i].lightObject = Part(go, "lightObject");
                gauges[i].uiSliders = new[] { SceneKit.Child<UISlider>(go, "uiSliders0") };
                gauges[i].hpGraphNumberLabel = SceneKit.Child<UILabel>(go, "hpGraphNumberLabel");
                gauges[i].ElementalSprite = SceneKit.Child<UISprite>(go, "ElementalSprite");
            }
            SceneKit.Set(block, "combatGauges", gauges);
        });

        // The exploration block's three grand missions (its code counts three), each with its lock and state objects.
        static readonly bool s_grandMissions = For("CombatHUDLeftBlockExploration", block =>
        {
            var states = new CombatHUDLeftBlockExploration.GrandMissionState[3];
            for (int i = 0; i < states.Length; i++)
            {
                var go = Part(block.gameObject, "grandMissionStateObjects" + i);
                states[i] = new CombatHUDLeftBlockExploration.GrandMissionState { lockSprite = SceneKit.Child<UISprite>(go, "lockSprite"),
                    openObject = Part(go, "openObject"), successObject = Part(go, "successObject"), failObject = Part(go, "failObject") };
            }
            SceneKit.Set(block, "grandMissionStateObjects", states);
        });

        static GameObject Part(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.layer = parent.layer;
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // The level-up notice a stage's exp brings: its three description blocks (the code shows one of 0 to 2); its close
        // button closes it (OnClickClose).
        static readonly bool s_levelup = For("LevelupNoticeDialog", dialog =>
        {
            Elements(dialog, "m_openDescLabel1s", 3);
            Elements(dialog, "m_openDescLabel2s", 3);
            Elements(dialog, "m_descObjects", 3);
            Click(dialog, "m_closeButton", "OnClickClose");
        });

        // The combat HUD's buttons (its CombatButton parts): each its own object named as its field, with its labels and sprites
        // under it (the cool-time sprite in a container of its own, which the code hides outside PvP for the guard); On Press
        // and On Release call OnActionButtonPress and OnActionButtonRelease with the button. The auto-play toggle's On Value
        // Change calls OnAutoPlayButtonStatus.
        static readonly bool s_combatButtons = For("CombatHUDButtonScript", component =>
        {
            var script = (CombatHUDButtonScript)component;
            foreach (FieldInfo field in typeof(CombatHUDButtonScript).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType != typeof(CombatHUDButtonScript.CombatButton))
                    continue;
                var old = (CombatHUDButtonScript.CombatButton)field.GetValue(script);
                foreach (Component part in new Component[] { old.Button, old.RemainTimeLabel, old.CountLabel, old.IconSprite, old.CooltimeSprite })
                    if (part != null && part.transform.parent == script.transform)
                        Object.DestroyImmediate(part.gameObject);
                if (old.CooltimeHighlight != null && old.CooltimeHighlight.transform.parent == script.transform)
                    Object.DestroyImmediate(old.CooltimeHighlight);
                var go = Part(script.gameObject, field.Name);
                var button = new CombatHUDButtonScript.CombatButton
                {
                    Button = go.AddComponent<UIButton>(),
                    RemainTimeLabel = SceneKit.Child<UILabel>(go, "RemainTimeLabel"),
                    CountLabel = SceneKit.Child<UILabel>(go, "CountLabel"),
                    IconSprite = SceneKit.Child<UISprite>(go, "IconSprite"),
                    CooltimeSprite = SceneKit.Child<UISprite>(Part(go, "Cooltime"), "CooltimeSprite"),
                    CooltimeHighlight = Part(go, "CooltimeHighlight"),
                };
                field.SetValue(script, button);
                var trigger = go.AddComponent<UIEventTrigger>();
                foreach (var (list, method) in new[] { (trigger.onPress, "OnActionButtonPress"), (trigger.onRelease, "OnActionButtonRelease") })
                {
                    var call = new EventDelegate(script, method);
                    call.parameters[0].obj = go;
                    EventDelegate.Add(list, call);
                }
            }
            SceneKit.OnChange(script.autoCombatButtonToggle, script, "OnAutoPlayButtonStatus");
            // Saved hidden: the exploration's auto-move button and the tag strike (the code shows each in its own mode).
            SceneKit.Hide(script, "autoMoveButton");
            script.tagTagStrikeButton.Button.gameObject.SetActive(false);
        });

        // The combat HUD's pause button (no field names it; its On Click opens the system dialog, whose leave button gives
        // the stage up).
        static readonly bool s_pause = For("CombatHUDScene", hud => NewButton(hud, null, "pauseButton", "OnPauseButtonClick"));

        // The revive dialog a death in a stage opens: one gauge (its revive and cancel buttons, its labels, the information
        // label the player-against-player modes write who fell to whom in) for every combat type, saved hidden until SetData
        // shows it.
        static readonly bool s_respawn = For("RespawnDialog", dialog =>
        {
            var gauge = UnityEngine.Host.AddFilled(Part(dialog.gameObject, "RespawnGaugeComponent"), typeof(RespawnGaugeComponent));
            Elements(gauge, "informationLabels", 1);
            gauge.gameObject.SetActive(false);
            SceneKit.Set(dialog, "respawnComponents", new[] { new RespawnDialog.RespawnComponent {
                combatTypes = (CombatType[])Enum.GetValues(typeof(CombatType)), component = (RespawnGaugeComponent)gauge } });
        });

        // The result dialog: a star sprite for each clear grade (three) and the exp gauge's glow, which fades by its tween.
        static readonly bool s_result = For("ResultDialog", dialog =>
        {
            Elements(dialog, "m_clearGradeSprites", 3);
            Glow(dialog, "_expGuageEff");
        });

        // The sweep's result dialog: its close button (shown once the rows have played) closes it (OnClickCloseButton).
        static readonly bool s_sweepClose = For("PassRewardDialog", dialog => Click(dialog, "m_closeButton", "OnClickCloseButton"));

        // A sweep's result row (one a sweep): its exp gauge's glow, which fades by its tween.
        static readonly bool s_sweepResult = For("PassRewardResultRenderer", row => Glow(row, "m_progressBarEffect"));

        static void Glow(Component owner, string field)
        {
            var glow = SceneKit.Get<UISprite>(owner, field);
            if (glow != null && glow.GetComponent<UITweener>() == null)
                glow.gameObject.AddComponent<TweenAlpha>();
        }

        // A normal stage's monsters by map (LevelTable ids: each one monster of that row), as the stage's level scene holds
        // them: stage 1-1 two plain ones, stage 1-2 one strong enough to beat a level-1 player. A stage not listed has none
        // and ends by its countdown. The offline start's stage, loaded before any engine names its map, is its scene's first
        // map (S01_Stage: stage 1-1). (Guessed: the stages' scenes are not known.)
        static readonly Dictionary<int, int[]> s_stageMonsters = new Dictionary<int, int[]> { { 1010, new[] { 100, 100 } }, { 1020, new[] { 101 } } };

        /// <summary>
        /// A normal stage's spawn manager: the map's monsters in one group.
        /// </summary>
        public static void StageMonsters()
        {
            int[] monsters;
            int map;
            if (Assets.Script.Engine.Engine.Instance != null)
                map = Assets.Script.Engine.Engine.Instance.MapID.RawValue;
            else
                Scenes.FirstMaps.TryGetValue(SceneManager.GetActiveScene().name, out map);
            if (!s_stageMonsters.TryGetValue(map, out monsters))
                return;
            SpawnManager(monsters);
        }

        /// <summary>
        /// A spawn manager (tagged "SpawnManager", as MonsterSpawnManagers finds it): a spawn point for each monster of a
        /// wave a few steps ahead of the player's spawn, and a group a wave (in order) that spawns its monsters all at once.
        /// </summary>
        static void SpawnManager(params int[][] waves)
        {
            var manager = new GameObject("SpawnManager") { tag = "SpawnManager" };
            manager.SetActive(false);
            var points = new Transform[waves[0].Length];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = Part(manager, "SpawnPoint" + i).transform;
                points[i].position = new Vector3(1.5f * i, 0f, 2.5f);
                points[i].rotation = Quaternion.Euler(0f, 180f, 0f);
            }
            for (int wave = 0; wave < waves.Length; wave++)
            {
                int[] monsters = waves[wave];
                var infos = new MonsterSpawnGroup.MonsterPrefabInfo[monsters.Length];
                for (int i = 0; i < monsters.Length; i++)
                    infos[i] = new MonsterSpawnGroup.MonsterPrefabInfo { MonsterPrefab = Monster(monsters[i]), Count = 1,
                        LocationIndexType = LocationIndexType.Index, LocationIndex = i };
                var group = (MonsterSpawnGroup)UnityEngine.Host.AddFilled(Part(manager, "Group" + wave), typeof(MonsterSpawnGroup));
                group.Monsters = infos;
                group.MaxMonsterInScene = monsters.Length;
            }
            var script = (MonsterSpawnManagerScript)UnityEngine.Host.AddFilled(manager, typeof(MonsterSpawnManagerScript));
            Empty(script, "m_revisionTableFile");
            script.SpawnPositions = points;
            manager.SetActive(true);
        }

        // A monster's prefab: its creature of that LevelTable row (its stats and reward exp at the map's creature level), the
        // plain monster AI (AI table row 1) and the attacks every creature's skill script has (below).
        static GameObject Monster(int levelTableID)
        {
            var monster = (CreatureScript)SceneKit.Prefab("Assets.Script.Engine.CreatureScript", "Monster" + levelTableID);
            monster.m_creatureType = CreatureType.Monster;
            monster.m_combatAIType = NormalCombatAIType.SimpleMonster;
            monster.m_aiTableID = 1;
            monster.m_levelTableID = levelTableID;
            return monster.gameObject;
        }

        // A creature's target set by its stage (TheTargetScript, which the AI looks up on every creature) is saved empty: a
        // blank one held a blank creature at the creature's own feet, which a monster took for its target (it turned away
        // and struck the air, so after a revive it never hit the player again).
        static readonly bool s_theTarget = For("TheTargetScript", target => Empty(target, "m_target"));

        // The AI table (the data manager's AIInfoScript): row 1, a monster that attacks every 2 s (guessed) with its normal
        // attack.
        static readonly bool s_aiTable = For("AIInfoScript", component =>
        {
            var info = new AIInfo { ID = 1, Name = "Monster", Description = string.Empty };
            Saved(info, new List<Type>());
            info.m_defaultLevelByHp.m_upToPercentOfHP = 100;
            info.m_defaultLevelByHp.m_aiAttackInterval = 2f;
            ((AIInfoScript)component).m_aiInfos = new[] { info };
        });

        // A damage number: its seven label styles (enemy, player, critical, heal, miss ...: the code picks one of 0 to 6).
        static readonly bool s_damageMark = For("DamageMark", mark => Elements(mark, "m_labels", 7));

        // A death's blood on the ground (the data manager's decal maker): one blank decal to copy. A decal (the blood, a
        // creature's shadow) has its material.
        static readonly bool s_bloodDecals = For("BloodDecalMakerScript", maker => Elements(maker, "m_decals", 1));
        static readonly bool s_decalMaterial = For("DecalMeshScript", decal => SceneKit.Set(decal, "m_materials", new[] { new Material((Shader)null) }));
        static readonly bool s_shadowDecal = For("CreatureDecalScript", decal => decal.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) });

        // A creature's attacks (its skill script) in their plainest form: the normal attack and the two skills, each one hit
        // that strikes at once within 3 m ahead (a MeleeArea deal); the skills wait 5 and 10 s (guessed) before the next use.
        static readonly bool s_attacks = For("CreatureSkillScript", component =>
        {
            var skills = (CreatureSkillScript)component;
            skills.m_normalAttack = Attack("NormalAttack", AttackTable.AttackPriority.Normal);
            skills.m_skills = new[] { Attack("Skill1", AttackTable.AttackPriority.Skill), Attack("Skill2", AttackTable.AttackPriority.Skill) };
            skills.m_buttonMapping.Skill1 = 0;
            skills.m_buttonMapping.Skill2 = 1;
            skills.m_coolTime.Skill1.Cooltime = 5f;
            skills.m_coolTime.Skill2.Cooltime = 10f;
        });

        static AttackTable.Attack Attack(string name, AttackTable.AttackPriority priority)
        {
            var deal = new AttackTable.Deal { Name = name, Comment = string.Empty, DealType = Resources.Load<GameObject>("MeleeAreaDeal") };
            var hit = new AttackTable.Hit { Name = name, AnimationName = name, ReturnAnimation = string.Empty, Deals = new[] { deal } };
            return new AttackTable.Attack { Name = name, Priority = priority, Range = 3f, AnglePossible = 360, Hits = new[] { hit } };
        }

        // The deal those attacks fire: a trigger sphere of 1.5 m a metre ahead of the attacker that hits each enemy in it once.
        static readonly bool s_meleeAreaDeal = MeleeAreaDeal();

        static bool MeleeAreaDeal()
        {
            UnityEngine.Host.RegisterAsset("MeleeAreaDeal", () =>
            {
                var go = new GameObject("MeleeAreaDeal");
                var deal = (DealDefineScript)SceneScript(go.AddComponent<DealDefineScript>());
                deal.m_dealType = DealDefineScript.DealType.MeleeArea;
                deal.m_offset = new Vector3(0f, 1f, 1f);
                var sphere = go.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 1.5f;
                return go;
            });
            return true;
        }

        // A normal stage's (and the tutorial's, the day dungeon's and a proof tower floor's) scene holds its combat timer set to count
        // down: the battle logic's own timer, set once the scene is awake and before it starts.
        static readonly bool s_stageTimer = StageTimer();

        static bool StageTimer()
        {
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                SingleBattleLogicScript logic = GameObject.FindWithTag("SpawnManager") != null ? null : Object.FindObjectOfType<NormalLogicScript>();
                if (logic == null)
                    logic = Object.FindObjectOfType<TutorialLogicScript>();
                if (logic == null)
                    logic = Object.FindObjectOfType<WeekdayDungeonLogicScript>();
                if (logic == null)
                    logic = Object.FindObjectOfType<ProofTowerLogicScript>();
                CombatTimer timer = logic == null ? null : logic.GetComponent<CombatTimer>();
                if (timer == null)
                    return;
                timer.m_gameTime = StageSeconds;
                timer.CheckTimerType();
            };
            return true;
        }
    }
}
