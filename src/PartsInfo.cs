/*
 * Serializable parts entry with an id, a weapon hit effect object and part prefab names. NoParts
 * is true when the name array is null or empty.
 */
using System;
using UnityEngine;

[Serializable]
public class PartsInfo
{
    public string Name;
    public int m_id;
    public GameObject m_weaponHitEffect;
    [SubAssetBundlePath(typeof(GameObject))]
    public string[] m_partsPrefabNames;

    public bool NoParts
    {
        get { return m_partsPrefabNames == null || m_partsPrefabNames.Length == 0; }
    }
}
