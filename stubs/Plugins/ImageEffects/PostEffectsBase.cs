// Stands in for the standard image effects' PostEffectsBase: there is no renderer, so no image effect is supported and each one turns itself off.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    protected bool isSupported = true;

    public virtual bool CheckResources()
    {
        Debug.LogWarning("CheckResources () for " + ToString() + " should be overwritten.");
        return isSupported;
    }

    /// <summary>
    /// Image effects need a renderer, and there is none: the effect is marked unsupported.
    /// </summary>
    protected bool CheckSupport(bool needDepth)
    {
        isSupported = false;
        return isSupported;
    }

    /// <summary>
    /// No shader can run without a renderer, so no material is made and the effect is turned off.
    /// </summary>
    protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
    {
        enabled = false;
        return null;
    }

    protected void ReportAutoDisable()
    {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
        enabled = false;
    }
}
