namespace Assets.Script.Common
{
    public enum ProducedRewardType
    {
        /// <summary>
        /// Values are explicit, 0 and 1; Invlaid is -1.
        /// </summary>
        StackItem = 0,
        Item = 1,
        Invlaid = -1,
    }
}
