using UnityEngine;
using System;
using ServerLibrary.Packets;
using Engine = Assets.Script.Engine;

/// <summary>좋은 장비 착용시 동작하는 다이얼로그.</summary>
public class BetterEquipedItemDialog : DialogComponent
{
	/// <summary>장비 랜더러 프리팹.</summary>
	public InventoryRenderer m_inventoryRendererPrefeb;
	/// <summary>확인 버튼.</summary>
	public UIButton m_confirmButton;
	/// <summary>취소 버튼.</summary>
	public UIButton m_cancelButton;	
	/// <summary>타이틀 라벨.</summary>
	public UILabel m_titleLabel;
	/// <summary>정보 타이틀 라벨.</summary>
	public UILabel m_infoTitleLabel;
	/// <summary>현재 장비 정보.</summary>
	public UILabel m_itemInfoLabel;	
	/// <summary>바꾸려는 장비 정보 타이틀 라벨.</summary>
	public UILabel m_oldinfoTitleLabel;
	/// <summary>바꾸려는 장비 설명 라벨.</summary>
	public UILabel m_olditemInfoLabel;
	/// <summary>장비 이름 타이틀 표시 라벨.</summary>
	public UILabel[] m_itemTitleLabel;
	/// <summary>장비 랜더러 부착 위치.</summary>
	public GameObject m_rendererPos;
	/// <summary>장비 랜더러 컨테이너.</summary>
	public GameObject m_container;
	/// <summary>이전 장비 정보 표시 유아이 위치.</summary>
	public GameObject m_oldRendererPos;
	/// <summary>이전 장비 정보 표시 유아이 컨테이너.</summary>
	public GameObject m_oldContainer;
	/// <summary>확인 버튼 라벨.</summary>
	public UILabel m_confirmButtonLabel;
	/// <summary>새로운 장비 정보.</summary>
	public GameObject m_newObj;
	/// <summary>기존 장비 정보.</summary>
	public GameObject m_oldObj;
	/// <summary>장비 중앙 위치 기준용.</summary>
	public GameObject m_centerObj;
	/// <summary>착용하려는 장비 랜더러.</summary>
	private InventoryRenderer m_newEquipItemRenderer;
	/// <summary>이전 착용되어있는 장비 랜더러.</summary>
	private InventoryRenderer m_oldEquipItemRenderer;
	/// <summary>확인 이벤트.</summary>
	private Action<ItemID> OnConfirm;
	/// <summary>취소 이벤트.</summary>
	private Action OnCancel;
	/// <summary>좋은 아이템의 ItemID.</summary>
	private ItemID m_selectedItemID;

	/// <summary>확인되지 않은 채 다이얼로그가 비활성화되면 취소 이벤트 호출.</summary>
	protected override void OnDisable()
	{
		// OnConfirm is cleared only after a confirm click, so a non-null value here means the
		// dialog closed without confirmation and the cancel callback runs instead.
		if(OnConfirm != null)
		{
			// OnCancel is not null-checked; SetData must have received a callback before the
			// dialog can be disabled with OnConfirm still set.
			OnCancel();
		}
	}

	/// <summary>Start 함수.</summary>
	protected override void Start()
	{
		// Label texts are filled in Start, so they are set once per instance regardless of how
		// many times SetData runs.
		base.Start();
		SetLabelStringData();
	}

	/// <summary>초기 데이터 셋팅.</summary>
	/// <param name="item">착용하려는 아이템.</param>
	public void SetData(InventoryItem item,Action<ItemID> onConfirm,Action onCancel)
	{
		// The item's EquipTargetIndex picks the slot to compare against; a null result means the
		// slot is empty and only the new item is shown.
		InventoryItem beforeItem = Engine.Engine.Instance.InventoryManager.GetEquippedItem(item.EquipTargetIndex);
		if(beforeItem !=null)
		{
			ShowNewItemInfo(item,true);
			ShowOldItemInfo(beforeItem);
		}
		else
		{
			ShowNewItemInfo(item,false);
		}
		// Callbacks are stored after the UI is filled, so the confirm path only fires once SetData
		// has finished.
		m_selectedItemID = item.ID;
		OnConfirm = onConfirm;
		OnCancel = onCancel;
	}

	/// <summary>버튼 이벤트.</summary>
	/// <param name="target">버튼 이벤트를 발생시킨 그 버튼.</param>
	public void OnButtonClick(GameObject target)
	{
		// 확인 버튼
		if (target == m_confirmButton.gameObject)
		{
			if(OnConfirm != null)
			{
				OnConfirm(m_selectedItemID);
				// Clearing OnConfirm marks the dialog as confirmed, which stops OnDisable from
				// also calling the cancel callback.
				OnConfirm = null;	
			}		
		}
		// Any click, including cancel or confirm, starts the fade-out; cancel is reported through
		// OnDisable rather than here.
		fadeOutEffect(0f);
	}

	/// <summary>새로운 아이템 유아이 정보 셋팅.</summary>
	public void ShowNewItemInfo(InventoryItem item,bool oldItemChack)
	{
		// The renderer is created once and reused, so repeated SetData calls only rebind the item
		// instead of stacking instances.
		if(m_newEquipItemRenderer == null)
		{
			m_newEquipItemRenderer = Instantiate(m_inventoryRendererPrefeb) as InventoryRenderer;
			m_newEquipItemRenderer.transform.parent = m_container.transform;
	        m_newEquipItemRenderer.transform.localPosition = m_rendererPos.transform.localPosition;
			m_newEquipItemRenderer.transform.localScale = Vector3.one;
		}
      	// The click callback is left empty so tapping the renderer inside this dialog does
      	// nothing.
      	m_newEquipItemRenderer.setData(item, delegate(ItemID id)
		{
		});
		m_itemInfoLabel.text = item.Desc;
		if (oldItemChack)
		{
			m_oldObj.gameObject.SetActive(true);
		}
		else
		{
			// With no equipped item, the old panel is hidden and the new panel moves to the center
			// anchor; the position is not restored when an old item later appears.
			m_oldObj.gameObject.SetActive(false);
			m_newObj.transform.localPosition = m_centerObj.transform.localPosition;
		}
	}

	/// <summary>기존 장착되어있는 유아이 정보 셋팅.</summary>
	public void ShowOldItemInfo(InventoryItem item)
	{
		if(m_oldEquipItemRenderer == null)
		{
			m_oldEquipItemRenderer = Instantiate(m_inventoryRendererPrefeb) as InventoryRenderer;
			m_oldEquipItemRenderer.transform.parent = m_oldContainer.transform;
	        m_oldEquipItemRenderer.transform.localPosition = m_oldRendererPos.transform.localPosition;
			m_oldEquipItemRenderer.transform.localScale = Vector3.one;
		}
		m_oldEquipItemRenderer.setData(item, delegate(ItemID id)
		{
		});
		// The description is read again from the equipped slot rather than from the passed item,
		// so it assumes that slot is still occupied.
		m_olditemInfoLabel.text = Engine.Engine.Instance.InventoryManager.GetEquippedItem(item.EquipTargetIndex).Desc;			
	}

	/// <summary>라벨의 스트링 데이터 초기화..</summary>
	public void SetLabelStringData()
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewWeaponMountingLabel);
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowEquip);
		m_infoTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BetterEquipedItemTitle);
		// Index 0 labels the old item and index 1 the new one; the array needs at least two
		// entries.
		m_itemTitleLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.OldWeaponLabel); //이전 아이템 설명
		m_itemTitleLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewItem); //새로운 아이템 설명
	}
}
