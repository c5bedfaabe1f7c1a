/*
 * Builds the connector from one skill-tree cell to another as line sprites plus one arrow,
 * parented to the parent's skill-tree sprite and laid out from that sprite's local origin. The
 * constructor picks a route, asking checkObstacle about each candidate segment, and places the
 * segments end to end with CreateLine. CheckRequireGrownIsMasterd later styles the sprites by the
 * required grown's Mastered flag, and Clear destroys them. When start and end are the same cell,
 * nothing is drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

public class SkillTreeLineCreater
{
    readonly SkillDialogRenderer m_parent;
    readonly CellPoint m_start;
    readonly CellPoint m_end;
    readonly Assets.Script.Engine.IGrown m_requireGrown;
    readonly float IconHalfSize;
    readonly Vector2 IconWithBorderSize;
    readonly List<UISprite> m_lineSprites = new List<UISprite>();

    private const float LineSize = 10.0f;
    private const float JointPixel = 2f;

    public SkillTreeLineCreater(SkillDialogRenderer parent, Assets.Script.Engine.IGrown requireGrown, float IconHalfSize_, Vector2 IconWithBorderSize_, int startX, int startY, int endX, int endY, Func<CellPoint, CellPoint, SkillTreeLineObstacleCheck, bool> checkObstacle)
    {
        m_parent = parent;
        IconHalfSize = IconHalfSize_;
        IconWithBorderSize = IconWithBorderSize_;
        m_requireGrown = requireGrown;

        m_start = new CellPoint(startX, startY);
        m_end = new CellPoint(endX, endY);

        var localStart = Vector3.zero;

        var absDiffX = m_end.x - m_start.x;
        // Y is taken as start minus end, so a larger cell y is drawn lower in local space.
        var absDiffY = m_start.y - m_end.y;
        var sx = Mathf.Abs(absDiffX);
        var sy = Mathf.Abs(absDiffY);
        var signX = Mathf.Sign(absDiffX);
        var signY = Mathf.Sign(absDiffY);
        // Detour segments sit this far from a node's center, which is 20 pixels past its icon
        // edge.
        var halfIconWithStep = IconHalfSize + 20f;

        // For a diagonal link, an L route is tried vertical-first and then horizontal-first, each
        // only when checkObstacle returns false for both of its segments. Otherwise a four-segment
        // detour steps off the start along y, runs along x, then along y, and ends with a short x
        // step into the end node.
        if (sx != 0 && sy != 0)
        {
            if (!checkObstacle(m_start, m_end, SkillTreeLineObstacleCheck.StartVertical) && !checkObstacle(m_start, m_end, SkillTreeLineObstacleCheck.EndHorizon))
            {
                CreateLine(1, ref localStart, signY, sy, 0, true, false);
                CreateLine(0, ref localStart, signX, sx, 0, false, true);
            }
            else if (!checkObstacle(m_start, m_end, SkillTreeLineObstacleCheck.EndVertical) && !checkObstacle(m_start, m_end, SkillTreeLineObstacleCheck.StartHorizon))
            {
                CreateLine(0, ref localStart, signX, sx, 0, true, false);
                CreateLine(1, ref localStart, signY, sy, 0, false, true);
            }
            else
            {
                CreateLine(1, ref localStart, -1f, 0, halfIconWithStep, true, false);
                CreateLine(0, ref localStart, signX, sx, halfIconWithStep);
                CreateLine(1, ref localStart, signY, sy, halfIconWithStep);
                CreateLine(0, ref localStart, 1f, 0, halfIconWithStep, false, true);
            }
        }
        else if (sy != 0)
        {
            // A blocked straight link detours with a sideways step of halfIconWithStep, the
            // straight run, and a step back in.
            if (checkObstacle(m_start, m_end, SkillTreeLineObstacleCheck.StartVertical))
            {
                CreateLine(0, ref localStart, -1f, 0, halfIconWithStep, true, false);
                CreateLine(1, ref localStart, signY, sy, 0f);
                CreateLine(0, ref localStart, 1, 0, halfIconWithStep, false, true);
            }
            else
            {
                CreateLine(1, ref localStart, signY, sy, 0, true, true);
            }
        }
        else if (sx != 0)
        {
            if (checkObstacle(m_start, m_end, SkillTreeLineObstacleCheck.StartHorizon))
            {
                float p = 1f;
                CreateLine(1, ref localStart, p, 0, halfIconWithStep, true, false);
                CreateLine(0, ref localStart, signX, sx, 0f);
                CreateLine(1, ref localStart, -p, 0, halfIconWithStep, false, true);
            }
            else
            {
                CreateLine(0, ref localStart, signX, sx, 0, true, true);
            }
        }
    }

    /// <summary>
    /// Draws one segment along axis (0 is x, 1 is y) and moves start to its end through ref, so the
    /// next call continues from there. Length is cells times the bordered icon size plus pixels,
    /// minus IconHalfSize at each node end; a pushed start also moves out from the node center.
    /// Example: 2 cells of 100 on y, half size 40, push and pull, sign 1: start moves to 40, length
    /// is 120, and the segment ends at 160, 40 short of the center at 200.
    /// </summary>
    private void CreateLine(int axis, ref Vector3 start, float sign, int absDiffCell, float absDiffPixel, bool startPush = false, bool endPull = false)
    {
        var absDiffC = (float)absDiffCell;
        var absDiff = absDiffC * IconWithBorderSize[axis] + absDiffPixel;
        if (startPush)
            absDiff -= IconHalfSize; // if startPush then start is SkillNode position
        if (endPull)
            absDiff -= IconHalfSize; // if endPull then end is SkillNode position

        if (startPush)// move the start position
            start[axis] += IconHalfSize * sign;

        var end = start;
        end[axis] += absDiff * sign;

        // A pushed start begins LineSize further on to leave room for the arrow. Joint ends reach
        // JointPixel past each end so that corner segments overlap.
        var startOffset = Vector3.zero;
        if (!startPush)
            startOffset[axis] = -sign * JointPixel;
        else
            startOffset[axis] = sign * LineSize;

        var endOffset = Vector3.zero;
        if (!endPull) // overlap line ends
            endOffset[axis] = sign * JointPixel;

        if (startPush)
            CreateArrow(axis, start, sign);

        CreateLine(start + startOffset, end + endOffset);

        start = end;
    }

    private void CreateLine(Vector3 startPos, Vector3 endPos)
    {
        var line = UnityEngine.Object.Instantiate<UISprite>(m_parent.LineSpritePrefeb);
        line.transform.parent = m_parent.m_skillTreeSprite.transform;
        var dist = Vector3.Distance(startPos, endPos);
        // The x scale makes a prefab that spans LineSize at scale 1 stretch over dist, and the
        // sprite is centered on the segment midpoint.
        var scaleX = dist / LineSize;
        line.transform.localScale = new Vector3(scaleX, 1, 1);
        line.transform.localRotation = Quaternion.FromToRotation(endPos - startPos, Vector3.right);
        line.transform.localPosition = startPos + (endPos - startPos) * 0.5f;

        m_lineSprites.Add(line);
    }

    private void CreateArrow(int axis, Vector3 position, float sign)
    {
        var offset = Vector3.zero;
        offset[axis] = sign * LineSize;

        UISprite arrow = UnityEngine.Object.Instantiate<UISprite>(m_parent.ArrowSpritePrefeb);
        arrow.transform.parent = m_parent.m_skillTreeSprite.transform;
        arrow.transform.localScale = Vector3.one;
        arrow.transform.localPosition = position + offset;
        // The arrow sits LineSize out from the start edge and is rotated so its right axis points
        // back toward the start node.
        arrow.transform.localRotation = Quaternion.FromToRotation(Vector3.right, -offset);

        m_lineSprites.Add(arrow);
    }

    /// <summary>
    /// Every route's first CreateLine pushes its start, so element 0 is always the arrow. Sprite
    /// names and depths both switch on Mastered, with the arrow one depth above the lines.
    /// </summary>
    public void CheckRequireGrownIsMasterd()
    {
        var arrowName = "SkillTree_Arrow01";
        var lineName = "SkillTree_Line01";
        if (m_requireGrown.Mastered)
        {
            arrowName = "SkillTree_Arrow02";
            lineName = "SkillTree_Line02";
        }

        for (int i = 0; i < m_lineSprites.Count; ++i)
        {
            m_lineSprites[i].spriteName = (i == 0) ? arrowName : lineName;
            if (m_requireGrown.Mastered)
            {
                m_lineSprites[i].depth = (i == 0) ? 7002 : 7001;
            }
            else
            {
                m_lineSprites[i].depth = (i == 0) ? 7006 : 7005;
            }
        }
    }

    public void Clear()
    {
        for (int i = 0; i < m_lineSprites.Count; ++i)
        {
            // The GameObjects of the UISprite components are destroyed.
            UnityEngine.Object.Destroy(m_lineSprites[i].gameObject);
        }
        // The list is emptied so that later calls find no destroyed sprites.
        m_lineSprites.Clear();
    }
}
