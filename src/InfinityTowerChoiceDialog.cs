/*
 * Lists every infinity tower floor as a scrollable set of renderers and reports the chosen floor's
 * map ID through OnLevelChoice. Start takes a snapshot of the player's map clear records and calls
 * SetData. SetData creates the top bar once, refreshes the ticket count and ranking text, and
 * rebuilds the floor list. A floor is unlocked only when its previous map appears in that
 * snapshot. A click on a floor renderer comes back as an index that OnClickEvent maps to the
 * floor's map ID.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets.Script.Common;

using Assets.Script.Common;

public class InfinityTowerChoiceDialog : DialogComponent
{
    public TopGoodsBar m_topGoodsBarPrefeb;  // TopGoodsBar 프리펩

    public UIPanel m_scrollViewPanel;
    public UIGrid m_scrollViewGrid;

    public GameObject m_container;

    public UILabel m_nowRankingLabel;   // 랭킹 정보

    public UIButton m_questionButton;   // 도움말 넘어가는 버튼이다.

    public UITextureLoaderFromAssetBundle m_backGroundTexture;

    /// <summary>
    /// Used as a template: one copy is made per tower floor.
    /// </summary>
    public RaidRenderer m_raidRenderer; // 무한의탑 층을 스크롤뷰에 나열할 프리팹

    public MapTable.MapInfo[] m_infinityTowerIds;   // 무한의 탑만 가지고있는 배열이다.

    public Action<int> OnShopCreate;
    /// <summary>
    /// Base value for the floor renderers' guide identifiers: a base of 100 gives floors 100, 101,
    /// 102 and so on.
    /// </summary>
    public int m_identifierNumber; // 가이드 핸드 아이디 지정을 위해 쓴다.

    private UIScrollView m_scrollView;    // 스크롤뷰

    private TopGoodsBar m_topGoodsBar;

    /// <summary>
    /// 무한의 탑 레벨 선택했을 시 Action OnLevelChoice
    /// </summary>
    public Action<MapID> OnLevelChoice;

    /// <summary>
    /// Filled only in Start, so a later SetData call still judges unlocks from that earlier
    /// snapshot.
    /// </summary>
    private List<MapClearInfo> m_clearInfos = new List<MapClearInfo>();

	protected override void Start () 
    {
        base.Start();
        m_backGroundTexture.SetTextureName("challenge_back_00");
        // Must come before SetData, because IsUnlock reads these records.
        m_clearInfos.AddRange(Engine.Instance.MapClearInfos);
        SetData();
	}

    // 팝업창의 데이타를 최신 상태로 만든다.
    public void SetData()
    {
        var challengeModeDataManager = Engine.Instance.ChallengeModeDataManager;

        // The bar is created once and reused, but its data is reapplied on every refresh.
        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = m_container.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
        }

        // OnButtonClick serves as the bar's close action.
        m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTower), OnButtonClick, OnShopCreate, null, TopGoodsBarType.NormalType);

        int maxCount = FormulaTable.Get(FormulaDataTitle.Max_InfinityTower_Ticket_Count).Value;
        int remainCount = Engine.Instance.ChallengeModeDataManager.InfinityTowerData.TicketCount;
        m_topGoodsBar.ShowDailyMissionCount(remainCount, maxCount, true);

        m_infinityTowerIds = MapTable.GetCombatTypeToInfos(CombatType.InfinityTower);
        // Each call removes the floor renderers already in the grid and adds a new set.
        for (int i = m_scrollViewGrid.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = m_scrollViewGrid.transform.GetChild(i);
            // Detaching first matters because Destroy only takes effect at the end of the frame.
            // Without it, the old renderers would stay in the grid and Reposition would lay them
            // out with the new ones.
            child.parent = null;
            Destroy(child.gameObject);
        }
        for (int i = 0; i < m_infinityTowerIds.Length; i++)
        {
            var go = Instantiate(m_raidRenderer);
            go.transform.parent = m_scrollViewGrid.transform;
            go.transform.localScale = Vector3.one;
            // The loop index is passed as the renderer's index, which OnClickEvent later uses to
            // look up the same entry in m_infinityTowerIds.
            go.SetData(m_infinityTowerIds[i], i, IsUnlock(m_infinityTowerIds[i]), OnClickEvent, false);
            go.m_identifier.m_identifier = m_identifierNumber + i;
        }

        // The ranking number with its suffix appears only when the manager exists and the ranking
        // is above 0; otherwise the no-record text is shown.
        m_nowRankingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowRanking) + " : " + 
        (challengeModeDataManager != null && challengeModeDataManager.InfinityTowerData.Ranking > 0 ? challengeModeDataManager.InfinityTowerData.Ranking + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking) : UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerNoRecord));

        scrollViewpositionReset();
    }

    /// <summary>
    /// 스크롤뷰 포지션 리셋시킨다.
    /// </summary>
    private void scrollViewpositionReset()
    {
        if (m_scrollView == null)
        {
            m_scrollView = m_scrollViewPanel.GetComponent<UIScrollView>();
        }
        // Lays out the grid now and also flags it to lay out again on its next update.
        m_scrollViewGrid.Reposition();
        m_scrollViewGrid.repositionNow = true;
    }

    public void QuestionButtonClick()
    {
        Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_7, null, true); 
    }

    /// <summary>
    /// 팝업창 OFF를 위한 버튼함수
    /// </summary>
    public void OnButtonClick()
    {
        fadeOutEffect(0f);
    }

    /// <summary>
    /// 스크롤뷰 있는 짜짤이 이미지 버튼을 누르면 레벨 선택 팝업창이 열린다.
    /// </summary>
    /// <param name="index">인덱스 번호를 기반으로 레벨 선택창이 열린다.</param>
    private void OnClickEvent(int index)
    {
        // The index must match the m_infinityTowerIds array built by the latest SetData.
        OnLevelChoice(m_infinityTowerIds[index].ID);
    }

    private bool IsUnlock(MapTable.MapInfo selectMapInfo)
    {
        if (selectMapInfo == null) return false;

        // Unlocked when any clear record's MapID equals the floor's PreviousMap; a null map counts
        // as locked.
        return m_clearInfos.Find(x => x.MapID == new MapID (selectMapInfo.PreviousMap)) == null ? false : true;
    }
}
