/*
 * Where to spawn: the original spot, near the player, or near the target.
 */
namespace Assets.Script.Engine
{
    public enum SpawnPositionOption
    {
        Original,
        NearByPlayer,
        NearByTarget,
    }
}
