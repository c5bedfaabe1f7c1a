/*
 * Shows the player's treasure chests and handles opening them through the server. Start draws the
 * slots from TreasureChestManager and requests fresh box info; if the reply changes the release
 * slot count, the slots are drawn again. Slots call the Request methods, which send packets
 * through RunBoomerang. A flag there allows only one request at a time. Successful replies are
 * routed by packet ID to a Confirm method that applies the client update and redraws. Finishing an
 * open plays an effect, then a rewards dialog, then a mailbox notice; if no rewards come back, a
 * notice is shown instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class TreasureChestDialog : DialogComponent
{
	public GameObject m_noneChestGO;
    public UIButton m_gainMethodButton;
	public UILabel m_discripttionLabel;
	public UIButton m_qusetionButton;
	public UIButton m_rewardButton;	
	
	public TreasureChestReleaseSlot[] m_ReleaseSlots;
	public TreasureChestInvenSlot[] m_ChestInvenSlots;
	
	public GameObject m_openEffectPrefab;
	
	/// <summary>
	/// Filled from the engine on the first use of the property below.
	/// </summary>
	private TreasureChestManager m_treasureChestManager;
	public TreasureChestManager TreasureChestManager 
	{
		get
		{
			if ( m_treasureChestManager == null )
				m_treasureChestManager = Engine.Instance.TreasureChestManager;
			return m_treasureChestManager;
		}
	}

	private List<RewardInfo> m_rewardList;

    protected override void Start()
    {
		base.Start();
        Init();
		StartCoroutine( Engine.Instance.TreasureChestManager.RequestTreasureBoxInfoRequestPacketGO( this , TreasureBoxInfoConfirm ) );
    }

	public void TreasureBoxInfoConfirm( TreasureBoxInfoConfirmPacket packet )
	{
		// Compared before the manager applies the packet, because afterwards both values would
		// match.
		bool reset        = Engine.Instance.TreasureChestManager.ReleaseSlotMaxCount != packet._TreasureBoxInfos._OpenSlotMaxCount; 
		Engine.Instance.TreasureChestManager.TreasureBoxInfoConfirm(packet);
		
		if (reset)
			Init();
	}
	
	private void Init()
	{
		m_discripttionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BoxOpenGuide);
		InitChestInvenSlots();
		InitReleaseSlots();
	}
	
	private void ResetUI()
	{
		Init();
	}
	
	private void InitReleaseSlots()
	{
		// Draws three release slots. Each gets its index, its item, and whether that index is
		// within the manager's release slot count.
		int ReleaseSlotMaxCount = 3;
		
		for ( int i = 0 ; i < ReleaseSlotMaxCount ; ++i )
			m_ReleaseSlots[i].Init( this , i , TreasureChestManager.GetTreasureItem(i) , ( i <= TreasureChestManager.ReleaseSlotMaxCount ) );
	}
	
	private void InitChestInvenSlots()
	{
		List<TreasureChestManager.WrappedTreasureBoxItem> infoList = TreasureChestManager.GetTreasureInfoList();
		
		// Fills up to five inventory slots in list order and hides slots past the end of the list;
		// chests after the fifth are not shown.
		for ( int i = 0 ; i < 5 ; ++i )
		{
			if ( infoList.Count > i )
			{
				m_ChestInvenSlots[i].gameObject.SetActive( true );
				m_ChestInvenSlots[i].Init( this , infoList[i].m_item );
			}
			else
				m_ChestInvenSlots[i].gameObject.SetActive( false );
		}
		
		// The empty placeholder is shown only when there are no chests.
		if ( infoList.Count == 0 )
			m_noneChestGO.SetActive( true );
		else
			m_noneChestGO.SetActive( false );
	}
		
    /// <summary>
    /// Any target other than the three buttons closes the dialog.
    /// </summary>
    public void OnClickEvent(GameObject target)
    {
        if (target == m_rewardButton.gameObject)
        {
            ShowRewardInfo();
        }
		else if(target == m_qusetionButton.gameObject)
		{
			ShowQusetion();
		}
		else if ( target == m_gainMethodButton.gameObject )
		{
			GainMethod();
		}			
		else
        {
            fadeOutEffect();
        }
    }

	private void GainMethod()
	{
		// The HUD is looked up once here. The confirm action opens the exploration choice only if
		// a HUD was found, then closes this dialog.
		VillageHUDScene _villageHUD = Engine.Instance.UIContainer.HudScene.GetComponentInChildren<VillageHUDScene>();

		Engine.Instance.UIContainer.CreateDialog(
			0,
			UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetTitle),
			UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetButton1),
			UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetTip),	() => { GoCExploration(_villageHUD); DestroyChestDialog(); } );
	}

	public void GoConquest( VillageHUDScene villageHUD )
	{
		if ( villageHUD == null )
			return;

		villageHUD.GetMissionData( WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.EliteStage1 ? 4 : 3, 0, -1 );
	}
	
	public void GoCChallenge( VillageHUDScene villageHUD )
	{
		if ( villageHUD == null )
			return;

		Engine.Instance.UIContainer.CreateGameModeDialog(null);
	}
	
	public void GoCExploration( VillageHUDScene villageHUD )
	{
		if ( villageHUD == null )
			return;

		Engine.Instance.UIContainer.CreateExplorationChoiceDialog();
	}
	
	private void ShowQusetion()
	{
		Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_TreasureBox, Assets.Script.Common.SubHelpType.None);
	}
	
    public void ShowRewardInfo( int tableID = 0 )
    {
    }
	
	public void RequestOpenStartChest( TreasureBoxItem item )
	{
		TreasureBoxOpenStartRequestPacket sendPacket = new TreasureBoxOpenStartRequestPacket();
		// The server identifies the chest by its sort number.
		sendPacket._SortNum							 = item._SortNum;
		
		RunBoomerang<TreasureBoxOpenStartRequestPacket, TreasureBoxOpenStartConfirmPacket>(sendPacket);
	}
	
	
	public void ConfirmOpenStartChest( TreasureBoxOpenStartConfirmPacket packet )
	{
		ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);	
		ResetUI();
	}
	
	public void RequestSlotExpansion( int slotIdx )
	{
		TreasureBox_OpenCostInfo costInfo = TreasureBox_OpenCostTable.GetOpenCostInfo(slotIdx);
		
		if ( costInfo == null )
			return;
				
		// Returns without a message when the gem cost cannot be paid; the request packet carries
		// no slot index.
		if ( !Engine.Instance.InventoryManager.CanBuy( costInfo.Box_Open_Cost_Gem , PurchaseType.Gem ) )
			return;	
					
		TreasureBoxOpenSlotExpansionRequestPacket sendPacket = new TreasureBoxOpenSlotExpansionRequestPacket();
		RunBoomerang<TreasureBoxOpenSlotExpansionRequestPacket, TreasureBoxOpenSlotExpansionConfirmPacket>(sendPacket);
	}
	
	public void ConfirmSlotExpansion( TreasureBoxOpenSlotExpansionConfirmPacket packet )
	{
		TreasureChestManager.ReleaseSlotMaxCount = packet._OpenSlotMaxCount;
		ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);	
		ResetUI();
	}
	
	public void RequestTreasureBoxOpenEnd( TreasureBoxItem item , int cost , TreasureBoxOpenEndRequestPacket.OPCodeType type )
	{
		// Advertisement opens skip the gem check, and so do zero costs.
		if ( type != TreasureBoxOpenEndRequestPacket.OPCodeType.ADVERTISEMENT )
		{
			if ( cost > 0 && !Engine.Instance.InventoryManager.CanBuy( cost , PurchaseType.Gem ) )
				return;
		}		
		TreasureBoxOpenEndRequestPacket sendPacket = new TreasureBoxOpenEndRequestPacket();
		sendPacket._SortNum                        = item._SortNum;
		sendPacket._OPCode                         = type;
		
		// Stored so the reply handler can look up this chest's reward table entry.
		m_opendEndItem                             = item;
		
		RunBoomerang<TreasureBoxOpenEndRequestPacket, TreasureBoxOpenEndConfirmPacket>(sendPacket);
	}
	
	private TreasureBoxItem m_opendEndItem;
	public void ConfirmTreasureBoxOpenEnd( TreasureBoxOpenEndConfirmPacket packet )
	{
		// Without a stored chest, or if its reward table entry is missing, the reply is dropped
		// before the client update is applied.
		if ( m_opendEndItem == null )
			return;
			
		TreasureBox_RewardInfo tableInfo = TreasureBox_RewardTable.GetTreasureBoxRewardInfo(m_opendEndItem._ItemTableID);
		
		if ( tableInfo == null )
			return;
				
		ClientDataUpdater.ClientDataUpdate(packet._ClientUpdater);	
		ResetUI();
		// Read after the client update and kept in a field until OnEffectFinish passes it to the
		// rewards dialog.
		m_rewardList = packet._ClientUpdater.GetRewardInfos();
			
		if ( m_rewardList.Count == 0 )
		{
			Engine.Instance.UIContainer.CreateNoticeDialog
			(
				0,
				UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
				UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxClear)
			);
			return;
		}
					
		// The open effect plays only when rewards came back.
		CreateOpenEffect(tableInfo);
	}
	
	private void CreateOpenEffect(TreasureBox_RewardInfo tableInfo)
	{
		GameObject newEffect = Instantiate(m_openEffectPrefab) as GameObject;
		// Parented to this dialog so it appears in its UI; the scale is reset to one after
		// reparenting.
		newEffect.transform.parent = gameObject.transform;
		newEffect.transform.localScale = Vector3.one;	
		newEffect.GetComponent<TreasureChest_OpenEffect>().Init(tableInfo , OnEffectFinish);
	}
	
	private void OnEffectFinish()
	{
        Engine.Instance.UIContainer.CreateGoodsRewardTextureCompleteDialogDialog(GoodsRewardDialog.GoodsRewardType.TYPE_TREASURECHEST,
                                                                                 m_rewardList,
																				 null,
																				 null,
																				 EndEvent);
		// Cleared after being handed over, so a later open starts empty.
		m_rewardList = null;
	}
	
	public void DestroyChestDialog()
	{
		fadeOutEffect();
	}

	/// <summary>
	/// True while a request is in flight. It blocks new requests until Go finishes or the failure
	/// callback runs.
	/// </summary>
	private bool m_isSignalling = false;
	private void RunBoomerang<TSend, TReceive>(TSend send)
		where TSend : AbstractRequestPacket, IPacket
		where TReceive : ISuccessCheckPacket
	{
		// A request made while another is pending is dropped, not queued.
		if (m_isSignalling == true)
		{
			return; 
		}

		try
		{
			m_isSignalling = true;
			StartCoroutine(Go<TSend, TReceive>(send));
		}
		catch (Exception)
		{
			// If starting the coroutine throws, the flag is cleared so later requests are not
			// blocked, and the exception is passed on.
			m_isSignalling = false;
			throw;
		}
	}

	private IEnumerator Go<TSend, TReceive>(TSend send)
		where TSend : AbstractRequestPacket, IPacket
		where TReceive : ISuccessCheckPacket
	{
		PacketBoomerangForGameServer<TSend, TReceive> boo =
			new PacketBoomerangForGameServer<TSend, TReceive>(send, "ConnectionFail", "NoResponse", "Fail");

		yield return StartCoroutine(boo.Go(this, null, false, OnFailBoomerang));
		// Cleared on every completion, before dispatch, so a Confirm handler can start another
		// request.
		m_isSignalling = false;
		if (boo.Result == PacketBoomerangResult.Success)
		{
			ProcessBoomerangPacket(boo.receivedPacket);
		}
	}

	private void OnFailBoomerang(PacketBoomerangResult obj)
	{
		m_isSignalling = false;
	}



	private void ProcessBoomerangPacket(ISuccessCheckPacket received)
	{
		if (received.IsSuccess == false)
		{
			return;
		}

		// Reply types without a case here are ignored.
		switch (received.ID)
		{
			case PacketID.TreasureBoxOpenSlotExpansionConfirm:
				ConfirmSlotExpansion((TreasureBoxOpenSlotExpansionConfirmPacket)received);
				break;

			case PacketID.TreasureBoxOpenEndConfirm:
				ConfirmTreasureBoxOpenEnd((TreasureBoxOpenEndConfirmPacket)received);
				break;

			case PacketID.TreasureBoxOpenStartConfirm:
				ConfirmOpenStartChest((TreasureBoxOpenStartConfirmPacket)received);
				break;
		}
	}

    public void EndEvent()
    {
        // Built as a Gem reward of 1, then switched to RewardMailBox, so the notice shows the
        // mailbox reward.
        RewardInfo mailRewardInfo = new RewardInfo(RewardType.Gem, 1);
        mailRewardInfo.RewardType = RewardType.RewardMailBox;

        Engine.Instance.UIContainer.CreateRewardNotice(mailRewardInfo, null);
    }
}
