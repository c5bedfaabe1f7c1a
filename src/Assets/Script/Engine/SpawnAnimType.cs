/*
 * Spawn animations: spawn variants 0–4, movement at 20–21, stand 30, AlreadyStand 100, UserDefine
 * 200.
 */
namespace Assets.Script.Engine
{
    public enum SpawnAnimType
    {
        spawn,
        spawn1,
        spawn2,
        spawn3,
        spawn4,
        run = 20,
        walk = 21,
        stand = 30, // 이차가
		AlreadyStand = 100,

	    UserDefine = 200,
    }
}
