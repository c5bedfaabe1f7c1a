/*
 * Links one dynamic option value ID to a byte position.
 */
namespace ServerLibrary.Packets
{
	public struct DynamicOption
	{
		public ItemDynamicOptionID DynamicOptionValueID;
		public byte OptionValuePosition;
	}
}
