/*
 * Socket wrapper contract offering close, packet delivery, Begin/End receive and send pairs, and a
 * Cipher. Each Begin call returns an IAsyncResult, which the callback hands to the matching End
 * call.
 */
using System;
using System.Net.Sockets;

namespace ServerLibrary.Packets
{
    public interface ISocketController
    {
        void Close();
        void OnPacketReceived(IPacket packet);


		IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback);
        int EndReceive(IAsyncResult asyncResult);

		IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback);
		int EndSend(IAsyncResult asyncResult);

        Cipher Cipher { get; }

    }
}
