/*
 * Shows the list of defence-type maps as a scrollable grid, with a top goods bar and the player's
 * current ranking. Start copies the engine's clear records and calls SetData. SetData builds the
 * top bar once, rebuilds one RaidRenderer per map, lays out the grid and starts a coroutine that
 * asks the game server for ranking data. A map counts as unlocked when its previous map appears in
 * the copied clear records. Clicking a map reports its MapID through OnLevelChoice, and the top
 * bar's button fades the dialog out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Engine;
using ServerLibrary.Packets;

using UnityEngine;
using Assets.Script.Common;

public class AbyssDungeonChoiceDialog : DialogComponent {

    public TopGoodsBar m_topGoodsBarPrefeb;

    public UIPanel m_scrollViewPanel;
    public UIGrid m_scrollViewGrid;

    public GameObject m_container;

    private UIScrollView m_scrollView;

    private TopGoodsBar m_topGoodsBar;

    public UIButton m_questionButton;

    public UITextureLoaderFromAssetBundle m_backGroundTexture;

    private List<MapClearInfo> m_clearInfos = new List<MapClearInfo>();

    public RaidRenderer m_raidRenderer;

    public MapTable.MapInfo[] m_AbyssDungeonIds;

    public System.Action<int> OnShopCreate;

    public System.Action<MapID> OnLevelChoice;

    public int m_identifierNumber;

    public UILabel myRankLabel;

    protected override void Start() {
        base.Start();

        m_backGroundTexture.SetTextureName("challenge_back_00");
        
        // m_clearInfos is filled only here, so IsUnlock checks every later SetData call against
        // this snapshot.
        m_clearInfos.AddRange(Engine.Instance.MapClearInfos);

        SetData();
    }

    public void SetData() {

        // The top bar is created once, and later calls only refresh its contents. Its localScale
        // is reset after reparenting because Unity keeps the world scale when a parent is
        // assigned.
        if(m_topGoodsBar == null) {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;

            m_topGoodsBar.transform.parent = m_container.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
        }

        m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeon), OnButtonClick, OnShopCreate, null);

        m_topGoodsBar.ShowTicketCount(TicketType.DEFENCE, false);

        m_AbyssDungeonIds = MapTable.GetCombatTypeToInfos(CombatType.Defence);

        // Each call removes the renderers already in the grid and adds a new one for every map.
        for ( int i = m_scrollViewGrid.transform.childCount - 1; i >= 0; --i ) {
            Transform child = m_scrollViewGrid.transform.GetChild(i);
            // The loop walks backwards and detaches each child before Destroy. Destroy only takes
            // effect at frame end, so without the detach the grid would still lay out the old rows
            // when it repositions.
            child.parent = null;
            Destroy(child.gameObject);
        }
        for ( int i = 0; i < m_AbyssDungeonIds.Length; ++i ) {

            RaidRenderer temp = (Instantiate(m_raidRenderer) as RaidRenderer);

            temp.transform.parent = m_scrollViewGrid.transform;
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;

			temp.SetData(m_AbyssDungeonIds[i], i, IsUnlock(m_AbyssDungeonIds[i]), OnClickEvent, false);

            // Identifiers run on from m_identifierNumber, so a base of 100 with three maps gives
            // 100, 101 and 102.
            temp.m_identifier.m_identifier = m_identifierNumber + i;
        }

        scrollViewpositionReset();

        StartCoroutine(RequestRankingDefenceModeInfoRequestPacket());
    }

    private bool IsUnlock(MapTable.MapInfo selectMapInfo) {

        if (selectMapInfo == null) {
            return false;
        }

        // A map is unlocked when any clear record's MapID equals the MapID built from PreviousMap,
        // so a map whose predecessor was never cleared stays locked.
        return !(m_clearInfos.Find(
            delegate(MapClearInfo x) {
                return x.MapID == new MapID(selectMapInfo.PreviousMap);
            }
        ) == null);
    }

    private IEnumerator RequestRankingDefenceModeInfoRequestPacket() {
        RankingDefenceModeInfoRequestPacket packet = new RankingDefenceModeInfoRequestPacket();
        PacketBoomerangForGameServer<RankingDefenceModeInfoRequestPacket, RankingDefenceModeInfoConfirmPacket> boomerang
            = new PacketBoomerangForGameServer<RankingDefenceModeInfoRequestPacket, RankingDefenceModeInfoConfirmPacket>(packet);

        yield return StartCoroutine(boomerang.Go(this));

        // On failure the coroutine stops and the rank label keeps whatever text it had.
        if (boomerang.Result != PacketBoomerangResult.Success) {
            yield break;
        }

        Engine.Instance.ChallengeModeDataManager.SetRankingDefenceModeInfoConfirmPacket(boomerang.receivedPacket);

        int myRank = -1;

        if ( Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo != null ) {
            myRank = Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo.Ranking;
        }

        // A missing ranking info or a rank of zero or less shows the no-record text. A rank of 12
        // shows the NowRanking string, " : ", then 12 followed by the Ranking string.
        myRankLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowRanking) + " : "
            + (myRank > 0 ? myRank + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking) : UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerNoRecord));
	}

    private void scrollViewpositionReset() {

        if(m_scrollView == null) {
            m_scrollView = m_scrollViewPanel.GetComponent<UIScrollView>();
        }

        m_scrollViewGrid.Reposition();

        // Reposition lays the grid out at once, and repositionNow makes NGUI's UIGrid lay it out
        // again on its next update.
        m_scrollViewGrid.repositionNow = true;
    }

    public void OnButtonClick() {
        fadeOutEffect();
    }

    public void QuestionButtonClick(GameObject target) {
        if(target == m_questionButton.gameObject) {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_3, null);
        }
    }

    private void OnClickEvent(int index) {
        // index is the position SetData passed to each renderer, so it maps straight back into
        // m_AbyssDungeonIds. OnLevelChoice is called without a null check and must be assigned
        // before a map is clicked.
        OnLevelChoice(m_AbyssDungeonIds[index].ID);
    }
}
