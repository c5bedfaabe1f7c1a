/*
 * Single-method contract that yields an unsigned 32-bit hash.
 */
namespace Assets.Script.Cripto
{
    public interface IFLSCustom
    {
        uint SecureHash();
    }
}
