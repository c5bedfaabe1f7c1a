using UnityEngine;

/// <summary>
/// Runs a label's gradient through the colours of a gradient type while enabled: the top and
/// bottom colours swing between the type's two colour pairs.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TweenColorGrident : MonoBehaviour
{
	[System.Serializable]
	public class GridentColors
	{
		public Color m_topFrom = Color.white;
		public Color m_topTo = Color.white;
		public Color m_bottomFrom = Color.white;
		public Color m_bottomTo = Color.white;
	}

	public GridentColors[] m_gridentTypes = new GridentColors[0];
	public float m_duration = 1f;

	private UILabel m_label;
	private int m_gridentType;
	private float m_elapsedTime;

	public int SetGridentType
	{
		set
		{
			m_gridentType = value;
			m_elapsedTime = 0f;
		}
	}

	void Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	void Update()
	{
		if (m_label == null || m_gridentType < 0 || m_gridentType >= m_gridentTypes.Length || m_duration <= 0f)
			return;

		m_elapsedTime += Time.deltaTime;
		// Back and forth: 0 to 1 over the duration, then back.
		float t = Mathf.PingPong(m_elapsedTime / m_duration, 1f);
		GridentColors colors = m_gridentTypes[m_gridentType];
		m_label.gradientTop = Color.Lerp(colors.m_topFrom, colors.m_topTo, t);
		m_label.gradientBottom = Color.Lerp(colors.m_bottomFrom, colors.m_bottomTo, t);
	}
}
