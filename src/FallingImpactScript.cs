/*
 * A trigger zone that pushes creatures along its facing. OnTriggerStay registers a creature that
 * is not the local player and can fall, once it is in one of the listed states. OnTriggerExit
 * unregisters it. Each FixedUpdate pushes every registered creature that is not lying down by
 * speed times the fixed delta. For example, with a speed of 7 and a 0.02 s step, the push is 0.14
 * units.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class FallingImpactScript : MonoBehaviour
{
    public float m_speed = 7f;

    private Vector2 m_dir;

    private void Awake()
    {
        // The push direction is taken from the Y rotation once in Awake, so rotating the object
        // later does not change it, although the facing set in FixedUpdate does follow the current
        // rotation.
        m_dir = m_speed * CommonMath.RotateToVec2(transform.rotation.eulerAngles.y);
    }
    /// <summary>
    /// Keyed by NetID, so each creature is registered once. It stays registered until it leaves the
    /// trigger, even if it recovers from the state that qualified it.
    /// </summary>
    private readonly Dictionary<NetID, CreatureScript> m_creatures = new Dictionary<NetID, CreatureScript>();

    private void OnTriggerStay(Collider other)
    {
        if (other is CharacterController)
        {
            return;
        }

        CreatureScript creature = null;

        if (other.CompareTag("Creature"))
            creature = other.gameObject.GetComponent<CreatureScript>();

        if (creature == null)
            return;

        if (creature.IsMySelf)
            return;

        if (creature.CanFall() == false)
            return;

        // 넉백중, 넉다운중, 그로기중, 추락중, 사망중
        if (m_creatures.ContainsKey(creature.NetID) == false)
        {
            if (creature.CurrentStateType == CreatureStateType.Knockback
                || creature.CurrentStateType == CreatureStateType.Knockdown
                || creature.CurrentStateType == CreatureStateType.GroggyDown
                || creature.CurrentStateType == CreatureStateType.Falling
                || creature.CurrentStateType == CreatureStateType.Dead)
            {
                m_creatures.Add(creature.NetID, creature);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other is CharacterController)
        {
            return;
        }

        CreatureScript creature = null;

        if (other.CompareTag("Creature"))
            creature = other.gameObject.GetComponent<CreatureScript>();

        if (creature == null)
            return;

        m_creatures.Remove(creature.NetID);
    }

    private void FixedUpdate()
    {

        var delta = Assets.Script.Engine.Engine.Instance.FixedDeltaTime * m_dir;

        var values = m_creatures.Values;
        foreach (var creature in values)
        {
            if (creature == null)
                continue;

            if (creature.IsLayDown)
                continue;

            if (creature.CurrentStateType != CreatureStateType.Falling)
            {
                // Creatures that are not already falling are turned to face opposite the push,
                // that is, back toward where the push comes from.
                creature.RotationY = transform.rotation.eulerAngles.y + 180f;
            }


            creature.Push(delta);
        }
    }

}
