using UnityEngine;

/// <summary>
/// Scrolls a texture of its renderer's material at m_speed (UV per second) while enabled.
/// </summary>
public class UVAnimator : MonoBehaviour
{
	public UVAnimatorUtil.TargetTexture m_targetTexture;
	public Vector2 m_speed;

	private Material m_material;
	private Vector2 m_offset;

	void Awake()
	{
		Renderer renderer = GetComponent<Renderer>();
		if (renderer != null)
			m_material = renderer.material;
	}

	void Update()
	{
		if (m_material == null)
			return;

		m_offset += m_speed * Time.deltaTime;
		m_offset.x -= Mathf.Floor(m_offset.x);
		m_offset.y -= Mathf.Floor(m_offset.y);
		m_material.SetTextureOffset(UVAnimatorUtil.GetTargetTextureName(m_targetTexture), m_offset);
	}
}
