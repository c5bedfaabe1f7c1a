using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using System;
using UnityEngine;

/// <summary>
/// 전설템 제작 선택옵션 목록에 사용하는 렌더러
/// </summary>
public class MakingLegendItemsOptionPenderer : MonoBehaviour
{
	/// <summary>
	/// 옵션 효과 표시용 라벨
	/// </summary>
	public UILabel m_descLabel;

	/// <summary>
	/// 렌더러 클릭시 호출할 함수
	/// </summary>
	private Action<int, UIToggle> m_onChagneToggleEvent;

	/// <summary>
	/// 표시할 옵션
	/// </summary>
	private int m_optionID;

	/// <summary>
	/// 정보 설정하기
	/// </summary>
	/// <param name="dynamicOptionID">옵션</param>
	/// <param name="onSelectedEvent">선택시 호출할 함수</param>
	public void SetData(int dynamicOptionID, Action<int, UIToggle> onSelectedEvent)
	{
		m_optionID = dynamicOptionID;
		m_onChagneToggleEvent = onSelectedEvent;

		ItemDynamicOptionID itemDynamicOptionID = new ItemDynamicOptionID(dynamicOptionID);
		// The description uses value level 0, the same as the result popup, so both show the same
		// text for an option.
		OptionValue optionValue = ItemDynamicValueTable.GetOptionInfo(itemDynamicOptionID, 0);

		if (optionValue == null)
		{
			m_descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DataSearchingFailde) + " ItemDynamicOptionID : " + dynamicOptionID;
		}
		else
		{
			m_descLabel.text = optionValue.GetDesc() + " " + optionValue.GetValue();
		}
	}


	/// <summary>
	/// 클릭시 호출할 이벤트
	/// </summary>
	/// <param name="toggle"></param>
	public void OnChangeToggleState(UIToggle toggle)
	{
		if (null == toggle)
		{
			return;
		}

		// SetData must run before any toggle event, because the callback is invoked without a null
		// check.
		m_onChagneToggleEvent(m_optionID, toggle);
	}
}
