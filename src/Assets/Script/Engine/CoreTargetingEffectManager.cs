/*
 * Shows or hides a core-targeting effect above one creature and sends the server a packet for each
 * change. ShowHide is idempotent: a packet goes out only when the effect is actually created or
 * destroyed. Dispose removes the effect locally without sending a packet.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine.Effect;

namespace Assets.Script.Engine
{
    public class CoreTargetingEffectManager
    {
        public CoreTargetingEffectManager(CreatureScript creatureScript)
        {
            m_creature = creatureScript;
        }

        public void ShowHide(bool value)
        {
            if (value)
            {
                if (m_effectHandle == null)
                {
                    var ai = new EffectAttachInfo(Engine.Instance.CoreTargetingEffect)
                    {
                        Important = true
                    };

                    // The effect sits at the creature's Height above its origin.
                    ai.SetLocalCoordTransform(new UnityEngine.Vector3(0, m_creature.Height, 0), false);

                    m_effectHandle = m_creature.AttachEffect(ai);
                    m_creature.SendPacket(new ShowHideCoreTargetingEffectPacket(m_creature.NetID, true));
                }
            }
            else
            {
                // Hiding with no effect attached does nothing and sends nothing.
                if (m_effectHandle != null)
                {
                    m_effectHandle.Destroy(false);
                    m_effectHandle = null;
                    m_creature.SendPacket(new ShowHideCoreTargetingEffectPacket(m_creature.NetID, false));
                }
            }
        }

        public void Dispose()
        {
            if (m_effectHandle != null)
            {
                m_effectHandle.Destroy(false);
                m_effectHandle = null;
            }
        }

        private readonly CreatureScript m_creature;
        private IEffectHandle m_effectHandle;
    }
}
