/*
 * Date-time variations where NORMAL is zero, and DATE and TIME are distinct bits.
 */
namespace AndroidKeyboard
{
    public enum TYPE_DATETIME_VARIATION
    {
        TYPE_DATETIME_VARIATION_NORMAL = 0x00000000,
        TYPE_DATETIME_VARIATION_DATE = 0x00000010,
        TYPE_DATETIME_VARIATION_TIME = 0x00000020,
    }
}
