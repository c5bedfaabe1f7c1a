/*
 * Defines three monster electric-shock packets. The first is a request naming the shocked target,
 * an origin, the attacker and a depth. The second is a request to end the shock for a target and
 * attacker. The third is the received shock, adding position, Y rotation and an optional maintain
 * time. Each has an empty constructor and one that fills every field, and reports a fixed packet
 * ID.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// 감전 당하는 몬스터 요청 패킷
	/// </summary>
	public class RequestElectricShockPacket : IPacket
	{
		public NetID NetID;
		public NetID OriginNetID;
		public NetID AttackerNetID;
		public int Depth;

		/// <summary>
		/// Arguments map one-to-one onto the fields, in declaration order; the third parameter sets
		/// AttackerNetID.
		/// </summary>
		public RequestElectricShockPacket(NetID netID, NetID originNetID, NetID attacketNetID, int depth)
		{
			NetID = netID;
			OriginNetID = originNetID;
			AttackerNetID = attacketNetID;
			Depth = depth;
		}

		/// <summary>
		/// Leaves every field at its type's default, with Depth as 0.
		/// </summary>
		public RequestElectricShockPacket()
		{
		}

		public PacketID ID
		{
			get { return PacketID.RequestElectricShock; }
		}
	}

	public class RequestElectricShockEndPacket : IPacket
	{
		public NetID NetID;
		public NetID AttackerNetID;

		public RequestElectricShockEndPacket()
		{
		}

		public RequestElectricShockEndPacket(NetID netID, NetID attackerNetID)
		{
			NetID = netID;
			AttackerNetID = attackerNetID;
		}

		public PacketID ID
		{
			get { return PacketID.RequestElectricShockEnd; }
		}
	}
	
	/// <summary>
	/// 감전 당하는 몬스터 패킷 수신
	/// </summary>
	public class ElectricShockPacket : IPacket
	{
		public NetID NetID;
		public Vector3 Position;
		public float RotationY;
		public NetID OriginNetID;
		public NetID AttackerNetID;
		public int Depth;
		/// <summary>
		/// Pairs with MaintainTime, which is stored whether or not this flag is true.
		/// </summary>
		public bool UseMaintainTime;
		public float MaintainTime;

		public ElectricShockPacket()
		{
		}

		public ElectricShockPacket(NetID netID, Vector3 position, float rotationY, NetID originNetID, NetID attackerNetID, int depth, bool useMaintainTime, float maintainTime)
		{
			NetID = netID;
			Position = position;
			RotationY = rotationY;
			OriginNetID = originNetID;
			AttackerNetID = attackerNetID;
			Depth = depth;
			UseMaintainTime = useMaintainTime;
			MaintainTime = maintainTime;
		}

		public PacketID ID
		{
			get { return PacketID.ElectricShock; }
		}
	}
}
