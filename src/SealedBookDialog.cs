using System;
using System.Collections.Generic;
using Assets.Script.Common;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Collection book list. Rows are sorted by state and rebuilt whenever the missions change.
/// </summary>
public class SealedBookDialog : DialogComponent
{
    public SealedBookRenderer m_sealedBookRendererPrefab;
    public TopGoodsBar m_topGoodsBarPrefab;
    public TabContainer m_tapContainer;
    public UIGrid m_uiGrid;
    public UIButton m_helpButton;

    public UITextureLoaderFromAssetBundle m_npcTexture;
    public UILabel m_npcLabel;
    public UILabel m_npcDescLabel;

    private readonly List<SealedBookRenderer> m_sealedBookList = new List<SealedBookRenderer>();

    protected override void OnEnable()
    {
        base.OnEnable();
        // The dialog subscribes only while enabled, so a hidden dialog is not rebuilt.
        ServerLibrary.Packets.MissionTable.OnMissionsUpdated += SetSealedBookList;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ServerLibrary.Packets.MissionTable.OnMissionsUpdated -= SetSealedBookList;
    }

    protected override void Awake()
    {
        base.Awake();
        m_npcTexture.SetTextureName("SealedBook_npc");
        CreateTopGoodsBar();
        SetTabContainer();
        SetLabels();
    }

    private void CreateTopGoodsBar()
    {
        TopGoodsBar bar = Instantiate(m_topGoodsBarPrefab) as TopGoodsBar;
        bar.transform.parent = transform;
        bar.transform.localScale = Vector3.one;
        bar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookTitle), () => fadeOutEffect(),
            (id) => Assets.Script.Engine.Engine.Instance.UIContainer.CreateShopDialog(id));
    }

    private void SetTabContainer()
    {
        m_tapContainer.SetTabbuttonText(new[] {UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookTitle)}, false, true);
        m_tapContainer.selectedTabbuttonIndex = 0;
    }

    private void SetLabels()
    {
        m_npcLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookNPCName);
        m_npcDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookDesc);
    }
    
    public void SetData()
    {
        SetSealedBookList();
    }

    private void SetSealedBookList()
    {
        bool isNew = false;
        List<ServerLibrary.Packets.SealedBookTableInfo> serverData = ServerLibrary.Packets.MissionTable.GetAllSealedBookTableInfo();
        // The sort is in place on the list the table returns.
        serverData.Sort(CompareSealdBookState);

        for (int i = 0; i < serverData.Count; i++)
        {
            // Renderers are reused by index. When the list shrinks, the extra renderers keep their
            // old data.
            SealedBookRenderer sealedBookRenderer = i < m_sealedBookList.Count ? m_sealedBookList[i] : InstantiageRenderer();

            sealedBookRenderer.SetData(serverData[i], CheckCurrentState(serverData[i]), OnClickSealedBookRenderer);

            // Any claimable entry puts the new icon on the tab.
            if (serverData[i].State == ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
                isNew = true;
        }

        m_tapContainer.tabbuttons[0].newIconVisible = isNew;
        m_uiGrid.Reposition();
    }

    private SealedBookRenderer InstantiageRenderer()
    {
        SealedBookRenderer sealedBookRenderer = Instantiate(m_sealedBookRendererPrefab) as SealedBookRenderer;

        sealedBookRenderer.transform.parent = m_uiGrid.transform;
        sealedBookRenderer.transform.localPosition = Vector3.zero;
        sealedBookRenderer.transform.localScale = Vector3.one;
        sealedBookRenderer.name = "SealedBookRenderer" + m_sealedBookList.Count;

        m_sealedBookList.Add(sealedBookRenderer);
        return sealedBookRenderer;
    }

    /// <summary>
    /// 도감 퀘스트 리스트를 정렬
    /// </summary>
    public int CompareSealdBookState(ServerLibrary.Packets.SealedBookTableInfo x, ServerLibrary.Packets.SealedBookTableInfo y)
    {
        //보상가능상태인 경우 서로먼저 정렬
        if (x.State == ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE && y.State != ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE) return -1;
        // Sort order: claimable entries first, then fully socketed ones, then the higher mission
        // status value, then the lower table ID.
        if (y.State == ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE && x.State != ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE) return 1;

        SealedBookRenderer.State stateX = CheckCurrentState(x);
        SealedBookRenderer.State stateY = CheckCurrentState(y);

        //소켓 전부 장착 상태인 경우 우선 정렬
        if (stateX == SealedBookRenderer.State.Unsealed && stateY != SealedBookRenderer.State.Unsealed)
        {
            return -1;
        }
        if (stateY == SealedBookRenderer.State.Unsealed && stateX != SealedBookRenderer.State.Unsealed)
        {
            return 1;
        }

        //상태값(해금/진행중/잠김에 따른 정렬
        if (x.State > y.State) return -1;
        if (x.State < y.State) return 1;

        //테이블 ID 순 정렬(퀘스트 진행순)
        if (x.ID < y.ID) return -1;
        if (x.ID > y.ID) return 1;

        return 0;
    }

    /// <summary>
    /// 각 도감의 상태 체크
    /// </summary>
    /// <param name="tableInfo"></param>
    /// <returns>SealedBookRenderer.State(Lock = 잠김 / Unlock = 해금 / Sealed = 소켓 일부 장착 / Unsealed = 소켓 전부 장착)</returns>
    private SealedBookRenderer.State CheckCurrentState(ServerLibrary.Packets.SealedBookTableInfo tableInfo)
    {
        switch (tableInfo.State)
        {
            case ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE:
                return SealedBookRenderer.State.Unlock;

            case ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REWARD_COMPLETE:
                ServerLibrary.Packets.SealedBookInfo[] playerInfos = Assets.Script.Engine.Engine.Instance.PlayerInfo.SealedBookInfos;

                // With no player data, a reward-complete entry counts as Unlock.
                if (playerInfos.Length <= 0) return SealedBookRenderer.State.Unlock;

                for (int i = 0; i < playerInfos.Length; i++)
                {
                    // The first matching entry that has any socket filled decides the state. A
                    // matching entry with none filled does not stop the scan.
                    if (playerInfos[i].SealedBookID != tableInfo.ID) continue;

                    if (IsUnsealed(playerInfos[i])) return SealedBookRenderer.State.Unsealed;
                    if (GetEquipedSocketCount(playerInfos[i]) > 0) return SealedBookRenderer.State.Sealed;
                }

                return SealedBookRenderer.State.Unlock;

            default:
                return SealedBookRenderer.State.Lock;
        }
    }

    /// <summary>
    /// 입력된 도감 정보의 소켓장착 상태 체크
    /// </summary>
    /// <param name="sealedBookInfo"></param>
    /// <returns>true = 모든 소켓에 맞는 유효한 아이템 장착 / false = 하나라도 미장착, 불일치 또는 기간만료</returns>
    public static bool IsUnsealed(ServerLibrary.Packets.SealedBookInfo sealedBookInfo)
    {
        // SealedBookStones and SealedBookSocketType must hold at least SealedBookSocketCount
        // entries. A count of 0 counts as unsealed.
        for (int i = 0; i < sealedBookInfo.SealedBookSocketCount; i++)
        {
            StackItemInfo sealedBookSocketItemInfo = StackItemTable.GetInfo(sealedBookInfo.SealedBookStones[i]);

            if (sealedBookSocketItemInfo == null) return false;

            int curSocketType = UIUnitConverter.GetSealSocketTypeIndexByStackItemType(sealedBookSocketItemInfo.StackItemType);

            if(curSocketType != sealedBookInfo.SealedBookSocketType[i]) return false;

            // A LimitID of -1 means the stone never expires.
            if(sealedBookSocketItemInfo.LimitID != -1 && Util.GetGameTimeSince() > sealedBookSocketItemInfo.LimitInfo.FinishDay)
                return false;
        }

        return true;
    }

    /// <summary>
    /// 입력된 도감 정보의 현재 장착된 소켓 개수 리턴
    /// </summary>
    /// <param name="sealedBookInfo"></param>
    public static int GetEquipedSocketCount(ServerLibrary.Packets.SealedBookInfo sealedBookInfo)
    {
        int totalCount = 0;

        for (int i = 0; i < sealedBookInfo.SealedBookSocketCount; i++)
        {
            // Only slots below SealedBookSocketCount are counted.
            if (sealedBookInfo.SealedBookStones[i] != StackItemTableID.Invalid)
                totalCount++;
        }

        return totalCount;
    }

    /// <summary>
    /// 도감 클릭 시 발생 메서드
    /// </summary>
    /// <param name="tableID">도감 테이블 ID</param>
    private void OnClickSealedBookRenderer(int tableID)
    {
        ServerLibrary.Packets.SealedBookTableInfo tableInfo = ServerLibrary.Packets.MissionTable.GetSealedBookTableInfo(tableID);

        if (tableInfo == null) return;

        // A claimable entry is claimed first. The socket dialog opens only through the request's
        // callback.
        if (tableInfo.State == ServerLibrary.Packets.MissionStatusType.MISSION_STATUS_TYPE_REPEAT_COMPLETE)
        {
            ContentsLogic.MissionRewardAction action = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<ContentsLogic.MissionRewardAction>();

            action.OnRequestToServer(ServerLibrary.Packets.MissionType.MISSION_TYPE_SEALEDBOOK, tableID, () => CreateSealedBookScoketDialog(tableID));
        }
        else
            CreateSealedBookScoketDialog(tableID);
    }

    private void CreateSealedBookScoketDialog(int tableID)
    {
        // SetSealedBookList is passed along so the list rebuilds after socketing.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateSealedBookSocketDialog(tableID, SetSealedBookList);
    }

    public void OnCreateHelpDialog()
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_SealedBook, SubHelpType.Help_SealedBook_1);
    }
}
