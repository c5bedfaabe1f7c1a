/*
 * Defines groggy, guard and guardian-reborn packets, each reporting a fixed PacketID. The guard
 * and skill-fail packets carry a Unity Vector3 position and a float Y rotation next to the actor's
 * NetID. The reborn request derives AbstractRequestPacket, and its confirm implements
 * ISuccessCheckPacket.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
#region RaidPackets
	public class GroggyRaidPacket : IPacket
	{
		public NetID NetID;


		public GroggyRaidPacket( NetID netId )
		{
			NetID = netId;
		}
		public GroggyRaidPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GroggyRaid;
			}
		}
	}
#endregion

#region GuardPackets
	public class GuardStartPacket : IPacket
	{
		public NetID NetID;
		public Vector3 Position;
		public float RotationY;


		public GuardStartPacket( NetID netId, Vector3 position, float rotationY )
		{
			NetID = netId;
			Position = position;
			RotationY = rotationY;
		}
		public GuardStartPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuardStart;
			}
		}
	}

	public class GuardCounterPacket : IPacket
	{
		public NetID NetID;
		public Vector3 Position;
		public float RotationY;
		/// <summary>
		/// A second NetID, kept apart from the NetID of the guarding actor.
		/// </summary>
		public NetID AttackerNetID;


		public GuardCounterPacket( NetID netID, Vector3 position, float rotationY, NetID attackerNetID )
		{
			NetID = netID;
			Position = position;
			RotationY = rotationY;
			AttackerNetID = attackerNetID;
		}
		public GuardCounterPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GuardCounter;
			}
		}
	}

	public class GroggySkillFailPacket : IPacket
	{
		public NetID NetID;
		public Vector3 Position;
		public float RotationY;


		public GroggySkillFailPacket( NetID netID, Vector3 position, float rotationY )
		{
			NetID = netID;
			Position = position;
			RotationY = rotationY;
		}
		public GroggySkillFailPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GroggySkillFail;
			}
		}
	}
#endregion

#region GuardianReborn
	/// <summary>
	/// Internal, unlike the public packets around it, and adds no fields beyond what
	/// AbstractRequestPacket provides.
	/// </summary>
	class GuardianRebornRequestPacket : AbstractRequestPacket, IPacket
	{
		public GuardianRebornRequestPacket()
		{
		}

		public PacketID ID { get { return PacketID.GuardianRebornRequest; } }
	}

	class GuardianRebornConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		/// <summary>
		/// Nested notify payload; it stays null unless assigned after construction.
		/// </summary>
		public ClientUpdaterNotifyPacket _ClientUpdater;

		public GuardianRebornConfirmPacket()
		{
		}

		public PacketID ID { get { return PacketID.GuardianRebornConfirm; } }
		/// <summary>
		/// Returns true whatever Result holds, so callers using ISuccessCheckPacket always treat
		/// this confirm as succeeded, while MessageIndex still reports the Result number.
		/// </summary>
		public bool IsSuccess { get { return true; } }

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}
#endregion
}
