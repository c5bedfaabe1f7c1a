/*
 * Keeps a set of labels, and optionally one sprite and one texture, coloured to match whether a
 * target UIButton is enabled. Update reapplies the colours every frame while EnableColorChange is
 * set, so they follow changes to isEnabled without any event hookup.
 */
using UnityEngine;

public class ButtonEnableColorChanger : MonoBehaviour
{
    public bool EnableColorChange = false;
    
    [When("EnableColorChange", true)] public Color m_selectedColor;
    [When("EnableColorChange", true)] public Color m_unSelectedColor;

    [When("EnableColorChange", true)] public UIButton m_targetButton;
    [When("EnableColorChange", true)] public UILabel[] m_uiLabels;
    
    [Space] [When("EnableColorChange", true)] public bool UseGradientColor = false;

    [When("UseGradientColor", true)] public Color m_gradientTopColor;
    [When("UseGradientColor", true)] public Color m_gradientBottomColor;
    
    [Space] [When("EnableColorChange", true)] public bool UseButtonCurrentImage = false;

    [When("UseButtonCurrentImage", true)] public UISprite m_sprite;
    [When("UseButtonCurrentImage", true)] public UITexture m_texture;
    [When("UseButtonCurrentImage", true)] public Color m_enableColor = Color.white;
    [When("UseButtonCurrentImage", true)] public Color m_disableColor = Color.black;

    void Update()
    {
        if (!EnableColorChange)
            return;

        SetButtonState();
    }

    void SetButtonState()
    {
        if (m_targetButton == null)
            return;

        if (m_uiLabels.Length == 0)
            return;

        for (int i = 0; i < m_uiLabels.Length; ++i)
        {
            // Null entries are skipped so one missing label does not stop the rest from updating.
            if (m_uiLabels[i] == null)
                continue;

            m_uiLabels[i].color = m_targetButton.isEnabled ? m_selectedColor : m_unSelectedColor;

            // Gradient is only switched on here; with UseGradientColor off, each label's existing
            // gradient settings are left as they were.
            if (UseGradientColor)
            {
                m_uiLabels[i].applyGradient = UseGradientColor;

                m_uiLabels[i].gradientTop = m_gradientTopColor;
                m_uiLabels[i].gradientBottom = m_gradientBottomColor;
            }
            
            // The image colour depends only on the button, so every pass gives the same result; it
            // runs only inside the loop, so it needs at least one non-null label.
            if (UseButtonCurrentImage)
                SetSprite(m_targetButton.isEnabled);
        }
    }
    
    /// <summary>
    /// Either target may be null; each one present gets m_enableColor when state is true, otherwise
    /// m_disableColor.
    /// </summary>
    void SetSprite(bool state)
    {
        if(m_sprite != null)
            m_sprite.color = state ? m_enableColor : m_disableColor;
        if(m_texture != null)
            m_texture.color = state ? m_enableColor : m_disableColor;
    }

}
