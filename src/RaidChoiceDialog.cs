/*
 * Lists the coop raid maps in a horizontal scroll view and starts the chosen raid. Start loads the
 * background and calls SetData. SetData creates the top goods bar once, rebuilds one RaidRenderer
 * per coop map and resets the scroll range. A click on a renderer enters with a ticket if any are
 * held, and otherwise offers entry for gems. The selected map and ticket type are stored so the
 * confirm callback can load the same map.
 */
using System;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Engine = Assets.Script.Engine;

using Assets.Script.Common;

public class RaidChoiceDialog : DialogComponent {

	public TopGoodsBar m_topGoodsBarPrefeb;

	public UIPanel m_scrollViewPanel;
	public UIGrid m_scrollViewGrid;

	public GameObject m_container;
	public UIButton m_questionButton;
	public UITextureLoaderFromAssetBundle m_backGroundTexture;

	public RaidRenderer m_raidRenderer;
	public MapTable.MapInfo[] m_raidDungeonIds;

	private UISelectItemScrollView m_scrollView;
	private TopGoodsBar m_topGoodsBar;

	public Action<int> OnShopCreate;
	/// <summary>
	/// Added to each renderer's index to give its button identifier, so a base of 10 gives 10, 11,
	/// 12.
	/// </summary>
	public int m_identifierNumber;

	private int m_spendGem;
	private CombatTicketType m_ticketType;
	private MapID m_selectedMapID;

	protected override void Start()
	{
		base.Start();

		m_backGroundTexture.SetTextureName("challenge_back_00");
		SetData();

	}

	public void SetData()
	{
		// The bar is created once and reused when SetData runs again.
		if (m_topGoodsBar == null)
		{
			m_topGoodsBar = (TopGoodsBar)Instantiate(m_topGoodsBarPrefeb);
			m_topGoodsBar.transform.parent = m_container.transform;
			m_topGoodsBar.transform.localScale = Vector3.one;
		}
		m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Raid), OnButtonClick, OnShopCreate, null, TopGoodsBarType.NormalType);
		m_topGoodsBar.ShowTicketCount(TicketType.COOP);

		m_raidDungeonIds = MapTable.GetCombatTypeToInfos(CombatType.Coop);
		// Each call removes the raid renderers already in the grid and adds a new set.
		for (int i = m_scrollViewGrid.transform.childCount - 1; i >= 0; i--)
		{
			Transform child = m_scrollViewGrid.transform.GetChild(i);
			// Detaching matters because Destroy only takes effect at the end of the frame. A
			// destroyed child left under the grid would still be laid out by Reposition.
			child.parent = null;
			Destroy(child.gameObject);
		}
		for (int i = 0; i < m_raidDungeonIds.Length; i++)
		{
			RaidRenderer temp = (RaidRenderer)Instantiate(m_raidRenderer);
			temp.transform.parent = m_scrollViewGrid.transform;
			temp.transform.localScale = Vector3.one;
			// The four-argument call with true selects the raid layout in RaidRenderer.SetData.
			temp.SetData(m_raidDungeonIds[i], i, OnClickEvent, true);
			temp.m_identifier.m_identifier = m_identifierNumber + i;
		}
		scrollViewpositionReset();
	}

	void scrollViewpositionReset()
	{
		if (m_scrollView == null)
		{
			m_scrollView = m_scrollViewPanel.GetComponent<UISelectItemScrollView>();
		}
		// The scroll width is cell width times map count, so 4 maps at 200 wide allow 800.
		m_scrollView.SetMaxPositionX((int)m_scrollViewGrid.cellWidth * m_raidDungeonIds.Length);
		m_scrollViewGrid.Reposition();
		m_scrollViewGrid.repositionNow = true;
	}

	public void QuestionButtonClick()
	{
		Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_2);
	}

	public void OnButtonClick()
	{
		fadeOutEffect();
	}

	void OnClickEvent(int index)
	{
        MapTable.MapInfo mapInfo = m_raidDungeonIds[index];
		m_selectedMapID = mapInfo.ID;

		int currentTicketCount = Engine.Engine.Instance.TicketManager.GetTicketCount(TicketType.COOP);

        // With no tickets, the ticket type becomes Gem and entry waits for the purchase dialog's
        // confirm, which calls CheckTicket.
        if (currentTicketCount > 0)
        {
            m_ticketType = CombatTicketType.None;
            LoadCombatLevel();
        }
        else
        {
            // 젬으로 구매하는 방식인 사람들.
            m_spendGem = mapInfo.EnterUsingGem;
            m_ticketType = CombatTicketType.Gem;
            Engine.Engine.Instance.UIContainer.CreatePurchaseDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughChallangeModeTicket) + "\n" +
                string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.EnterUsingGam), m_spendGem),
                m_spendGem, ProductType.Gem, CheckTicket, null);
        }
	}

    private void CheckTicket()
    {
        // The gem balance is checked only at confirm time, against the cost stored by
        // OnClickEvent.
        if (m_spendGem > Engine.Engine.Instance.InventoryManager.CurrentGem.RawValue)
        {
            Engine.Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, m_spendGem);
        }
        else
        {
            LoadCombatLevel();
        }
    }

	void LoadCombatLevel()
	{
		Engine.Engine.Instance.LoadCombatLevel(m_selectedMapID, m_ticketType, true);
	}
}
