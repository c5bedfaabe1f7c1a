using ServerLibrary.Packets;
using System;
using UnityEngine;

/// <summary>
/// 전설템 제작또는 확정 제작 했을때 보여주는 팝업
/// </summary>
public class MakingLegendItemResultPopup : DialogComponent
{
	/// <summary>
	/// 선택한 동적 옵션 표시용 라벨
	/// </summary>
	public UILabel[] m_selectedOptionLabels;

	/// <summary>
	/// 재료 렌더러 표시용 그리드
	/// </summary>
	public UIGrid m_uiGrid;

	/// <summary>
	/// 제목 표시용 라벨
	/// </summary>
	public UILabel m_titleLabel;
	
	/// <summary>
	/// 제작 공지 표시용 라벨
	/// </summary>
	public UILabel m_makingNoticeLabel;
	
	/// <summary>
	/// 옵션 선택 가능한 옵션 수 표시용 라벨
	/// </summary>
	public UILabel m_optionTip;
	
	/// <summary>
	/// 제작 가격 표시용 라벨
	/// </summary>
	public UILabel m_priceLabel;
	
	/// <summary>
	/// 화폐 종류 표시용 스프라이트
	/// </summary>
	public UISprite m_purchaseTypeSprite;

	/// <summary>
	/// 제작 버튼
	/// </summary>
	public UIButton m_makingButton;

	/// <summary>
	/// 제작 버튼 표시용 라벨
	/// </summary>
	public UILabel m_makingButtonLabel;

	/// <summary>
	/// 닫기 버튼
	/// </summary>
	public UIButton m_closeButton;

	/// <summary>
	/// 제작할 전설템 정보
	/// </summary>
	private ItemProducedInfo m_producedInfo;
	
	/// <summary>
	/// 선택한 동적 옵션
	/// </summary>
	private int[] m_selectedOptionIDs;

	/// <summary>
	/// 버튼 클릭시 호출할 함수
	/// </summary>
	private Action<int> m_onConfirm;

	/// <summary>
	/// 초기화 함수
	/// </summary>
	/// <param name="producedInfo">전설템 정보</param>
	/// <param name="selectedOptionIDs">선택한 옵션</param>
	/// <param name="onConfirm">버튼클릭시 호출할 함수</param>
	public void SetData(ItemProducedInfo producedInfo, int[] selectedOptionIDs, Action<int> onConfirm)
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
		m_optionTip.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemSelectOptionTip, producedInfo.SelectDynamicOptionCount);
		m_makingButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);

		m_producedInfo = producedInfo;
		m_selectedOptionIDs = selectedOptionIDs;

		m_makingNoticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemConfirmNotice, UIUnitConverter.GetLegendItemAttributeString(producedInfo.LegendType));

		m_purchaseTypeSprite.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(producedInfo.NeedType);
		// The "##,##0" format groups thousands and keeps at least one digit. For example, 1234567
		// shows "1,234,567" and 0 shows "0".
		m_priceLabel.text = producedInfo.NeedCount.ToString("##,##0");

		m_onConfirm = onConfirm;

		SetOptionList();
	}
	
	/// <summary>
	/// 옵션 목록에 표시하기
	/// </summary>
	private void SetOptionList()
	{
		// Labels are filled from the last one backwards: option i goes to label Length-1-i. With 4
		// labels and 2 options, labels 3 and 2 are used. There must be no more selected options
		// than labels, or the index goes negative.
		int reverseIndexStart = m_selectedOptionLabels.Length - 1;

		for(int i = 0; i < m_selectedOptionIDs.Length; i++)
		{
			int currentIndex = reverseIndexStart - i;
			m_selectedOptionLabels[currentIndex].gameObject.SetActive(true);
			ItemDynamicOptionID itemDynamicOptionID = new ItemDynamicOptionID(m_selectedOptionIDs[i]);
			// The option text is always looked up at value level 0.
			Assets.Script.Engine.Option.OptionValue optionValue = ItemDynamicValueTable.GetOptionInfo(itemDynamicOptionID, 0);

			if (optionValue == null)
			{
				// When the option is missing from the table, the raw id is shown so the entry can
				// still be identified.
				m_selectedOptionLabels[currentIndex].text = UIStringDatas.GetStringData(UIStringDatas.StringData.DataSearchingFailde) + " ItemDynamicOptionID : " + m_selectedOptionIDs[i];
			}
			else
			{
				m_selectedOptionLabels[currentIndex].text = optionValue.GetDesc() + " " + optionValue.GetValue();
			}
		}

		// The grid is only marked here and repositions on its next update, after the activated
		// labels are in place.
		m_uiGrid.repositionNow = true;
	}
	
	/// <summary>
	/// 버튼 클릭시 호출할 이벤트
	/// </summary>
	/// <param name="targetObject">버튼 오브젝트</param>
	public void OnClickButton(GameObject targetObject)
	{
		// Any button closes the popup, but only the making button confirms. The callback runs
		// before the fade-out starts.
		if (targetObject == m_makingButton.gameObject && null != m_onConfirm)
		{
			m_onConfirm(m_producedInfo.ItemProducedID);
		}

		this.fadeOutEffect();
	}
}
