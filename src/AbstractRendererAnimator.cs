/*
 * Extends the keyframe animator so that its value goes to the materials of this object's renderer,
 * or of all child renderers when m_recursive is set. Elapsed time adds up on each LateUpdate. When
 * m_updateOnlyVisible is set, that time is spent only in OnWillRenderObject, so hidden objects
 * skip evaluation and catch up in one step once rendered. The material list is built on first use
 * and then reused.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractRendererAnimator<T, F> : AbstractAnimator<T,F>
    where F : AbstractAnimator<T,F>.AbstractFrame
{
    public bool m_recursive;
    private List<Material> m_materials;
    float m_elapsedTime;
    public bool m_updateOnlyVisible = true;
    protected List<Renderer> GetRenderers()
    {
        if (m_recursive)
        {
            return GetRenderersRecursive();
        }
        return GetOneRenderer();
    }

    List<Renderer> GetOneRenderer()
    {
        var result = new List<Renderer>();
        var decalMeshScript = gameObject.GetComponent<DecalMeshScript>();
        if (decalMeshScript != null)
        {
            // A decal mesh component takes its renderer in place of the object's own.
            result.Add(decalMeshScript.DecalMeshRenderer);
        }
        else
        {
            var renderer = gameObject.GetComponent<Renderer>();
            if (renderer != null)
            {
                result.Add(renderer);
            }
        }
        return result;
    }

    List<Renderer> GetRenderersRecursive()
    {
        var result = new List<Renderer>();
        var decalMeshScripts = gameObject.GetComponentsInChildren<DecalMeshScript>();
        if (decalMeshScripts != null && decalMeshScripts.Length > 0)
        {
            foreach (var decalMeshScript in decalMeshScripts)
            {
                if (decalMeshScript == null) continue;
                result.Add(decalMeshScript.DecalMeshRenderer);
            }
        }
        // Decal mesh renderers come first, followed by every renderer in the children.
        result.AddRange(gameObject.GetComponentsInChildren<Renderer>());
        return result;
    }

    protected override void OnLateUpdate()
    {
        m_elapsedTime += Time.deltaTime * Speed;

        if (m_updateOnlyVisible)
        {
            // イベントで呼んでもらう
            return;
        }
        CallUpdateFunc();
    }

    /// <summary>
    /// Unity calls this for each camera about to render the object; after the first call, no time
    /// is left, so later cameras do nothing.
    /// </summary>
    void OnWillRenderObject()
    {
        if (!m_updateOnlyVisible)
        {
            return;
        }
        CallUpdateFunc();
    }

    void CallUpdateFunc()
    {
        // No time added up, for example with Speed at 0, means no evaluation.
        if (m_elapsedTime == 0)
        {
            return;
        }

        UpdateFunc(m_elapsedTime);
        m_elapsedTime = 0f;
    }

    protected List<Material> Materials
    {
        get
        {
            if (m_materials != null)
            {
                return m_materials;
            }
            // Renderers added after this first call are not picked up, because the list stays
            // cached.
            ExtractMaterials();
            return m_materials;
        }
    }

    void ExtractMaterials()
    {
        m_materials = new List<Material>();

        var renderers = GetRenderers();

        foreach( var renderer in renderers ) {
            // Renderer.material returns a per-renderer instance, so shared materials are left
            // unchanged.
            m_materials.Add(renderer.material);
        }
        ExtractShaderIndices();
    }
    protected virtual void ExtractShaderIndices()
    {
    }
}
