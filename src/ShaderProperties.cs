/*
 * Caches Unity shader property IDs and keyword names in one static class, so callers can address
 * material and shader values by integer instead of converting a name string on each call. Each
 * static readonly int is computed once by Shader.PropertyToID when the class is initialized. The
 * const strings are shader keyword names, which Unity keyword calls such as Material.EnableKeyword
 * take as text rather than as IDs.
 */
using UnityEngine;


public static class ShaderProperties
{
	/// <summary>
	/// An ID only matches a shader property whose name is exactly this string, case included, so
	/// renaming a property in a shader means changing the string here too.
	/// </summary>
	public static readonly int MainColorProperty = Shader.PropertyToID("_MainColor");
	public static readonly int MainColor1Property = Shader.PropertyToID("_MainColor1");
	public static readonly int MainColor2Property = Shader.PropertyToID("_MainColor2");
	public static readonly int MainColor3Property = Shader.PropertyToID("_MainColor3");
	public static readonly int TintProperty = Shader.PropertyToID("_Tint");
	public static readonly int TintColorProperty = Shader.PropertyToID("_TintColor");
	public static readonly int BaseColorProperty = Shader.PropertyToID("_BaseColor");
	public static readonly int LavaColorProperty = Shader.PropertyToID("_LavaColor");
	public static readonly int CutOffRangeProperty = Shader.PropertyToID("_CutOffRange");
	public static readonly int ControlAlphaProperty = Shader.PropertyToID("_ControlAlpha");
	public static readonly int DistortionProperty = Shader.PropertyToID("_DistortionRate");
	public static readonly int SeeThroughlAlphaProperty = Shader.PropertyToID("_SeeThroughlAlpha");
	public static readonly int DustProgressProperty = Shader.PropertyToID("_DustProgress");
	public static readonly int GrayProperty = Shader.PropertyToID("_GrayProgress");
	public static readonly int DamageValueProperty = Shader.PropertyToID("_DamageValue");
	public static readonly int ObjectDamageValueProperty = Shader.PropertyToID("_ObjectDamageValue");
	public static readonly int TreeWaveValueProperty = Shader.PropertyToID("_TreeWaveValue");
	public static readonly int TreeWaveBasisProperty = Shader.PropertyToID("_TreeWaveBasis");
	public static readonly int StretchStartProperty = Shader.PropertyToID("_StretchStart");
	public static readonly int StretchDirProperty = Shader.PropertyToID("_StretchDir");
	public static readonly int ColorIntensityProperty = Shader.PropertyToID("_ColorIntensity");
	public static readonly int LavaIntensityProperty = Shader.PropertyToID("_LavaIntensity");
	public static readonly int FlowIntensityProperty = Shader.PropertyToID("_FlowIntensity");
	public static readonly int LightmapIntensityProperty = Shader.PropertyToID("_LightmapIntensity");
	/// <summary>
	/// These fields drop the Property suffix used above; the C# field name has no effect on the ID,
	/// which comes only from the string.
	/// </summary>
	public static readonly int WindAxis = Shader.PropertyToID("_WindAxis");
	public static readonly int WindParameter = Shader.PropertyToID("_WindParameter");
	public static readonly int FlashMinThreshold = Shader.PropertyToID("_FlashMinThreshold");

	public static readonly int DustTexProperty = Shader.PropertyToID("_DustTex");
	public static readonly int BillboardMat0 = Shader.PropertyToID("_BillboardMat0");
	public static readonly int BillboardMat1 = Shader.PropertyToID("_BillboardMat1");
	public static readonly int BillboardMat2 = Shader.PropertyToID("_BillboardMat2");
	
	/// <summary>
	/// Const, not PropertyToID results, because keywords are enabled and disabled by name; the
	/// compiler inlines each value at every use.
	/// </summary>
	public const string ToDustKeyword = "TO_DUST_ON";
	public const string DamageEffKeyword = "DAMAGE_EFF_ON";
	public const string NdcClipOnKeyword = "NDC_CLIP_ON";
	public const string CutOffOnKeyword = "CUTOFF_ON";

	/// <summary>
	/// Declared after the keywords, but like the other static readonly fields it is set in textual
	/// order when the type initializer runs, so all IDs are ready together.
	/// </summary>
	public static readonly int _SignalParamProperty = Shader.PropertyToID( "_SignalParam" );
	public static readonly int NdcClipProperty = Shader.PropertyToID("_NdcClip");
}
