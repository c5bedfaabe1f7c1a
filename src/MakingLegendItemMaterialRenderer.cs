using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using UnityEngine;

/// <summary>
/// 전설템 제작에서 사용하는 재료 렌더러
/// </summary>
public class MakingLegendItemMaterialRenderer : MonoBehaviour
{
	/// <summary>
	/// 텍스처 표시용 로더
	/// </summary>
	public UITextureLoaderFromAssetBundle m_iconTexture = null;

	/// <summary>
	/// 등급 표시용 스프라이트
	/// </summary>
	public UISprite m_attributeLightSprite = null;

	/// <summary>
	/// 재료 개수 표시용 라벨
	/// </summary>
	public UILabel m_countLabel;

	/// <summary>
	/// 재료에 표시할 전설템 데이터
	/// </summary>
	private ProduceMaterialData m_produceMaterialData;

	/// <summary>
	/// 클릭시 호출할 함수
	/// </summary>
	private Action<StackItemTableID, int> m_onClickRenderer;

	/// <summary>
	/// 데이터로 설정하기
	/// </summary>
	/// <param name="materialData">데이터</param>
	/// <param name="onClickRenderer">클릭시 함수</param>
	public void SetData(ProduceMaterialData materialData, Action<StackItemTableID, int> onClickRenderer)
	{
		// SetData may be called again on a reused renderer, so the click target and material are
		// replaced before the display is refreshed.
		m_produceMaterialData = materialData;
		m_onClickRenderer = onClickRenderer;

		SetMaterailData();
	}

	/// <summary>
	/// 데이터에 맟는 재료 표시하기
	/// </summary>
	private void SetMaterailData()
	{
		// If the table has no entry, the method returns early and the icon, tint and label keep
		// whatever they showed before.
		StackItemInfo materialInfo = StackItemTable.GetInfo(m_produceMaterialData.StackItemId);

		if (materialInfo == null)
		{
			return;
		}

		m_iconTexture.SetTextureName(materialInfo.IconID);
		// Defaults describe "owns none": not enough, count 0, and the not-enough format. Only the
		// branch that owns enough switches them.
		bool isNeedCountEnought = true;
		int ownedItemCount = 0;
		UIStringDatas.StringData countString = UIStringDatas.StringData.MakingMaterialCountNotEnoughFormat;
		StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(m_produceMaterialData.StackItemId);

		if (item == null)
		{
			isNeedCountEnought = false;
		}
		else
		{
			if (item.Count < m_produceMaterialData.NeedCount)
			{
				ownedItemCount = item.Count;
				isNeedCountEnought = false;
			}
			else
			{
				// The owned count is capped at the needed count. Owning 12 of a needed 5 shows
				// 5/5, not 12/5.
				ownedItemCount = m_produceMaterialData.NeedCount;
				countString = UIStringDatas.StringData.MakingMaterialCountFormat;
			}
		}

		// Items with too few owned get the tinted colour. Items with enough get plain white.
		m_iconTexture.GetTexture().color = isNeedCountEnought ? new UnityEngine.Color(1f, 1f, 1f) : NGUIMath.HexToColor(0x009CBEFFu);
		m_countLabel.text = UIStringDatas.GetStringData(countString, ownedItemCount, m_produceMaterialData.NeedCount);
	}

	/// <summary>
	/// 공백 재료 칸으로 표시하기
	/// </summary>
	public void SetEmptyMaterailData()
	{
		// Clearing the callback makes OnClcikRenderer do nothing for an empty slot.
		m_onClickRenderer = null;
		m_iconTexture.SetTextureName(string.Empty);
		m_attributeLightSprite.gameObject.SetActive(false);

		// An empty slot still shows a count, as 0 of 0 in the not-enough format.
		m_countLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingMaterialCountNotEnoughFormat, 0, 0);
	}

	/// <summary>
	/// 재료 클릭시 호출할 이벤트
	/// </summary>
	public void OnClcikRenderer()
	{
		if (null != m_onClickRenderer)
		{
			m_onClickRenderer(m_produceMaterialData.StackItemId, m_produceMaterialData.NeedCount);
		}
	}
}
