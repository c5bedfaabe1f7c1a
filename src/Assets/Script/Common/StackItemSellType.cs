namespace Assets.Script.Common
{
    #region 판매 가능 타입

    /// <summary>
    /// Byte-sized: GRADE 0, SINGLE 1.
    /// </summary>
    public enum StackItemSellType : byte
    {
        /// <summary>
        /// 일괄 판매
        /// </summary>
        GRADE,

        /// <summary>
        /// 개별 판매
        /// </summary>
        SINGLE,
    }
    #endregion
}
