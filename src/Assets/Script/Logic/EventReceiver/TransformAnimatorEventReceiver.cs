/*
 * Starts a TransformAnimator when its single trigger event fires. The animator comes from the
 * inspector field or, failing that, from the same GameObject during Awake.
 */
using UnityEngine;

namespace Assets.Script.Logic.EventReceiver
{
    class TransformAnimatorEventReceiver : AbstractTriggerEventReceiver
    {
        private const string EventName = "TransformAnimatorEvent";

        [SerializeField]
        private TransformAnimator m_animator;

        private bool m_onTrigger;

        protected override void AwakeImpl()
        {
            // An animator assigned in the inspector wins; GetComponent runs only when none is set,
            // and it can still leave the field null.
            if (m_animator == null)
                m_animator = GetComponent<TransformAnimator>();
        }

        public override void TriggerActivate(Engine.CreatureScript activator, GameObject trigger, int eventIndex)
        {
            // If no animator was found, firing the event does nothing.
            if (m_animator != null)
            {
                m_animator.Start();

                if (!m_doOnce)
                    m_onTrigger = true;
            }
        }


        protected override string[] GetEventNames()
        {
            return new[] { EventName };
        }
    }
}
