namespace Assets.Script.Common
{
    /// <summary>
    /// 패키지 상품 자동폐쇄 방식의 종류. 특정 기간 후 폐쇄될지 여부.
    /// </summary>
    public enum ProductCloseType
    {
        /// <summary>
        /// None is 0 and is the default.
        /// </summary>
        None,
        Hour
    }
}
