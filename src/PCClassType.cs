/// <summary>
/// The three player characters by the class ID they start with (Engine.PCClassID); classes 3 to
/// 5 are their second classes, which is why the preview turn tables repeat every three.
/// </summary>
public static class PCClassType
{
	public const int Alicia = 0;
	public const int Ellone = 1;
	public const int William = 2;
}
