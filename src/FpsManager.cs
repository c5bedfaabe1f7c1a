/*
 * Measures frame rate over half-second windows, using unscaled time and frame counts. Each time a
 * window closes, it builds a multi-line debug text and sends it to the combat HUD. The text holds
 * engine flags, FPS, memory, player info, resolution, camera distance and FOV, and the creature
 * count. Each line begins with a [RRGGBB] colour prefix for the HUD text. The whole feature is off
 * while Config.FrameStatus is 0.
 */
using Assets.Script.Engine;

using UnityEngine;

/// <summary>
/// FPS 관리
/// </summary>
public class FpsManager
{
    /// <summary>
    /// Constructor
    /// </summary>
    public FpsManager(CombatHUDScene combatHudScene, ICameraScript camera)
    {
        m_combatHudScene = combatHudScene;
        m_camera = camera;
        // The baseline is taken at construction, so the first window is measured from creation.
        m_preRefreshTime = Time.unscaledTime;
        m_preFrameCount = Time.frameCount;
    }

    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
        // While disabled, the baselines are not advanced. The first window after re-enabling
        // therefore averages over the whole disabled period.
        if (Config.FrameStatus == 0)
        {
            return;
        }

        var t = Time.unscaledTime;
        var time = t - m_preRefreshTime;

        if (time >= RefreshTiming)
        {
            var c = Time.frameCount;
            // Average frames per second over the window, floored. For example, 31 frames in 0.52 s
            // gives 59.6, which becomes 59.
            m_fps = Mathf.FloorToInt((c - m_preFrameCount) / time);
            m_preRefreshTime = t;
            m_preFrameCount = c;

            ShowFpsUI();
        }
    }

    /// <summary>
    /// FPS UI 표시
    /// </summary>
    private void ShowFpsUI()
    {
        string fpsColorString;
        var resolutionString = "[FFFFFF]" + Screen.width + "x" + Screen.height;
        // FPS at or below 10 shows red, 11 to 30 shows yellow, and anything above 30 shows white.
        if (m_fps <= 10)
        {
            fpsColorString = "[FF0000]FPS : " + m_fps;
        }
        else if (m_fps <= 30)
        {
            fpsColorString = "[E7C43A]FPS : " + m_fps;
        }
        else
        {
            fpsColorString = "[FFFFFF]FPS : " + m_fps;
        }

        float allocatedMem = GetAllocatedMemMega();
        string memString = allocatedMem.ToString("##.#") + "MB";
        // Memory above 500 MB shows red, above 400 MB shows yellow, and otherwise white.
        if (allocatedMem > 500f)
        {
            memString = string.Format("[FF0000]MEM:{0}", memString);
        }
        else if (allocatedMem > 400f)
        {
            memString = string.Format("[E7C43A]MEM:{0}", memString);
        }
        else
        {
            memString = string.Format("[FFFFFF]MEM:{0}", memString);
        }

        float distance, fov;
        m_camera.GetCurrentDistanceAndFov(out distance, out fov);
        string cameraFovString = string.Format("[FFFFFF]DISTANCE : {0:###.##}\nFov : {1}", distance, fov);

        string creatureCount = string.Empty;
        // When the repository is null, the last line of the text is left empty.
        if (Engine.Instance.CreatureRepository != null)
        {
            creatureCount = string.Format("[FFFFFF]CREATURES : " + Engine.Instance.CreatureRepository.Count);
        }
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("[FFFFFF]Host?:" + Engine.Instance.IsHost);
        sb.AppendLine("[FFFFFF]ExplorationAutoMove?:" + Engine.Instance.IsExplorationAutoMove);
        sb.AppendLine("[FFFFFF]ExplorationAutoPointMove?:" + Engine.Instance.IsExplorationAutoPointMove);
        sb.AppendLine(fpsColorString);
        sb.AppendLine(memString);
        // Player lines are added only while a player exists.
        if (Engine.Instance.Player != null)
        {
            sb.AppendLine("[FFFFFF]ExcludeToBeTarget?:" + Engine.Instance.Player.ExcludeToBeTarget);
            var aniSpeed = string.Format("[FFFFFF]Ani Speed:{0}", Engine.Instance.Player.AnimationSpeed);
            sb.AppendLine(aniSpeed);
        }
        sb.AppendLine(resolutionString);
        sb.AppendLine(cameraFovString);
        sb.AppendLine(creatureCount);

        m_combatHudScene.SetFpsData(sb.ToString());
    }

    private static float GetAllocatedMemMega()
    {
        uint totalMemory = Profiler.GetTotalAllocatedMemory();
        // Converts bytes to megabytes using 1024 × 1024, so 1048576 bytes gives 1.0.
        float inMega = totalMemory / (1024.0f * 1024.0f);
        return inMega;
    }

    #region Fields

    /// <summary>
    /// F.P.S 표시 갱신 시간
    /// </summary>
    private const float RefreshTiming = 0.5f;

    /// <summary>
    /// 전투 HUD Scene
    /// </summary>
    private readonly CombatHUDScene m_combatHudScene;

    /// <summary>
    /// Source of the distance and FOV shown in the debug text.
    /// </summary>
    private readonly ICameraScript m_camera;

    /// <summary>
    /// 이전 프레임 횟수
    /// </summary>
    private int m_preFrameCount;

    /// <summary>
    /// 이전 갱신 시간
    /// </summary>
    private float m_preRefreshTime;

    /// <summary>
    /// F.P.S값
    /// </summary>
    private int m_fps;
    #endregion
}
