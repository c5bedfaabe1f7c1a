namespace Assets.Script.Common
{
    /// <summary>
    /// None is -1, so default(MapLevel) is Easy.
    /// </summary>
    public enum MapLevel
    {
        /// <summary>
        /// 맵 난이도 없음
        /// </summary>
        None = -1,

        /// <summary>
        /// 쉬움
        /// </summary>
        Easy,

        /// <summary>
        /// 보통
        /// </summary>
        Normal,

        /// <summary>
        /// 어려움
        /// </summary>
        Hard
    }
}
