// The stages' parts of the game's prefabs and stage scenes (see Wiring.cs): the world map's chapter titles the data
// manager holds, and a normal stage's clear condition.
using Assets.Script;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameHost
{
    public static partial class Wiring
    {
        // How long a normal stage's countdown runs; its time-over is the timer's default result, a victory (a guess: the
        // stages have no monsters, whose prefabs and tables are not in data/).
        const float StageSeconds = 30f;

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
            SceneKit.OnClick(node.GetComponent<UIButton>() ?? node.gameObject.AddComponent<UIButton>(), node, "OnButtonClick");
        });

        // The world map's grade toggle: a slot each for normal and hard.
        static readonly bool s_gradeToggle = For("WorldmapLevelSelectToggle", toggle =>
        {
            Elements(toggle, "m_renderers", 2);
            SceneKit.Set(toggle, "m_imageURLs", new[] { string.Empty, string.Empty });
        });

        // A normal stage's (and the tutorial's) scene holds its combat timer set to count down: the battle logic's own timer, set once the
        // scene is awake and before it starts.
        static readonly bool s_stageTimer = StageTimer();

        static bool StageTimer()
        {
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                SingleBattleLogicScript logic = Object.FindObjectOfType<NormalLogicScript>();
                if (logic == null)
                    logic = Object.FindObjectOfType<TutorialLogicScript>();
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
