/*
 * Number input options: SIGNED and DECIMAL are separate bits that can be ORed together.
 */
namespace AndroidKeyboard
{
    public enum TYPE_NUMBER_FLAG
    {
        None = 0,
        
        TYPE_NUMBER_FLAG_SIGNED = 0x00001000,
        TYPE_NUMBER_FLAG_DECIMAL = 0x00002000,
        
        /// <summary>
        /// Shares the value 0 with None, so zero can show as either name.
        /// </summary>
        TYPE_NUMBER_VARIATION_NORMAL = 0x00000000,
        TYPE_NUMBER_VARIATION_PASSWORD = 0x00000010,
    }
}
