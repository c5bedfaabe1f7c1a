namespace ServerLibrary
{
	/// <summary>
	/// Each constant repeats the first explicit value of one PacketID block. If a block's starting
	/// value changes in PacketID, the constant here must change too, or the ranges will disagree.
	/// </summary>
	public static class PacketIDIndex
	{
		//[Party]
		public const short PARTY_PUBLIC_PACKET_ID = 1000;

		//[Exploration]
		public const short EXPLORATION_START_PACKET_ID = 1100;

		//[Guild Battle]
		public const short GUILD_BATTLE_PACKET_ID = 1200;

		//[TreasureBox]
		public const short TREASUREBOX_START_PACKET_ID = 1300;

		//[Guild Store]
		public const short GUILD_START_PACKET_ID = 1400;

		/// <summary>
		/// Matches PetEvolveRequest, which is the start of the 1500 block.
		/// </summary>
		public const short PET_PACKET_ID = 1500;

		//[Guardian]
		public const short GUARDIAN_PACKET_ID = 1600;

		//[Rune]
		public const short SKILL_MASTERY_PACKET_ID = 1700;

		//[Use Item]
		public const short USE_ITEM_PACKET_ID = 1800;

		//[EquipmentSlot Group]
		public const short EQUIPMENT_SLOT_GROUP_PACKET_ID = 1900;

		//[Dispatch]
		public const short DISPATCH_PACKET_ID = 2000;

		//[Seal Book]
		public const short SEAL_BOOK_START_PACKET_ID = 2100;

		//[Proof Tower]
		public const short PROOF_TOWER_START_PACKET_ID = 2200;

		//[Mileage Reward]
		public const short MILEAGE_REWARD_START_PACKET_ID = 2300;

		//[Reply Protocol]
		public const short RELAY_START_PACKET_ID = 2400;

		//길드워페어
		public const short GUILD_WARFARE_START_PACKET_ID = 2500;

		//[AccrueReward]
		public const short ACCRUE_REWARD_PACKET_ID = 2600;

		//[Elemental]
		public const short ELEMENTAL_START_PACKET_ID = 2700;

		//Marble
		public const short MARBLE_START_PACKET_ID = 2800;
	}
}
