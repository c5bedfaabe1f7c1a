/*
 * Draws a full-screen texture tinted by m_color through a material built from the shader in Start.
 * Start also disables the component, so color updates resume only once something enables it again.
 */
using UnityEngine;

public class ScreenEffectScript : MonoBehaviour {
	public Shader shader;
	private Material m_material;
	public Texture m_texture;
	public Color m_color = Color.black;
	
	void Start () {
		m_material = new Material(shader);
		enabled = false; 
	}
	
	void OnDestroy(){
		if(m_material != null){
			DestroyImmediate(m_material);
			m_material = null;
		}
	}
	
	void Update () {
		m_material.SetColor(ShaderProperties.BaseColorProperty, m_color);
	}
	
	void OnDisable() {
	}
	
	void OnPostRender() {
		GL.PushMatrix();
		GL.LoadPixelMatrix();
		Graphics.DrawTexture(new Rect(0, 1f, Camera.main.pixelWidth, Camera.main.pixelHeight), m_texture, m_material);
		GL.PopMatrix();
	}
}
