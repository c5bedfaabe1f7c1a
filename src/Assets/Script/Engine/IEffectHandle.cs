
/*
 * Declares a handle to an effect's GameObject that can destroy it, kill its particles, scale its
 * timer, particle and effect speeds, move it, and show or hide it.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public interface IEffectHandle
    {
        void Destroy(bool destroyNow = false);
        bool TryKillAllParticles();
        void ChangeTimerDestructSpeed(float animationSpeed);
        void ChangeParticlesSpeed(float animationSpeed);
        void ChangeEffectsSpeed(float animationSpeed);
        bool ActiveSelf { get; }

        Vector3 Position { get; set; }
        Quaternion Rotation { get; set; }

        void SetActive(bool active);
        void Hide(bool hide);

        GameObject EffectInstance { get; }
    }
}
