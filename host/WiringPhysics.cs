// The colliders the game's 3D prefabs and scenes carry, which touches pick (rays on the "Creature" layer) and trigger
// zones meet: each creature's body, the camp's halidom, the village's and the training ground's gates.
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // A creature's prefab is tagged and layered "Creature" with a capsule around its body, its pivot at its feet
        // (the code reads the tag on a touched or zone-entering collider and the CreatureScript on the same object);
        // the size is a guess: 1 across, 2 high. A blank creature filled into another's field (under it) is no body.
        // It also carries the CharacterController the creature's push logic reads (GetComponent in its init) and
        // trigger zones skip; carried so, the body meets trigger zones. The classes' characters (DataManager's
        // m_creatures) walk by push at a guessed speed, 2 walking and 5 running a second: the engine stand-in plays
        // no animation's root motion, by which they would otherwise move.
        static readonly bool s_creatureBody = For("CreatureScript", c =>
        {
            var creature = (CreatureScript)c;
            if (creature.transform.parent != null)
                return;
            creature.gameObject.tag = "Creature";
            creature.gameObject.layer = LayerMask.NameToLayer("Creature");
            creature.gameObject.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
            creature.gameObject.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
            if (creature.name.StartsWith("creatures"))
            {
                creature.m_moveByPush = true;
                creature.m_walkSpeed = 2f;
                creature.m_runSpeed = 5f;
            }
        });

        // The training ground's scene: where the player enters it and the village's point it leaves to (back there
        // after its gate; both guessed: the ground's middle, and 4 short of the village's gate facing away from it).
        static readonly bool s_trainingGround = For("VillageBattleZoneLogicScript", logic =>
        {
            SceneKit.Set(logic, "m_enterTransform", new GameObject("EnterPoint").transform);
            var exit = new GameObject("ExitPoint").transform;
            exit.position = new Vector3(0f, 0f, -4f);
            SceneKit.Set(logic, "m_exitTransform", exit);
        });

        // The halidom's blessing choice: its buttons' On Click is OnClickButton (not the general OnButtonClick).
        static readonly bool s_blessSelect = For("BlessSelectDialog", dialog =>
        {
            foreach (string button in new[] { "m_bless1Button", "m_bless2Button", "m_closseButton" })
                Click(dialog, button, "OnClickButton");
        });

        /// <summary>
        /// What a level's scene holds to be touched or walked into: the camp's halidom (a village NPC with its
        /// HalidomScript), the village's gate to the training ground and the training ground's gate back. The places are
        /// guesses: a few steps in front of where the player stands at the start.
        /// </summary>
        public static void Touchables(string logicScript)
        {
            switch (logicScript)
            {
                case "CampFireLogicScript":
                    var halidom = SceneKit.Prefab("Assets.Script.Engine.CreatureScript", "Halidom") as CreatureScript;
                    if (halidom == null)
                        return;
                    halidom.m_creatureType = CreatureType.VillageNPC;
                    if (halidom.GetComponents<HalidomScript>().Length == 0)
                        UnityEngine.Host.AddFilled(halidom.gameObject, typeof(HalidomScript));
                    Object.Instantiate(halidom.gameObject, new Vector3(2f, 0f, 4f), Quaternion.identity).name = "Halidom";
                    break;
                case "VillageLogicScript":
                    Gate("BattleZone", VillageTriggerType.BattleZone);
                    break;
                case "VillageBattleZoneLogicScript":
                    Gate("VillageGate", VillageTriggerType.Village);
                    break;
            }
        }

        // A zone the player walks into: a trigger box on the "Trigger" layer, 40 wide, 10 ahead of the start as the camera looks (-z).
        static void Gate(string name, VillageTriggerType type)
        {
            var gate = new GameObject(name);
            gate.layer = LayerMask.NameToLayer("Trigger");
            gate.transform.position = new Vector3(0f, 1f, -10f);
            var zone = gate.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            zone.size = new Vector3(40f, 4f, 4f);
            gate.AddComponent<VillageTriggerScript>().m_triggetType = type;
        }
    }
}
