namespace Assets.Script.Common
{
    public enum TopGoodsBarType
    {
        /// <summary>
        /// NormalType is 0 and is the default.
        /// </summary>
        NormalType,
        GuildType,
        AkkadType,
        GuildAgitType
    }
}
