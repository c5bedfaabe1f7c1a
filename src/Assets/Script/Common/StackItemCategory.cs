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
        /// All is 7; Normal is the Rune category.
        /// </summary>
        All,
        Normal = Rune,
    }
}
