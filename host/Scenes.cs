// The scenes of the game, which are not in the repository: for each scene name the code loads, the root objects
// with the project's scripts and the fields the scene would have wired. No game logic here.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
    public static class Scenes
    {
        // The asset path the table set prefab is saved under, in the table bundle.
        public const string TableSetPath = "Assets/Resources/Tables/TableSet.prefab|asset/table.ab";

        // Each stage scene's first map in the map table (S01_Stage: stage 1-1's 1010), the map of an offline start there.
        public static readonly Dictionary<string, int> FirstMaps = new Dictionary<string, int>();

        // The levels and the logic script each has; the stage scenes come from the map table.
        static readonly Dictionary<string, string> s_levels = new Dictionary<string, string>
        {
            { "Campfire_Map_R", "CampFireLogicScript" },
            { "SceneVillage_R", "VillageLogicScript" },
            { "SceneVillage_training_ground_R", "VillageBattleZoneLogicScript" },
            { "T03_GuildAgit_001", "GuildAgitLogicScript" },
            { "Party_Camp", "PartyCampLogicScript" },
            { "Credit_Stage", null },
        };

        public static void Register(string dataPath)
        {
            UnityEngine.Host.RegisterScene("SceneBooting", () => BuildBooting(dataPath));
            UnityEngine.Host.RegisterScene("SceneStart", BuildStart);
            UnityEngine.Host.RegisterScene("SceneLoading", BuildLoading);
            UnityEngine.Host.RegisterScene("SceneDataManager", () => BuildDataManager());
            UnityEngine.Host.RegisterScene("Character_Select_Stage", BuildSelectPC);
            foreach (KeyValuePair<string, string> level in s_levels)
                UnityEngine.Host.RegisterScene(level.Key, () => BuildLevel(level.Value));
            foreach (KeyValuePair<string, string> stage in StageScenes(dataPath))
                UnityEngine.Host.RegisterScene(stage.Key, () => BuildLevel(stage.Value));

            UnityEngine.Host.RegisterAsset("TableSet", () => MakeTableSet(dataPath));
        }

        /// <summary>
        /// The logo, the patch check and the login: BootingScript with its UI and the system message table.
        /// </summary>
        static void BuildBooting(string dataPath)
        {
            var root = SceneKit.UIRoot("UI Root_Booting");
            var ui = SceneKit.Place(root, "BootingSceneUI", "BootingSceneUI");
            foreach (string button in new[] { "m_facebookLoginButton", "m_googleLoginButton", "m_gamecenterLoginButton",
                "m_guestLoginButton", "m_agreementButton", "m_touchScreenButton", "m_pcVersionLoginButton" })
                SceneKit.OnClick(SceneKit.Get<UIButton>(ui, button), ui, "OnButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(ui, "m_pcVersionLoginButton"), SceneKit.Get<UILabel>(ui, "m_pcAccauntButtonLabel"));
            // The groups ChangeState shows and hides hold their parts, as in the scene.
            SceneKit.Group(ui, "m_agreementGameObject", "m_agreeToggle0", "m_agreeToggle1", "m_agreeToggle2", "m_agreeToggle3",
                "m_agreeToggle4", "m_agreeToggle5", "m_allAgreeToggle", "m_agreementButton", "m_agreementModalGameObject");
            SceneKit.Group(ui, "m_BackgroundGameObject", "m_titleSprite");
            SceneKit.Group(ui, "m_progress", "m_progressLight");
            SceneKit.Group(ui, "m_resourceLodinGameObject", "m_pcAccauntLabel");
            // Saved hidden: the modal opens on the agreement button; no booting state shows the touch button.
            SceneKit.Hide(ui, "m_agreementModalGameObject");
            SceneKit.Hide(ui, "m_touchScreenButton");
            SceneKit.OnChange(SceneKit.Get<UIInput>(ui, "m_pcVersionLoginID"), ui, "OnInputChange");
            foreach (string toggle in new[] { "m_agreeToggle0", "m_agreeToggle1", "m_agreeToggle2", "m_agreeToggle3",
                "m_agreeToggle4", "m_agreeToggle5" })
                SceneKit.OnChange(SceneKit.Get<UIToggle>(ui, toggle), ui, "OnToggleStateChange");
            SceneKit.OnChange(SceneKit.Get<UIToggle>(ui, "m_allAgreeToggle"), ui, "AllAgreeButtonClick");

            var booting = SceneKit.Root("BootingScript", "Assets.Script.BootingScript");
            SceneKit.Set(booting, "m_uiRoot", root);
            SceneKit.Set(booting, "m_systemMessageTable", new TextAsset(File.ReadAllText(Path.Combine(dataPath, "SystemMessage.csv"))));
        }

        /// <summary>
        /// The start screen: StartSceneScript, the engine initializer with its prefabs, and "UI Root_Start".
        /// </summary>
        static void BuildStart()
        {
            var root = SceneKit.UIRoot("UI Root_Start");
            var container = SceneKit.Child(root, "UIContainer", "UIContainerStartScene");
            SceneKit.Set(container, "_LogoScene", SceneKit.PrefabObject("LogoScene", "LogoScene"));
            SceneKit.Set(container, "_ResourceLoadingScene", SceneKit.PrefabObject("LoadingScene", "ResourceLoadingScene"));
            var start = SceneKit.Prefab("StartScene", "StartScene");
            SceneKit.OnClick(SceneKit.Get<UIButton>(start, "m_touchScreen"), start, "OnButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(start, "m_touchScreen"), SceneKit.Get<UILabel>(start, "m_touchScreenLabel"));
            KnightageDialog(start);
            SceneKit.Set(container, "_StartScene", start == null ? null : start.gameObject);
            SceneKit.Set(container, "_CreateCharacterScene", CharacterCreate());
            SceneKit.Prefabs(container);
            Dialogs(container);

            var initializer = EngineInitializer();
            var script = SceneKit.Root("StartSceneScript", "Assets.Script.StartSceneScript");
            SceneKit.Set(script, "m_engineInitializer", initializer == null ? null : initializer.gameObject);
            SceneKit.Set(script, "m_dataVersion", SceneKit.Get<GameObject>(initializer, "m_dataVersion"));
            SceneKit.Set(script, "m_audioControllerPrefab", SceneKit.Prefab("AudioController", "AudioController"));
        }

        /// <summary>
        /// The knightage (account name) dialog the start screen opens for a new account: a prefab of its own, not part of
        /// the start screen; its input checks the name when submitted, its button confirms it.
        /// </summary>
        static void KnightageDialog(Component start)
        {
            var dialog = SceneKit.OwnPrefab(start, "m_knightageCreateDialogPrefab", "KnightageCreateDialog");
            var input = SceneKit.Get<UIInput>(dialog, "m_inputLabel");
            if (input != null && dialog is MonoBehaviour)
                EventDelegate.Add(input.onSubmit, new EventDelegate((MonoBehaviour)dialog, "UIInputSummit"));
            SceneKit.OnChange(input, dialog, "UIInputChange");
            SceneKit.OnClick(SceneKit.Get<UIButton>(dialog, "m_confirmButton"), dialog, "OnButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "m_confirmButton"), SceneKit.Get<UILabel>(dialog, "m_confirmButtonLabel"));
            SceneKit.Hide(dialog, "m_confirmObject");
        }

        /// <summary>
        /// The dialogs a UI container opens, with their buttons wired as the prefabs have them: the plain notice with
        /// its confirm and cancel buttons.
        /// </summary>
        static void Dialogs(Component container)
        {
            var normal = SceneKit.Get<Component>(container, "_NormalDialog");
            foreach (string button in new[] { "ConfirmButton", "CancelButton" })
                SceneKit.OnClick(SceneKit.Get<UIButton>(normal, button), normal, "onButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(normal, "ConfirmButton"), SceneKit.Get<UILabel>(normal, "ConfirmLabel"));
        }

        /// <summary>
        /// The engine initializer as the start scene and each level have it: the table set path and its prefabs.
        /// </summary>
        static Component EngineInitializer()
        {
            var initializer = SceneKit.Root("EngineInitializerScript", "Assets.Script.EngineInitializerScript");
            SceneKit.Set(initializer, "m_tableSetPrefab", TableSetPath);
            var dataVersion = SceneKit.PrefabObject("DataVersion", "DataVersion");
            var serverConnector = SceneKit.Prefab("ServerConnectorScript", "ServerConnector");
            SceneKit.Set(serverConnector, "m_dataVersionObject", dataVersion);
            SceneKit.Set(initializer, "m_serverConnector", serverConnector == null ? null : serverConnector.gameObject);
            SceneKit.Set(initializer, "m_dataVersion", dataVersion);
            var dummyStartInfo = SceneKit.Script("Assets.Script.DummyStartInfo");
            if (dummyStartInfo != null)
                SceneKit.Set(initializer, "m_dummyStartInfo", System.Activator.CreateInstance(dummyStartInfo));
            return Wiring.SceneScript(initializer);
        }

        /// <summary>
        /// The loading screen between levels.
        /// </summary>
        static void BuildLoading()
        {
            var root = SceneKit.UIRoot("UI Root_Loading");
            var container = SceneKit.Child(root, "UIContainer", "UIContainerLoadingScene");
            var loading = container == null ? null : SceneKit.Place(container.gameObject, "LoadingScene", "LoadingScene");
            SceneKit.Set(container, "_LoadingScene", loading == null ? null : loading.gameObject);
            SceneKit.Prefabs(container);
            Dialogs(container);
            SceneKit.Root("LoadingSceneScript", "Assets.Script.LoadingSceneScript");
        }

        /// <summary>
        /// Loaded beside the start scene for its DataManager (prefabs and the engine's own tables).
        /// </summary>
        static Component BuildDataManager()
        {
            var dataManager = SceneKit.Place(null, "DataManager", "DataManager");
            SceneKit.Set(dataManager, "m_uiRoot", GameUIRoot());
            // A creature prefab for each class, in class ID order (ClassType.ClassMax of them).
            foreach (string field in new[] { "m_creatures", "m_mockupCreatures" })
            {
                var creatures = new GameObject[(int)ClassType.ClassMax];
                for (int i = 0; i < creatures.Length; i++)
                    creatures[i] = Resources.Load<GameObject>(field.Substring(2) + i);
                // A mockup only lends its values (no animation, InitInstances skipped): its script is saved disabled, no Update.
                if (field == "m_mockupCreatures")
                    foreach (GameObject mockup in creatures)
                        mockup.GetComponent<Assets.Script.Engine.CreatureScript>().enabled = false;
                // A class's creature keeps its body when it dies, to be revived.
                foreach (GameObject creature in creatures)
                    creature.GetComponent<Assets.Script.Engine.CreatureScript>().m_remainDeadBody = true;
                SceneKit.Set(dataManager, field, creatures);
            }
            BestParts(dataManager);
            return dataManager;
        }

        /// <summary>
        /// The parts table and each class's best parts (the character select preview and the camp's characters wear
        /// them): a part for each class and slot, id 1000 + class * 10 + slot, its model missing art (a guess: the
        /// prefab's ids are not known).
        /// </summary>
        static void BestParts(Component dataManager)
        {
            var parts = new List<PartsInfo>();
            var best = new BestPartsInfos[(int)ClassType.ClassMax];
            string[] slots = { "Head", "Armor", "Glove", "Boots", "Weapon", "Cloak" };
            for (int c = 0; c < best.Length; c++)
            {
                var ids = new int[slots.Length];
                for (int s = 0; s < slots.Length; s++)
                {
                    ids[s] = 1000 + c * 10 + s;
                    string name = (ClassType)c + "_Best" + slots[s];
                    parts.Add(new PartsInfo { m_id = ids[s], Name = name,
                        m_partsPrefabNames = new[] { "Assets/Character/Parts/" + name + ".prefab|character/parts.ab" } });
                }
                best[c] = new BestPartsInfos { BestHead = ids[0], BestArmor = ids[1], BestGlove = ids[2], BestBoots = ids[3],
                    BestWeapon = ids[4], BestCloak = ids[5] };
            }
            var partsTable = SceneKit.Get<PartsTable>(dataManager, "m_partsTable");
            if (partsTable != null)
                partsTable.m_parts = parts.ToArray();
            SceneKit.Set(dataManager, "m_bestPartsInfos", best);
        }

        // The game UI container's screen fields and the script each screen's prefab holds.
        static readonly Dictionary<string, string> s_screens = new Dictionary<string, string>
        {
            { "_VillageHUDScene", "VillageHUDScene" }, { "_CampFireHUDScene", "CampFireHUDScene" },
            { "_CombatHUDScene", "CombatHUDScene" }, { "_PVPResultScene", "PVPResultScene" },
            { "_PartyCampHUDScene", "PartyCampHUDScene" }, { "_GuildAgitScene", "GuildAgitHUDScene" },
        };

        /// <summary>
        /// The game's UI root prefab, which DataManager copies into each level: its container holds the dialogs and
        /// screens it opens as prefabs of their own, not as parts shown at once.
        /// </summary>
        static GameObject GameUIRoot()
        {
            UnityEngine.Host.RegisterAsset("UI Root", () =>
            {
                // Its camera (Engine.UIHeight reads it) and the container on a child (a dimmer goes beside it).
                var root = SceneKit.UIRoot("UI Root");
                var container = SceneKit.Child(root, "UIContainer", "UIContainerGameScene");
                // Its sprite (UIContainer.alpha: CharacterInfoDialog dims the screens behind it).
                container.gameObject.AddComponent<UISprite>();
                // Each screen it shows is a prefab with its HUD script (_VillageHUDScene has VillageHUDScene).
                foreach (KeyValuePair<string, string> screen in s_screens)
                    SceneKit.Set(container, screen.Key, SceneKit.PrefabObject(screen.Value, screen.Key));
                // The chat's container is a widget of the root's own: each level's copy has its own, and the chat window
                // InitChat makes under it goes with its level (as a prefab of its own it outlived them all).
                SceneKit.Set(container, "m_chatObjContainer", SceneKit.Child<UIWidget>(container.gameObject, "m_chatObjContainer"));
                SceneKit.Prefabs(container);
                Dialogs(container);
                return root;
            });
            return Resources.Load<GameObject>("UI Root");
        }

        /// <summary>
        /// Character select: its script, the main camera and the start UI root it finds by name.
        /// </summary>
        static void BuildSelectPC()
        {
            var root = SceneKit.UIRoot("UI Root_Start");
            var container = SceneKit.Child(root, "UIContainer", "UIContainerStartScene");
            SceneKit.Set(container, "_CreateCharacterScene", CharacterCreate());
            SceneKit.Prefabs(container);
            Dialogs(container);
            var camera = MainCamera();
            // Its stage (animator, the dummies the characters stand on) as blank objects of the scene.
            var script = SceneKit.Place(null, "Assets.Script.NewSelectPCSceneScript", "NewSelectPCSceneScript");
            SceneKit.Set(script, "m_mainCamera", camera);
        }

        /// <summary>
        /// The character select screen: a slot (toggle and button) for each of the five classes, the start button, and
        /// the name dialog it opens for an empty slot.
        /// </summary>
        static GameObject CharacterCreate()
        {
            var screen = SceneKit.Prefab("CharacterCreateScene", "CharacterCreateScene");
            if (screen == null)
                return null;
            var made = SceneKit.Get<System.Array>(screen, "CharacterSlots");
            if (made != null && made.Length > 0)
                return screen.gameObject;
            var slots = System.Array.CreateInstance(SceneKit.Script("CreateCharacterRenderer"), 5);
            for (int i = 0; i < slots.Length; i++)
            {
                var slot = SceneKit.Part(screen, "CreateCharacterRenderer", "CharacterSlot" + i);
                var toggle = slot.gameObject.AddComponent<UIToggle>();
                SceneKit.Set(slot, "_Toggle", toggle);
                SceneKit.OnChange(toggle, screen, "ToggleValueChange");
                var button = slot.gameObject.AddComponent<UIButton>();
                SceneKit.OnClick(button, screen, "OnButtonClick");
                slots.SetValue(slot, i);
            }
            SceneKit.Set(screen, "CharacterSlots", slots);
            var particles = new GameObject[slots.Length];
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = Resources.Load<GameObject>("SelectParticle" + i);
                particles[i].transform.SetParent(screen.transform, false);
                particles[i].SetActive(false);
            }
            SceneKit.Set(screen, "m_SelectParticle", particles);
            var start = SceneKit.Get<UIButton>(screen, "_startButton");
            SceneKit.OnClick(start, screen, "OnStartButtonClick");
            SceneKit.Label(start, SceneKit.Get<UILabel>(screen, "m_startButtonLabel"));

            var dialog = SceneKit.OwnPrefab(screen, "m_createCharacterDialog", "CreateCharacterDialog");
            foreach (string button in new[] { "m_confirmButton", "m_cancelButton" })
                SceneKit.OnClick(SceneKit.Get<UIButton>(dialog, button), dialog, "OnButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "m_confirmButton"), SceneKit.Get<UILabel>(dialog, "m_confirmButtonLabel"));
            SceneKit.OwnPrefab(screen, "m_helpDialog", "HelpDialog");
            return screen.gameObject;
        }

        /// <summary>
        /// A level: the scene entry (engine initializer), the main camera with its CameraScript, the respawn point and
        /// the level's logic script.
        /// </summary>
        static void BuildLevel(string logicScript)
        {
            var entry = SceneKit.Root("SceneEntryScript", "Assets.Script.Engine.SceneEntryScript");
            SceneKit.Set(entry, "m_engineInitializer", EngineInitializer());
            SceneKit.Add(MainCamera().gameObject, "CameraScript");
            new GameObject("Respawn").tag = "Respawn";
            // The camp places each class's character at its own point.
            if (logicScript == "CampFireLogicScript")
                foreach (string tag in new[] { "RespawnA", "RespawnB", "RespawnC", "RespawnD", "RespawnE", "RespawnF" })
                    new GameObject(tag).tag = tag;
            if (logicScript == "InfinityTowerLogicScript")
                Wiring.TowerFloors();
            if (logicScript == "NormalLogicScript")
                Wiring.StageMonsters();
            Wiring.Touchables(logicScript);
            if (logicScript != null)
                Wiring.BattleOfSeveral(Wiring.SceneScript(SceneKit.Root(logicScript, logicScript)));
            if (logicScript == "DefenceLogicScript")
                Wiring.AbyssMap();
        }

        static Camera MainCamera()
        {
            var camera = SceneKit.Root<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<AudioListener>();
            return camera;
        }

        /// <summary>
        /// The stage scenes the map table names (column SceneName), each with the logic script of its combat type
        /// (column CombatType: Coop has CoopLogicScript); a type with no such script gets none.
        /// </summary>
        static Dictionary<string, string> StageScenes(string dataPath)
        {
            string file = Path.Combine(TableBundle(dataPath), "MapTable.csv");
            var stages = new Dictionary<string, string>();
            if (!File.Exists(file))
                return stages;
            CSVData table;
            using (var stream = File.OpenRead(file))
                table = CSVLoader.Load(stream, ',');
            foreach (CSVRow row in table)
            {
                string scene = row.SafeGetString("SceneName", string.Empty);
                string logic = row.SafeGetString("CombatType", string.Empty) + "LogicScript";
                if (scene.Length > 0 && !s_levels.ContainsKey(scene) && !stages.ContainsKey(scene))
                    stages.Add(scene, SceneKit.Script(logic) == null ? null : logic);
                if (scene.Length > 0 && !FirstMaps.ContainsKey(scene))
                    FirstMaps.Add(scene, row.SafeGetInt("ID"));
            }
            return stages;
        }

        static string TableBundle(string dataPath)
        {
            return Path.Combine(dataPath, "AssetBundles", "asset", "table.ab");
        }

        /// <summary>
        /// The table set prefab: each of its text fields holds the table file of the same name in the table bundle
        /// (m_levelTableFile is LevelTable.csv).
        /// </summary>
        static Object MakeTableSet(string dataPath)
        {
            var go = new GameObject("TableSet");
            var tableSet = SceneKit.Add(go, "TableSet");
            if (tableSet == null)
                return go;
            foreach (FieldInfo field in tableSet.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                string file = Path.Combine(TableBundle(dataPath), TableFileName(field.Name) + ".csv");
                if (field.FieldType == typeof(TextAsset) && File.Exists(file))
                    field.SetValue(tableSet, new TextAsset(File.ReadAllText(file)) { name = TableFileName(field.Name) });
            }
            return go;
        }

        public static string TableFileName(string field)
        {
            string name = field.StartsWith("m_") ? field.Substring(2) : field;
            foreach (string end in new[] { "File", "Fale" })
                if (name.EndsWith(end))
                    name = name.Substring(0, name.Length - end.Length);
            return char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }
}
