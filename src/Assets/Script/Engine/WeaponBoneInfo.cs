/*
 * Serializable settings pairing a bone Transform with a direction, length and offset, plus a melee
 * deal radius and length rate.
 */
using System;
using UnityEngine;

namespace Assets.Script.Engine
{
    [Serializable]
    public class WeaponBoneInfo
    {
        public Transform m_bone;
        public Vector3   m_direction;
        public float     m_length;
        public float     m_offset;

        public float     m_meleeDealRadius;
        public float     m_meleeDealLengthRate;
    }
}
