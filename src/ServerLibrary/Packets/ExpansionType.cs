namespace ServerLibrary.Packets
{
	// 아이템 확장 타입
	public enum ExpansionType : int 
	{
		/// <summary>
		/// Slot expansion kinds. 0 is for items and 1 is for pets.
		/// </summary>
		EXPANSION_TYPE_ITEM = 0,	// 아이템 슬롯 확장
		EXPANSION_TYPE_PET = 1,		// 펫 슬롯 확장
	}
}
