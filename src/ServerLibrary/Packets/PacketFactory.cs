/*
 * Maps each PacketID to a generic PacketStreamer built for the packet class with that ID, then
 * uses the map to turn bytes into packets and packets into bytes. The static constructor fills the
 * map once, by reflection, before either method first runs. Decoding reads a 16-bit ID and hands
 * the rest of the reader to that ID's streamer; encoding looks up the streamer by the packet's own
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class PacketHeaderException : ApplicationException
    {
        readonly PacketID m_packetID;

        public PacketHeaderException(PacketID packetID)
        {
            m_packetID = packetID;
        }

        public override string Message
        {
            get { return "Not Implemented Packet ID: " + m_packetID; }
        }
    }

    public static class PacketFactory
    {
        static readonly Dictionary<PacketID, IPacketStreamer> m_packetStreamers;

        static PacketFactory()
        {
            m_packetStreamers = new Dictionary<PacketID, IPacketStreamer>();
            try
            {
                Type packetInterfaceType = typeof(IPacket);
                Assembly assembly = Assembly.GetAssembly(packetInterfaceType);
                foreach (Type type in assembly.GetTypes())
                {
                    // Only concrete types implementing IPacket get a streamer; plain data classes
                    // such as ExplorationRanking fall out here.
                    if (type.IsAbstract || type.IsInterface || !packetInterfaceType.IsAssignableFrom(type))
                    {
                        continue;
                    }

                    if (type.GetConstructor(Type.EmptyTypes) == null)
                    {
                        string errorMessage = string.Format("Packet {0} Should have parameterless constructor",
                            type.Name);
                        Debug.LogError(errorMessage);
                        continue;
                    }

                    Type packetStreamerGenericType = typeof(PacketStreamer<>).MakeGenericType(type);
                    IPacketStreamer packetStreamer = (IPacketStreamer)Activator.CreateInstance(packetStreamerGenericType);
                    // A throwaway instance is built just to read ID, so ID must not depend on
                    // constructor arguments.
                    PacketID packetID = ((IPacket)Activator.CreateInstance(type)).ID;
                    // Add throws on a duplicate ID; because the catch sits outside the loop, every
                    // type after that point stays unregistered.
                    m_packetStreamers.Add(packetID, packetStreamer);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        public static IPacket Create(byte[] buffer)
        {
            return Create(new Reader(buffer));
        }

        public static IPacket Create(Reader reader)
        {
            PacketID packetID = (PacketID)reader.ReadInt16();
            // An ID with no registered streamer makes the dictionary indexer throw
            // KeyNotFoundException.
            return m_packetStreamers[packetID].Create(packetID, reader);
        }

        public static byte[] GetBytes(IPacket packet)
        {
            return m_packetStreamers[packet.ID].GetBytes(packet);
        }
    }
}
