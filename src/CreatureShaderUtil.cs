using UnityEngine;

/// <summary>
/// Picks how much lighting a creature's shaders do. The creature shaders choose their lighting
/// path by keyword: vertex light only, one pixel light, or many pixel lights.
/// </summary>
public static class CreatureShaderUtil
{
	public enum LightQuality
	{
		OnlyVertexLight,
		OnePixelLight,
		ManyPixelLight,
	}

	static readonly string[] g_keywords = { "ONLY_VERTEX_LIGHT", "ONE_PIXEL_LIGHT", "MANY_PIXEL_LIGHT" };

	/// <summary>
	/// Sets the light quality keyword on every material under the object, inactive parts
	/// included, and clears the other two.
	/// </summary>
	public static void ChangeLimitLightQuality(GameObject gameObject, LightQuality lightQuality)
	{
		if (gameObject == null)
			return;

		foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.materials)
			{
				if (material == null)
					continue;
				for (int i = 0; i < g_keywords.Length; ++i)
				{
					if (i == (int)lightQuality)
						material.EnableKeyword(g_keywords[i]);
					else
						material.DisableKeyword(g_keywords[i]);
				}
			}
		}
	}
}
