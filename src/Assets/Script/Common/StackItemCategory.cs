namespace Assets.Script.Common
{
    public enum StackItemCategory
    {
        Rune,
        Stone,
        Potion,
        Buff,
        SealStone,
        Material,
        Elemental,
        /// <summary>
        /// All is 7, the last member.
        /// </summary>
        All
    }
}
