/*
 * Forwards trigger exits to the GuildBattleBuffObjectScript on this object or a parent, so leaving
 * this outer collider is what removes a character from the buff zone.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script
{
    public class GuildBattleBuffObjectOuterTriggerScript : MonoBehaviour
    {
        private GuildBattleBuffObjectScript m_guildBattleBuffObjectScript;

        private void Awake()
        {
            m_guildBattleBuffObjectScript = gameObject.GetComponentInParent<GuildBattleBuffObjectScript>();
        }

        private void OnTriggerExit(Collider other)
        {
            if (other is CharacterController) return;

            CreatureScript creature = Util.GetPcFromCollider(other, false);
            if (creature == null) return;

            m_guildBattleBuffObjectScript.OnExitBuffZone(creature);
        }
    }
}
