/*
 * Reads primitive values in sequence from a byte array through a BinaryReader over a MemoryStream,
 * so each call advances one shared position and calls must follow the buffer's exact field order.
 * Every Read(out) overload forwards to the matching ReadX method. Multi-byte numbers are
 * little-endian, as BinaryReader reads them, and strings and Int32 arrays carry a UInt16 length
 * prefix.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class Reader
    {
        System.IO.MemoryStream m_stream;
        System.IO.BinaryReader m_reader;

        /// <summary>
        /// Reads start at index 0; reading past the end throws EndOfStreamException, except for the
        /// byte part of ReadString.
        /// </summary>
        public Reader( byte[] buffer )
        {
            m_stream = new System.IO.MemoryStream( buffer );
            m_reader = new System.IO.BinaryReader( m_stream );
        }

        public void Read( out UInt16 val )
        {
            val = ReadUInt16();
        }

        public UInt16 ReadUInt16()
        {
            return m_reader.ReadUInt16();
        }

        public void Read(out Int32 val )
        {
            val = ReadInt32();
        }

        public Int32 ReadInt32()
        {
            return m_reader.ReadInt32();
        }

        public void Read( out String val )
        {
            val = ReadString();
        }

        public String ReadString()
        {
            // The prefix counts UTF-8 bytes, not characters, so a string holds at most 65535
            // bytes; "héllo" is prefixed 6.
            UInt16 size = m_reader.ReadUInt16();
            // ReadBytes returns fewer bytes at the end of the buffer instead of throwing, so a
            // truncated string decodes shorter.
            byte[] buf = m_reader.ReadBytes( (Int32)size );
            return Encoding.UTF8.GetString( buf );
        }

        public void Read( out float val )
        {
            val = ReadFloat();
        }

        public float ReadFloat()
        {
            return m_reader.ReadSingle();
        }

        public void Read( out Vector3 val )
        {
            val = ReadVector3();
        }

        public Vector3 ReadVector3()
        {
            // Components are read in x, y, z order, twelve bytes in all.
            Single x = m_reader.ReadSingle();
            Single y = m_reader.ReadSingle();
            Single z = m_reader.ReadSingle();

            return new Vector3( x, y, z );
        }

        public void Read(out byte val )
        {
            val = ReadByte();
        }

        public byte ReadByte()
        {
            return m_reader.ReadByte();
        }

        public void Read(out sbyte val )
        {
            val = ReadSByte();
        }

        public sbyte ReadSByte()
        {
            return m_reader.ReadSByte();
        }

        public void Read(out bool val )
        {
            val = ReadBool();
        }

        public bool ReadBool()
        {
            // Reads one byte; any nonzero value gives true.
            return m_reader.ReadBoolean();
        }

        public Int32[] ReadInt32Array()
        {
            // A count of 0 yields an empty array, with nothing further consumed.
            var size = ReadArraySize();
            Int32[] result = new Int32[ size ];
            for ( int i = 0; i < size; i++ )
            {
                result[ i ] = m_reader.ReadInt32();
            }

            return result;
        }

        public void Read( out Int64 val )
        {
            val = ReadInt64();
        }

        public Int64 ReadInt64()
        {
            return m_reader.ReadInt64();
        }

        public void Read(out Int16 val )
        {
            val = ReadInt16();
        }

        public Int16 ReadInt16()
        {
            return m_reader.ReadInt16();
        }

        public UInt16 ReadArraySize()
        {
            return m_reader.ReadUInt16();
        }
    }
}
