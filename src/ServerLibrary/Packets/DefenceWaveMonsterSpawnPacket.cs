/*
 * Defence wave spawn packet: pairs a spawn location and spawn index with the NetID of the spawned
 * monster.
 */
using System;

namespace ServerLibrary.Packets
{
  public class DefenceWaveMonsterSpawnPacket : IPacket
  {
    public Int32 SpawnLocation;
    public Int32 SpawnIndex;
    public NetID NetID;

    /// <summary>
    /// Assigns all three fields. The parameterless constructor leaves the Int32 fields at 0.
    /// </summary>
    public DefenceWaveMonsterSpawnPacket(Int32 spawnLocation, Int32 spawnIndex, NetID netID)
    {
      SpawnLocation = spawnLocation;
      SpawnIndex = spawnIndex;
      this.NetID = netID;
    }

    public DefenceWaveMonsterSpawnPacket()
    {
    }

    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.DefenceWaveMonsterSpawn;
      }
    }

    #endregion
  }
}
