/*
 * Seven event kinds numbered 0 to 6, with Escort as the default.
 */
namespace Assets.Script
{
    public enum EventType { Escort, UseSkill, Spawn, MoveToDummy, Buff, RunAway, Animation };
}
