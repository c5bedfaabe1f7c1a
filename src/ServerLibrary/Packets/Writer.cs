/*
 * Builds one outgoing packet in memory. Callers reserve a six-byte header, write the body with the
 * typed Write overloads, call WriteHeader, and then take the bytes from GetBuffer. The header
 * holds the ushort total length at offset 0 and a four-byte checksum of the body at offset 2.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace ServerLibrary.Packets
{
	public class Writer
	{
		private MemoryStream m_stream;
		private BinaryWriter m_writer;
		private Crc32 m_crc32 = null;

		public Writer()
		{
			this.m_stream = new MemoryStream();
			this.m_writer = new BinaryWriter(this.m_stream);
			this.m_crc32 = new Crc32();
		}

		public void ReserveHeaderSpace()
		{
			// Skips six bytes: two for the length and four for the checksum that WriteHeader fills
			// in later.
			this.m_writer.Seek (6, SeekOrigin.Begin);
		}

		public byte[] GetBuffer()
		{
			this.m_writer.Flush ();
			return this.m_stream.ToArray ();
		}

		public void WriteHeader()
		{
			// The total length includes the six header bytes. For a 10-byte body it is 16, and the
			// checksum covers those 10 body bytes.
			ushort length = (ushort)this.m_stream.Length;
			this.m_writer.Seek (0, SeekOrigin.Begin);
			this.m_writer.Write (length);
			this.m_writer.Flush ();

			byte[] buffer = this.m_stream.GetBuffer();
			byte[] bodyBuffer = new byte[length - 6];
			System.Array.Copy (buffer, 6, bodyBuffer, 0, length - 6);
			byte[] checkSum = m_crc32.ComputeHash (bodyBuffer);
			// Combines the first four hash bytes with byte 0 as the most significant. BinaryWriter
			// then stores that uint little-endian at offset 2, right after the length.
			uint checkSumInt = ((uint)checkSum [0] << 24) + ((uint)checkSum [1] << 16) + ((uint)checkSum [2] << 8) + ((uint)checkSum [3]);
			this.m_writer.Write (checkSumInt);
		}

		public void Write(byte value)
		{
			m_writer.Write(value);			
		}

		public void Write(sbyte value)
		{
			m_writer.Write(value);
		}

		public void Write(ushort value)
		{
			m_writer.Write(value);
		}

		public void Write(int value)
		{
			m_writer.Write(value);			
		}

		public void Write(short value)
		{
			this.m_writer.Write (value);
		}
		
		public void Write(long value)
		{
			this.m_writer.Write (value);
		}
		
		/// <summary>
		/// Writes a ushort UTF-8 byte count followed by the bytes. Null is written like the empty
		/// string, as a count of 0.
		/// </summary>
		public void Write(string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}
			
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			this.m_writer.Write((ushort)bytes.Length);
			this.m_writer.Write(bytes);
		}
		
		public void Write(float value)
		{
			this.m_writer.Write (value);
		}

		public void Write(Vector3 value)
		{
			this.m_writer.Write(value.x);
			this.m_writer.Write(value.y);
			this.m_writer.Write(value.z);
		}

		public void Write(bool value)
		{
			this.m_writer.Write (value);
		}

		public void Write(int[] values)
		{
			this.WriteArraySize (values);
			if (values == null)
			{
				return;
			}
			foreach (int value in values)
			{
				this.m_writer.Write (value);
			}
		}

		/// <summary>
		/// A null array gets size 0, so a reader sees it the same as an empty one.
		/// </summary>
		public void WriteArraySize(System.Array array)
		{
			if (array == null)
			{
				this.m_writer.Write ((ushort)0);
			} 
			else
			{
				this.m_writer.Write ((ushort)array.Length);
			}
		}

        /// <summary>
        /// Writes the raw bytes with no length prefix.
        /// </summary>
        public void Write(byte[] buffer)
		{
              m_writer.Write(buffer);
        }
	}
}
