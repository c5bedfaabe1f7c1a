/*
 * Runs a combat HUD block that shows a timer and a stage-progress label. Start sets the timer to
 * "00:00" and hides the whole object outside combat levels. Callers then push in strings through
 * SetTimer and SetStageInfoLabel. The timer direction picks the visible icon and the gradient
 * pair, index 0 for ascending and 1 for descending.
 */
using UnityEngine;

/// <summary>
/// 攻略進度管理器
/// </summary>
public class CombatHUDLeftBlockBase : MonoBehaviour {

	/// <summary>
	/// 時間提示
	/// </summary>
	public UILabel timerLabel;
	/// <summary>
	/// 時間的上下雙色
	/// </summary>
	public LabelGradientColors[] timerLabelGradients;

	/// <summary>
	/// icon切換(0加法、1減法)
	/// </summary>
	public UISprite[] timerIcons;

	/// <summary>
	/// 關卡進度提示
	/// </summary>
	public UILabel stageInfoLabel;

	protected virtual void Start() {

		if(timerLabel != null) {
			timerLabel.text = "00:00";
		}

		//非戰鬥關卡的話不啟用
		if(!Assets.Script.Engine.Engine.Instance.IsCombatLevel) {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 設置
	/// </summary>
	/// <param name="isAscending">是否為順時間計秒</param>
	/// <param name="time">時間數字、如果沒有的話就可以不啟用</param>
	public void SetTimer(bool isAscending, string time) {

		// A null or empty time returns early, leaving the label's text and visibility as they
		// were.
		if(string.IsNullOrEmpty(time) || timerLabel == null) {
			return;
		}

		if(!timerLabel.gameObject.activeSelf) {
			timerLabel.gameObject.SetActive(true);
		}

		// Icons and gradients switch only when an array holds at least two entries.
		if(1 < timerIcons.Length) {
			timerIcons[0].gameObject.SetActive(isAscending);
			timerIcons[1].gameObject.SetActive(!isAscending);
		}

		if(1 < timerLabelGradients.Length) {
			int i = isAscending ? 0 : 1;
			timerLabel.gradientTop = timerLabelGradients[i].top;
			timerLabel.gradientBottom = timerLabelGradients[i].bottom;
		}

		timerLabel.text = time;

		if(!timerLabel.gameObject.activeSelf) {
			timerLabel.gameObject.SetActive(true);
		}
	}

	public void SetStageInfoLabel(string txt) {

		// Empty text is ignored rather than clearing the label.
		if(string.IsNullOrEmpty(txt) || stageInfoLabel == null) {
			return;
		}

		stageInfoLabel.text = txt;
	}

	[System.Serializable]
	public struct LabelGradientColors {
		public Color top;
		public Color bottom;
	}

}
