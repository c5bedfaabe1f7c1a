/*
 * Login providers stored as a signed byte, numbered 0 to 3.
 */
namespace Assets.Script
{
    public enum LoginType : sbyte
    {
        FACEBOOK = 0,
        GAMECENTER_IOS = 1,
        GOOGLE = 2,
        MAT = 3,
    }
}
