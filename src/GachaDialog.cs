/*
 * Runs a pick-one gacha reveal: cards are filled from server results, a start animation plays
 * after m_delayTime, and the player taps one card. The tapped card receives the first result, the
 * other cards show the remaining results, and the repeat and exit buttons become usable. Closing
 * hands a one-element array holding the first result to the onComplete callback and fades the
 * dialog out. m_interactionBlocker and m_gachaStart track animator playback, and Update clears the
 * blocker once the current clip has played through.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using UnityEngine;

public class GachaDialog : DialogComponent {
	public GachaComponent[] m_gachaComponents;
	public Animator m_animator;

	public UIButton m_repeatButton;
	public UIButton m_exitButton;
	public UILabel m_titleLabel;

	public float m_delayTime = 0.0f;

	private GachaResult[] m_gachaDatas;
	private GachaResult[] returnInfos;

	private Action<GachaResult[]> m_onComplete;

	private GachaComponent m_selectedTarget;

	private bool m_interactionBlocker = false;
	private bool m_gachaStart = false;
	private bool m_noRetry = false;

	private int m_selectedIndex = -1;

	private bool m_animationStartState = false;

	protected override void Awake() {

		base.Awake();

		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChoiceItem);
	}

	public void SetData(GachaResult[] gachaDatas, Action<GachaResult[]> onComplete, bool noRetry) {

		m_gachaDatas = gachaDatas;
		m_onComplete = onComplete;

		// returnInfos holds the first result, the same one the tapped card is given in
		// OnButtonClick. With no results its slot stays null.
		returnInfos = new GachaResult[1];

		m_noRetry = noRetry;

		// Both buttons stay disabled until a card is picked.
		m_repeatButton.isEnabled = false;
		m_exitButton.isEnabled = false;

		m_repeatButton.gameObject.SetActive(!m_noRetry);

		if (gachaDatas.Length > 0) {
			returnInfos[0] = gachaDatas[0];
		}

		// Cards past the number of results get no data, so their rendererIndex stays -1 and they
		// ignore clicks.
		for (int i = 0; i < m_gachaComponents.Length; i++) {
			if (i < gachaDatas.Length) {

				GachaResult data = gachaDatas[i];

				GachaData temp = ItemInfoToGachaRendererData(data);

				m_gachaComponents[i].SetData(i, temp, OnButtonClick);
			}
		}
	}

	private static GachaData ItemInfoToGachaRendererData(GachaResult data) {

		GradeType itemGrade = GradeType.None;
		string iconURL = string.Empty;
		int number = 0;

		GachaData returnData = new GachaData();

		// Gold uses a fixed icon and takes Value as the amount. Item and Stack_Item look Value up
		// in their tables for grade and icon. Any other type keeps an empty icon, no grade and 0.
		if( data.GachaType == GachaType.Gold ) {
			iconURL = "MoneyButtonImage";
			number = data.Value;

		} else if ( data.GachaType == GachaType.Item ) {
			ItemInfo info = ItemTable.GetItemInfo(new ItemTableID(data.Value));

			itemGrade = info.Grade;
			iconURL = info.IconID;
			returnData.itemInfo = info;
		} else if ( data.GachaType == GachaType.Stack_Item) {

			StackItemInfo info = StackItemTable.GetInfo(new StackItemTableID(data.Value));

			itemGrade = info.Grade;
			iconURL = info.IconID;
			returnData.stackItemInfo = info;
		}

		returnData.gachaType = data.GachaType;
		returnData.iconURL = iconURL;
		returnData.itemGrade = itemGrade;
		returnData.number = number;

		// A non-zero StackCount replaces the amount: gold with Value 500 shows 500, but with
		// StackCount 3 it shows 3.
		if (data.StackCount != 0) {
			returnData.number = data.StackCount;
		}

		return returnData;
	}

	void Update() {
		if (m_interactionBlocker && m_gachaStart) {
			// normalizedTime above 1 means the current clip on layer 0 has played once through,
			// which ends the block on clicks.
			if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {
				m_interactionBlocker = false;
			}
		}

		if (m_animationStartState == false) {

			// A value of -1 marks that the start animation already ran. Otherwise the delay counts
			// down by the engine's frame time, so 0.5 lasts about 30 frames at 60 fps.
			if (m_delayTime == -1.0f) {
				return;
			}
			if (m_delayTime <= 0.0f) {
				AnimationStart();
			} else {
				m_delayTime -= Engine.Instance.DeltaTime;
			}
		}
	}

	private void AnimationStart() {
		m_interactionBlocker = true;
		setAnimationState(0);

		m_animationStartState = true;
		m_delayTime = -1.0f;

		for (int i = 0; i < m_gachaComponents.Length; i++) {
			m_gachaComponents[i].SetAnimationState(false);
		}
	}

	public void setAnimationState(int state) {

		m_interactionBlocker = true;
		m_gachaStart = true;

		string action = string.Empty;

		switch (state) {
		case 0:
			action = "gachaDialogStart";
			break;
		case 1:
			action = "gachaDialogEnd";
			break;
		}

		m_animator.Play(action);
	}

	private void OnButtonClick(int index) {
		if (m_interactionBlocker && !m_gachaStart) {
			return;
		}

		m_interactionBlocker = true;

		// indexTemp starts at the tapped card and wraps around, so result i goes to card (index +
		// i) mod card count. With three cards and card 1 tapped, card 1 gets result 0, card 2 gets
		// result 1 and card 0 gets result 2. Only the first pass matches index, so only the tapped
		// card scales up.
		int indexTemp = m_selectedIndex = index;

		for (int i = 0; i < m_gachaComponents.Length; i++) {

			if (indexTemp == index) {
				m_gachaComponents[indexTemp].SetChoice();
				m_selectedTarget = m_gachaComponents[indexTemp];
			}
			m_gachaComponents[indexTemp].SetAnimationState(true);

			if (i < m_gachaDatas.Length) {
				m_gachaComponents[indexTemp].SetData(indexTemp, ItemInfoToGachaRendererData(m_gachaDatas[i]), OnButtonClick);
			}

			// Cards beyond the number of results keep the data they already had.
			if (indexTemp == m_gachaComponents.Length - 1) {
				indexTemp = 0;
			} else {
				indexTemp++;
			}
		}

		setAnimationState(1);

		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Congratulation);

		m_repeatButton.isEnabled = true;
		m_exitButton.isEnabled = true;
	}

	private void RestartOrExitEvent(bool retry) {

		// With retries off, both buttons close the dialog; with retries on, repeat resets the
		// cards and exit closes the dialog.
		if (m_noRetry) {
			DialogDestroy();
		} else {
			if (retry) {
				m_interactionBlocker = false;
				// m_selectedTarget is set in OnButtonClick, and the repeat button is enabled only
				// there after a card has been picked.
				m_selectedTarget.SetActivate(false);
				m_repeatButton.gameObject.SetActive(false);
				for (int i = 0; i < m_gachaComponents.Length; i++) {
					m_gachaComponents[i].SetAnimationState(false);
				}
			} else {
				DialogDestroy();
			}
		}
	}

	private void DialogDestroy() {
		// The result callback runs before the fade-out starts.
		GachaResults();
		fadeOutEffect();
	}

	private void OnRetryEventClick(int index) {
		if (m_interactionBlocker) {
			return;
		}

		for (int i = 0; i < m_gachaComponents.Length; i++) {

			if (i != m_selectedIndex) {
				m_gachaComponents[i].SetData(i, ItemInfoToGachaRendererData(m_gachaDatas[index == i ? 0 : 1]), null);
				m_gachaComponents[i].SetAnimationState(true);
				if (i == index) {
					m_gachaComponents[i].SetChoice();
				}
			}
		}

		setAnimationState(1);
	}

	public void EventButtonClick(GameObject target) {
		if (target == m_repeatButton.gameObject) {
			RestartOrExitEvent(true);
		} else if (target == m_exitButton.gameObject) {
			RestartOrExitEvent(false);
		}
	}

	/// <summary>
	/// Invoked once when the dialog closes.
	/// </summary>
	private void GachaResults() {
		// Receives returnInfos, the one-element array holding the first result.
		m_onComplete(returnInfos);
	}
}
