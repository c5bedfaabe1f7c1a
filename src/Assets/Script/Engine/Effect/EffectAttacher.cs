using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine.Effect
{
	/// <summary>
	/// Puts effects on one owner (a creature or a crash object): makes the instance from the pool,
	/// places it on the named bone, the given parent or the owner itself, links its link scripts to
	/// the owner and the other transform, and keeps the effects that stay on the owner so that
	/// Dispose takes them away with it. Effects given by asset path are placed when their load ends
	/// (Update). Effects of a boss or tank owner, of the owner's own team, or marked Important are
	/// always made, others may be dropped by the pool when too many play.
	/// </summary>
	public class EffectAttacher
	{
		private readonly Transform m_owner;
		private readonly bool m_alwaysImportant;
		private readonly List<AsyncEffectHandle> m_loadingHandles = new List<AsyncEffectHandle>();
		private readonly List<IEffectHandle> m_attachedHandles = new List<IEffectHandle>();

		public EffectAttacher(Transform owner, bool alwaysImportant)
		{
			m_owner = owner;
			m_alwaysImportant = alwaysImportant;
		}

		public bool IsMyTeam { get; set; }

		public IEffectHandle AttachEffect(EffectAttachInfo info)
		{
			if (info == null)
				return new NullEffectHandle();

			if (info.EffectPrefab == null)
			{
				if (string.IsNullOrEmpty(info.EffectPrefabAssetPath))
					return new NullEffectHandle();

				var asyncHandle = new AsyncEffectHandle(info);
				m_loadingHandles.Add(asyncHandle);
				if (!info.Dettach)
					m_attachedHandles.Add(asyncHandle);
				return asyncHandle;
			}

			GameObject instance = AttachInstance(info.EffectPrefab, info);
			if (instance == null)
				return new NullEffectHandle();

			var handle = new EffectHandle(instance);
			if (!info.Dettach)
				m_attachedHandles.Add(handle);
			return handle;
		}

		private GameObject AttachInstance(GameObject prefab, EffectAttachInfo info)
		{
			if (prefab == null || m_owner == null)
				return null;

			bool important = info.Important || m_alwaysImportant || IsMyTeam;
			GameObject instance = GameObjectPool.Instantiate(prefab, important);
			if (instance == null)
				return null;

			Transform parent = info.ParentTransform;
			if (parent == null)
				parent = m_owner.FindTransform(info.AttachBoneName);
			if (parent == null)
				parent = m_owner;

			Transform transform = instance.transform;
			if (info.IsWorldCoord)
			{
				transform.SetParent(parent, true);
				transform.position = info.WorldPos;
				transform.rotation = info.WorldRot;
			}
			else
			{
				transform.SetParent(parent, false);
				transform.localPosition = info.LocalPos;
				transform.localRotation = info.LocalRot;
				if (info.IgnoreScale)
				{
					Vector3 parentScale = parent.lossyScale;
					Vector3 scale = prefab.transform.localScale;
					transform.localScale = new Vector3(
						parentScale.x != 0f ? scale.x / parentScale.x : scale.x,
						parentScale.y != 0f ? scale.y / parentScale.y : scale.y,
						parentScale.z != 0f ? scale.z / parentScale.z : scale.z);
				}
			}

			// A detached effect stays in the world where it was put.
			if (info.Dettach)
				transform.SetParent(null, true);

			foreach (AbstractEffectLinkScript link in instance.GetComponentsInChildren<AbstractEffectLinkScript>(true))
			{
				link.Link(m_owner, info.OtherTransform);
			}

			return instance;
		}

		/// <summary>
		/// Places the effects whose asset finished loading and forgets the ones that are gone, so that
		/// Dispose never takes back an object the pool has lent again.
		/// </summary>
		public void Update()
		{
			for (int i = m_loadingHandles.Count - 1; i >= 0; --i)
			{
				if (m_loadingHandles[i].UpdateAsyncLoad(AttachInstance))
					m_loadingHandles.RemoveAt(i);
			}

			m_attachedHandles.RemoveAll(IsGone);
		}

		/// <summary>
		/// An effect is gone once its object has been given back to the pool (taken off the owner
		/// and turned off) or destroyed; a loading one is not gone yet.
		/// </summary>
		private bool IsGone(IEffectHandle handle)
		{
			GameObject instance = handle.EffectInstance;
			if (instance == null)
				return !m_loadingHandles.Contains(handle as AsyncEffectHandle);
			return !instance.activeSelf || instance.transform.parent == null;
		}

		/// <summary>
		/// Takes away every effect still on the owner and stops the loads under way.
		/// </summary>
		public void Dispose()
		{
			foreach (IEffectHandle handle in m_attachedHandles)
			{
				handle.Destroy();
			}
			foreach (AsyncEffectHandle handle in m_loadingHandles)
			{
				handle.Destroy();
			}
			m_attachedHandles.Clear();
			m_loadingHandles.Clear();
		}
	}
}
