/*
 * Stamps each new request packet with a key from one static counter shared by all subclasses; keys
 * run 1 to 65535, then wrap back to 1, so 0 is never issued.
 */
using System;

namespace ServerLibrary.Packets
{
    public abstract class AbstractRequestPacket
    {
        public UInt16   RequestKey;

        protected AbstractRequestPacket()
        {
            if( UInt16.MaxValue == g_latestRequestKey )
            {
                g_latestRequestKey = 0;
            }
            ++g_latestRequestKey;

            RequestKey = g_latestRequestKey;
        }

        static UInt16 g_latestRequestKey = 0;
    }
}
