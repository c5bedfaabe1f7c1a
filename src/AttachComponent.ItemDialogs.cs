/*
 * Builds the game's popups at runtime from prefab references held on this component. Each clone is
 * parented under this object, or under the chat container, and its local scale is reset so it lays
 * out in the parent's UI space. Notice, confirm, purchase and reward factories clone a fresh
 * dialog on every call. Selection, level-up, enchant, tutorial and similar factories keep their
 * clone in a field and skip creation while that field is non-null, so a second request is ignored
 * until the first dialog is gone. Caller callbacks reach a dialog either as event subscriptions
 * after setup or as SetData arguments. Several factories return the dialog so callers can
 * configure it further.
 */
using System;
using UnityEngine;
using Facebook;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

/*
이클래스는 항상 붙어 있는 Component 이므로 UIRoot 에 위치하며 공통으로 사용하는 리소스를 보유하고 동적 생성을 담당합니다. 
*/
public partial class AttachComponent : MonoBehaviour
{
    #region 업적 달성
	/// <summary>
	/// Clones a new notice window on every call and stores it in m_rewardNoticeWindow, replacing
	/// the reference to any earlier window without destroying it; the reward type picks both a
	/// localized format string and an icon sprite name.
	/// </summary>
	public NoticeWindow CreateRewardNotice(RewardInfo info, string prefix = null)
	{
		m_rewardNoticeWindow = Instantiate(_rewardNoticeWindow) as NoticeWindow;
		// Assigning parent keeps the clone's world transform, so local scale and position are
		// reset afterwards to place it in this object's UI space; the other factories follow the
		// same pattern.
		m_rewardNoticeWindow.transform.parent = this.transform;
		m_rewardNoticeWindow.transform.localScale = Vector3.one;
		// 중앙 쯤에 위치 시킴
		m_rewardNoticeWindow.transform.localPosition = Vector3.zero;
		
		string rewardText = string.Empty;
		string rewardIcon = string.Empty;
		// Each case fills the localized string's placeholder with the value formatted as "##,###",
		// e.g. 1234567 becomes "1,234,567"; because # is an optional digit, a value of 0 formats
		// as an empty string.
		switch (info.RewardType)
		{
			case RewardType.Gold:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveGold), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_02";
				break;

			case RewardType.Gem:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveGem), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_01";
				break;

			case RewardType.Honor:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveHonorPoint), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_05";
				break;

			case RewardType.RewardRoyalRankExp:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveRoyalRankExp), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_07";
				break;

			case RewardType.RewardExp:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveExp), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_03";
				break;

			case RewardType.RewardTicketCount:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveTicket), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_06";
				break;
			case RewardType.GuildGold:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGoldObtain), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_09";
				break;
			case RewardType.GuildPoint:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildPointObtain), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_08";
				break;
			case RewardType.Akkad:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationValueGetAkkad), info.RewardValue.ToString("##,###"));
				rewardIcon = "akkad_icon";
				break;
			// MailExp reuses the ordinary experience text and icon, and RoyalExp below reuses the
			// royal rank experience ones, so each pair looks identical to the player.
			case RewardType.MailExp:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveExp), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_03";
				break;
			case RewardType.SkillPoint:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianValueGetSkillPoint), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_10";
				break;
			case RewardType.RoyalExp:
				rewardText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveRoyalRankExp), info.RewardValue.ToString("##,###"));
				rewardIcon = "reward_icon_07";
				break;

			// Any type not listed shows a fixed mail-reward text with no amount, so RewardValue is
			// not used on this path.
			default:
				rewardText = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceiveMailInfo);
				rewardIcon = "reward_icon_04";
				break;
		}
		
		// A null prefix becomes empty so the concatenation below yields just the reward text.
		prefix = prefix ?? string.Empty;
		// 텍스트 세팅 보상 윈도우
		m_rewardNoticeWindow.setData(false, prefix + rewardText, rewardIcon, NoticeWindow.CloseType.Timer, 0.005f, false, 1f, 0.1f, 0.1f);
		m_rewardNoticeWindow.PlaySound("UI_mission_obtain");

		return m_rewardNoticeWindow;
	}
	#endregion

    #region 채팅 관련
	/// <summary>
	/// Creates the chat dialog only once, under m_chatObjContainer, but re-runs Initialize with the
	/// given chat types on every call; the container is then activated with the requested alpha,
	/// which defaults to 0.
	/// </summary>
	public void InitChat(Assets.Script.Engine.ChatType[] chatTypes, float alpha = 0.0f)
	{
		if (m_chatDialog == null)
		{
			m_chatDialog = Instantiate(_chatDialog) as ChatDialog;
			m_chatDialog.transform.parent = m_chatObjContainer.transform;
			m_chatDialog.transform.localScale = Vector3.one;
			// The y offset of -360 is in the container's local units, placing the dialog below the
			// container's origin.
			m_chatDialog.transform.localPosition = new Vector3(0f, -360);
		}
		m_chatDialog.Initialize(chatTypes);
		m_chatObjContainer.alpha = alpha;
		m_chatObjContainer.gameObject.SetActive(true);
	}
	#endregion //채팅 관련

    #region 일반 다이얼로그
	/// <summary>
	/// Clones a new dialog on every call; confirm and cancel actions are added to the dialog's
	/// events only when non-null, and a depth of 0 skips SetDepthPanel entirely.
	/// </summary>
	public NormalDialog CreateDialog(int index, string _title, string _confirmButtonStr, string _infoStr, Action onConfirmAction = null, Action onCancel = null, int nDepth = 0)
	{		
		NormalDialog dialog = Instantiate(_NormalDialog) as NormalDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.setData(index, _title, _confirmButtonStr, _infoStr);

		if (null != onConfirmAction)
			dialog.OnConfirm += onConfirmAction;

		if (null != onCancel)
			dialog.OnCancel += onCancel;

		if (0 != nDepth)
			dialog.SetDepthPanel(nDepth);

		return dialog;
	}

	#region 전장 종료 보상 팝업
	/// <summary>
	/// 전장 종료 보상 팝업
	/// </summary>
	public AOSGameEndDialog CreateAosGameEndDialog()
	{
		// On iPhone players no dialog is created and null is returned, so callers must check the
		// result before using it.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return null;
		}

		AOSGameEndDialog dialog = Instantiate(_aosGameEndDialog) as AOSGameEndDialog;
		dialog.transform.parent = this.transform;
		dialog.transform.localPosition = Vector3.zero;
		dialog.transform.localScale = Vector3.one;

		return dialog;
	}
	#endregion
	
	/// <summary>
	/// Both overloads use NGUITools.AddChild, which clones the prefab's game object as a child of
	/// this one and resets its local transform, so no manual parenting or scaling follows; this
	/// overload takes one action per button, the next a single Action&lt;int&gt;.
	/// </summary>
	public SelectionDialog CreateSelectionDialog(int index, string _title, E_COMMUNITYMENU[] arguments, int blockArgument, Action[] onClickButtons)
	{
		SelectionDialog selectDialog = NGUITools.AddChild(gameObject, _SelectionDialog.gameObject).GetComponent<SelectionDialog>();
		selectDialog.SetData(_title, arguments, blockArgument, onClickButtons);

		return selectDialog;
	}

	public SelectionDialog CreateSelectionDialog(int index, string _title, E_COMMUNITYMENU[] arguments, int blockArgument, Action<int> onClickButton)
	{
		SelectionDialog selectDialog = NGUITools.AddChild(gameObject, _SelectionDialog.gameObject).GetComponent<SelectionDialog>();
		selectDialog.SetData(_title, arguments, blockArgument, onClickButton);

		return selectDialog;
	}

	/// <summary>
	/// Works like CreateDialog but passes lifeTime to TimerSetData and returns nothing, so the
	/// caller keeps no reference to the dialog.
	/// </summary>
	public void CreateTimerDialog(int index, string _title, string _confirmButtonStr, string _infoStr, float lifeTime, Action onConfirmAction = null, Action onCancel = null)
	{
		TimerDialog dialog = Instantiate(_TimerDialog) as TimerDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.TimerSetData(index, _title, _confirmButtonStr, _infoStr, lifeTime);

		if (null != onConfirmAction)
			dialog.OnConfirm += onConfirmAction;

		if (null != onCancel)
			dialog.OnCancel += onCancel;
	}

	/// <summary>
	/// Optional settings apply only when they differ from their defaults: a non-empty confirm sound
	/// replaces the button sound and ignoreButtonIdentifier calls IgnoreButtonIdentifier, while
	/// IgnoreESCEvent is always assigned, so the default false overwrites whatever the prefab had.
	/// </summary>
	public NormalDialog CreateNoticeDialog(int index, string _title, string _confirmButtonStr, string _infoStr, Action onConfirm = null, float lifeTime = -1, string confirmButtonSound = "", bool closeButtonActive = true, bool ignoreButtonIdentifier = false, bool ignoreEscEvent = false)
	{
		NormalDialog dialog = Instantiate(_NoticeDialog) as NormalDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.setData(index, _title, _confirmButtonStr, _infoStr, lifeTime, closeButtonActive);
				
		if (null != onConfirm)
		{
			dialog.OnConfirm += onConfirm;
		}

		if (confirmButtonSound != string.Empty)
		{
			dialog.SetConfirmButtonSound(confirmButtonSound);
		}

		if (ignoreButtonIdentifier)
		{
			dialog.IgnoreButtonIdentifier();
		}

		dialog.IgnoreESCEvent = ignoreEscEvent;

		return dialog;
	}

	// 기재창 레벨업 실패 이펙트 다이얼로그
	public NormalDialog CreateItemLevelUpFailNoticeDialog(int index, string _title, string _confirmButtonStr, string _infoStr, InventoryItem _item = null)
	{
		// Shares the notice prefab with CreateNoticeDialog but goes through the setData overload
		// that takes the inventory item, which is null by default; no callbacks are attached.
		NormalDialog dialog = Instantiate(_NoticeDialog) as NormalDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;
		dialog.setData(index, _title, _confirmButtonStr, _infoStr, _item);

		return dialog;
	}

	/// <summary>
	/// 재화가 부족합니다.
	/// </summary>
	public NormalDialog CreateNotEnoughGoodsDialog(int index, PurchaseType type, int needCount, Action onConfirm = null, Action onCancel = null)
	{
		// Unlike the other factories, the confirm and cancel actions are handed to SetData
		// together with the purchase type and needed count instead of being added to events here.
		NormalDialog dialog = Instantiate(_GoodsDialog) as NormalDialog;
		dialog.transform.parent = this.transform;
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;

		dialog.SetData(index, type, needCount, onConfirm, onCancel);

		return dialog;
	}

	/// <summary>
	/// 확인/취소 버튼이 있는 일반 팝업
	/// </summary>
	public NormalDialog CreateConfirmCancelNoticeDialog(int index, string _title, string _confirmButtonStr, string _infoStr, Action onConfirm = null, Action onCancel = null, float lifeTime = -1, bool isGameEndDialog = false)
	{
		// Same setup as a notice dialog with both confirm and cancel hooks; lifeTime is passed on
		// unchanged and is -1 by default.
		NormalDialog dialog = Instantiate(_NoticeDialog) as NormalDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.setData(index, _title, _confirmButtonStr, _infoStr, lifeTime);

		if (isGameEndDialog)
		{
			// The notice prefab's root is expected to carry a UIPanel; its depth and sorting order
			// are raised to fixed high values so this popup draws above other panels.
			UIPanel panel = dialog.GetComponent<UIPanel>();
			//공성전 종료 팝업은 UI베이스 팝업이 아닌 게임 오브젝트다.
			panel.depth = 1900000000 - 1;
			panel.sortingOrder = 3000;

			// Every UIButtonIdentifier under this dialog instance is removed; Unity carries out
			// Destroy at the end of the frame, so the components still exist until then.
			var buttons = dialog.GetComponentsInChildren<UIButtonIdentifier>();
			for (int i = 0; i < buttons.Length; i++)
			{
				Destroy(buttons[i]);
			}
		}

		if (null != onConfirm)
		{
			dialog.OnConfirm += onConfirm;
		}
		if (null != onCancel)
		{
			dialog.OnCancel += onCancel;
		}

		return dialog;
	}

	/// <summary>
	/// Builds a purchase-confirm dialog from the goods prefab; for PurchaseType.Cash,
	/// CashBuyer.Instance.ProcessPendingPurchase runs after the dialog and its callbacks are set
	/// up, and for other types nothing further happens.
	/// </summary>
	public void CreateGoodsDialog(int index, string _title, string _confirmButtonStr, string _infoStr, string cost, PurchaseType type, Action onConfirmAction = null, Action onCancel = null, string colorCode = "")
	{
		NormalDialog dialog = Instantiate(_GoodsDialog) as NormalDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.setData(index, _title, _confirmButtonStr, _infoStr, cost, type, colorCode);

		if (null != onConfirmAction)
			dialog.OnConfirm += onConfirmAction;

		if (null != onCancel)
			dialog.OnCancel += onCancel;

		if (type == PurchaseType.Cash)
		{
			CashBuyer.Instance.ProcessPendingPurchase();
		}
	}

	/// <summary>
	/// Clones _restComfirmPopupDialog instead of the goods prefab; the first argument goes to
	/// SetData together with the cost and purchase type, and callbacks attach only when non-null.
	/// </summary>
	public void CreateGoodsDialog(int _updateXp, string cost, PurchaseType type, Action onConfirmAction = null, Action onCancel = null)
	{
		NormalDialog dialog = Instantiate(_restComfirmPopupDialog) as NormalDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;
		dialog.SetData(_updateXp, cost, type);

		if (null != onConfirmAction)
			dialog.OnConfirm += onConfirmAction;

		if (null != onCancel)
			dialog.OnCancel += onCancel;
	}
	/// <summary>
	/// Same shape as the first CreateGoodsDialog but clones the purchase prefab and takes an int
	/// cost and a ProductType; it never calls the cash buyer.
	/// </summary>
	public void CreatePurchaseDialog(int index, string _title, string _confirmButtonStr, string _infoStr, int cost, ProductType type, Action onConfirmAction = null, Action onCancel = null, string colorCode = "")
	{
		NormalDialog dialog = Instantiate(_PurchaseDialog) as NormalDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.setData(index, _title, _confirmButtonStr, _infoStr, cost, type, colorCode);

		if (null != onConfirmAction)
			dialog.OnConfirm += onConfirmAction;

		if (null != onCancel)
			dialog.OnCancel += onCancel;

	
	}

	/// <summary>
	/// 텍스트 인풋이 있는 일반 팝업 
	/// </summary>
	public NormalInputDialog CreateNormalInputDialog(string title, string mainDesc, string subDesc, string inputDefaultTxt, int inputMaxLimit, string confirmTxt, PurchaseType purchaseType = PurchaseType.None, string purchaseCost = null)
	{
		// No confirm or cancel handler is attached here; the caller wires them on the returned
		// dialog.
		NormalInputDialog dialog = (Instantiate(_NormalInputDialog) as NormalInputDialog).GetComponent<NormalInputDialog>();
		dialog.transform.parent = transform;
		dialog.transform.localScale = Vector3.one;
		dialog.SetData(title, mainDesc, subDesc, inputDefaultTxt, inputMaxLimit, confirmTxt, purchaseType, purchaseCost);
		return dialog;
	}

	/// <summary>
	/// 아이템 일괄 판매 팝업 생성
	/// </summary>
	public void CreateGradeSellDialog(ItemTab tab)
	{
		// While m_itemGradeSellDialog still refers to a live object, further calls do nothing and
		// the new tab is not applied; Unity's overloaded == treats a destroyed object as null, so
		// once the dialog is destroyed the next call creates a fresh one.
		if (m_itemGradeSellDialog == null)
		{
			m_itemGradeSellDialog = Instantiate(m_itemGradeSellDialogPrefeb) as ItemGradeSellDialog;
			m_itemGradeSellDialog.transform.parent = gameObject.transform;
			m_itemGradeSellDialog.transform.localScale = Vector3.one;

			m_itemGradeSellDialog.SetData(tab);
		}
	}

	/// <summary>
	/// 아이템 일괄 분해 팝업 생성
	/// </summary>
	public void CreateGradeDisassembleDialog(ItemTab tab)
	{
		// Same single-instance guard as the bulk-sell popup but with its own field, so the sell
		// and disassemble popups can be open at the same time.
		if (m_itemGradeDisassembleDialog == null)
		{
			m_itemGradeDisassembleDialog = Instantiate(m_itemGradeDisassembleDialogPrefeb) as ItemGradeDisassembleDialog;
			m_itemGradeDisassembleDialog.transform.parent = gameObject.transform;
			m_itemGradeDisassembleDialog.transform.localScale = Vector3.one;

			m_itemGradeDisassembleDialog.SetData(tab);
		}
	}
	#endregion //일반 다이얼로그

    #region 아이템 교체 확인 다이얼로그
	/// <summary>
	/// 아이템 교체 확인 팝업창 생성
	/// </summary>
	/// <param name="item">착용 할 아이템</param>
	/// <param name="onConfirm">착용 이벤트</param>
	/// <param name="onCancel">취소 이벤트</param>
	public void CreateBetterEquipedItemDialog(InventoryItem item, Action<ItemID> onConfirm, Action onCancel)
	{
		// A new dialog per call; the item and both callbacks go straight to SetData, and onConfirm
		// receives an ItemID.
		BetterEquipedItemDialog dialog = Instantiate(_betterEquipedItemDialog) as BetterEquipedItemDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		dialog.SetData(item, onConfirm, onCancel);
	}

	/// <summary>
	/// 더 좋은 아이템 착용 상세 비교 창
	/// </summary>
	/// <returns></returns>
	public BetterEquipedItemChangeValueListDialog CreateBetterEquipedItemChangeValueListDialog()
	{
		// Returned without data; any content is set by the caller through the returned reference.
		BetterEquipedItemChangeValueListDialog dialog = Instantiate(_betterEquipedItemChangeValueListDialog) as BetterEquipedItemChangeValueListDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;

		return dialog;
	}

	/// <summary>
	/// 마우스를 올렸을 때 나오는 툴팁 창
	/// </summary>
	public OptionInfoDialog CreateOptionInfoDialog()
	{
		// Each call clones another tooltip and nothing here tracks earlier ones, so the caller
		// must keep the returned reference to manage it.
		OptionInfoDialog dialog = Instantiate(_optionInfoDialog) as OptionInfoDialog;
		dialog.transform.parent = gameObject.transform;
		dialog.transform.localScale = Vector3.one;
		return dialog;
	}

	/// <summary>
	/// 아이템 분해 확인 팝업
	/// </summary>
	public void CreateItemDisassembleDialog(InventoryItem item)
	{
		// Guarded by m_itemDisassembleDialog, so a request for a different item while the popup is
		// open is dropped.
		if (m_itemDisassembleDialog == null)
		{
			m_itemDisassembleDialog = Instantiate(_itemDisassembleDialog) as ItemDisassembleDialog;
			m_itemDisassembleDialog.transform.parent = gameObject.transform;
			m_itemDisassembleDialog.transform.localScale = Vector3.one;

			m_itemDisassembleDialog.SetData(item);
		}
	}
	#endregion //아이템 교체 확인 다이얼로그

    #region 가챠관련
	/// <summary>
	/// 가챠 결과창
	/// </summary>
	public void CreateGetItemDialog(int fontColor, string iconURL, string itemTitle, System.Action returnAction)
	{
		// Only one result window exists at a time; a call arriving while m_getItemDialog is alive
		// loses its icon, title and return action.
		if(m_getItemDialog == null )
		{
			m_getItemDialog = Instantiate( _getItemDialog ) as GetItemDialog;
			m_getItemDialog.transform.parent = gameObject.transform;
			m_getItemDialog.transform.localScale = Vector3.one;

			m_getItemDialog.setData( fontColor, iconURL, itemTitle, returnAction );
		}
	}
	#endregion //가챠관련

    #region 닉네임 변경 팝업
	/// <summary>
	/// 닉네임 변경 팝업
	/// </summary>
	/// <param name="id">보급품의 아이템 ID</param>
	/// <param name="onConfirm">변경 확인 클릭시 이벤트 전달</param>
	public void CreateNameChangeDialog(long id, Action<long> onConfirm)
	{
		// SetData and the OnComfirm subscription happen before the dialog is parented, and
		// localPosition is then zeroed so it sits at this object's origin.
		if (m_nameChangeDialog == null)
		{
			m_nameChangeDialog = Instantiate(_nameChangeDialog) as NameChangeDialog;

			m_nameChangeDialog.SetData(id);
			m_nameChangeDialog.OnComfirm += onConfirm;

			m_nameChangeDialog.transform.parent = gameObject.transform;
			m_nameChangeDialog.transform.localScale = Vector3.one;
			m_nameChangeDialog.transform.localPosition = Vector3.zero;
		}
	}
	#endregion

    #region 보급품 팝업
	/// <summary>
	/// 반지 선택 팝업
	/// </summary>
	/// <param name="mailNo">우편번호</param>
	/// <param name="onConfirm">확인 버튼 클릭시 이벤트로 itemID 전달</param>
	public void CreateJewarlySelectDialog(long mailNo, Action<long> onConfirm, int id)
	{
		// If the jewelry popup already exists, the whole call is ignored, including onConfirm, so
		// a handler is never subscribed twice to the same dialog.
		if (m_jewelryItemSelectDialog == null)
		{
			m_jewelryItemSelectDialog = Instantiate(_JewelryItemSelectDialog) as JewelryItemSelectDialog;
			m_jewelryItemSelectDialog.OnSetData(mailNo, id);
			m_jewelryItemSelectDialog.OnComfirm += onConfirm;

			m_jewelryItemSelectDialog.transform.parent = gameObject.transform;
			m_jewelryItemSelectDialog.transform.localScale = Vector3.one;
			m_jewelryItemSelectDialog.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// 장비 분류 선택 팝업
	/// </summary>
	public void CreateEquipItemTypeSelectDialog(int mileageStep, GradeType grade = GradeType.X, System.Action<ItemType> itemSelectEvent = null)
	{
		// grade defaults to GradeType.X and itemSelectEvent may be null; both are handed to
		// SetData unchanged.
		if (m_equipItemTypeSelectDialog == null)
		{
			m_equipItemTypeSelectDialog = Instantiate(_equipItemTypeSelectDialog) as EquipItemTypeSelectDialog;
			m_equipItemTypeSelectDialog.SetData(mileageStep, grade, itemSelectEvent);

			m_equipItemTypeSelectDialog.transform.parent = gameObject.transform;
			m_equipItemTypeSelectDialog.transform.localScale = Vector3.one;
			m_equipItemTypeSelectDialog.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// 장비 선택 팝업
	/// </summary>
	/// <param name="itemType">장비 분류</param>
	/// <param name="itemGrade">장비 등급</param>
	/// <param name="mailNo">우편번호</param>
	/// <param name="onConfirm">확인 버튼 클릭시 이벤트로 itemID 전달</param>
	public void CreateItemSelectDialog(long mailNo, int itemType, GradeType itemGrade, Action<long> onConfirm)
	{
		// This method and CreateRuneSelectDialog share m_itemSelectDialog and the same prefab, so
		// while either selection popup is open, a request for the other is ignored.
		if (m_itemSelectDialog == null)
		{
			m_itemSelectDialog = Instantiate(_ItemSelectDialog) as ItemSelectDialog;
			m_itemSelectDialog.SetData(itemType, itemGrade, mailNo, onConfirm);

			m_itemSelectDialog.transform.parent = gameObject.transform;
			m_itemSelectDialog.transform.localScale = Vector3.one;
			m_itemSelectDialog.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// 룬 선택 팝업
	/// </summary>
	/// <param name="selectedRunID">선택 할 runID</param>
	/// <param name="mailNo">우편번호</param>
	/// <param name="onConfirm">확인 버튼 클릭시 이벤트로 itemID 전달</param>
	public void CreateRuneSelectDialog(int selectedRunID, long mailNo, Action<long> onConfirm)
	{
		// Uses the SetData overload keyed by rune id instead of item type and grade.
		if (m_itemSelectDialog == null)
		{
			m_itemSelectDialog = Instantiate(_ItemSelectDialog) as ItemSelectDialog;
			m_itemSelectDialog.SetData(selectedRunID, mailNo, onConfirm);

			m_itemSelectDialog.transform.parent = gameObject.transform;
			m_itemSelectDialog.transform.localScale = Vector3.one;
			m_itemSelectDialog.transform.localPosition = Vector3.zero;
		}
	}
	#endregion

    #region 기재창 팝업
	/// <summary>
	/// 기재창 레벨업 성공 팝업
	/// </summary>
	/// <param name="item">레벨업 된 아이템 정보</param>
	/// <param name="prevLevel">레벨업 하기 전 레벨</param>
	public void CreateItemLevelUpSuccessDialog(InventoryItem item, int prevLevel)
	{
		// Parented and positioned before SetData, so the level-up data is applied to a dialog
		// already placed in the UI hierarchy.
		if (m_itemLevelUpSuccessDialog == null)
		{
			m_itemLevelUpSuccessDialog = Instantiate(_ItemLevelUpSuccessDialog) as ItemLevelUpSuccessDialog;
			m_itemLevelUpSuccessDialog.transform.parent = gameObject.transform;
			m_itemLevelUpSuccessDialog.transform.localScale = Vector3.one;
			m_itemLevelUpSuccessDialog.transform.localPosition = Vector3.zero;

			m_itemLevelUpSuccessDialog.SetData(item, prevLevel);
		}
	}

	/// <summary>
	/// 기재창 장비 레벨업 재료 선택 팝업
	/// </summary>
	/// <param name="item">강화 아이템</param>
	/// <param name="newExp">추가되는 경험치 정보</param>
	/// <param name="upgrade">강화 클릭시 이벤트</param>
	public void CreateItemExpUpDialog(InventoryItem item, ItemExp newExp, Action upgrade)
	{
		// OnUpgradeDelegate is assigned rather than added to, so it holds only this call's upgrade
		// action; it is set only when the dialog is first created.
		if (m_itemExpUpDialog == null)
		{
			m_itemExpUpDialog = Instantiate(_ItemExpUpDialog) as ItemExpUpDialog;
			m_itemExpUpDialog.transform.parent = gameObject.transform;
			m_itemExpUpDialog.transform.localScale = Vector3.one;
			m_itemExpUpDialog.transform.localPosition = Vector3.zero;
			m_itemExpUpDialog.SetData(item, newExp);
			m_itemExpUpDialog.OnUpgradeDelegate = upgrade;
		}
	}
	#endregion
	
	#region 친구 관련
	/// <summary>
	/// Only creates and parents the friend choice popup; no data or callbacks are passed.
	/// </summary>
	public void CreateFriendChoiceDialog()
	{
		if (m_friendChoiceDialog == null)
		{
			m_friendChoiceDialog = Instantiate(_friendChoiceDialog) as FriendChoiceDialog;
			m_friendChoiceDialog.transform.parent = gameObject.transform;
			m_friendChoiceDialog.transform.localScale = Vector3.one;
		}
	}
	#endregion


	#region 튜토리얼 다이얼로그

	/// <summary>
	/// Unlike most single-instance popups here, the tutorial dialog is reused: only creation is
	/// guarded, while lock-halt, skip handler and guide data are reapplied on every call, so each
	/// call replaces the previous step's content.
	/// </summary>
	public void CreateTutorialDialog( TutorialGuideInfo info, Func<bool> nextFlow, Func<bool> jumpMap , Action onSkip )
	{
		if( m_tutorialDialog == null )
		{
			m_tutorialDialog = Instantiate( _tutorialDialog ) as TutorialDialog;
			m_tutorialDialog.transform.parent = gameObject.transform;
			m_tutorialDialog.transform.localScale = Vector3.one;
		}

		m_tutorialDialog.SetLockHalt = info.LockHalt;
		// onSkip is both assigned to OnSkip and passed again to SetData.
		m_tutorialDialog.OnSkip = onSkip;

		m_tutorialDialog.SetData(info,nextFlow,jumpMap,onSkip);
	}
	/// <summary>
	/// Field-by-field version of the overload above; lockHalt sets SetLockHalt here and is the one
	/// argument not forwarded to SetData.
	/// </summary>
	public void CreateTutorialDialog(TutorialGuideInfo.GuideType guideStepType,
										String npcSprite,
										String titleText,
										String dialogText,
										bool maskEnable,
										Vector2 maskCenter,
										Vector2 maskSize,
										TutorialGuideInfo.AnchorType anchor,
										TutorialGuideInfo.MaskShapeType maskShape,
										TutorialGuideInfo.MaskBorderType maskBorder,
										TutorialGuideInfo.BubbleDirectionType bubbleDirection,
										int remainTime,
										bool useOnlyRemainTime,
										bool pause,
										bool skipEnabled,
										bool showPointer,
										int pointerAngle,
										bool lockHalt,
                                        Func<bool> nextFlow,
                                        Func<bool> jumpMap,
										Action onSkip)
	{
		if( m_tutorialDialog == null )
		{
			m_tutorialDialog = Instantiate( _tutorialDialog ) as TutorialDialog;
			m_tutorialDialog.transform.parent = gameObject.transform;
			m_tutorialDialog.transform.localScale = Vector3.one;
		}
		m_tutorialDialog.SetLockHalt = lockHalt;
		m_tutorialDialog.OnSkip      = onSkip;

		m_tutorialDialog.SetData(guideStepType
																, npcSprite
																, titleText
																, dialogText
																, maskEnable
																, maskCenter
																, maskSize
																, anchor
																, maskShape
																, maskBorder
																, bubbleDirection
																, remainTime
																, useOnlyRemainTime
																, pause
																, skipEnabled
																, showPointer
																, pointerAngle
																, nextFlow
																, jumpMap
																, onSkip);
	}
	/// <summary>
	/// Starts the fade-out with a 0 argument but does not clear m_tutorialDialog, so while the
	/// object still exists a later CreateTutorialDialog call reuses it rather than cloning a new
	/// one.
	/// </summary>
	public void DestroyTutorialDialog()
	{
		if( m_tutorialDialog != null )
		{
			m_tutorialDialog.fadeOutEffect(0f);
		}
	}
	#endregion

    #region 선택 다이얼로그 추가
	/// <summary>
	/// A live BoolDialog blocks new ones, so a call made while it is open drops its title, button
	/// labels and both actions.
	/// </summary>
	public void CreateBoolDialog(string title, string buttonStr0, string buttonStr1, Action SelectAction0, Action SelectAction1)
	{	
		if( m_boolDialog == null )
		{
			m_boolDialog = Instantiate(_boolDialog) as BoolDialog;
			m_boolDialog.transform.parent = gameObject.transform;
			m_boolDialog.transform.localScale = Vector3.one;

			m_boolDialog.SetData(title, buttonStr0, buttonStr1, SelectAction0, SelectAction1);
		}
	}
	#endregion

    #region 인챈트 작업
	/// 인챈트 작업
	public OptionChangeDialog CreateOptionChangeDialog(InventoryItem item)
	{
		// Returns the existing dialog when one is alive, without applying the new item, so callers
		// may receive a dialog still showing an earlier item.
		if (m_optionChangeDialog == null)
		{
			m_optionChangeDialog = Instantiate(_optionChangeDialog) as OptionChangeDialog;
			m_optionChangeDialog.transform.parent = gameObject.transform;
			m_optionChangeDialog.transform.localScale = Vector3.one;
			m_optionChangeDialog.transform.localPosition = Vector3.zero;

			m_optionChangeDialog.SetData(item);
		}
		return m_optionChangeDialog;
	}

	/// <summary>
	/// Same reuse rule as CreateOptionChangeDialog; the false flag is passed to SetData alongside
	/// the item.
	/// </summary>
	public ExistingOptionChagneDialog CreateExistingOptionChangeDialog(InventoryItem item)
	{
		if (m_existingOptionChangeDialog == null)
		{
			m_existingOptionChangeDialog = Instantiate(_existingOptionChagneDialog) as ExistingOptionChagneDialog;
			m_existingOptionChangeDialog.transform.parent = gameObject.transform;
			m_existingOptionChangeDialog.transform.localScale = Vector3.one;
			m_existingOptionChangeDialog.transform.localPosition = Vector3.zero;

			m_existingOptionChangeDialog.SetData(item, false);
		}
		return m_existingOptionChangeDialog;
	}

	#endregion

    #region 보상 다이얼로그

	/// <summary>
	/// Each call clones a fresh dialog through the private helper, then SetData applies the gacha
	/// result and the Action&lt;GachaResult&gt; confirm handler.
	/// </summary>
	public ItemRewardCompleteDialog CreateItemRewardCompleteDialog(GetItemCause getType, GachaResult rewardItem, Action<GachaResult> onConfirm)
	{
		var result = InstantiateItemRewardCompleteDialog();

		result.SetData(getType, rewardItem, onConfirm);

		return result;
	}

	public ItemRewardCompleteDialog CreateItemRewardCompleteDialog(GetItemCause getType, RewardInfo Info, string prefix = null,  Action onConfirm = null)
	{
		var result = InstantiateItemRewardCompleteDialog();

		result.SetData(getType, Info, prefix, onConfirm);
		// m_itemRewardCompleteDialog is the object the helper just stored and returned as result,
		// so this returns the same dialog that was configured.
		return m_itemRewardCompleteDialog;
	}

	private ItemRewardCompleteDialog InstantiateItemRewardCompleteDialog()
	{
		// Overwrites the field with each new clone, so it points at the most recent reward dialog;
		// earlier clones are not destroyed here.
		m_itemRewardCompleteDialog = Instantiate(_itemRewardCompleteDialog) as ItemRewardCompleteDialog;
		m_itemRewardCompleteDialog.transform.parent = gameObject.transform;
		m_itemRewardCompleteDialog.transform.localScale = Vector3.one;

	

		return m_itemRewardCompleteDialog;
	}

	//이미지 텍스쳐용 아이템 보상 컴플리트 창
	public ItemRewardCompleteTextureDialog CreateItemRewardTextureCompleteDialog(GetItemCause getType, GachaResult rewardItem, Action<GachaResult> onConfirm)
	{
		// Texture variant of the reward dialog; it mirrors the two overloads above but uses its
		// own prefab and field.
		var result = InstantiateItemRewardTextureCompleteDialog();

		result.SetData(getType, rewardItem, onConfirm);

		return result;
	}

	//이미지 텍스쳐용 아이템 보상 컴플리트 창
	public ItemRewardCompleteTextureDialog CreateItemRewardTextureCompleteDialog(GetItemCause getType, RewardInfo Info, string prefix = null, Action onConfirm = null)
	{
		var result = InstantiateItemRewardTextureCompleteDialog();

		result.SetData(getType, Info,prefix, onConfirm);

		return result;
	}

	private ItemRewardCompleteTextureDialog InstantiateItemRewardTextureCompleteDialog()
	{
		// Like the non-texture helper, this clones on every call and keeps only the latest clone
		// in m_itemRewardCompleteTextureDialog.
		m_itemRewardCompleteTextureDialog = Instantiate(_itemRewardCompleteTextureDialog) as ItemRewardCompleteTextureDialog;
		m_itemRewardCompleteTextureDialog.transform.parent = gameObject.transform;
		m_itemRewardCompleteTextureDialog.transform.localScale = Vector3.one;

		return m_itemRewardCompleteTextureDialog;
	}

	#endregion
}
