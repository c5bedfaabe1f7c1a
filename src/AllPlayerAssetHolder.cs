using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using ResourceProcessScript;
using UnityEngine;

/// <summary>
/// Keeps every player class's default assets (animator, motion effect, motion sound, camera
/// attachment, skill, give-birth) loaded while a party battle gathers its players, so whichever
/// classes join are ready; once the party is known the classes nobody uses are let go.
/// </summary>
public class AllPlayerAssetHolder
{
    private readonly Dictionary<int, List<IAssetHandle>> m_handlesByClassID = new Dictionary<int, List<IAssetHandle>>();

    /// <summary>
    /// Lets go of what was held before, then holds every class's assets.
    /// </summary>
    public void Hold()
    {
        UnHold();

        DataManager dataManager = Engine.Instance.DataManager;
        for (int classID = 0; classID < dataManager.PcCreatureCount; ++classID)
        {
            CreatureContentsReplacement replacements = dataManager.GetCreatureDefaultReplacements(classID);
            if (replacements == null)
                continue;

            var handles = new List<IAssetHandle>();
            HoldAsset<RuntimeAnimatorController>(handles, replacements.m_animatorControllerPrefabName);
            HoldAsset<MotionEffectScript>(handles, replacements.m_motionEffectPrefabName);
            HoldAsset<MotionSoundScript>(handles, replacements.m_motionSoundPrefabName);
            HoldAsset<CameraAttachmentScript>(handles, replacements.m_cameraAttachmentPrefabName);
            HoldAsset<CreatureSkillScript>(handles, replacements.m_skillPrefabName);
            HoldAsset<GiveBirthScript>(handles, replacements.m_giveBirthPrefabName);
            m_handlesByClassID[classID] = handles;
        }
    }

    private static void HoldAsset<T>(List<IAssetHandle> handles, string assetName) where T : Object
    {
        if (string.IsNullOrEmpty(assetName))
            return;

        IAssetHandle handle = AssetBundleUtil.GetAssetHandle<T>(assetName, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
        if (handle != null)
            handles.Add(handle);
    }

    /// <summary>
    /// Lets go of the classes not in usedClassIDs.
    /// </summary>
    public void UnHoldUnUsed(HashSet<int> usedClassIDs)
    {
        var unused = new List<int>();
        foreach (int classID in m_handlesByClassID.Keys)
        {
            if (usedClassIDs == null || !usedClassIDs.Contains(classID))
                unused.Add(classID);
        }

        foreach (int classID in unused)
        {
            Release(m_handlesByClassID[classID]);
            m_handlesByClassID.Remove(classID);
        }
    }

    public void UnHold()
    {
        foreach (List<IAssetHandle> handles in m_handlesByClassID.Values)
        {
            Release(handles);
        }
        m_handlesByClassID.Clear();
    }

    private static void Release(List<IAssetHandle> handles)
    {
        for (int i = 0; i < handles.Count; ++i)
        {
            handles[i].Dispose(DeleteMode.Immidiate);
        }
        handles.Clear();
    }
}
