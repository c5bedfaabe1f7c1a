using UnityEngine;

/// <summary>
/// The on-screen joystick of the HUD: the thumb is moved to show the pad's deflection (x, y from
/// -1 to 1, out to m_radius) and the whole stick is shown or hidden.
/// </summary>
public class VirtualJoystick : MonoBehaviour
{
	public Transform m_thumb;
	public float m_radius = 50f;

	public void SetData(float x, float y)
	{
		if (m_thumb == null)
			return;

		Vector2 deflection = new Vector2(x, y);
		if (deflection.sqrMagnitude > 1f)
			deflection.Normalize();
		m_thumb.localPosition = new Vector3(deflection.x * m_radius, deflection.y * m_radius, 0f);
	}

	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
		if (!visible)
			SetData(0f, 0f);
	}
}
