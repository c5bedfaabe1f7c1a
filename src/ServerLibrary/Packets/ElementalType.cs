namespace ServerLibrary.Packets
{
	// ElementalType - Monster.xml / ElementalType_Monster.xml / ElementalType_Player.xml / Creature.xml / ElementalType.xml

	public enum ElementalType : int
	{
		/// <summary>
		/// Real elements are 0 to 2. Max is 3, the count that comes after them, and None is -1,
		/// which lies outside that range.
		/// </summary>
		None = -1,
		FireElemental = 0,  // 경험 / 전의 / 체력
		WaterElemental = 1, // 흡혈 / 저항 / 인내
		WoodElemental = 2,  // 회피 / 전환 / 기력
		Max = 3,
	}
}
