namespace Assets.Script.Engine
{
	/// <summary>
	/// Values are grouped by thousands: 0 to 2 are characters, 1000 to 1004 are monster ranks, and
	/// other kinds start new thousands.
	/// </summary>
	public enum CreatureType
	{
		Player               = 0,	//	Caution! Do not reset their value
		Friend        	     = 1,	//	Caution! Do not reset their value
		VillageNPC           = 2,	//	Caution! Do not reset their value
		/// <summary>
		/// Boss ranks follow at 1001 to 1004; a new rank should take 1005 to stay inside the
		/// monster block.
		/// </summary>
		Monster              = 1000, //	Caution! Do not reset their value
		SemiBossMonster		 = 1001, //	Caution! Do not reset their value
		BossMonster          = 1002, //	Caution! Do not reset their value
		RaidBossMonster      = 1003, //	Caution! Do not reset their value
		ChapterBossMonster   = 1004, //	Caution! Do not reset their value
		Statue               = 2000, //	Caution! Do not reset their value
		GoldenToad           = 3000, //	Caution! Do not reset their value
		CrashObject          = 4000, //	Caution! Do not reset their value
		Tank                 = 5000, //	Caution! Do not reset their value
		// Other names callers use for the player type.
		MyPlayer             = Player,
		User                 = Player,
		USER                 = Player,
		My                   = Player,
		Character            = Player,
		PlayerCharacter      = Player,
		Leader               = Player,
		Creature             = Player,
		EchoClone            = 6000,
		TaskZone             = 7000,
		Invalid              = -1,
		Null                 = Invalid,
	}
}
