namespace Assets.Script.Common
{
    public enum Turn
    {
        /// <summary>
        /// NotChange is 0, so a default value changes nothing. NotSet is NotChange.
        /// </summary>
        NotChange,
        TurnOn,
        TurnOff,
        NotSet = NotChange,
    }
}
