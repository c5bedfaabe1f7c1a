/*
 * Packet that pairs the target creature's NetID with an Int32 Index for a transform.
 */
using System;
using System.Reflection.Emit;


namespace ServerLibrary.Packets
{
  public class CreatureTransformPacket : IPacket
  {
    /// <summary>
    /// 변신하려는 대상 Creature
    /// </summary>
    public NetID NetID;

    /// <summary>
    /// 어던 캐릭터이신가요?
    /// </summary>
    public Int32 Index;

    /// <summary>
    /// Copies both arguments into the public fields. The parameterless constructor leaves NetID at
    /// its default and Index at 0.
    /// </summary>
    public CreatureTransformPacket(NetID netID, Int32 index)
    {
      NetID = netID;
      Index = index;
    }

    public CreatureTransformPacket()
    {
    }

    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.CreatureTransform;
      }
    }
    #endregion
  }
}
