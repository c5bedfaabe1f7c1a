/*
 * Marks a point where non-monster creatures finish their rescue. On start it can guide players
 * toward the spot through Util.AutoGoToPlayers, keyed by this object's NetID. When the player
 * walks in, that guidance is stopped with the same NetID. When another rescued creature walks in,
 * it can be dismissed after a delay.
 */
using Assets.Script.Engine;
using UnityEngine;
using Engine = Assets.Script.Engine;

public class RescuePointScript : NetIDScript
{
    public bool m_hideIndicator;

    public bool m_dismissWhenEnter;

    public float m_dismissDelay;

    private void Start()
    {
        if (!m_hideIndicator && Engine.Engine.Instance.Player != null)
        {
            // The NetID is the key for the guidance, so an invalid one logs an error and skips
            // starting it.
            if (NetID == ServerLibrary.Packets.NetID.Invalid)
            {
                Debug.LogError("Auto Go To NetID is invalid : " + name);
                return;
            }

            Util.AutoGoToPlayers(NetID, transform.position, true);
        }
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // Collisions from CharacterController colliders are ignored; only other collider types
        // reach the tag and component checks.
        if (other is CharacterController) return;

        if (!other.CompareTag("Creature")) return;

        var creature = other.gameObject.GetComponent<CreatureScript>();

        if (Util.IsNull(creature)) return;
        if (CreatureTypeHelper.IsMonsterType(creature.CreatureType)) return;

        // This is set for every non-monster creature that enters, including the player.
        creature.RescueCompleted = true;

        if (Engine.Engine.Instance.Player != null && creature.NetID == Engine.Engine.Instance.Player.NetID)
        {
            if (Engine.Engine.Instance.Player != null)
            {
                Util.StopGoToPlayers(NetID);
            }
        }
        else if (m_dismissWhenEnter)
        {
            // Dismissal applies only to creatures already flagged Rescued, and only when
            // m_dismissWhenEnter is set.
            if (creature.Rescued)
            {
                creature.Dismiss(m_dismissDelay);
            }
        }
    }
}
