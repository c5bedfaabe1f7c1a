/*
 * Buff pickup that, when enabled, shows a hint effect, waits m_delay seconds, then swaps the hint
 * for the main effect and becomes takeable. While takeable, a stay by the local player's collider
 * sends one buff-take request with this object's NetID. m_sent blocks repeats until
 * SetEnable(false) clears it and removes both effects. The effect instances are created and
 * released through GameObjectPool.
 */
using UnityEngine;
using System.Collections;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;

public class FreeForAllBuffObjectScript : MonoBehaviour
{
	public float m_delay = 5.0f;
	public GameObject m_hintEffect = null;
	public GameObject m_effect = null;

	public NetID NetID
	{
		get;
		set;
	}

	[System.NonSerialized]
	[HideInInspector]
	public bool m_sent;

	private GameObject m_hintEffectInstance = null;
	private GameObject m_effectInstance = null;

	private bool m_enabled = false;
	
	public void SetEnable(bool value)
	{
		// Deactivates first, so the object cannot be taken during the hint delay, even when it is
		// re-enabled while already active.
		m_enabled = false;
		StopAllCoroutines();

		if (value)
		{
			CreateHintEffet();

			// Any pending coroutine is stopped above, so only the latest enable can enable the
			// object later.
			StartCoroutine(DelayEnableAndCreateEffect());
		}
		else
		{
			DeleteHintEffect();
			DeleteEffect();

			m_sent = false;
		}
	}

	private void CreateHintEffet()
	{
		// Any earlier hint instance is released before a new one is made, so repeated enables do
		// not pile up effects.
		DeleteHintEffect();

		if (m_hintEffect != null)
		{
			m_hintEffectInstance = GameObjectPool.Instantiate(
				m_hintEffect,
				this.transform.position,
				Quaternion.identity,
				true);
		}
	}

	private void EnableAndCreateEffect()
	{
		DeleteHintEffect();
		DeleteEffect();

		if (m_effect != null)
		{
			m_effectInstance = GameObjectPool.Instantiate(
				m_effect,
				this.transform.position,
				Quaternion.identity,
				true);
		}

		m_enabled = true;
	}

	private IEnumerator DelayEnableAndCreateEffect()
	{
		yield return new WaitForSeconds(m_delay);

		EnableAndCreateEffect();
	}

	private void DeleteHintEffect()
	{
		if (m_hintEffectInstance != null)
		{
			GameObjectPool.Destroy(m_hintEffectInstance, true, false);
			m_hintEffectInstance = null;
		}
	}

	private void DeleteEffect()
	{
		if (m_effectInstance != null)
		{
			GameObjectPool.Destroy(m_effectInstance, true, false);
			m_effectInstance = null;
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (!m_enabled)
		{
			return;
		}

		if (m_sent)
		{
			return;
		}

		if (other is CharacterController)
		{
			// 하지 말아야 할 것. 맨 처음 client에서 충돌체크할 때
			return;
		}

		var	pc = Util.GetPcFromCollider(other, false);
		if (pc == null)
		{
			return;
		}

		// The request goes out only when pc.IsMySelf is true, so other players' characters never
		// send it from this client.
		if (!pc.IsMySelf)
		{
			return;
		}

		// Set before sending, so later frames of the same stay send nothing more.
		m_sent = true;
		Engine.Engine.Instance.Network.Send(new MultiBattleAskBuffTakePacket(NetID), true);
	}
}
