/*
 * Lists exploration maps as one card per map category in a horizontal scroll view, with a top
 * goods bar and a challenge-count label. Start copies the engine's cleared maps, fires an
 * asynchronous info request and builds the cards right away, so the cards exist before the reply
 * arrives; the reply later fills the damage score, day tickets and label. Picking a card opens an
 * exploration dialog with that map, the stored score and tickets, and whether the map is unlocked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

public class ExplorationChoiceDialog : DialogComponent
{
	public TopGoodsBar m_topGoodsBarPrefeb;
	public UIPanel m_scrollViewPanel;
	public UIGrid m_scrollViewGrid;
	public GameObject m_container;
	public UIButton m_questionButton;
	public ExplorationRenderer m_explorationRenderer;

	public UILabel m_challengeCountLabel;

	public int m_identifierNumber;

	UISelectItemScrollView m_scrollView;
	TopGoodsBar m_topGoodsBar;
	long	m_damageScore;
	int	m_explorationDayTicket;

	List<MapClearInfo> m_clearInfos = new List<MapClearInfo>();

	readonly Dictionary<int, ExplorationRenderer> m_categoryDic = new Dictionary<int, ExplorationRenderer>();
	


	protected override void Start() {		
		base.Start();
		
		Clear();


		m_clearInfos.Clear();
		m_clearInfos.AddRange(Engine.Instance.MapClearInfos);
		// The request runs as a coroutine and does not block, so SetData builds the list while
		// m_damageScore and m_explorationDayTicket may still hold their defaults.
		RequestExplorationInfo();
		SetData();
	}

	public void RequestExplorationInfo()
	{
		ExplorationInfoRequestPacket packet = new ExplorationInfoRequestPacket();
		StartCoroutine( Go<ExplorationInfoRequestPacket, ExplorationInfoConfirmPacket>(packet) );
	}

	IEnumerator Go<TSend, TReceive>(TSend send) where TSend : ServerLibrary.Packets.AbstractRequestPacket, ServerLibrary.IPacket
		where TReceive : ServerLibrary.ISuccessCheckPacket
	{
		PacketBoomerangForGameServer<TSend, TReceive> boo =
			new PacketBoomerangForGameServer<TSend, TReceive>(send,
			                                                  "ConnectionFail", "NoResponse", "Fail");

		// Failures go to OnFailBoomerang, which does nothing, and only a Success result reaches
		// ProcessBoomerangPacket.
		yield return StartCoroutine( boo.Go(this, null, false, OnFailBoomerang) );

		if (boo.Result == PacketBoomerangResult.Success)
			ProcessBoomerangPacket(boo.receivedPacket);		
	}

	void ProcessBoomerangPacket( ServerLibrary.ISuccessCheckPacket received ) {
		if ( !received.IsSuccess )
			return;

		// Only the exploration info reply is handled; any other packet ID is ignored, as is a
		// reply whose IsSuccess is false.
		switch ( received.ID ) {
		case ServerLibrary.PacketID.ExplorationInfoConfirm	: 	ExplorationInfoComfirm((ExplorationInfoConfirmPacket)received); break;
		}
	}
	
	void OnFailBoomerang( PacketBoomerangResult obj ) {
		
	}

	void ExplorationInfoComfirm(ExplorationInfoConfirmPacket packet) {
		m_damageScore = packet.DamageScore;
		m_explorationDayTicket = packet.ExplorationDayTicket;
		// The format receives the day-ticket count and the revive count for the exploration combat
		// type.
		m_challengeCountLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ExmodeChallengeCount), m_explorationDayTicket,FormulaTable.GetReviveCount(CombatType.Exploration));
	}

	void Clear() {
		m_categoryDic.Clear();
	}

	public void SetData() {
		SetTopGoodsBar();
		SetMapInfo();
		ScrollViewpositionReset();
	}

	void SetMapInfo() {
		MapTable.MapInfo[] mapInfos = MapTable.GetCombatTypeToInfos( CombatType.Exploration );
		for( int i = 0; i < mapInfos.Length; ++i ) {	//	월드들을
			// Only the first map of each category gets a card; categories [1, 1, 2] produce cards
			// from indexes 0 and 2.
			if ( m_categoryDic.ContainsKey( mapInfos[i].Category ) ) {
				continue;
			}

			ExplorationRenderer render = (ExplorationRenderer)GameObject.Instantiate( m_explorationRenderer );
			render.transform.parent = m_scrollViewGrid.transform;
			render.transform.localScale = Vector3.one;
			render.transform.localPosition = Vector3.zero;

			render.SetData( mapInfos[i], this, IsUnlock(mapInfos[i]), OnClickEvent );

			// The identifier uses the index in mapInfos, not the card count, so in that example
			// the values are m_identifierNumber + 0 and m_identifierNumber + 2.
			render.m_identifier.m_identifier = m_identifierNumber + i;


			m_categoryDic.Add( mapInfos[i].Category, render );
		}
	}

	void SetTopGoodsBar() {
		if ( m_topGoodsBar == null ) {
			m_topGoodsBar = (TopGoodsBar)GameObject.Instantiate( m_topGoodsBarPrefeb );
			m_topGoodsBar.transform.parent = m_container.transform;
			m_topGoodsBar.transform.localScale = Vector3.one;
		}

		m_topGoodsBar.SetData( UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationName), OnButtonClick, OnConfirmShop, null , TopGoodsBarType.AkkadType );
	}

	void ScrollViewpositionReset() {
		if ( m_scrollView == null ) {
			m_scrollView = m_scrollViewPanel.GetComponent<UISelectItemScrollView>();
		}

		// The scroll limit is one cell per card: 4 categories with 300-wide cells give 1200.
		m_scrollView.SetMaxPositionX( (int)m_scrollViewGrid.cellWidth * m_categoryDic.Count );

		m_scrollViewGrid.Reposition();
		m_scrollViewGrid.repositionNow = true;
	}

	public void QuestionButtonClick() {
		Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_exploredungeon, SubHelpType.Help_exploredungeon_1);
	}

	public void OnButtonClick() {
		fadeOutEffect(0f);
	}

	void OnClickEvent( MapTable.MapInfo mapInfo ) {
		OnSelectMap( mapInfo );
	}

	bool IsUnlock( MapTable.MapInfo selectMapInfo ) {
		// A map is unlocked when some cleared map's MapID equals its PreviousMap wrapped in a
		// MapID, checked against the list copied in Start.
		return	!( m_clearInfos.Find( x => { return x.MapID == new MapID(selectMapInfo.PreviousMap); } ) == null );
	}

	void LoadExplorationDialog( MapTable.MapInfo selectMapInfo ) {
		ExplorationDialog dialog = Engine.Instance.UIContainer.CreateExplorationDialog();
		dialog.SetData( selectMapInfo, m_damageScore, m_explorationDayTicket, IsUnlock(selectMapInfo) );
	}

	void OnConfirmShop( int idx )
	{
		Engine.Instance.UIContainer.CreateShopDialog(idx);
	}

	public void OnSelectMap( MapTable.MapInfo selectMapInfo ) {
		LoadExplorationDialog( selectMapInfo );
	}
}
