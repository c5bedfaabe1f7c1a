/*
 * Packet carrying the Int32 index of a defence wave to start.
 */
using System;

namespace ServerLibrary.Packets
{
  public class DefenceStartWavePacket : IPacket
  {
    public Int32 WaveIndex;

    /// <summary>
    /// A parameterless constructor leaves WaveIndex at 0.
    /// </summary>
    public DefenceStartWavePacket(Int32 waveIndex)
    {
      WaveIndex = waveIndex;
    }

    public DefenceStartWavePacket()
    {
    }

    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.DefenceStartWave;
      }
    }

    #endregion
  }
}
