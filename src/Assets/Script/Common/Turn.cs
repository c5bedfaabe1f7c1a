namespace Assets.Script.Common
{
    public enum Turn
    {
        /// <summary>
        /// NotChange is 0, so a default value changes nothing.
        /// </summary>
        NotChange,
        TurnOn,
        TurnOff,
    }
}
