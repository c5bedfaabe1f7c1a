using UnityEngine;

// attach this to the prefab that you want lightmaps applied to.
public class PrefabLightmapData : MonoBehaviour
{
    [System.Serializable]
    public struct RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    [SerializeField]
    public RendererInfo[] m_RendererInfo;

    void Start()
    {
        // A prefab with no recorded renderer data keeps whatever lightmap settings it already has.
        if (m_RendererInfo == null || m_RendererInfo.Length == 0)
        {
            return;
        }

        // Apply lightmaps to generated prefabs by offsetting their lightmap indices to valid values and applying scale/offset
        ApplyRendererInfo(m_RendererInfo, 0);
    }

    static void ApplyRendererInfo(RendererInfo[] infos, int lightmapOffsetIndex)
    {
        for (int i = 0; i < infos.Length; i++)
        {
            var info = infos[i];
            // Every entry needs a renderer assigned; a missing one throws and stops the remaining
            // entries from being applied.
            info.renderer.lightmapIndex = info.lightmapIndex + lightmapOffsetIndex;
            info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;
        }
    }
}
