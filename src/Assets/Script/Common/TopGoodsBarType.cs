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
        GuildAgitType,
        // Other names callers use: the bar without a guild, the guild bar, the guild agit bar.
        Normal = NormalType,
        Less = NormalType,
        Type3 = NormalType,
        All = NormalType,
        Guild = GuildType,
        AddRaid = GuildType,
        Base = GuildType,
        Type1 = GuildType,
        Current = GuildAgitType,
    }
}
