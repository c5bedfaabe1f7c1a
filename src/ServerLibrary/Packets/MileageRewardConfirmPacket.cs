/*
 * Response packet tagged PacketID.MileageRewardConfirm, carrying a result code, a point total, a
 * reward step and mail entries. IsSuccess is true only when Result is SUCCESS, and MessageIndex is
 * the result's numeric value.
 */
namespace ServerLibrary.Packets
{
	public class MileageRewardConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}

		public ResultType Result;
		public int MileagePoint;
		public byte MileageRewardStep;
		public MailBoxInfo[] MailBoxInfos;

		#region implemented abstract members of IPacket
		public PacketID ID { get { return PacketID.MileageRewardConfirm; } }
		#endregion

		#region implemented members of ISuccessCheckPacket
		public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
		public int MessageIndex { get { return (int)Result; } }
		#endregion
	}
}
