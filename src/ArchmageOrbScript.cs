using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using UnityEngine;

/// <summary>
/// The archmage's orb: its effect rides on the owner's orb bone, and while an orb attack carries
/// the orb away from the bone (SetYOffset) the effect is lifted by the same height. Each new
/// animation puts it back on the bone.
/// </summary>
public class ArchmageOrbScript : MonoBehaviour
{
	public GameObject m_orbEffect;
	public string m_boneName;

	public IEffectHandle m_effectHandle = new NullEffectHandle();

	private Transform m_bone;
	private float m_yOffset;

	public void SetOwner(CreatureScript owner)
	{
		m_effectHandle.Destroy();
		m_effectHandle = new NullEffectHandle();
		m_bone = null;
		m_yOffset = 0f;

		if (Util.IsNull(owner) || m_orbEffect == null)
			return;

		m_bone = owner.transform.FindTransform(m_boneName);
		var info = new EffectAttachInfo(m_orbEffect);
		info.AttachBoneName = m_boneName;
		info.Important = true;
		m_effectHandle = owner.AttachEffect(info);
	}

	public void OnPlayAnimation(string animationName)
	{
		SetYOffset(0f);
	}

	public void SetYOffset(float yOffset)
	{
		m_yOffset = yOffset;
	}

	private void LateUpdate()
	{
		if (m_bone == null || m_effectHandle.EffectInstance == null)
			return;

		m_effectHandle.Position = m_bone.position + new Vector3(0f, m_yOffset, 0f);
	}

	private void OnDestroy()
	{
		m_effectHandle.Destroy();
	}
}
