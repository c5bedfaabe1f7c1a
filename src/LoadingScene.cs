using UnityEngine;

/// <summary>
/// The loading screen: a title, a line under it, a tip, a background picture and the percent
/// loaded as a number and a bar.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    public UILabel m_titleLabel;
    public UILabel m_descriptionLabel;
    public UILabel m_tipLabel;
    public UILabel m_percentLabel;
    public UIProgressBar m_progressBar;
    public UITextureLoaderFromAssetBundle m_backgroundTexture;

    public void setData(string title, string description, int percent)
    {
        if (m_titleLabel != null)
        {
            m_titleLabel.text = title;
        }
        if (m_descriptionLabel != null)
        {
            m_descriptionLabel.text = description;
        }
        setPercent(percent);
    }

    /// <summary>
    /// Shows 0 to 100; values outside are held at the ends.
    /// </summary>
    public void setPercent(int percent)
    {
        percent = Mathf.Clamp(percent, 0, 100);
        if (m_percentLabel != null)
        {
            m_percentLabel.text = percent + "%";
        }
        if (m_progressBar != null)
        {
            m_progressBar.value = percent / 100f;
        }
    }

    /// <summary>
    /// Picks a background and a tip at random among those the loading tip table keeps for the
    /// player's class and level.
    /// </summary>
    public void InitRandomBackground()
    {
        LoadingTipTable.SetImages();
        var images = LoadingTipTable.GetLoadingImages();
        if (m_backgroundTexture != null && images.Length > 0)
        {
            var image = images[Random.Range(0, images.Length)];
            m_backgroundTexture.SetTextureName(image.ImageURL);
        }

        LoadingTipTable.SetLoadingTips();
        if (m_tipLabel != null)
        {
            var tip = LoadingTipTable.GetTipsCount() > 0 ? LoadingTipTable.GetTip(LoadingTipTable.GetTipRandomID()) : null;
            m_tipLabel.text = tip != null ? tip.Word : string.Empty;
        }
    }

    public bool RandomBackgroundLoadIsDone()
    {
        return m_backgroundTexture == null || m_backgroundTexture.IsDone;
    }
}
