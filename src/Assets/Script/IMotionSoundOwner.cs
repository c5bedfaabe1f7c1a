/*
 * Exposes one read-only creature audio volume to motion sound playback.
 */
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script
{
    public interface IMotionSoundOwner
    {
        float AudioVolumeForCreature
        {
            get; 
        }
    }
}
