/*
 * View of a single block: an icon loaded by texture name from an asset bundle, a title label, and
 * two objects switched on or off for the effect and the selection highlight.
 */
using UnityEngine;

public class MarbleBlockRenderer : MonoBehaviour
{
    /// <summary>
    /// Each setter uses its serialized reference directly, so all four must be assigned in the
    /// inspector.
    /// </summary>
    [SerializeField]
    private GameObject m_effect = null;
    [SerializeField]
    private GameObject m_selectedImage = null;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_icon = null;
    [SerializeField]
    private UILabel m_titleLabel = null;

    public void SetIcon(string textureName)
    {
        m_icon.SetTextureName(textureName);
    }

    public void SetTitle(string title)
    {
        m_titleLabel.text = title;
    }

    public void SetEffect(bool isActive)
    {
        m_effect.SetActive(isActive);
    }

    public void SetSelected(bool isSelect)
    {
        m_selectedImage.SetActive(isSelect);
    }
}
