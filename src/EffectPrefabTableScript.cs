using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine.Effect;

/// <summary>
/// The data manager's table of effect prefabs by effect table id (the ids item rows name for
/// their level effects). A row gives the prefab itself or the asset path it is loaded from.
/// </summary>
public class EffectPrefabTableScript : MonoBehaviour
{
    [Serializable]
    public class EffectPrefabInfo
    {
        public int m_id;
        public GameObject m_prefab;
        public string m_prefabAssetPath;
    }

    public EffectPrefabInfo[] m_effects;
    private Dictionary<EffectTableID, EffectPrefabInfo> m_dictionary;

    /// <summary>
    /// What to attach for the id, or null for Invalid or an id the table lacks.
    /// </summary>
    public EffectAttachInfo GetAttachInfo(EffectTableID id)
    {
        if (id.Equals(EffectTableID.Invalid))
        {
            return null;
        }

        // Built on first lookup, like the parts table.
        if (m_dictionary == null)
        {
            BuildDictionary();
        }

        EffectPrefabInfo info;
        if (!m_dictionary.TryGetValue(id, out info))
        {
            return null;
        }

        return EffectAttachInfo.Create(info.m_prefab, info.m_prefabAssetPath);
    }

    private void BuildDictionary()
    {
        m_dictionary = new Dictionary<EffectTableID, EffectPrefabInfo>();
        if (m_effects == null)
        {
            return;
        }

        foreach (EffectPrefabInfo info in m_effects)
        {
            // A repeated id keeps the first row.
            EffectTableID id = new EffectTableID(info.m_id);
            if (!m_dictionary.ContainsKey(id))
            {
                m_dictionary.Add(id, info);
            }
        }
    }
}
