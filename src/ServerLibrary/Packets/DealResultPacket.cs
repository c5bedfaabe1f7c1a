/*
 * Carries the result of a hit on one creature: its position and facing, defeat and groggy types,
 * range and stand flags, and a knockdown duration stored as a scaled integer.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace ServerLibrary.Packets
{
    public class DealResultPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public DefeatType DefeatType;
        public GroggyType GroggyType;
        public int KnockdownTimeMan;
        public bool IsLongRange;
        public bool StandImmediate;
		public bool FreezeHighPriority;

		#region Constructor
        
		/// <param name="netId">client's net id</param>
		/// <param name="knockdownTime">in second</param>
        public DealResultPacket(NetID netId, Vector3 position, float rotationY, DefeatType defeatType, GroggyType groggyType, bool isLongRange, float knockdownTime = 0, bool standImmediate = false, bool freezeHighPriority = false)
        {
            NetID = netId;
            Position = position;
            RotationY = rotationY;
            DefeatType = defeatType;
            GroggyType = groggyType;
            IsLongRange = isLongRange;
            StandImmediate = standImmediate;
            // Seconds are stored in units of 1/10000 s and truncated toward zero, so 1.5 s becomes
            // 15000 and 0.00005 s becomes 0.
            KnockdownTimeMan = (int)(knockdownTime * 10000);
			FreezeHighPriority = freezeHighPriority;
		}

        public DealResultPacket()
        {

        }

		#endregion

        /// <summary>
        /// Converts back to seconds, so 15000 reads as 1.5. Precision finer than 0.0001 s is lost
        /// when packing and does not come back.
        /// </summary>
        public float KnockdownTime
        {
            get { return KnockdownTimeMan / 10000.0f; }
        }
        #region IPacket Implementation

        public PacketID ID { get { return PacketID.DealResult; } }

        #endregion
    }
}
