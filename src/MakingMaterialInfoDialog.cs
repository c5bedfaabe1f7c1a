using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// 제작 재료 설정 화면
/// </summary>
public class MakingMaterialInfoDialog : DialogComponent
{
	/// <summary>
	/// 던전 버튼 표시 데이터
	/// </summary>
	[Serializable]
	public struct DungeonButton
	{
		/// <summary>
		/// 버튼
		/// </summary>
		public UIButtonRenderer button;
		/// <summary>
		/// 난이도
		/// </summary>
		public CombatType combatType;
		/// <summary>
		/// 모드 타입
		/// </summary>
		public MapType mapType;
	}

	/// <summary>
	/// 장비 슬롯 표시용 유니티 오브젝트
	/// </summary>
	public InventoryEquipSlot m_equipSlotPrefab;

	/// <summary>
	/// 버튼 생성에 사용하는 프리팹
	/// </summary>
	public UIButtonRenderer m_uiButtonRendererPrefab;

	/// <summary>
	/// 슬롯 표시 위치 오브젝트
	/// </summary>
	public GameObject m_itemSlotPos;

	/// <summary>
	/// 버튼 표시에 사용하는 그리드
	/// </summary>
	public UIGrid m_uiGrid;

	/// <summary>
	/// 타이틀 표시용 라벨
	/// </summary>
	public UILabel m_titleLabel;
	
	/// <summary>
	/// 설명 표시용 라벨
	/// </summary>
	public UILabel m_infoLabel;
	
	/// <summary>
	/// 보유 재료 개수 표시용 라벨
	/// </summary>
	public UILabel m_countLabel;

	/// <summary>
	/// 표시할 스텍아이템
	/// </summary>
	private StackItemInfo m_stackItemInfo;
	
	/// <summary>
	/// 표시할 스텍 아이템 아이디
	/// </summary>
	private StackItemTableID m_stackItemTableId;
	
	/// <summary>
	/// 상점 열기시 호출할 함수
	/// </summary>
	private Action<int> m_onCreateShop;
	
	/// <summary>
	/// 제작화면
	/// </summary>
	private MakingDialog m_makingDialog;

	/// <summary>
	/// 던전 버튼 목록
	/// </summary>
	private readonly List<DungeonButton> m_dungeonButtons = new List<DungeonButton>();

	/// <summary>
	/// 설정하기
	/// </summary>
	/// <param name="stackItemTableId">스텍 아이템 id</param>
	/// <param name="makingDialog">제작 화면</param>
	public void SetData(StackItemTableID stackItemTableId, MakingDialog makingDialog)
	{
		// CreateDungeonButtons runs first and loads m_stackItemInfo, which SetMaterialData then
		// reuses instead of reading the table again.
		m_stackItemTableId = stackItemTableId;
		m_makingDialog = makingDialog;
		CreateDungeonButtons();
		CreateEquipSlot();
		SetMaterialData();
	}
	
	/// <summary>
	/// 슬롯 생성하기
	/// </summary>
	private void CreateEquipSlot()
	{
		if(null == m_equipSlotPrefab)
		{
			return;
		}
		
		// An invalid id gets no slot, but the title and count are still handled by
		// SetMaterialData.
		if(StackItemTableID.Invalid == m_stackItemTableId)
		{
			return;
		}
		
		InventoryEquipSlot slot = Instantiate(m_equipSlotPrefab);
		slot.transform.parent = m_itemSlotPos.transform;
		slot.transform.localPosition = Vector3.zero;
		slot.transform.localScale = Vector3.one;
		
		slot.SetData(m_stackItemTableId, null, false);
	}
	
	/// <summary>
	/// 데이터에 맟는 재료 표시하기
	/// </summary>
	private void SetMaterialData()
	{
		if(null == m_stackItemInfo)
		{
			m_stackItemInfo = StackItemTable.GetInfo(m_stackItemTableId);
		}

		if(null == m_stackItemInfo)
		{
			return;
		}

		m_titleLabel.text = m_stackItemInfo.Name;
		// The description is wrapped in an NGUI colour tag and closed with [-] so later text keeps
		// its own colour.
		m_infoLabel.text = string.Format("[C1A48AFF]{0}[-]", m_stackItemInfo.ItemDesc);

		StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(m_stackItemTableId);
		
		// A material that is not in the inventory counts as 0 owned.
		int ownedItemCount = (null != item) ? item.Count : 0;

		m_countLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingMaterialInfoOwnedCont, ownedItemCount);
	}

	/// <summary>
	/// 던전 버튼 생성하기
	/// </summary>
	private void CreateDungeonButtons()
	{
		if (null == m_stackItemInfo)
		{
			m_stackItemInfo = StackItemTable.GetInfo(m_stackItemTableId);
		}

		if (null == m_stackItemInfo)
		{
			return;
		}

		int[] mapIDs = m_stackItemInfo.GuidMapIDs;

		// Map ids that are not in the table are skipped. Names keep the original index i, so they
		// can have gaps, such as renderer0 and renderer2.
		for (int i = 0; i < mapIDs.Length; i++)
		{
			MapTable.MapInfo info = MapTable.Get(new ServerLibrary.Packets.MapID(mapIDs[i]));

			if(null == info)
			{
				continue;
			}
			
			UIButtonRenderer button = Instantiate(m_uiButtonRendererPrefab);
			button.transform.parent = m_uiGrid.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
			
			button.name = "renderer" + i;
			button.SetData(UIUnitConverter.GetDungeonNameString(info.CombatType, info.MapType), this.OnClickDungeonButton);

			MakingMaterialInfoDialog.DungeonButton dungeonButton = new MakingMaterialInfoDialog.DungeonButton() { button = button, combatType = info.CombatType, mapType = info.MapType };
			m_dungeonButtons.Add(dungeonButton);
		}

		// The grid is repositioned right away so the new buttons are laid out in this same frame.
		m_uiGrid.Reposition();
	}

	/// <summary>
	/// 던전 버튼 클릭시 호출할 함수
	/// </summary>
	/// <param name="uiButton"></param>
	public void OnClickDungeonButton(UIButton uiButton)
	{
		// If no button matches, the default struct comes back with a null button, and the click is
		// ignored.
		DungeonButton button = GetSelectedDungeonButton(uiButton);

		if(null == button.button)
		{
			return;
		}

		// The dungeon must be openable and must actually open before anything is closed. On
		// failure, this dialog, the making dialog and the inventory all stay open.
		if(false == MapTable.IsCanOpenDungeon(button.combatType, button.mapType))
		{
			return;
		}

		if(false == OpenSelectedDungeon(button.combatType, button.mapType))
		{
			return;
		}

		if(null != m_makingDialog)
		{
			m_makingDialog.fadeOutEffect();
		}

		TryCloseInventoryDialog();
		this.fadeOutEffect();
	}

	/// <summary>
	/// 던전 열기 시도하기
	/// </summary>
	/// <param name="combatType">난이도</param>
	/// <param name="mapType">모드</param>
	/// <returns></returns>
	private bool OpenSelectedDungeon(CombatType combatType, MapType mapType)
	{
		// Jumping to a dungeon needs the village HUD. Anywhere else, this returns false and
		// nothing changes.
		VillageHUDScene villageHud = Engine.Instance.UIContainer.HudScene.GetComponentInChildren<VillageHUDScene>();

		if (null == villageHud)
		{
			return false;
		}

		SelectDungeonAction selectAction = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();

		switch (combatType)
		{
			case CombatType.Coop:
				// Most modes open the game mode dialog first, which already fades this dialog.
				// Elite raid and normal stages do not.
				this.OpenGameModeDialog();
				selectAction.OnRaid();
				break;

			case CombatType.Defence:
				this.OpenGameModeDialog();
				selectAction.OnAbyss();
				break;

			case CombatType.EliteRaid:
				selectAction.OnEliteRaid();
				break;

			case CombatType.FreeForAll:
				this.OpenGameModeDialog();
				selectAction.OnFreeForAll();
				break;

			case CombatType.InfinityTower:
				this.OpenGameModeDialog();
				selectAction.OnInfinityTowerChoice();
				break;

			case CombatType.Normal:
				if(MapType.EliteNormal == mapType || MapType.EliteNormalBoss == mapType)
				{
					// A locked elite stage shows a notice and reports failure, so the calling
					// dialogs stay open.
					bool isOpen = MapTable.CheckGameModeUnLock(WorldMapDisplayType.EliteStage1, 0);

					if (false == isOpen)
					{
						Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
							UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), 
							UIStringDatas.GetStringData(UIStringDatas.StringData.EliteStageAdmissionGuide1) );
						return false;
					}

					WorldMapCategorySelector.NowShowType = WorldMapCategorySelector.GetMapDisplayData(WorldMapDisplayType.EliteStage1);
					villageHud.GetMissionData(4, 0);
				}
				else
				{
					WorldMapCategorySelector.NowShowType = WorldMapCategorySelector.GetMapDisplayData(WorldMapDisplayType.NormalStage1);
                    villageHud.GetMissionData(3, 0);
				}

				break;

			case CombatType.PvPLeague:
				this.OpenGameModeDialog();
				selectAction.OnPvpLeage();
				break;

			case CombatType.WeekdayDungeon:
				this.OpenGameModeDialog();
				if(MapType.Everyday == mapType)
				{
					// Everyday maps pass 2, and other weekday maps pass 1.
					selectAction.OnWeekDayDungeonChoice(2);
				}
				else
				{
					selectAction.OnWeekDayDungeonChoice(1);
				}
				break;

			case CombatType.Exploration:
				this.OpenGameModeDialog();
				selectAction.OnExplorationChoice();
				break;

			// Combat types that are not listed cannot be jumped to and leave every dialog open.
			default:
				return false;
		}

		return true;
	}

	/// <summary>
	/// 게임 모드 다이얼로그 열기
	/// </summary>
	private void OpenGameModeDialog()
	{
		Engine.Instance.UIContainer.CreateGameModeDialog(m_onCreateShop);

		this.fadeOutEffect();
	}

	/// <summary>
	/// 선택한 던전 버튼 찾기
	/// </summary>
	/// <param name="uiButton">던전 버튼</param>
	/// <returns></returns>
	public DungeonButton GetSelectedDungeonButton(UIButton uiButton)
	{
		// The loop does not stop at the first match, so if two entries share a button, the last
		// one wins.
		DungeonButton resultData = new DungeonButton();

		for (int i = 0; i < m_dungeonButtons.Count; i++)
		{
			// Each entry holds a UIButtonRenderer, so the UIButton component is fetched to compare
			// with the clicked button.
			UIButton button = m_dungeonButtons[i].button.GetComponent<UIButton>();

			if (null == button)
			{
				continue;
			}

			if (uiButton == button)
			{
				resultData = m_dungeonButtons[i];
			}
		}

		return resultData;
	}

	/// <summary>
	/// 닫기 버튼 클릭시 호출할 함수
	/// </summary>
	public void OnClickCloseButton()
	{
		this.fadeOutEffect();
	}

	private void TryCloseInventoryDialog()
	{
		InventoryDialog inventoryDialog = Engine.Instance.UIContainer.GetLoadedDialog<InventoryDialog>(UIBundleType.InventoryDialog);

		if(null != inventoryDialog)
		{
			inventoryDialog.fadeOutEffect();
		}
	}
}
