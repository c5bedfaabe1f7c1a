/*
 * Lists received rewards in a scrolling grid, in one of two modes. The item-array SetData sets
 * Normal mode, adds one renderer per stack item showing how much was gained, and updates inventory
 * counts. The mission SetData sets Guardian mode, records the completed mission's description and
 * sends a mission reward request. The reply retitles the dialog, adds one renderer per mailbox
 * reward and syncs mission and mailbox data. When the item count fits within m_offSetPosCount the
 * grid is centred; otherwise the Normal path keeps the prefab layout and the Guardian path anchors
 * it top-left.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemAllResultDialog : DialogComponent
{
    [SerializeField]
    private UILabel m_titleLabel = null;
    [SerializeField]
    private InventoryRenderer m_inventoryRendererPrefeb = null;
    [SerializeField]
    private InventoryRenderer m_inventoryItemRendererPrefeb = null;
    [SerializeField]
    private GameObject m_effectObject = null;
    [SerializeField]
    private GameObject m_legendEffectObject = null;
    [SerializeField]
    private UIScrollView m_scrollViewPanel = null;
    [SerializeField]
    private UIGrid m_scrollViewGrid = null;
    [SerializeField]
    private UILabel m_helpLable = null;
    [SerializeField]
    private string m_audioID;

    private InventoryRenderer m_inventoryRenderer;
    private GradeType m_itemGrade;
    private readonly List<InventoryRenderer> m_inventoryRendererList = new List<InventoryRenderer>();

    protected override void Start()
    {
        base.Start();
        if (m_audioID != string.Empty)
        {
            AudioController.Play(m_audioID);
        }
    }

    public void SetData(StackInventoryItem[] itemArray, UIDefines.ItemRecieveType recieveType = UIDefines.ItemRecieveType.Receive)
    {
        // Normal mode makes OnButtonClick play the confirm sound before closing.
        this.m_infoType = IfnoType.Normal;
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceive);
        m_helpLable.gameObject.SetActive(false);
        m_missionSubTitleLabel.gameObject.SetActive(false);

        // Up to m_offSetPosCount items (6 unless set in the inspector) are centred; longer lists
        // keep the layout set on the prefab.
        if (itemArray.Length <= m_offSetPosCount)
        {
            m_scrollViewPanel.transform.localPosition = Vector3.zero;
            m_scrollViewPanel.contentPivot = UIWidget.Pivot.Center;
            m_scrollViewGrid.transform.localPosition = Vector3.zero;
            m_scrollViewGrid.pivot = UIWidget.Pivot.Center;
        }

        for (int i = 0; i < itemArray.Length; i++)
        {
            InventoryRenderer render = this.InstantiageRenderer();
            // Shows the amount gained, not the new total: with 30 already held and an item Count
            // of 50 the row shows 20, and with none held it shows the full 50. This must be
            // computed before the RefreshStackItem call below, which is passed the same Count.
            int funcEarnRewardGold = Engine.Instance.InventoryManager.GetStackInventoryItem(itemArray[i].StackItemTableID) == null ? itemArray[i].Count : itemArray[i].Count - Engine.Instance.InventoryManager.GetStackInventoryItem(itemArray[i].StackItemTableID).Count;
            render.setData(itemArray[i], funcEarnRewardGold);
            Engine.Instance.InventoryManager.RefreshStackItem(itemArray[i].StackItemTableID, itemArray[i].Count, itemArray[i].RemainSec, false);
        }

        m_scrollViewGrid.Reposition();
    }

    #region Guardian
    [SerializeField]
    private UILabel m_missionSubTitleLabel = null;

    /// <summary>
    /// Description of the first completed mission. It stays non-null afterwards, which is how later
    /// SetData calls know to count instead of replace.
    /// </summary>
    private string m_missionInfoDesc = null;
    private string m_saveMissionInfoDesc = null;
    private string m_addMissionInfoDesc = null;
    private MissionInfoKey m_infoKey;
    /// <summary>
    /// Number of missions completed after the first while this dialog is open.
    /// </summary>
    private int missionCount = 0;

    [SerializeField]
    private int m_offSetPosCount = 6;
    public enum IfnoType
    {
        Normal,
        Guardian
    }

    private IfnoType m_infoType = IfnoType.Normal;
    
    public void SetData(GuardianMissionTableInfo info, MissionInfoKey infoKey)
    {
        m_infoKey = infoKey;
        m_infoType = IfnoType.Guardian;

        if (m_missionInfoDesc == null)
        {
            m_saveMissionInfoDesc = info.MissionName;
            m_missionInfoDesc = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMissionComplete, info.MissionName);
        }
        else
        {
            // Example: three SetData calls leave missionCount at 2, so the subtitle uses the count
            // string built from the first mission's name and 2.
            missionCount++;
        }

        if (missionCount != 0)
        {
            m_addMissionInfoDesc = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMissionCompleteCount, m_saveMissionInfoDesc, missionCount);
        }

        // Each call sends its own reward request, and each reply adds its rewards to the same
        // grid.
        StartCoroutine(RequestMissionUpdate());
    }
    #endregion

    private InventoryRenderer InstantiageItemRenderer()
    {
        InventoryRenderer render = Instantiate(m_inventoryItemRendererPrefeb);
        render.transform.parent = m_scrollViewGrid.transform;
        render.transform.localPosition = Vector3.zero;
        // Both renderer kinds are shrunk to 0.8 on x and y while keeping the prefab's z scale.
        render.transform.localScale = new Vector3(0.8f, 0.8f, render.transform.localScale.z);
        // Names are numbered from the shared list count, so both renderer kinds are numbered in
        // creation order: after three renderers, the next item renderer is inventoryItemRenderer3.
        render.name = "inventoryItemRenderer" + m_inventoryRendererList.Count;
        this.m_inventoryRendererList.Add(render);
        return render;
    }

    private InventoryRenderer InstantiageRenderer()
    {
        InventoryRenderer render = Instantiate(m_inventoryRendererPrefeb);
        render.transform.parent = m_scrollViewGrid.transform;
        render.transform.localPosition = Vector3.zero;
        render.transform.localScale = new Vector3(0.8f, 0.8f, render.transform.localScale.z);
        render.name = "inventoryRenderer" + m_inventoryRendererList.Count;
        this.m_inventoryRendererList.Add(render);
        return render;
    }

    public void OnButtonClick()
    {
        if (this.m_infoType == IfnoType.Normal)
        {
            AudioController.Play("UI_enter");
            Dispose();
        }
        else
        {
            Dispose();
        }
    }

    IEnumerator RequestMissionUpdate()
    {
        var boomerang = new PacketBoomerangForGameServer<MissionRewardRequestPacket, MissionRewardConfirmPacket>(new MissionRewardRequestPacket()
        {
            MissionInfoKey = this.m_infoKey
        });
        // OnMissionsUpdateConfirmPacket is the reply handler and does all of the display work;
        // this coroutine only waits for the exchange.
        yield return StartCoroutine(boomerang.Go(this, OnMissionsUpdateConfirmPacket));
        if (boomerang.Result != PacketBoomerangResult.Success)
        {
            yield break;
        }
    }

    private void OnMissionsUpdateConfirmPacket(MissionRewardConfirmPacket packet)
    {
        m_helpLable.gameObject.SetActive(true);
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission06);
        m_helpLable.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianMission07);

        // A nonzero missionCount means more than one mission has finished, so the combined count
        // text replaces the single-mission text.
        if(missionCount != 0)
        {
            m_missionSubTitleLabel.text = m_addMissionInfoDesc;
        }
        else
        {
            m_missionSubTitleLabel.text = m_missionInfoDesc;
        }

        // Counts the renderers already in the grid plus the ones about to be added, so earlier
        // replies and any Normal-mode items also decide the layout.
        int listCount = m_scrollViewGrid.GetChildList().Count;
        listCount += packet.MailBoxInfos.Length;
        if (listCount <= m_offSetPosCount)
        {
            m_scrollViewPanel.transform.localPosition = Vector3.zero;
            m_scrollViewPanel.contentPivot = UIWidget.Pivot.Center;
            m_scrollViewGrid.transform.localPosition = Vector3.zero;
            m_scrollViewGrid.pivot = UIWidget.Pivot.Center;
        }
        else
        {
            m_scrollViewPanel.transform.localPosition = new Vector3(0.0f, 133f, 0.0f);
            m_scrollViewPanel.contentPivot = UIWidget.Pivot.TopLeft;
            m_scrollViewGrid.transform.localPosition = new Vector3(-420f, -22f, 0.0f);
            m_scrollViewGrid.pivot = UIWidget.Pivot.TopLeft;
        }

        for (int i = 0; i < packet.MailBoxInfos.Length; i++)
        {
            InventoryRenderer render = this.InstantiageItemRenderer();
            render.setData(packet.MailBoxInfos[i].MailType, packet.MailBoxInfos[i].MailTypeValue);
        }
        m_scrollViewGrid.Reposition();

        if (packet.DeletedMissions.Length != 0)
        {
            MissionTable.DeleteSyncData(packet.DeletedMissions);
        }

        if (packet.UpdatedMissions.Length != 0)
        {
            MissionTable.AppendOrRefreshSyncData(packet.UpdatedMissions);
        }

        if (packet.MailBoxInfos.Length > 0)
        {
            Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
        }
    }

}
