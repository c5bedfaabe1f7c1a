/*
 * Holds one constant: 50 * 1000 * 1000 evaluates to 50,000,000, which fits in int before being
 * widened to long.
 */
namespace Assets.Script.Cripto
{
    static class SecureConst
    {
        public const long RO_ValidTime = 50 * 1000 * 1000;
    }
}
