/*
 * Keeps asset handles alive for six parts slots. A slot can take clones of handles that already
 * exist, or request model prefabs and their LOD versions by path. Each time a slot is filled, its
 * previous handles are released. UnHoldAll empties every slot.
 */
using UnityEngine;
using ResourceProcessScript;

using PartsUtil = EquipmentScript.PartsUtil;
using ResourceProcessScript;

public class PartsAssetHolder
{
    /// <summary>
    /// Every slot is created up front, so any index from 0 to 5 is never null.
    /// </summary>
    readonly Parts[] m_parts = new Parts[6];
    
    public PartsAssetHolder()
    {
        for (int i = 0; i < m_parts.Length; ++i)
        {
            m_parts[i] = new Parts();
        }
    }

    public void HoldMyPartsAssetHandles(int partsIndex, IAssetHandle[] originalAssetHandles)
    {
        m_parts[partsIndex].HoldMyPartsAssetHandles(originalAssetHandles);
    }

    public void HoldMyPartsAssetHandles(int partsIndex, string[] partsPaths)
    {
        m_parts[partsIndex].HoldMyPartsAssetHandles(partsPaths);
    }

    public void UnHoldAll()
    {
        for (int i = 0; i < m_parts.Length; i++)
        {
            m_parts[i].UnHold();
        }
    }

    class Parts
    {
        IAssetHandle[] m_assetHandles;

        public void HoldMyPartsAssetHandles(IAssetHandle[] originalAssetHandles)
        {
            UnHold();

            // Each clone adds its own reference, so the owner of the originals can dispose them
            // independently.
            m_assetHandles = new IAssetHandle[originalAssetHandles.Length];
            for (int i = 0; i < originalAssetHandles.Length; ++i)
            {
                m_assetHandles[i] = originalAssetHandles[i].Clone();
            }
        }

        public void HoldMyPartsAssetHandles(string[] partsPaths)
        {
            // Each path takes two entries: even indexes hold the model and odd ones the LOD
            // version. The odd entry is null when the LOD name equals the path, so 3 paths give 6
            // entries.
            IAssetHandle[] myAssetHandles = new IAssetHandle[partsPaths.Length * 2];
            for (int i = 0; i < partsPaths.Length; i++)
            {
                string partPath = partsPaths[i];
                // ModelPrefab
                string subName;
                myAssetHandles[i * 2] = AssetBundleUtil.GetAssetHandleAndSubName<GameObject>(partPath, out subName, LoadPolicy.AsyncAsset, false);
                // ModelPrefab_Lod
                string lodPath = PartsUtil.AssetNameToLodAssetName(partPath);
                if (lodPath == partPath)
                    myAssetHandles[i * 2 + 1] = null;
                else
                    myAssetHandles[i * 2 + 1] = AssetBundleUtil.GetAssetHandleAndSubName<GameObject>(lodPath, out subName, LoadPolicy.AsyncAsset, false);
            }

            // New handles are requested before old ones are released. Assets shared by both sets
            // therefore keep a count above zero and are not deleted between the two steps.
            UnHold();

            m_assetHandles = myAssetHandles;
        }

        public void UnHold()
        {
            if (m_assetHandles == null) return;

            for (int i = 0; i < m_assetHandles.Length; ++i)
            {
                // Skips the null LOD entries.
                if (m_assetHandles[i] == null) continue;
                m_assetHandles[i].Dispose(DeleteMode.Immidiate);
            }
            m_assetHandles = null;
        }
    }
}
