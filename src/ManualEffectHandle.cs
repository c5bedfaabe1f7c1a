/*
 * Loads an effect prefab asynchronously and spawns one pooled instance of it at a fixed position.
 * Create starts the load. Update must then be called repeatedly until the asset is ready. Release
 * returns the instance to the pool and drops any pending load.
 */
using Assets.Script.Engine;
using UnityEngine;
using ResourceProcessScript;

public class ManualEffectHandle
{
	private IAssetHandle m_assetHandle;
	private GameObject m_effectGameObject;
	private Vector3 m_position;

	public void Create(string path, Vector3 position)
	{
		// Calling Release first means a second Create drops the earlier effect or pending load
		// instead of keeping two.
		Release();

		m_position = position;

		m_assetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(path, LoadPolicy.AsyncAsset, false, true, DeleteMode.Delay);
	}

	public void Release()
	{
		if (m_effectGameObject != null)
		{
			GameObjectPool.Destroy(m_effectGameObject);
			m_effectGameObject = null;
		}

		if (m_assetHandle != null)
		{
			m_assetHandle.Dispose(DeleteMode.Delay);
			m_assetHandle = null;
		}
	}

	public void Update()
	{
		// Once the asset has loaded, the handle is disposed and set to null. Later calls therefore
		// do nothing, and the effect is spawned at most once per Create.
		if (m_assetHandle != null && m_assetHandle.IsLoaded)
		{
			var effect = m_assetHandle.GetAsset<GameObject>();
			// When a loaded asset comes back null, the handle is dropped and no effect is spawned.
			if (effect == null)
			{
				m_assetHandle.Dispose(DeleteMode.Delay);
				m_assetHandle = null;
				return;
			}

			m_effectGameObject = GameObjectPool.Instantiate(effect, m_position, Quaternion.identity);

			m_assetHandle.Dispose(DeleteMode.Delay);
			m_assetHandle = null;
		}
	}
}
