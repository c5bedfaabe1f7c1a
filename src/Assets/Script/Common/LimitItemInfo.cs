using System;



namespace Assets.Script.Common
{
    /// <summary>
    /// NONE is -1, so default(ELimitItemType) is FIRST, not NONE.
    /// </summary>
    public enum ELimitItemType
    {
        NONE = -1,
        FIRST = 0,               //일반
        SECOND = 1,              //기간제
    };

    /// <summary>
    /// A default struct has Type FIRST, Day 0 and FinishDay set to DateTime.MinValue.
    /// </summary>
    public struct LimitItemInfo
    {
        public int              ID;
        public ELimitItemType   Type;
        public int              Day;
        public DateTime         FinishDay;
    }
}
