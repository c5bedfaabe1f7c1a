using UnityEngine;
using Assets.Script.Engine;

/// <summary>
/// Takes its effect object away m_timer seconds after it is turned on; Speed runs the clock faster
/// or slower with the owner's animation. A timer of 0 or less keeps the object.
/// </summary>
public class TimerDestruct : MonoBehaviour
{
	public float m_timer;

	private float m_elapsedTime;
	private float m_speed = 1f;
	private bool m_destroyed;

	public float Speed
	{
		get { return m_speed; }
		set { m_speed = value; }
	}

	void OnEnable()
	{
		m_elapsedTime = 0f;
		m_speed = 1f;
		m_destroyed = false;
	}

	void Update()
	{
		if (m_timer <= 0f || m_destroyed)
			return;

		m_elapsedTime += Time.deltaTime * m_speed;
		if (m_elapsedTime >= m_timer)
		{
			m_destroyed = true;
			GameObjectPool.Destroy(gameObject);
		}
	}
}
