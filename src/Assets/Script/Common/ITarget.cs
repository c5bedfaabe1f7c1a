/*
 * Describes anything a creature can target or notify: a network identity, several positions and
 * size measures, camera bone targeting, attack notifications, and death and falling state.
 * Extending ITransform adds a settable Position and RotationY.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Common
{
    public interface ITarget : ITransform
    {
        NetID NetID { get; }
        /// <summary>
        /// NetID is get-only; SetNetID changes it, taking a plain int.
        /// </summary>
        void SetNetID(int netID);
        string Name { get; }
        Vector3 RootPosition { get; }
        Vector3 StartPosition { get; }
        float Height { get; }
        float OriginalHeight { get; }
        bool Activate { get; set; }
        Transform Transform { get; }
        int Layer { get; }
        bool IsMySelf { get; set; }
        /// <summary>
        /// Both priorities default to 0, so a call giving only the bone, offset and time passes 0
        /// for each.
        /// </summary>
        void SetCameraTargetBone(string boneName, float heightOffset, float interpolationTime, int entryPriority = 0, int changePriority = 0);
        Vector3 CameraTargetPosition { get; }
        float Radius { get; }
        float Volume { get; }
        void OnAttackDetected(CreatureScript attacker, bool guardBreakable);
        CreatureType CreatureType { get; }
        bool IsDead { get; set; }
        bool IsFalling { get; }
        void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality limitLightQuality);
        Vector3 GetStatuePosition(NetID netID);
        int TargetPriority { get; set; }
        void NotifyIamAttackingWaiting(CreatureScript attacker);
        void NotifyIamAttackingMore(CreatureScript attacker);
        Vector3 Center { get; }
        bool SkipFpsCamera { get; set; }
    }
}
