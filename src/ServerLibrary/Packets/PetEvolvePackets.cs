/*
 * Defines the pet evolve request, which names two pets by ItemID, and its reply, which carries a
 * result and a ClientUpdaterNotifyPacket.
 */
using System.Runtime.CompilerServices;


namespace ServerLibrary.Packets
{
	class PetEvolveRequestPacket : AbstractRequestPacket, IPacket
	{
		public PetEvolveRequestPacket() : base()
		{
		}

		public ItemID PetID1;
		public ItemID PetID2;

		public PacketID ID
		{
			get { return PacketID.PetEvolveRequest; }
		}
	}

	class PetEvolveConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PetEvolveConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		/// <summary>
		/// Nests a whole ClientUpdaterNotifyPacket as a field inside the reply.
		/// </summary>
		public ClientUpdaterNotifyPacket _ClientUpdater;

		public PacketID ID
		{
			get { return PacketID.PetEvolveConfirm; }
		}

		public bool IsSuccess
		{
			get { return true; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	} 
}
