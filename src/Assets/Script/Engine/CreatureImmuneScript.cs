/*
 * Lists the buff actions a creature is immune to, grouped into four kinds. Check finds the list
 * for an incoming action's kind and reports immunity when an entry there has the same BuffType.
 * The two effect-hiding flags are not read here.
 */
namespace Assets.Script.Engine
{
    using UnityEngine;

    public class CreatureImmuneScript : MonoBehaviour
    {
        public BuffAreaAction[] ImmuneAreaActions;
        public BuffMaintainAction[] ImmuneMaintainActions;
        public BuffToggleAction[] ImmuneToggleActions;
        public BuffTimingAction[] ImmuneTimingActions;

        [Tooltip("Hide Buff Cover Material")]
        public bool HideBossEffect;
        [Tooltip("Hide Buff Effect")]
        public bool HidePCEffect;

        /// <summary>
        /// Only BuffType is compared, not the action instance: any listed maintain action with the
        /// incoming BuffType makes Check return true. A kind outside the four cases, or a null
        /// list, returns false.
        /// </summary>
        public bool Check(IBuffAction action)
        {
            IBuffAction[] actions = null;
            switch (action.BuffActionType)
            {
                case BuffActionType.AreaAction:
                    actions = ImmuneAreaActions;
                    break;
                case BuffActionType.MaintainAction:
                    actions = ImmuneMaintainActions;
                    break;
                case BuffActionType.ToggleAction:
                    actions = ImmuneToggleActions;
                    break;
                case BuffActionType.TimingAction:
                    actions = ImmuneTimingActions;
                    break;
            }

            if (actions != null)
            {
                foreach (IBuffAction a in actions)
                {
                    if (action.BuffType == a.BuffType)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
