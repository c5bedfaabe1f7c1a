/*
 * Draws a full-screen texture tinted by the color pushed through UpdateColor. The first
 * UpdateColor call builds the material from m_shader.
 */
using UnityEngine;

public class ColorOverlayScript : MonoBehaviour {
	public Shader m_shader;
	private Material m_material;
	public Texture m_texture;
	public Color m_color = Color.white;
	
	public void UpdateColor(Color color){
		if(m_material == null){
			m_material = new Material(m_shader);
		}
				
		m_color = color;
		m_material.SetColor(ShaderProperties.BaseColorProperty, m_color);
	}

	void Start () {
	}
	
	void OnDestroy(){
		if(m_material != null){
			// The material was created at runtime, so it is destroyed here together with the
			// component.
			DestroyImmediate(m_material);
			m_material = null;
		}
	}
	
	void Update () {
	}
	
	void OnPostRender() {
		GL.PushMatrix();
		GL.LoadPixelMatrix();
		Graphics.DrawTexture(new Rect(0, 1f, Camera.main.pixelWidth, Camera.main.pixelHeight), m_texture, m_material);
		GL.PopMatrix();
	}
}
