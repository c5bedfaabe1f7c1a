using System;
using UnityEngine;

/// <summary>
/// 제작에 사용하는 재료 화면에 표시하기
/// </summary>
public class MakingMaterialRenderer : MonoBehaviour
{
	/// <summary>
	/// 장비 표시에 사용하는 슬롯
	/// </summary>
	public InventoryEquipSlot m_equipSlotPrefab;

	/// <summary>
	/// 개수 표시용 라벨
	/// </summary>
	public UILabel m_needCountLabel;

	/// <summary>
	/// 클릭시 호출할 함수
	/// </summary>
	private Action<StackItemTableID, int> m_onClickRenderer;

	/// <summary>
	/// 표시할 제작 재료
	/// </summary>
	private ProduceMaterialData m_materialData;

	/// <summary>
	/// 표시할 개수
	/// </summary>
	private int m_needCount;
	
	/// <summary>
	/// 생성된 슬롯
	/// </summary>
	private InventoryEquipSlot m_equipSlot;

	/// <summary>
	/// 재료 설정하기
	/// </summary>
	/// <param name="materialData">표시할 제작 재료</param>
	/// <param name="onClickRenderer">클릭시 호출할 함수</param>
	public void SetData(ProduceMaterialData materialData, Action<StackItemTableID, int> onClickRenderer)
	{
		m_materialData = materialData;
		m_onClickRenderer = onClickRenderer;

		// The single-craft need is kept so that both the count text and click callbacks can use it
		// after SetData.
		m_needCount = materialData.NeedCount;

		CreateEquipSlot();
	}

	public void SetCountText(int resultCnt)
	{
		UIStringDatas.StringData countString = UIStringDatas.StringData.MakingMaterialCountNotEnoughFormat2;
		ServerLibrary.Packets.StackInventoryItem item = Assets.Script.Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(m_materialData.StackItemId);

		// "Enough" compares the owned count with the multiplied total shown.
		if (null != item && item.Count >= m_needCount * resultCnt)
		{
			countString = UIStringDatas.StringData.MakingMaterialCountFormat2;
		}

		// The shown amount is the per-craft need times resultCnt. For example, a need of 3 with
		// resultCnt 4 shows 12.
		m_needCountLabel.text = UIStringDatas.GetStringData(countString, m_needCount * resultCnt);
	}

	/// <summary>
	/// 슬롯 생성하기
	/// </summary>
	private void CreateEquipSlot()
	{
		if (null == m_equipSlotPrefab)
		{
			return;
		}

		// The slot is created once and reused on later SetData calls, so repeated setup does not
		// stack extra slots.
		if(null == m_equipSlot)
		{
			m_equipSlot = Instantiate(m_equipSlotPrefab);
			m_equipSlot.transform.parent = transform;
			m_equipSlot.transform.localPosition = Vector3.zero;
			m_equipSlot.transform.localScale = Vector3.one;
		}

		// Clicks on the slot are forwarded to OnClickRenderer, which passes the material id and
		// the single-craft need.
		m_equipSlot.SetData(m_materialData.StackItemId, this.OnClickRenderer, true, m_materialData.NeedCount);
	}

	/// <summary>
	/// 재료 클릭시 호출할 함수
	/// </summary>
	public void OnClickRenderer()
	{
		if (null != m_onClickRenderer)
		{
			m_onClickRenderer(m_materialData.StackItemId, m_needCount);
		}
	}
}
