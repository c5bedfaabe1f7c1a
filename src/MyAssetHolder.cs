/*
 * Keeps the local player's default class assets loaded by holding asset handles for them.
 * ReadyHoldMyPlayerAssets sets the RequireHold state and drops old handles. The
 * CheckHoldMyPlayerAssets coroutine then requests up to six prefab assets and yields frames until
 * every handle reports loaded, then marks the state Holded. NoNeedHoldMyPlayerAssets drops the
 * handles and stops future holds. The count properties expose loading progress.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;
using ResourceProcessScript;

public class MyAssetHolder
{
    private PlayerAssetHoldState m_playerAssetHoldState;
    private readonly List<IAssetHandle> m_myPlayerAssetHandles = new List<IAssetHandle>();


    public IEnumerator CheckHoldMyPlayerAssets()
    {
        // Only runs after ReadyHoldMyPlayerAssets. Once Holded, further runs do nothing until that
        // method is called again.
        if (m_playerAssetHoldState != PlayerAssetHoldState.RequireHold)
            yield break;

        HoldMyPlayerAssetsInternal();

        // The cursor moves only past loaded handles and waits a frame on each unloaded one, so the
        // loop ends only when all are loaded. With no handles it ends at once.
        int cursor = 0;
        while (cursor < m_myPlayerAssetHandles.Count)
        {
            if (m_myPlayerAssetHandles[cursor].IsLoaded == false)
            {
                yield return null;
                continue;
            }
            ++cursor;
        }
        m_playerAssetHoldState = PlayerAssetHoldState.Holded;
    }

    public void ReadyHoldMyPlayerAssets()
    {
        m_playerAssetHoldState = PlayerAssetHoldState.RequireHold;
        UnHoldMyPlayerAssets();
    }

    public void NoNeedHoldMyPlayerAssets()
    {
        m_playerAssetHoldState = PlayerAssetHoldState.NoNeedHold;
        UnHoldMyPlayerAssets();
    }


    private void HoldMyPlayerAssetsInternal()
    {
        // Releases any previous set first, so handles never pile up across repeated holds.
        UnHoldMyPlayerAssets();
        
        // systemMemorySize is in megabytes. Below the threshold nothing is held, the list stays
        // empty and the coroutine finishes at once.
        if (SystemInfo.systemMemorySize < 1300) return;   // 1024 == 1GB이지만 어디선가 데이터 누락이 일어나는지 항상 조금 적게 출력됨

        Engine engine = (Engine)Engine.Instance;
        
        int pcClassID = engine.PCClassID;
        // The assets come from the default replacements for the engine's current PC class ID; if
        // none are found, nothing is held.
        CreatureContentsReplacement defaultReplacements = engine.DataManager.GetCreatureDefaultReplacements(pcClassID);
        if (defaultReplacements == null) return;

        // RuntimeAnimatorController
        if (!string.IsNullOrEmpty(defaultReplacements.m_animatorControllerPrefabName))
        {
            // The same pattern repeats for each prefab name: empty names are skipped and only
            // non-null handles are kept.
            IAssetHandle holdAssetHandle =
                AssetBundleUtil.GetAssetHandle<RuntimeAnimatorController>(defaultReplacements.m_animatorControllerPrefabName, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
            if (holdAssetHandle != null)
                m_myPlayerAssetHandles.Add(holdAssetHandle);
        }
        // MotionEffect
        if (!string.IsNullOrEmpty(defaultReplacements.m_motionEffectPrefabName))
        {
            IAssetHandle holdAssetHandle =
                AssetBundleUtil.GetAssetHandle<MotionEffectScript>(defaultReplacements.m_motionEffectPrefabName, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
            if (holdAssetHandle != null)
                m_myPlayerAssetHandles.Add(holdAssetHandle);
        }
        // MotionSound
        if (!string.IsNullOrEmpty(defaultReplacements.m_motionSoundPrefabName))
        {
            IAssetHandle holdAssetHandle =
                AssetBundleUtil.GetAssetHandle<MotionSoundScript>(defaultReplacements.m_motionSoundPrefabName, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
            if (holdAssetHandle != null)
                m_myPlayerAssetHandles.Add(holdAssetHandle);
        }
        // CameraAttachmentScript
        if (!string.IsNullOrEmpty(defaultReplacements.m_cameraAttachmentPrefabName))
        {
            IAssetHandle holdAssetHandle =
                AssetBundleUtil.GetAssetHandle<CameraAttachmentScript>(defaultReplacements.m_cameraAttachmentPrefabName, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
            if (holdAssetHandle != null)
                m_myPlayerAssetHandles.Add(holdAssetHandle);
        }
        // SkillScript
        if (!string.IsNullOrEmpty(defaultReplacements.m_skillPrefabName))
        {
            IAssetHandle holdAssetHandle =
                AssetBundleUtil.GetAssetHandle<CreatureSkillScript>(defaultReplacements.m_skillPrefabName, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
            if (holdAssetHandle != null)
                m_myPlayerAssetHandles.Add(holdAssetHandle);
        }
        // GiveBirthScript
        if (!string.IsNullOrEmpty(defaultReplacements.m_giveBirthPrefabName))
        {
            IAssetHandle holdAssetHandle =
                AssetBundleUtil.GetAssetHandle<GiveBirthScript>(defaultReplacements.m_giveBirthPrefabName, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
            if (holdAssetHandle != null)
                m_myPlayerAssetHandles.Add(holdAssetHandle);
        }
    }

    private void UnHoldMyPlayerAssets()
    {
        for (int i = 0; i < m_myPlayerAssetHandles.Count; ++i)
        {
            // Immidiate mode is passed, so the asset manager is not asked to delay deletion.
            m_myPlayerAssetHandles[i].Dispose(DeleteMode.Immidiate);
        }
        m_myPlayerAssetHandles.Clear();
    }

    public int TotalMyPlayerAssetCount
    {
        get { return m_myPlayerAssetHandles.Count; }
    }

    public int LoadedMyPlayerAssetCount
    {
        get
        {
            int loadedCount = 0;
            for (int i = 0; i < m_myPlayerAssetHandles.Count; ++i)
            {
                if (m_myPlayerAssetHandles[i].IsLoaded == false) continue;
                ++loadedCount;
            }
            return loadedCount;
        }
    }

    /// <summary>
    /// Releases the handles without changing the hold state, unlike ReadyHoldMyPlayerAssets and
    /// NoNeedHoldMyPlayerAssets.
    /// </summary>
    public void UnHoldAll()
    {
        for (int i = 0; i < m_myPlayerAssetHandles.Count; i++)
        {
            m_myPlayerAssetHandles[i].Dispose(DeleteMode.Immidiate);
        }
        m_myPlayerAssetHandles.Clear();
    }


    enum PlayerAssetHoldState
    {
        NoNeedHold,
        RequireHold,
        Holded,
    }
}
