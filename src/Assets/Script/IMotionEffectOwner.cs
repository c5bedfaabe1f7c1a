/*
 * Contract for an owner of motion effects: a read-only root position and height, a hide check, and
 * an attach call that returns an effect handle.
 */
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script
{
    public interface IMotionEffectOwner
    {
        Vector3 RootPosition 
        { 
            get; 
        }

        float Height 
        { 
            get; 
        }

        bool IsHide(CreatureHide effect);

        IEffectHandle AttachEffect(EffectAttachInfo attachInfo);
    }
}
