using System;
using UnityEngine;

/// <summary>
/// Moves, turns and scales its transform (local) through keyframes, from the first when started;
/// between two frames the values are interpolated. With m_loop it plays again from the first frame.
/// </summary>
public class TransformAnimator : MonoBehaviour
{
	[Serializable]
	public class Frame
	{
		// Seconds from the previous frame.
		public float Interval = 1f;
		public Vector3 Position = Vector3.zero;
		public Vector3 Rotation = Vector3.zero;
		public Vector3 Scale = Vector3.one;
	}

	public Frame[] m_frames = new Frame[0];
	public bool m_loop;

	private float m_elapsedTime;
	private bool m_playing;

	public void Start()
	{
		m_elapsedTime = 0f;
		m_playing = m_frames != null && m_frames.Length > 0;
		if (m_playing)
			Apply(m_frames[0], m_frames[0], 0f);
	}

	void Update()
	{
		if (!m_playing)
			return;

		m_elapsedTime += Time.deltaTime;
		float time = m_elapsedTime;
		for (int i = 1; i < m_frames.Length; ++i)
		{
			float interval = Mathf.Max(m_frames[i].Interval, 0f);
			if (time < interval)
			{
				Apply(m_frames[i - 1], m_frames[i], interval > 0f ? time / interval : 1f);
				return;
			}
			time -= interval;
		}

		Frame last = m_frames[m_frames.Length - 1];
		Apply(last, last, 0f);
		if (m_loop && m_elapsedTime > 0f && m_frames.Length > 1)
			m_elapsedTime = time;
		else
			m_playing = false;
	}

	private void Apply(Frame from, Frame to, float t)
	{
		transform.localPosition = Vector3.Lerp(from.Position, to.Position, t);
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from.Rotation), Quaternion.Euler(to.Rotation), t);
		transform.localScale = Vector3.Lerp(from.Scale, to.Scale, t);
	}
}
