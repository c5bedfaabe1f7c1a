/*
 * ITypeIO handlers for two composite shapes: a whole packet nested inside another packet, and a
 * one-dimensional array whose elements use the TypeIOFactory handler for the element type.
 * ArrayTypeIO gets a correctly typed array from the element handler's CreateArray before it fills
 * the array.
 */
using System;
using System.Text;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class PacketTypeIO : ITypeIO
    {
        private readonly Type m_packetType;

        public PacketTypeIO(Type packetType)
        {
            m_packetType = packetType;
        }

        #region ITypeIO 멤버

        public object Read(Reader reader)
        {
            // packet length
            reader.ReadInt16();
            // The length value just read is not kept; PacketFactory.Create parses the bytes that
            // follow it.
            return PacketFactory.Create(reader);
        }

        public void Write(Writer writer, object value)
        {
            IPacket packet = (IPacket)value;
            byte[] bytes = PacketFactory.GetBytes(packet);
            writer.Write(bytes);
        }

        public Array CreateArray(int length)
        {
            return Array.CreateInstance(m_packetType, length);
        }

        #endregion
    }

	public class ArrayTypeIO : ITypeIO
	{
        private readonly ITypeIO m_innerTypeIO;

		public ArrayTypeIO(Type innerType)
		{
            m_innerTypeIO = TypeIOFactory.Create(innerType);
		}

        public object Read(Reader reader)
        {
            // The size comes first as an unsigned 16-bit count, then one encoding per element; for
            // example, 3 is followed by three elements. Write emits the same layout.
            ushort length = reader.ReadArraySize();
            var array = m_innerTypeIO.CreateArray(length);

            for (int i = 0; i < length; i++)
            {
                var value = m_innerTypeIO.Read(reader);
                array.SetValue(value, i);
            }

            return array;
        }

        public void Write(Writer writer, object value)
        {
            Array array = (Array)value;
            writer.WriteArraySize(array);

            foreach (object member in array)
            {
                m_innerTypeIO.Write(writer, member);
            }
        }

        public Array CreateArray(int length)
        {
            // Reached when an array's elements are themselves arrays, so reading a T[][] throws
            // here.
            throw new Exception("TypeIO Array of Array is not Implemented");
        }
    }

}
