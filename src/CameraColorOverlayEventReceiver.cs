/*
 * Drives a full-screen color overlay on the engine camera when its "Color Overlay" event fires.
 * TriggerActivate sets the direction and pass count from m_type and resets the timer. Update then
 * ramps the alpha of m_color over m_sequenceTime, flips direction for a second pass on InOut and
 * OutIn, holds for m_keepTime after the last pass and then turns the overlay off.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;

    public class CameraColorOverlayEventReceiver : AbstractTriggerEventReceiver
    {
        const string CameraColorOverlayEventName = "Color Overlay";

        bool m_onTrigger;
        float m_time;
        /// <summary>
        /// Passes still to run after the current one: 0 for In and Out, 1 for InOut and OutIn.
        /// </summary>
        int m_count;
        /// <summary>
        /// False ramps alpha from 0 to 1; true ramps it from 1 to 0.
        /// </summary>
        bool m_reverse;

        public _Type m_type = _Type.In;
        public Color m_color = new Color();
        public float m_sequenceTime = 0.0f;
        public float m_keepTime = 0.0f;

        protected override void AwakeImpl()
        {
        }

        public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
        {
            ICameraScript camScript = Assets.Script.Engine.Engine.Instance.Camera;
            if (camScript != null)
            {
                switch (m_type)
                {
                    case _Type.In:
                        m_reverse = false;
                        m_count = 0;
                        break;
                    case _Type.Out:
                        m_reverse = true;
                        m_count = 0;
                        break;
                    case _Type.InOut:
                        m_reverse = false;
                        m_count = 1;
                        break;
                    case _Type.OutIn:
                        m_reverse = true;
                        m_count = 1;
                        break;
                }
                m_onTrigger = true;
                m_time = 0.0f;

                // Starts fully transparent, so nothing shows before the first Update.
                camScript.ColorOverlay(new Color(0.0f, 0.0f, 0.0f, 0.0f), true);
            }
        }

        void Update()
        {
            if (m_onTrigger == true)
            {
                m_time += Assets.Script.Engine.Engine.Instance.DeltaTime;

                ICameraScript camScript = Assets.Script.Engine.Engine.Instance.Camera;
                if (m_time <= m_sequenceTime)
                {
                    // Example: m_sequenceTime 2 and m_time 0.5 give alpha 0.25, or 0.75 when
                    // reversed.
                    float nt = m_time / m_sequenceTime;
                    nt = Math.Min(1.0f, nt);

                    float rnt = 1.0f - nt;
                    if (m_reverse == true)
                    {
                        m_color.a = rnt;
                    }
                    else
                    {
                        m_color.a = nt;
                    }
                    camScript.ColorOverlay(m_color, true);
                }
                else
                {
                    if (m_count == 0)
                    {
                        // The hold time applies only after the last pass; at a pass boundary the
                        // timer restarts at once.
                        if (m_time > m_sequenceTime + m_keepTime)
                        {
                            m_onTrigger = false;
                            camScript.ColorOverlay(Color.black, false);
                        }
                    }
                    else
                    {
                        // The overlay is not updated on this frame; because the direction flips,
                        // the next pass starts from the alpha the last one ended on.
                        m_time = 0.0f;
                        --m_count;

                        m_reverse = !m_reverse;
                    }
                }
            }
        }

        protected override string[] GetEventNames()
        {
            return new[] { CameraColorOverlayEventName };
        }
    
    public enum _Type
    {
        In,
        Out,
        InOut,
        OutIn,
    }
}
