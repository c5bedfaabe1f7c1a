/// <summary>
/// Marks a type for the build-time obfuscator. It has no members and does nothing at run time.
/// </summary>
public interface IObfuscatorInclude
{
}
