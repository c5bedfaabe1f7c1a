/*
 * Money change for one money type, with 64-bit update and total amounts.
 */
using System;

namespace ServerLibrary.Packets
{
    public class ClientUpdaterMoney
    {
        public MONEY_TYPE _MType;
        public Int64 _UpdateMoney;
        public Int64 _TotalMoney;
    }
}
