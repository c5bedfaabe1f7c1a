/*
 * Recycles GameObject instances per prefab instead of creating and destroying them each time. One
 * scene component stores itself in a static field on Awake, pre-creates the configured reserves,
 * and then serves the static Instantiate and Destroy calls. Without that component, those calls
 * fall back to plain Unity instantiation and destruction. Each prefab gets its own queue of idle
 * instances. One table keyed by instance ID holds every pooled instance's rent state and cached
 * component arrays. A normal Destroy marks the instance RequestReturn and leaves it to a two-stack
 * swap in LateUpdate to finish, while destroyNow finishes the return at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine
{
	public class GameObjectPool : MonoBehaviour
	{
		private const int MinimumBufferCount = 1;

		/// <summary>
		/// Cap applied only to non-important requests: once a prefab has this many instances in
		/// total, rented or idle, such requests get no new instance.
		/// </summary>
		private const int MaximumInstanceCountForNotImportant = 10;

		/// <summary>
		/// Set by the most recent Awake and cleared in OnDestroy; while it is null the static
		/// methods use ordinary Instantiate and Destroy.
		/// </summary>
		private static GameObjectPool Pool;

		/// <summary>
		/// Holds every instance created from one prefab: idle ones wait in a FIFO queue, and rented
		/// ones are only counted and tracked through the shared status table.
		/// </summary>
		private class SamePrefabPool
		{
			private readonly GameObject m_prefab = null;

			/// <summary>
			/// Total instances created for this prefab since the last Destroy; renting never lowers
			/// it, and it also supplies the number appended to each instance's name.
			/// </summary>
			private int m_instantiateCount = 0;

			private readonly Queue<GameObject> m_unused = new Queue<GameObject>();

			public SamePrefabPool(Dictionary<int, GameObjectPool.RentalStatus> rentalStatusTable, GameObject prefab, int cachingCount)
			{
				this.m_prefab = prefab;
				// Constructor reservations pass isImportant true, so the non-important cap never
				// stops them; a cachingCount of 0 creates nothing.
				this.CreateUnuseInstances(rentalStatusTable, cachingCount, true);
			}

			private void CreateUnuseInstances(Dictionary<int, GameObjectPool.RentalStatus> rentalStatusTable, int cachingCount, bool isImportant)
			{
				if (cachingCount == 0)
				{
					return;
				}
				for (int i = 0; i < cachingCount; i++)
				{
					GameObject instance = this.CreateInstance(rentalStatusTable);
					this.m_unused.Enqueue(instance);
					GameObjectPool.SamePrefabPool.InstanceActivate(instance, false);
					// The cap is checked after creating, so each call makes at least one instance
					// before it can stop.
					if (this.MaxInstanceCountOver(isImportant))
					{
						break;
					}
				}
			}

			private bool MaxInstanceCountOver(bool isImportant)
			{
				return !isImportant && this.m_instantiateCount >= MaximumInstanceCountForNotImportant;
			}

			private GameObject CreateInstance(Dictionary<int, GameObjectPool.RentalStatus> rentalStatusTable)
			{
				GameObject instance = (GameObject)UnityEngine.Object.Instantiate(this.m_prefab);
				// Appends the running count; for example, the fourth instance of a prefab gets 3
				// appended to its clone name.
				instance.name += this.m_instantiateCount;
				// Dictionary.Add throws on a duplicate key, so each pooled instance must get
				// exactly one entry, made here at creation.
				rentalStatusTable.Add(instance.GetInstanceID(), new RentalStatus(this, instance));
				this.m_instantiateCount++;
				return instance;
			}

			/// <summary>
			/// Returns null only when no idle instance exists and a non-important request hits the
			/// cap; important requests grow the pool by one whenever the queue is empty.
			/// </summary>
			public GameObject Rent(Dictionary<int, GameObjectPool.RentalStatus> rentalStatusTable, bool isImportant)
			{
				if (this.m_unused.Count == 0)
				{
					if (this.MaxInstanceCountOver(isImportant))
					{
						return null;
					}
					this.CreateUnuseInstances(rentalStatusTable, 1, isImportant);
				}
				GameObject instance = this.m_unused.Dequeue();
				// A queued instance can be destroyed from outside the pool; Unity's overloaded
				// null check detects that, and the rent throws.
				if (instance == null)
				{
					throw new Exception(string.Format("[prefab:{0} id:{1} instance is null. may be it's destroyed", this.m_prefab.name, this.m_prefab.GetInstanceID()));
				}
				GameObjectPool.SamePrefabPool.InstanceActivate(instance, true);
				rentalStatusTable[instance.GetInstanceID()].Current = GameObjectPool.RentalStatus.Flag.Rented;
				return instance;
			}

			public void Return(GameObject instance)
			{
				GameObjectPool.SamePrefabPool.InstanceActivate(instance, false);
				instance.transform.localScale = Vector3.one;
				// Idle instances are reset to unit scale and parked far from the origin; Rent
				// later overwrites position, rotation and scale from the prefab.
				instance.transform.localPosition = new Vector3(1000000f, 0f, 0f);
				this.m_unused.Enqueue(instance);
			}

			/// <summary>
			/// Destroys only the idle queued instances; rented ones stay in the scene, and ClearAll
			/// removes their status entries separately.
			/// </summary>
			public void Destroy()
			{
				foreach (GameObject instance in this.m_unused)
				{
					if (instance == null)
					{
					}
					else
					{
						UnityEngine.Object.Destroy(instance);
					}
				}
				this.m_unused.Clear();
				this.m_instantiateCount = 0;
			}

			/// <summary>
			/// Idle instances are deactivated and flagged HideAndDontSave, so they stay out of the
			/// hierarchy view and are not saved with the scene; activation restores HideFlags.None.
			/// </summary>
			public static void InstanceActivate(GameObject instance, bool enable)
			{
				instance.SetActive(enable);
				if (enable)
				{
					instance.hideFlags = HideFlags.None;
				}
				else
				{
					instance.hideFlags = HideFlags.HideAndDontSave;
				}
			}
		}

		/// <summary>
		/// Per-instance bookkeeping kept in the pool-wide table: the owning prefab pool, the rent
		/// state, link scripts found at creation, and component arrays fetched lazily.
		/// </summary>
		private class RentalStatus
		{
			public readonly GameObjectPool.SamePrefabPool Pool;

			private readonly GameObject m_instance;

			public GameObjectPool.RentalStatus.Flag Current;

			private readonly AbstractEffectLinkScript[] m_linkScripts;

			private Renderer[] m_renderers;

			private ParticleSystem[] m_particles;

			private TimerDestruct[] m_timeDestructs;

			private EffectAnimatorSpeedControl[] m_effectAnimators;

			public RentalStatus(GameObjectPool.SamePrefabPool pool, GameObject instance)
			{
				this.Pool = pool;
				this.m_instance = instance;
				this.Current = GameObjectPool.RentalStatus.Flag.Returned;
				// Gathered once at creation; an empty result is stored as null so Unlink can skip
				// its loop.
				AbstractEffectLinkScript[] linkScripts = instance.GetComponentsInChildren<AbstractEffectLinkScript>();
				if (linkScripts != null && linkScripts.Length > 0)
				{
					this.m_linkScripts = linkScripts;
				}
				else
				{
					this.m_linkScripts = null;
				}
			}

			public void Unlink()
			{
				if (this.m_linkScripts == null)
				{
					return;
				}
				for (int i = 0; i < this.m_linkScripts.Length; i++)
				{
					this.m_linkScripts[i].Unlink();
				}
			}

			/// <summary>
			/// This property and the three below search on first access, including inactive
			/// children, and then reuse the result, so components added to the instance later are
			/// not picked up.
			/// </summary>
			public Renderer[] Renderers
			{
				get
				{
					if (this.m_renderers != null)
					{
						return this.m_renderers;
					}
					this.m_renderers = this.m_instance.GetComponentsInChildren<Renderer>(true);
					return this.m_renderers;
				}
			}

			public ParticleSystem[] Particles
			{
				get
				{
					if (this.m_particles != null)
					{
						return this.m_particles;
					}
					this.m_particles = this.m_instance.GetComponentsInChildren<ParticleSystem>(true);
					return this.m_particles;
				}
			}

			public TimerDestruct[] TimeDestructs
			{
				get
				{
					if (this.m_timeDestructs != null)
					{
						return this.m_timeDestructs;
					}
					this.m_timeDestructs = this.m_instance.GetComponentsInChildren<TimerDestruct>(true);
					return this.m_timeDestructs;
				}
			}

			public EffectAnimatorSpeedControl[] EffectAnimators
			{
				get
				{
					if (this.m_effectAnimators != null)
					{
						return this.m_effectAnimators;
					}
					this.m_effectAnimators = this.m_instance.GetComponentsInChildren<EffectAnimatorSpeedControl>(true);
					return this.m_effectAnimators;
				}
			}

			/// <summary>
			/// Returned while idle, Rented after Rent, and RequestReturn between a Destroy call and
			/// the completion in ReturnImmidiate.
			/// </summary>
			public enum Flag
			{
				Returned,
				RequestReturn,
				Rented
			}
		}

		/// <summary>
		/// Inspector-filled reservation list, processed once in Awake; any later entry that names
		/// an already-pooled prefab is skipped by Reserve.
		/// </summary>
		public GameObjectCacheElement[] m_cacheElements = new GameObjectCacheElement[0];

		private readonly Dictionary<int, GameObjectPool.SamePrefabPool> m_prefabPools = new Dictionary<int, GameObjectPool.SamePrefabPool>();

		/// <summary>
		/// Keyed by each pooled instance's own instance ID, not the prefab's; a lookup here is how
		/// Destroy tells pooled objects from foreign ones.
		/// </summary>
		private readonly Dictionary<int, GameObjectPool.RentalStatus> m_rentalStatusTable = new Dictionary<int, GameObjectPool.RentalStatus>();

		/// <summary>
		/// Deferred returns: Return pushes into the front stack, and LateUpdate completes the back
		/// stack and then swaps the two.
		/// </summary>
		private Stack<GameObject> m_returnLineBack = new Stack<GameObject>();

		private Stack<GameObject> m_returnLineFront = new Stack<GameObject>();

		private void Awake()
		{
			GameObjectPool.Pool = this;
			this.Caching();
		}

		private void OnDestroy()
		{
			// Afterwards the status table is empty, so a still-rented instance passed to Destroy
			// later is simply destroyed by GetRentalStatus.
			this.ClearAll();
			this.m_returnLineBack.Clear();
			this.m_returnLineFront.Clear();
			// Clearing the static reference sends later static calls to the plain Unity fallback.
			GameObjectPool.Pool = null;
		}

		private void Caching()
		{
			for (int i = 0; i < this.m_cacheElements.Length; i++)
			{
				this.Reserve(this.m_cacheElements[i]);
			}
		}

		private void ClearAll()
		{
			foreach (GameObjectPool.SamePrefabPool samePrefabPool in this.m_prefabPools.Values)
			{
				samePrefabPool.Destroy();
			}
			this.m_prefabPools.Clear();
			this.m_rentalStatusTable.Clear();
		}

		/// <summary>
		/// When pooled, the result is null if a non-important request hits the cap; otherwise pos
		/// and rot replace the prefab transform that Rent copied.
		/// </summary>
		public static GameObject Instantiate(GameObject prefab, Vector3 pos, Quaternion rot, bool isImportant = true)
		{
			GameObject result;
			if (GameObjectPool.Pool == null)
			{
				result = (GameObject)UnityEngine.Object.Instantiate(prefab, pos, rot);
			}
			else
			{
				GameObject instance = GameObjectPool.Pool.Rent(prefab, isImportant);
				if (instance != null)
				{
					instance.transform.position = pos;
					instance.transform.rotation = rot;
				}
				result = instance;
			}
			return result;
		}

		public static GameObject Instantiate(GameObject prefab, bool isImportant = true)
		{
			GameObject result;
			if (GameObjectPool.Pool == null)
			{
				result = (GameObject)UnityEngine.Object.Instantiate(prefab);
			}
			else
			{
				result = GameObjectPool.Pool.Rent(prefab, isImportant);
			}
			return result;
		}

		/// <summary>
		/// With no pool, the instance is destroyed and both flags are ignored. With a pool,
		/// unlinkParent detaches it from its parent first, and destroyNow finishes the return now
		/// rather than in a later LateUpdate.
		/// </summary>
		public static void Destroy(GameObject instance, bool unlinkParent = true, bool destroyNow = false)
		{
			if (GameObjectPool.Pool == null)
			{
				UnityEngine.Object.Destroy(instance);
				return;
			}
			GameObjectPool.Pool.Return(instance, unlinkParent, destroyNow);
		}

		private void Reserve(GameObjectCacheElement element)
		{
			// Pools are keyed by the prefab's instance ID, so two elements naming the same prefab
			// create one pool using the first element's count.
			int instanceID = element.Prefab.GetInstanceID();
			if (this.m_prefabPools.ContainsKey(instanceID))
			{
				return;
			}
			GameObjectPool.SamePrefabPool samePrefabPool = new GameObjectPool.SamePrefabPool(this.m_rentalStatusTable, element.Prefab, element.ReserveCount);
			this.m_prefabPools.Add(instanceID, samePrefabPool);
		}

		private GameObject Rent(GameObject prefab, bool isImportant)
		{
			if (prefab == null)
			{
				return null;
			}
			int instanceID = prefab.GetInstanceID();
			GameObjectPool.SamePrefabPool samePrefabPool;
			// A prefab never reserved gets a pool on first use with one idle instance, which this
			// call then rents.
			if (!this.m_prefabPools.TryGetValue(instanceID, out samePrefabPool))
			{
				samePrefabPool = new GameObjectPool.SamePrefabPool(this.m_rentalStatusTable, prefab, 1);
				this.m_prefabPools.Add(instanceID, samePrefabPool);
			}
			GameObject instance = samePrefabPool.Rent(this.m_rentalStatusTable, isImportant);
			if (instance != null)
			{
				// Every child carrying a HideScript is set active again before the instance is
				// handed out.
				GameObjectPool.RestoreHide(instance);
				// Starts from the prefab's own world position, rotation and scale; the positional
				// Instantiate overload then overwrites position and rotation.
				instance.transform.position = prefab.transform.position;
				instance.transform.rotation = prefab.transform.rotation;
				instance.transform.localScale = prefab.transform.localScale;
			}
			return instance;
		}

		private static void RestoreHide(GameObject instance)
		{
			HideScript[] hideScripts = instance.GetComponentsInChildren<HideScript>(true);
			for (int i = 0; i < hideScripts.Length; i++)
			{
				hideScripts[i].gameObject.SetActive(true);
			}
		}

		private void Return(GameObject instance, bool unlinkParent, bool destroyNow)
		{
			if (instance == null)
			{
				return;
			}
			GameObjectPool.RentalStatus rentalStatus;
			// An object the pool did not create is destroyed outright inside GetRentalStatus.
			if (!this.GetRentalStatus(instance, out rentalStatus))
			{
				return;
			}
			// A second Destroy on the same instance, whether still pending or already completed,
			// is ignored.
			if (rentalStatus.Current == GameObjectPool.RentalStatus.Flag.RequestReturn)
			{
				return;
			}
			if (rentalStatus.Current == GameObjectPool.RentalStatus.Flag.Returned)
			{
				return;
			}
			// Marking RequestReturn before queuing makes further Destroy calls no-ops and lets
			// ReturnImmidiate recognise the pending return.
			rentalStatus.Current = GameObjectPool.RentalStatus.Flag.RequestReturn;
			if (unlinkParent)
			{
				instance.transform.parent = null;
			}
			if (destroyNow)
			{
				this.ReturnImmidiate(instance, null);
			}
			else
			{
				this.m_returnLineFront.Push(instance);
			}
		}

		private bool GetRentalStatus(GameObject instance, out GameObjectPool.RentalStatus status)
		{
			if (!this.m_rentalStatusTable.TryGetValue(instance.GetInstanceID(), out status))
			{
				UnityEngine.Object.Destroy(instance);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Acts only on RequestReturn: the instance is marked Returned, then deactivated and queued
		/// by its prefab pool, then its link scripts are unlinked. Any other state leaves it
		/// untouched.
		/// </summary>
		private void ReturnImmidiate(GameObject instance, string name = null)
		{
			if (instance == null)
			{
				return;
			}
			GameObjectPool.RentalStatus rentalStatus;
			if (!this.GetRentalStatus(instance, out rentalStatus))
			{
				return;
			}
			if (rentalStatus.Current == GameObjectPool.RentalStatus.Flag.Rented)
			{
				return;
			}
			if (rentalStatus.Current == GameObjectPool.RentalStatus.Flag.RequestReturn)
			{
				rentalStatus.Current = GameObjectPool.RentalStatus.Flag.Returned;
				rentalStatus.Pool.Return(instance);
				rentalStatus.Unlink();
			}
			else
			{
			}
		}

		/// <summary>
		/// Trace: a Destroy during Update of frame N pushes to front; this frame's swap moves it to
		/// back, and LateUpdate of frame N+1 completes it.
		/// </summary>
		private void LateUpdate()
		{
			if (this.m_returnLineBack.Count > 0)
			{
				foreach (GameObject instance in this.m_returnLineBack)
				{
					this.ReturnImmidiate(instance, null);
				}
				this.m_returnLineBack.Clear();
			}
			Stack<GameObject> returnLineBack = this.m_returnLineBack;
			this.m_returnLineBack = this.m_returnLineFront;
			this.m_returnLineFront = returnLineBack;
		}

		/// <summary>
		/// Uses the cached array for pooled instances; any other object is searched directly.
		/// </summary>
		public static ParticleSystem[] GetParticlesInChildren(GameObject gameObject)
		{
			GameObjectPool.RentalStatus rentalStatus;
			if (GameObjectPool.Pool == null || !GameObjectPool.Pool.m_rentalStatusTable.TryGetValue(gameObject.GetInstanceID(), out rentalStatus))
			{
				return gameObject.GetComponentsInChildren<ParticleSystem>(true);
			}
			return rentalStatus.Particles;
		}

		/// <summary>
		/// Same lookup as GetParticlesInChildren, returning the cached Renderer array for pooled
		/// instances.
		/// </summary>
		public static Renderer[] GetRenderersInChildren(GameObject gameObject)
		{
			GameObjectPool.RentalStatus rentalStatus;
			if (GameObjectPool.Pool == null || !GameObjectPool.Pool.m_rentalStatusTable.TryGetValue(gameObject.GetInstanceID(), out rentalStatus))
			{
				return gameObject.GetComponentsInChildren<Renderer>(true);
			}
			return rentalStatus.Renderers;
		}

		public static TimerDestruct[] GetTimerDestructsInChildren(GameObject gameObject)
		{
			GameObjectPool.RentalStatus rentalStatus;
			if (GameObjectPool.Pool == null || !GameObjectPool.Pool.m_rentalStatusTable.TryGetValue(gameObject.GetInstanceID(), out rentalStatus))
			{
				return gameObject.GetComponentsInChildren<TimerDestruct>(true);
			}
			return rentalStatus.TimeDestructs;
		}

		public static EffectAnimatorSpeedControl[] GetEffectAnimatorsInChildren(GameObject gameObject)
		{
			GameObjectPool.RentalStatus rentalStatus;
			if (GameObjectPool.Pool == null || !GameObjectPool.Pool.m_rentalStatusTable.TryGetValue(gameObject.GetInstanceID(), out rentalStatus))
			{
				return gameObject.GetComponentsInChildren<EffectAnimatorSpeedControl>(true);
			}
			return rentalStatus.EffectAnimators;
		}
	}
}
