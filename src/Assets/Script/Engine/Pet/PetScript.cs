using UnityEngine;

using ResourceProcessScript;

namespace Assets.Script.Engine.Pet
{
	/// <summary>
	/// A pet: the in-game model of a pet item (its Pet_IngameModel asset) under this object,
	/// played by PetAnimationManager. In game mode it follows its owner to a place beside and behind
	/// it, running while it catches up; shown in a dialog it stays where it is put.
	/// </summary>
	public class PetScript : MonoBehaviour, IMotionSoundOwner
	{
		// Where the pet keeps, in the owner's space.
		public Vector3 m_followOffset = new Vector3(-0.8f, 0f, -0.8f);
		// The pet walks when this close to its place and runs when farther.
		public float m_runDistance = 1.5f;

		private CreatureScript m_owner;
		private PetAnimationManager m_animationManager;
		private IAssetHandle m_modelHandle;
		private GameObject m_model;
		private MotionSoundScript m_motionSound;
		private ItemTableID m_resourceID;
		private bool m_hasResource;
		private bool m_inGameMode;
		private bool m_rendererEnabled = true;

		public Vector3 Position { get { return transform.position; } }

		public Quaternion Rotation { get { return transform.rotation; } }

		/// <summary>
		/// The model's root, or this object while the model is not there.
		/// </summary>
		public Transform RootTransform { get { return m_model != null ? m_model.transform : transform; } }

		public float AudioVolumeForCreature
		{
			get { return m_owner != null ? m_owner.AudioVolumeForCreature : 1f; }
		}

		public void SetOwner(CreatureScript owner)
		{
			m_owner = owner;
		}

		public void SetInGameMode(bool enable)
		{
			m_inGameMode = enable;
		}

		public void SetResource(ItemTableID itemID)
		{
			if (m_hasResource && m_resourceID == itemID)
				return;

			Destroy();
			m_resourceID = itemID;
			m_hasResource = true;

			ItemInfo item = ItemTable.GetItemInfo(itemID);
			if (item == null || item.Pet == null || string.IsNullOrEmpty(item.Pet.IngameModel))
				return;

			m_animationManager = new PetAnimationManager(gameObject);
			m_modelHandle = AssetBundleUtil.GetAssetHandle<GameObject>(item.Pet.IngameModel, LoadPolicy.Block);
			TryCreateModel();
		}

		/// <summary>
		/// Makes the model once its asset is loaded.
		/// </summary>
		private void TryCreateModel()
		{
			if (m_model != null || m_modelHandle == null || !m_modelHandle.IsLoaded)
				return;

			GameObject prefab = m_modelHandle.GetAsset<GameObject>();
			if (prefab == null)
				return;

			m_model = (GameObject)Object.Instantiate(prefab);
			m_model.transform.SetParent(transform, false);
			m_model.transform.localPosition = Vector3.zero;
			m_model.transform.localRotation = Quaternion.identity;
			SetEnableRenderer(m_rendererEnabled);

			m_motionSound = m_model.GetComponentInChildren<MotionSoundScript>();
			if (m_motionSound == null)
			{
				var soundObject = new GameObject("PetMotionSound");
				soundObject.transform.SetParent(transform, false);
				m_motionSound = soundObject.AddComponent<MotionSoundScript>();
				m_motionSound.m_soundItems = new MotionSoundScript.Item[0];
			}
			m_motionSound.SetOwner(this);

			m_animationManager.setAnimator(m_model.GetComponentInChildren<Animator>());
			m_animationManager.setMotionSound(m_motionSound);
			m_animationManager.PlayAnimation("idle");
		}

		public void PlayAnimation(string animationName)
		{
			if (m_animationManager != null)
				m_animationManager.PlayAnimation(animationName);
		}

		public void VictoryPose()
		{
			PlayAnimation("victory");
		}

		public void SetEnableRenderer(bool enable)
		{
			m_rendererEnabled = enable;
			if (m_model == null)
				return;

			foreach (Renderer renderer in m_model.GetComponentsInChildren<Renderer>(true))
			{
				renderer.enabled = enable;
			}
		}

		/// <summary>
		/// Lets go of the model, its sound and its asset.
		/// </summary>
		public void Destroy()
		{
			if (m_animationManager != null)
			{
				m_animationManager.DestroyResource();
				m_animationManager = null;
			}
			m_motionSound = null;
			if (m_model != null)
			{
				Object.Destroy(m_model);
				m_model = null;
			}
			if (m_modelHandle != null)
			{
				m_modelHandle.Dispose();
				m_modelHandle = null;
			}
			m_hasResource = false;
		}

		private void Update()
		{
			TryCreateModel();

			if (m_inGameMode && !Util.IsNull(m_owner))
				Follow();

			if (m_animationManager != null)
				m_animationManager.Update();
		}

		private void Follow()
		{
			Transform ownerTransform = m_owner.Transform;
			Vector3 place = m_owner.Position + ownerTransform.rotation * m_followOffset;
			Vector3 toPlace = place - transform.position;
			toPlace.y = 0f;
			float distance = toPlace.magnitude;

			if (distance < 0.1f)
			{
				transform.position = new Vector3(transform.position.x, place.y, transform.position.z);
				transform.rotation = Quaternion.Slerp(transform.rotation, ownerTransform.rotation, Mathf.Clamp01(Time.deltaTime * 5f));
				PlayAnimation("idle");
				return;
			}

			bool run = distance > m_runDistance;
			// Running it catches up faster than its owner moves.
			float speed = m_owner.Stat.MoveSpeed.Float * (run ? 1.5f : 1f);
			Vector3 step = toPlace / distance * Mathf.Min(distance, speed * Time.deltaTime);
			transform.position = new Vector3(transform.position.x + step.x, place.y, transform.position.z + step.z);
			transform.rotation = Quaternion.LookRotation(toPlace);
			PlayAnimation(run ? "run" : "walk");
		}
	}
}
