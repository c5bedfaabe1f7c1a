/*
 * Serializable pair holding a creature script and a dummy target script.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
    [System.Serializable]
    public struct DummyTarget
    {
        public CreatureScript m_monster;
        public DummyTargetScript m_dummy;
    }
}
