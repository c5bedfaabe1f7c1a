namespace Assets.Script.Common
{
    public enum ProducedType
    { 
        /// <summary>
        /// Values are explicit, 0 to 4; Invalid is -1.
        /// </summary>
        Legend_Equip = 0,
        Potion = 1,
        Material = 2,
        Guardian_Equip = 3,
        Heaven_Equip = 4,
        Invalid = -1,
    }
}
