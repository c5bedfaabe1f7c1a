using System;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// Receives exactly the asked number of bytes into m_buffer, in as many socket reads as it
	/// takes, then calls OnReceiveCompleted. A read of 0 bytes (the other side closed) or a socket
	/// error closes the connection.
	/// </summary>
	abstract class AbstractReceiver
	{
		protected readonly PacketReceiver m_packetReceiver;
		protected byte[] m_buffer;
		int m_receivedLength;

		protected AbstractReceiver(PacketReceiver packetReceiver)
		{
			this.m_packetReceiver = packetReceiver;
		}

		public void StartReceive(int size)
		{
			this.m_buffer = new byte[size];
			this.m_receivedLength = 0;

			if (size == 0)
			{
				this.OnReceiveCompleted();
				return;
			}

			this.BeginReceive();
		}

		void BeginReceive()
		{
			try
			{
				this.m_packetReceiver.BeginReceive(this.m_buffer, this.m_receivedLength, this.m_buffer.Length - this.m_receivedLength, this.ReceiveCallback);
			}
			catch
			{
				this.m_packetReceiver.Close();
			}
		}

		void ReceiveCallback(IAsyncResult asyncResult)
		{
			int length;
			try
			{
				length = this.m_packetReceiver.EndReceive(asyncResult);
			}
			catch
			{
				this.m_packetReceiver.Close();
				return;
			}

			if (length <= 0)
			{
				this.m_packetReceiver.Close();
				return;
			}

			this.m_receivedLength += length;
			if (this.m_receivedLength < this.m_buffer.Length)
			{
				this.BeginReceive();
				return;
			}

			this.OnReceiveCompleted();
		}

		protected abstract void OnReceiveCompleted();
	}
}
