/*
 * Temporarily overrides the scene's ambient lighting. Start saves the current RenderSettings
 * ambient mode, colours and intensity, then applies the inspector values. OnDestroy writes the
 * saved values back, so the override lasts for the component's lifetime. If two instances overlap,
 * the second saves the first one's settings, so they must be destroyed in reverse order to restore
 * the scene's own lighting.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class InventoryAmbient : MonoBehaviour 
{
    private AmbientMode m_originalAmbientMode;
    private Color m_originalAmbientSkyColor;
    private Color m_originalAmbientEquatorColor;
    private Color m_originalAmbientGroundColor;
    private float m_originalAmbientIntensity;

    public AmbientMode m_ambientMode = AmbientMode.Flat;
    public Color m_ambientSkyColor = Color.gray;
    [When("m_ambientMode", typeof(AmbientMode), (int)AmbientMode.Trilight, false)]
    public Color m_ambientEquatorColor = Color.white;
    [When("m_ambientMode", typeof(AmbientMode), (int)AmbientMode.Trilight, false)]
    public Color m_ambientGroundColor = Color.gray;
    public float m_ambientIntensity = 1f;
    
    public void Start()
    {
        // Values are saved before any are changed, so the restore in OnDestroy returns exactly
        // what was in place when Start ran.
        m_originalAmbientMode = RenderSettings.ambientMode;
        m_originalAmbientSkyColor = RenderSettings.ambientSkyColor;
        m_originalAmbientEquatorColor = RenderSettings.ambientEquatorColor;
        m_originalAmbientGroundColor = RenderSettings.ambientGroundColor;
        m_originalAmbientIntensity = RenderSettings.ambientIntensity;

        RenderSettings.ambientMode = m_ambientMode;
        RenderSettings.ambientSkyColor = m_ambientSkyColor;
        RenderSettings.ambientEquatorColor = m_ambientEquatorColor;
        RenderSettings.ambientGroundColor = m_ambientGroundColor;
        RenderSettings.ambientIntensity = m_ambientIntensity;
    }

    public void OnDestroy()
    {
        RenderSettings.ambientMode = m_originalAmbientMode;
        RenderSettings.ambientSkyColor = m_originalAmbientSkyColor;
        RenderSettings.ambientEquatorColor = m_originalAmbientEquatorColor;
        RenderSettings.ambientGroundColor = m_originalAmbientGroundColor;
        RenderSettings.ambientIntensity = m_originalAmbientIntensity;
    }   
}
