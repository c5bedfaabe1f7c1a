/*
 * Dismisses other creatures that enter this trigger volume, passing 1.0 to Dismiss. It ignores
 * CharacterController colliders, objects not tagged Creature, objects without a CreatureScript and
 * the player's own creature.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace Assets.Script
{
    public class BermudaTriangleScript : MonoBehaviour
    {

        void OnTriggerEnter(Collider other)
        {
            if (other is CharacterController == true)
            {
                return;
            }
            
            if(other.CompareTag("Creature") == false)
            {
                return;
            }

            CreatureScript targetCreature = other.GetComponent<CreatureScript>();
            if (Util.IsNull(targetCreature))
            {
                return;
            }
            if (targetCreature.IsMySelf)
            {
                return;
            }

            targetCreature.Dismiss(1.0f);
        }
    	
    }
}
