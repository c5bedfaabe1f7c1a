/*
 * An effect handle that has no instance at first and requests its prefab asynchronously when
 * constructed. Until the caller's polling of UpdateAsyncLoad finds the asset loaded, position and
 * rotation changes are stored in the attach info and hide requests in a pending flag. Once the
 * asset is loaded, the supplied callback creates the instance, a pending hide is applied and the
 * asset handle is released. Destroy also releases the handle if loading never finished.
 */
using System;
using Assets.Script.Engine.Effect;
using UnityEngine;
using ResourceProcessScript;

public class AsyncEffectHandle : EffectHandle
{
    private IAssetHandle m_assetHandle;
    private readonly EffectAttachInfo m_info;
    private bool m_hideBeforeLoaded;

    public AsyncEffectHandle(EffectAttachInfo info) : base(null)
    {
        m_info = info;
        m_assetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(info.EffectPrefabAssetPath, LoadPolicy.AsyncAll, true, true, DeleteMode.Delay);
        m_renderers = null;
        m_particles = null;
        m_timeDestructs = null;
        m_effectAnimators = null;
    }
        

    public override void Destroy(bool destroyNow = false)
    {
        ReleaseAssetHandle();

        base.Destroy(destroyNow);
    }

    private void ReleaseAssetHandle()
    {
        if (m_assetHandle == null)
            return;

        m_assetHandle.Dispose(DeleteMode.Delay);
        m_assetHandle = null;
    }

    /// <summary>
    /// Returns true once loading is over or the handle is already gone, and false while the asset
    /// is still pending; the callback's result becomes the effect instance.
    /// </summary>
    public bool UpdateAsyncLoad(Func<GameObject, EffectAttachInfo, GameObject> onAttachInstance)
    {
        if (m_assetHandle == null)
            return true;

        if (!m_assetHandle.IsLoaded)
            return false;

        var prefab = m_assetHandle.GetAsset<GameObject>();
        m_effectGameObject = onAttachInstance(prefab, m_info);

        // Runs after the instance is assigned so that Hide reaches the base class instead of
        // storing the flag again; only a pending true is replayed.
        if (m_hideBeforeLoaded)
        {
            Hide(m_hideBeforeLoaded);
        }

        ReleaseAssetHandle();
        return true;
    }

    public override Vector3 Position
    {
        get
        {
            if (m_effectGameObject == null)
                return m_info.WorldPos;

            return base.Position;
        }
        set
        {
            if (m_effectGameObject == null)
                m_info.WorldPos = value;
            else
                base.Position = value;
        }
    }

    public override Quaternion Rotation
    {
        get
        {
            if (m_effectGameObject == null)
                return m_info.WorldRot;

            return base.Rotation;
        }
        set
        {
            if (m_effectGameObject == null)
                m_info.WorldRot = value;
            else
                base.Rotation = value;
        }
    }

    public override void Hide(bool hide)
    {
        if (m_effectGameObject == null)
        {
            m_hideBeforeLoaded = hide;
        }
        else
        {
            base.Hide(hide);
        }
    }
}
