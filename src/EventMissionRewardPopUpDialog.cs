/*
 * Popup listing the event's milestone rewards. OpenDialog passes a list of MissionTimeLimitInfo to
 * the wrap content, which calls the row handler to fill each EventMissionRewardPopUpRenderer. A
 * callback fires when the popup is disposed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ServerLibrary.Packets;

public class EventMissionRewardPopUpDialog : DialogComponent {
	[SerializeField] UIWrapContentEx m_wrapContent;
	[SerializeField] UILabel m_titleLabel;

	public Action m_dialogDisposeEvent = null;

	protected override void Dispose() {
		if(m_dialogDisposeEvent != null) {
			m_dialogDisposeEvent();
		}

		base.Dispose();
	}

	protected override void OnEnable() {
		base.OnEnable();
		// The handler is removed again in OnDisable, so it is attached once per enable.
		m_wrapContent.onInitializeItem += this.EventMissionRewardPopUpRenderer;
	}

	protected override void OnDisable() {
		base.OnDisable();
		m_wrapContent.onInitializeItem -= this.EventMissionRewardPopUpRenderer;
	}

	/// <summary>
	/// Each data item is an element of the array built in OpenDialog, so the cast holds.
	/// </summary>
	public void EventMissionRewardPopUpRenderer(GameObject go, int wrapIndex, int realIndex, System.Object data) {
		EventMissionRewardPopUpRenderer renderer = go.GetComponent<EventMissionRewardPopUpRenderer>();
		MissionTimeLimitInfo info = (MissionTimeLimitInfo)data;
		renderer.SetData(info, realIndex);
	}

	public void OnExitButtonClick() {
		this.fadeOutEffect(0.0f);
	}

	public void OpenDialog(List<MissionTimeLimitInfo> list) {
		m_wrapContent.SetDatas<MissionTimeLimitInfo>(list.ToArray());
		SetStringInfoLabel();
	}

	private void SetStringInfoLabel() {
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.JermiEventClearRewarText);
	}
}
