/*
 * Draws a full-screen texture whose shader alpha pulses over time. The alpha is written to a
 * private copy of the assigned material. Awake clones the material and works out the cycle
 * lengths. Update fades the effect in over the first quarter second after each enable, then writes
 * the alpha for the current point in the cycle. OnPostRender draws the texture over the main
 * camera's full pixel area.
 */
using UnityEngine;

public abstract class AbstractScreenPulseScript : MonoBehaviour {
	private const float m_turnOnFadeInTime = 0.25f; 
	
	public Material m_material;
	private Material m_materialClone;
	public Texture m_texture;
	public float m_minAlpha = 0.5f;
	public float m_pulseTime = 0.25f;
	public int m_pulseOnCount = 2;
	public int m_pulseOffCount = 2;
	public float m_startTiming = 0.0f;
	
	private float m_pulseTotalTime;
	private float m_pulseOffTime;
	private float m_turnOnTime;
	
	private void Awake(){
		m_materialClone = Object.Instantiate(m_material) as Material;
		
		// With m_pulseTime 0.25, two on pulses and two off pulses, a cycle lasts 1 second and the
		// alpha stays at minimum from 0.5 onward.
		m_pulseTotalTime = m_pulseTime * (m_pulseOnCount + m_pulseOffCount);
		m_pulseOffTime = m_pulseTime * m_pulseOnCount;
	}
	
	private void OnDestroy(){
		if(m_materialClone != null){
			Destroy(m_materialClone);
			m_materialClone = null;
		}
	}
	
	private void Update(){
		m_turnOnTime += Assets.Script.Engine.Engine.Instance.DeltaTime;
		float turnOnFactor = 1.0f;
		if(m_turnOnTime < m_turnOnFadeInTime){
			// The multiplier ramps from 0 to 1, e.g. 0.1 s after enabling it is 0.4. OnDisable
			// clears the timer, so every re-enable fades in again.
			turnOnFactor = m_turnOnTime / m_turnOnFadeInTime;
		}
	
		float timing = m_startTiming + Assets.Script.Engine.Engine.Instance.CurrentTime;
		float pulseLocalTime = CommonMath.Modf(timing, m_pulseTotalTime);
		m_materialClone.SetFloat(ShaderProperties.ControlAlphaProperty, GetControlAlpha(pulseLocalTime) * turnOnFactor);
	}
	
	private float GetControlAlpha(float pulseLocalTime){
		if(pulseLocalTime >= m_pulseOffTime){
			return m_minAlpha;
		}
		// In the on phase, the lerp weight is one minus the fraction of the pulse, so each pulse
		// starts at full alpha and falls toward m_minAlpha.
		float localPulseFraction = CommonMath.Frac(pulseLocalTime / m_pulseTime);
		return Mathf.Lerp(m_minAlpha, 1.0f, 1.0f - localPulseFraction);
	}
	
	private void OnDisable() {
		m_turnOnTime = 0.0f;
	}
	
	private void OnPostRender() {
		GL.PushMatrix();
		GL.LoadPixelMatrix();
		Graphics.DrawTexture(new Rect(0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight), m_texture, m_materialClone);
		GL.PopMatrix();

	}
}
