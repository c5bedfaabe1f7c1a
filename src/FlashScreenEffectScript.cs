/*
 * Plays a one-shot full-screen flash. Play resets the timer and enables the component. Update then
 * feeds elapsed time over m_flashTime into the material copy's threshold, and disables the
 * component once the time is up. OnPostRender draws the texture over the main camera.
 */
using UnityEngine;

public class FlashScreenEffectScript : MonoBehaviour {
	public Material m_material;
	private Material m_materialClone;
	public Texture m_texture;
	public float m_flashTime = 1f;
	public float m_flashSlowSpeed = 0.5f;
	public float m_flashSlowFadeoutTime = 0.0f;
	public float m_quakePower = 1.0f;
	
	private float m_elapsedTime = 0f;
	
	private void Awake(){
		m_materialClone = Object.Instantiate(m_material) as Material;
	}
	
	public void Play(){
		m_elapsedTime = 0f;
		enabled = true;
	}
	
	private void OnDestroy(){
		if(m_materialClone != null){
			Destroy(m_materialClone);
			m_materialClone = null;
		}
	}
	
	private void Update(){
		m_elapsedTime += Assets.Script.Engine.Engine.Instance.DeltaTime;
		// Rises from 0 to 1, e.g. 0.25 s into a 1 s flash writes 0.25. The final frame can write
		// slightly more than 1.
		float factor = m_elapsedTime / m_flashTime;
		m_materialClone.SetFloat(ShaderProperties.FlashMinThreshold, factor);
		
		if(m_elapsedTime >= m_flashTime){
			enabled = false;
		}
	}
	
	private void OnPostRender() {
		GL.PushMatrix();
		GL.LoadPixelMatrix();
		Graphics.DrawTexture(new Rect(0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight), m_texture, m_materialClone);
		GL.PopMatrix();
	}
}
