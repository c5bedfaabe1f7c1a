/// <summary>
/// The material textures a UV animation can move, and their shader property names.
/// </summary>
public static class UVAnimatorUtil
{
	public enum TargetTexture
	{
		MainTexture = 0,
	}

	public static string GetTargetTextureName(TargetTexture targetTexture)
	{
		switch (targetTexture)
		{
			default:
				return "_MainTex";
		}
	}
}
