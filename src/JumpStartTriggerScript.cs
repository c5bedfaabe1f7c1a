/*
 * When a creature under local control enters this trigger and its type is listed, or the list is
 * empty, it jumps across to the position GetValidPosition returns for the destination.
 */
using UnityEngine;
using System.Linq;
using Assets.Script.Engine;

public class JumpStartTriggerScript : MonoBehaviour {
    public Transform m_destination;
    public CreatureType[] m_creatureTypes;

    void OnTriggerEnter(Collider other)
    {
        var creature = Util.GetCreatureFromCollider(other);
        if (creature == null)
            return;

        if (creature.IsUnderMyControl == false)
            return;

        if (m_creatureTypes.Length == 0 || m_creatureTypes.Contains(creature.CreatureType))
            creature.JumpAcross(creature.GetValidPosition(m_destination.position));
    }
}
