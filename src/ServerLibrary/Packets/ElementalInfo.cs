/*
 * One elemental type plus an array of level and 64-bit experience entries.
 */
namespace ServerLibrary.Packets
{
	public struct ElementalInfo
	{
		public ElementalType ElementalType;
		public ElementalLevelInfo[] ElementalLevelInfos;
	}

	public struct ElementalLevelInfo
	{
		public int Level;
		public long Exp;
	}
}
