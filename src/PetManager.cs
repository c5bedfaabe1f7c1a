/*
 * Owns at most one pet object for a creature. The first CreatePet instantiates DataManager's pet
 * prefab at the owner's position and rotation and binds it to the owner; every call then applies
 * the item's resource, so later calls only swap the resource. The other methods forward to the pet
 * when it exists and do nothing otherwise. Visibility combines two independent flags, so the
 * renderer is on only when the pet is neither hidden nor invisible.
 */
using UnityEngine;

using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Engine.Pet;

public class PetManager
{
	/// <summary>
	/// Pet asset 의 핸들
	/// </summary>
	private IAssetHandle m_petAssetHandle = null;
	/// <summary>
	/// Pet 의 GameObject
	/// </summary>
	private GameObject m_petInstance;
	/// <summary>
	/// Pet 의 owner
	/// </summary>
	private readonly CreatureScript m_owner;
	/// <summary>
	/// 세이브 옵션 관련
	/// </summary>
	private IOptionHandle m_optionHandle;

	private Assets.Script.Engine.Pet.PetScript m_pet;

	private bool m_invisible;
	private bool m_hide;

	public PetManager(CreatureScript owner)
	{
		m_owner = owner;
		m_invisible = false;
		m_hide = false;
	}
	
	public void CreatePet(ItemTableID itemID)
	{
		if (m_pet == null)
		{
			var m_transform = m_owner.Transform;
			var m_transformPosition = m_transform.position;
			var prefab = Engine.Instance.DataManager.m_petPrefab;
			var go = (GameObject)Object.Instantiate(prefab, m_transformPosition, m_transform.rotation);
			if (go != null)
			{
				m_pet = go.GetComponent<PetScript>();
			}

			if (m_pet != null)
			{
				m_pet.SetOwner(m_owner);
			}
		}

		if (m_pet != null)
		{
			m_pet.SetResource(itemID);
		}
	}

	public void DestoryPet()
	{
		if (m_pet != null)
		{
			// The pet's own Destroy runs before its GameObject is destroyed and the reference is
			// cleared, so the next CreatePet builds a fresh instance.
			m_pet.Destroy();
			UnityEngine.Object.Destroy(m_pet.gameObject);
			m_pet = null;
		}
	}

	public void HidePet(bool isHide)
	{
		m_hide = isHide;
		UpdateEnable();
	}

	public void InvisiblePet(bool isInvisible)
	{
		m_invisible = isInvisible;
		UpdateEnable();
	}

	private void UpdateEnable()
	{
		if (m_pet != null)
		{
			var isActive = (!m_hide && !m_invisible);
			m_pet.SetEnableRenderer(isActive);
		}
	}

	public void SetPetInGameMode(bool enable)
	{
		if (m_pet != null)
		{
			m_pet.SetInGameMode(enable);
		}
	}
	
	public Transform GetTransform()
	{
		return m_pet != null ? m_pet.gameObject.transform : null;
	}

	public void ForceSetPlayAnimation(string animationName)
	{
		if (m_pet != null)
		{
			m_pet.PlayAnimation(animationName);
		}
	}

	public void Victory()
	{
		if (m_pet != null)
		{
			m_pet.VictoryPose();
		}
	}

	public void Lose()
	{
	}
}
