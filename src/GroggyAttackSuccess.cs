/*
 * Shows a text label and destroys its own object once the time passed to SetData has run out in
 * unscaled time. A value of -1 means no timer is running.
 */
using UnityEngine;
using Assets.Script.Engine;

public class GroggyAttackSuccess : MonoBehaviour {
	public UILabel m_titleLabel;

	private float m_interpolationTime = -1;

	private void Update() {
		if (m_interpolationTime == -1) {
			return;
		}

		m_interpolationTime -= Engine.Instance.UnscaledDeltaTime;

		if (m_interpolationTime <= 0) {
			m_interpolationTime = -1;
			Destroy(gameObject);
		}
	}

	public void SetData(string data, float time = 2.5f) {
		m_titleLabel.text = data;
		m_interpolationTime = time;
	}
}
