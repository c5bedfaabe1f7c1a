/*
 * Places an on-screen arrow that points the local player, or the creature it rides, along its nav
 * path towards a fixed world position. Update hides the arrow when the stage is cleared,
 * interactive UI is hidden, control is halted, the game is paused or no usable creature exists.
 * Otherwise it takes the direction to the path's next corner, turns it into a camera-relative
 * angle, smooths it and places the arrow on a circle around the screen centre. HideIndicatorUI and
 * ShowIndicatorUI keep m_enabled in step with the HUD, which is told only when the state changes.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;

public class TriggerIndicator
{
    private const int FrameFilterCount = 5;
    private readonly Vector3 m_position;
    private int m_frameFilterCount;
    private bool m_enabled;
    /// <summary>
    /// NaN means no angle yet; the first computed angle is taken directly instead of being blended
    /// towards.
    /// </summary>
    private float m_indicatorPointTheta = float.NaN;

    public TriggerIndicator(Vector3 position)
    {
        m_position = position;
    }

    public void Update()
    {
        var creature = Engine.Instance.Player;

        if (Engine.Instance.StageClearScript.IsCleared || Engine.Instance.HideInteractiveUI || Engine.Instance.UserControlHalt.Halt || Engine.Instance.IsPaused)
        {
            HideIndicatorUI();
            return;
        }
        if (Util.IsNull(creature) || creature.IsDead || creature.IsHide(CreatureHide.Body))
        {
            HideIndicatorUI();
            return;
        }

        if (creature.IsRiding)
        {
            creature = creature.RidingCreature;
            if(Util.IsNull(creature) || creature.IsDead)
            {
                HideIndicatorUI();
                return;
            }
        }

        // Off the nav mesh, the arrow is left as it was, neither moved nor hidden.
        if (creature.IsOnValidNavMesh() == false)
        {
            return;
        }

        if (0 != m_frameFilterCount)
        {
            m_frameFilterCount += 1;
            m_frameFilterCount %= FrameFilterCount;
            return;
        }

        var path = creature.CalculatePath(m_position, false);
        // path[1] is the first point after the start, so a path with one point or none hides the
        // arrow.
        if (path != null && 1 < path.Length)
        {
            var deltaPos = path[1] - creature.Position;
            deltaPos.Normalize();

            var cameraSideDirectionOnWorldPlane = Camera.main.worldToCameraMatrix.MultiplyVector(deltaPos);
            var newTheta = CommonMath.ToDegree(cameraSideDirectionOnWorldPlane);
            if (float.IsNaN(m_indicatorPointTheta))
            {
                m_indicatorPointTheta = newTheta;
            }
            else
            {
                // The blend factor grows with frame time: at 0.016 seconds it is 0.16, and at 0.1
                // seconds or more it is 1, so the arrow jumps straight to the new angle; LerpAngle
                // takes the short way across 360 degrees.
                var lerpT = Mathf.Clamp01(Engine.Instance.DeltaTime * 10f);
                m_indicatorPointTheta = Mathf.LerpAngle(m_indicatorPointTheta, newTheta, lerpT);
            }

            // The arrow sits on a circle whose radius is a quarter of the screen height; on a
            // 1920x1080 view, that is 270 pixels around (960, 540).
            var indicatorCircleRadius = (int)((float)Camera.main.pixelHeight / 4f);

            var screenCenter = new Vector2((float)Camera.main.pixelWidth * 0.5f, (float)Camera.main.pixelHeight * 0.5f);

            var direction = CommonMath.RotateToVec2(m_indicatorPointTheta);

            var screenPos = screenCenter + direction*indicatorCircleRadius;
            var uiPosition = Engine.Instance.GetScreenToUIPosition(Mathf.FloorToInt(screenPos.x), Mathf.FloorToInt(screenPos.y));

            UpdateIndicatorUI(uiPosition);
        }
        else
        {
            HideIndicatorUI();
        }
    }

    public void HideIndicatorUI()
    {
        // The flag changes before the HUD checks, so if the HUD is missing, the call is skipped
        // and not retried until the state changes again.
        if (m_enabled)
        {
            m_enabled = false;
            if (Engine.Instance.UIContainer == null)
            {
                return;
            }
            if (Engine.Instance.UIContainer.CombatHUDScene == null)
            {
                return;
            }
            Engine.Instance.UIContainer.CombatHUDScene.SetMoveIndicatorEnabled(m_enabled);
        }
    }

    private void ShowIndicatorUI()
    {
        if (m_enabled == false)
        {
            m_enabled = true;
            if (Engine.Instance.UIContainer == null)
            {
                return;
            }
            if (Engine.Instance.UIContainer.CombatHUDScene == null)
            {
                return;
            }
            Engine.Instance.UIContainer.CombatHUDScene.SetMoveIndicatorEnabled(m_enabled);
        }
    }

    private void UpdateIndicatorUI(Vector3 uiIndicatorPos)
    {
        if (Engine.Instance.UIContainer.CombatHUDScene == null)
        {
            return;
        }

        if (float.IsNaN(m_indicatorPointTheta))
        {
            HideIndicatorUI();
            return;
        }

        var mouseCursorIconPosX = Mathf.FloorToInt(uiIndicatorPos.x);
        var mouseCursorIconPosY = Mathf.FloorToInt(uiIndicatorPos.y);
        ShowIndicatorUI();

        // The smoothed angle is passed negated as the arrow's rotation.
        Engine.Instance.UIContainer.CombatHUDScene.setMoveIndicatorPosition(mouseCursorIconPosX, mouseCursorIconPosY, -m_indicatorPointTheta);
    }
}
