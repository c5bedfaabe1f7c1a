/*
 * Offers to buy more inventory space with gems, or to open the inventory instead. SetData prices
 * the expansion from the count already bought; Confirm opens a goods dialog whose callback checks
 * the gem balance, sends an expansion request to the game server and, on a successful reply,
 * writes the new expansion count and gem total into the inventory manager. The dialog fades out
 * after any reply, on Cancel, and after opening the inventory.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;

public class ExpandInventoryDialog : DialogComponent
{
	public UIButton ConfirmButton;
	public UIButton InventoryButton;
	public UIButton CancelButton;

	public UILabel TitleLabel;
	public UILabel InfoLabel;
	public UILabel ConfirmLabel;
	public UILabel InvenLabel;
	public UISprite m_goodsSprite;
	public UILabel m_goodsLabel;
	
	Action m_onOpenInven;
	InventoryManager m_inventoryManager;


	int m_cost;
	protected override void Start() {
		base.Start();
		TitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);
		ConfirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExpandInventoryConfirm);
		InvenLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExpandInventoryGoInven);
	}


	public void SetData(int needCount, Action OnOpenInventory)
	{
		InfoLabel.text	= UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughInventoryEmptyArea, needCount);
		m_inventoryManager = Engine.Instance.InventoryManager;

		m_goodsSprite.spriteName = "GemIcon";
		// Cost grows linearly with past expansions: with a base value of 50 and 2 expansions done,
		// it is 50 * 3 = 150.
		m_cost = FormulaTable.Get(FormulaDataTitle.Default_Inven_Expansion_Using_Gem).Value * (m_inventoryManager.InventoryExpansionCount + 1);
		// The custom format adds thousands separators, so 1500 shows as 1,500, while a cost of 0
		// renders as an empty string.
		m_goodsLabel.text = m_cost.ToString("##,###");
		m_onOpenInven = OnOpenInventory;
	}

	public void OnClickButton(GameObject target) {
		if (target == ConfirmButton.gameObject)
		{
			ExtendsInventorySize();
		}
		else if (target == CancelButton.gameObject)
		{
			fadeOutEffect(0f);
		}
		else if (target == InventoryButton.gameObject)
		{
			GoInventoryWindow();
			fadeOutEffect(0f);
		}
	}

	void GoInventoryWindow()
	{
		if(m_onOpenInven != null)
			m_onOpenInven();
	}

	private void ExtendsInventorySize()
	{
		int InitInven = FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value;
		int AddInven = FormulaTable.Get(FormulaDataTitle.Inventory_Add_Count).Value;
		int MaxAddInvenCount = FormulaTable.Get(FormulaDataTitle.Max_Inventory_Expansion_Count).Value;

		// The message shows the capacity cap, InitInven + AddInven * MaxAddInvenCount, then
		// current >> current + Inventory_Add_Count; the bracketed hex values and [-] are NGUI
		// color tags. OnInventoryExtends is passed in as the callback.
		Engine.Instance.UIContainer.CreateGoodsDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
		                                              UIStringDatas.GetStringData(UIStringDatas.StringData.Extention), UIStringDatas.GetStringData(UIStringDatas.StringData.BagExtendsCount, InitInven + AddInven*MaxAddInvenCount) +
		                                              "[e9eced] " + m_inventoryManager.TotalInventoryCount + " >> "
		                                              + (m_inventoryManager.TotalInventoryCount + FormulaTable.Get(FormulaDataTitle.Inventory_Add_Count).Value)
		                                              + " [" + "-" + "][" + "7aa420" + "] ( +10 )",
		                                              Util.GetCurrencyFormat(m_cost,false),
		                                              PurchaseType.Gem,
		                                              OnInventoryExtends);
	}

	private void OnInventoryExtends()
	{
		// The gem balance is checked against the cost fixed in SetData before any request; if it
		// is short, a not-enough dialog opens and nothing is sent.
		if(m_inventoryManager.CurrentGem.RawValue < m_cost)
		{
			Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0,PurchaseType.Gem, m_cost);
			return;
		}
		ServerLibrary.Packets.InventoryExpansionRequestPacket request = new ServerLibrary.Packets.InventoryExpansionRequestPacket();
		PacketBoomerangForGameServer<ServerLibrary.Packets.InventoryExpansionRequestPacket, ServerLibrary.Packets.InventoryExpansionConfirmPacket> boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.InventoryExpansionRequestPacket, ServerLibrary.Packets.InventoryExpansionConfirmPacket>(request);
		StartCoroutine(boomerang.Go(this, OnRecieveInventoryExtendsConfirmPacket));
	}

	private void OnRecieveInventoryExtendsConfirmPacket(ServerLibrary.Packets.InventoryExpansionConfirmPacket packet)
	{
		if ( packet.IsSuccess ) {

			// Only a successful reply updates the manager, so a later SetData prices from the new
			// expansion count.
			Engine.Instance.InventoryManager.InventoryExpansionCount = packet.ExpansionCount;
			Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
		}
		fadeOutEffect(0f);
	}


}
