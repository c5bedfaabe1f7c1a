using ResourceProcessScript;
using UnityEngine;

/// <summary>
/// Shows a texture from a bundle on the UITexture beside it. SetTextureName looks the name up in
/// the asset bundle mapper and loads the texture; it appears once loaded. A name the mapper does
/// not know, or an empty name, leaves the texture empty.
/// </summary>
public class UITextureLoaderFromAssetBundle : MonoBehaviour
{
    public AssetNameToAssetBundleMapper m_assetBundleMapper;

    string m_assetName = string.Empty;
    IAssetHandle m_assetHandle;
    UITexture m_texture;
    bool m_applied;

    /// <summary>
    /// The name last given to SetTextureName.
    /// </summary>
    public string assetName
    {
        get { return m_assetName; }
    }

    /// <summary>
    /// True when there is nothing left to load.
    /// </summary>
    public bool IsDone
    {
        get
        {
            CheckLoaded();
            return m_assetHandle == null || m_applied;
        }
    }

    public UITexture GetTexture()
    {
        if (m_texture == null)
        {
            m_texture = GetComponent<UITexture>();
        }
        return m_texture;
    }

    public void SetTextureName(string textureName)
    {
        m_assetName = textureName ?? string.Empty;

        // The new handle is taken before the old one goes, so the same texture is not unloaded
        // and loaded again.
        var oldHandle = m_assetHandle;
        m_assetHandle = null;
        m_applied = false;
        SetMainTexture(null);

        string assetPath;
        if (!string.IsNullOrEmpty(m_assetName) && FindAssetPath(m_assetName, out assetPath))
        {
            m_assetHandle = AssetBundleUtil.GetAssetHandle<Texture>(assetPath, LoadPolicy.AsyncAsset);
        }

        if (oldHandle != null)
        {
            oldHandle.Dispose();
        }

        CheckLoaded();
    }

    bool FindAssetPath(string textureName, out string assetPath)
    {
        assetPath = string.Empty;
        if (m_assetBundleMapper == null || m_assetBundleMapper.m_textureAssets == null)
        {
            Debug.LogWarningFormat("[UITextureLoaderFromAssetBundle] {0} has no asset bundle mapper. Texture:{1}", name, textureName);
            return false;
        }

        if (!m_assetBundleMapper.GetAssetPath(textureName, out assetPath))
        {
            Debug.LogWarningFormat("[UITextureLoaderFromAssetBundle] {0} is not in the mapper of {1}", textureName, name);
            return false;
        }
        return true;
    }

    void CheckLoaded()
    {
        if (m_applied || m_assetHandle == null || !m_assetHandle.IsLoaded)
        {
            return;
        }

        m_applied = true;
        SetMainTexture(m_assetHandle.GetAsset<Texture>());
    }

    void SetMainTexture(Texture texture)
    {
        var uiTexture = GetTexture();
        if (uiTexture != null)
        {
            uiTexture.mainTexture = texture;
        }
    }

    void Update()
    {
        CheckLoaded();
    }

    void OnDestroy()
    {
        if (m_assetHandle != null)
        {
            m_assetHandle.Dispose();
            m_assetHandle = null;
        }
    }
}
