/*
 * Camera image effect that adds bloom. Each frame it checks shader support and then downsamples
 * the source to a quarter size through the threshold pass 1. Next it blurs the result in three
 * rounds of vertical and horizontal passes (2 and 3), widening the radius each round. Finally it
 * composites the blur over the source with pass 0. Where the effect is unsupported, it only copies
 * source to destination.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Factorial Bloom")]
public class FactorialBloomScript : PostEffectsBase {
	private const float blurSize	=	5		;
	private const int blurIteration	=	3		;
	
	public Shader	bloomShader;
	private Material	bloomMaterial = null;

	[Range(0.0f, 1.5f)]
	public float	threshold	 = 0.5f;
	[Range(0f, 10f)]
	public float	intensity	 = 2.0f;

	public override bool CheckResources () {
		CheckSupport (false);
		bloomMaterial = CheckShaderAndCreateMaterial (bloomShader, bloomMaterial);

		if (!isSupported)
			ReportAutoDisable();
		return isSupported;
	}

	void  OnDisable (){
		if(bloomMaterial != null){
			DestroyImmediate(bloomMaterial);
			bloomMaterial = null;
		}
	}
	
	void  OnRenderImage ( RenderTexture source,   RenderTexture destination  ){
		if(!CheckResources()){
			Graphics.Blit(source, destination);
			return;
		}
					
		int downScale = 4;
		float correctBlurSize = 0.5f;
				
		// _Parameter packs the blur radius in x, the threshold in z and the intensity in w. The
		// base radius is 5 * 0.5 = 2.5.
		bloomMaterial.SetVector("_Parameter", new Vector4(blurSize * correctBlurSize, 0f, threshold, intensity));

		source.filterMode = FilterMode.Bilinear;

		// Integer division: a 1920x1080 source gives 480x270 work textures.
		var rtW = source.width / downScale;
		var rtH = source.height / downScale;
		
		// downsample & threshold
		var rt = RenderTexture.GetTemporary (rtW, rtH, 0, source.format);
		rt.filterMode = FilterMode.Bilinear;
		Graphics.Blit (source, rt, bloomMaterial, 1);
		
		// iteration
		var passOffs = 0;
		for(int i=0; i < blurIteration; i++) {			
			// vertical blur
			bloomMaterial.SetVector ("_Parameter", new Vector4(blurSize * correctBlurSize + i * 1.0f, 0, threshold, intensity));
			var rt2 = RenderTexture.GetTemporary (rtW, rtH, 0, source.format);
			rt2.filterMode = FilterMode.Bilinear;
			Graphics.Blit (rt, rt2, bloomMaterial, 2 + passOffs);
			// Each temporary is released once its successor holds the result, so only one lives
			// between passes. The final one is released after compositing.
			RenderTexture.ReleaseTemporary (rt);
			rt = rt2;

			// horizontal blur
			rt2 = RenderTexture.GetTemporary (rtW, rtH, 0, source.format);
			rt2.filterMode = FilterMode.Bilinear;
			Graphics.Blit (rt, rt2, bloomMaterial, 3 + passOffs);
			RenderTexture.ReleaseTemporary (rt);
			rt = rt2;
		}

		bloomMaterial.SetTexture ("_Bloom", rt);
				
		// final composition
		Graphics.Blit (source, destination, bloomMaterial, 0);
		
		RenderTexture.ReleaseTemporary (rt);
	}
}
