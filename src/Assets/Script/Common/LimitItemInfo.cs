using System;



namespace Assets.Script.Common
{
    /// <summary>
    /// A default struct has Type Limit, Day 0 and FinishDay set to DateTime.MinValue.
    /// </summary>
    public struct LimitItemInfo
    {
        public int              ID;
        public ELimitItemType   Type;
        public int              Day;
        public DateTime         FinishDay;
    }
}
