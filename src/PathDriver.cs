/*
 * Steers a path agent along waypoints computed on the navmesh. CalculatePath stores the waypoints
 * and targets the second one. Each Update measures the horizontal distance to the current waypoint
 * and advances when the agent gets close or the distance starts growing. It returns Moving,
 * TurningPoint or Arrived. GetRotationY gives the heading that callers steer by, and either Stop
 * or arrival clears the path.
 */
using System;
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;

public class PathDriver
{
    private readonly IPathAgent m_creature;
    private int m_currentPassIndex;
    private Vector3[] m_passList;
    private Vector3 m_destination;
    private float m_previousDistanceSqFromPass;

    public PathDriver(IPathAgent creature)
    {
        m_creature = creature;
    }

    public void CalculatePath(Vector3 destination)
    {
        // Off the navmesh the request is ignored and any earlier path stays.
        if (m_creature.IsOnValidNavMesh())
        {
            m_destination = destination;
            // Element 0 of the path is never targeted.
            m_currentPassIndex = 1;
            m_passList = m_creature.CalculatePath(m_destination, false);
            m_previousDistanceSqFromPass = float.MaxValue;
        }
    }

    public PathDriverState Update()
    {
        if (IsFinished())
            return PathDriverState.Arrived;

        Vector3 dir = CurrentPass - m_creature.Position;
        dir.y = 0;
        float distance = dir.sqrMagnitude;
        // A squared distance under 0.04 means the agent is within about 0.2 units horizontally,
        // which counts as reached.
        if (IsArrived(distance))
        {
            return ProcessArrived();
        }
        // A distance that grew since the last frame means the waypoint was passed, so it also
        // counts as reached.
        if (IsOver(distance))
        {
            return ProcessArrived();
        }
        m_previousDistanceSqFromPass = distance;

        return PathDriverState.Moving;
    }

    private PathDriverState ProcessArrived()
    {
        ++m_currentPassIndex;
        if (m_currentPassIndex >= m_passList.Length)
        {
            m_passList = null;
            return PathDriverState.Arrived;
        }
        // Reset so that the first frame toward the new waypoint cannot count as passing it.
        m_previousDistanceSqFromPass = float.MaxValue;
        return PathDriverState.TurningPoint;
    }

    private bool IsArrived(float distanceSq)
    {
        return distanceSq < 0.040000003f;
    }

    private bool IsOver(float distanceSq)
    {
        return distanceSq > m_previousDistanceSqFromPass;
    }

    public bool IsFinished()
    {
        return m_passList == null || m_passList.Length == 0;
    }

    private Vector3 CurrentPass
    {
        get
        {
            if (m_passList == null)
                return m_creature.Position;
            // Example: a one-point path leaves index 1 past the end, so the agent's own position
            // is used, the distance is 0 and Update reports Arrived.
            if (m_currentPassIndex >= m_passList.Length)
                return m_creature.Position;
            return m_passList[m_currentPassIndex];
        }
    }

    public float RemainDistance
    {
        get
        {
            if (m_passList == null || m_passList.Length <= m_currentPassIndex)
                return 0f;

            // Unlike Update, this distance includes height.
            float distance = (m_passList[m_currentPassIndex] - m_creature.Position).magnitude;

            for (int i = m_currentPassIndex + 1; i < m_passList.Length; ++i)
            {
                Vector3 prev = m_passList[i - 1];
                Vector3 cur = m_passList[i];
                distance += (cur - prev).magnitude;
            }

            return distance;
        }
    }

    public float GetRotationY()
    {
        if (IsFinished())
            return m_creature.RotationY;

        Vector3 vec = (CurrentPass - m_creature.Position);
        vec.y = 0;
        vec.Normalize();
        return CommonMath.ToDegree(vec);
    }

    public void Stop()
    {
        m_passList = null;
    }
}
