/*
 * Lets the player pick one item from a mail-attached choice ticket and sends the choice to the
 * game server. One `SetData` fills the grid with the stack items listed in a rune table entry. The
 * other fills it with every accessory of a given type and grade, and `m_currentType` records which
 * mode is active. Each renderer reports clicks by index through `onClickSelectEvent`. That updates
 * the preview renderer, the highlighted renderer and `selectIdx`, and enables confirm. Confirm
 * sends a rune or accessory request. A successful reply updates the inventory and shows a notice,
 * and closing the notice calls `onItemSelection` with the mail number and destroys the dialog.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ItemSelectDialog : DialogComponent
{
    public InventoryRenderer m_InventoryRenderer;
    public InventoryRenderer m_InventorySeleteRenderer;
    public UIGrid            m_UiGrid;
    public UILabel           m_TitleLabel;
    public UILabel           m_SubInfoLabel1;
    public UILabel           m_SubInfoLabel2;
    public UILabel           m_ComfirmButtonLabel;

    public Action<ItemID> clickEvent;
    public UIButton m_ComfirmButton;
    public UIButton m_CancelButton;
    public Action<long> onItemSelection;
    public ItemInformationDialog m_ItemInformationDialog;

    /// <summary>
    /// -1 means nothing is selected yet. The detail views return early in that case, and confirm
    /// stays disabled.
    /// </summary>
    private int                        selectIdx = -1;
    private List<InventoryRenderer>    m_rendererList = new List<InventoryRenderer>();
    private List<ItemInfo>             items;
    private List<StackItemInfo>        stackItemList;
    private string                     selectItemText;
    private long                       m_mailNo;
    private SelectType                 m_currentType;

    enum SelectType
    {
        Accessory,
        Rune,
    }


    protected override void Awake()
    {
        m_SubInfoLabel1.text       = UIStringDatas.GetStringData(UIStringDatas.StringData.ChoiceItemLabel);
        m_SubInfoLabel2.text       = UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceTicketTip);
        m_ComfirmButtonLabel.text  = UIStringDatas.GetStringData(UIStringDatas.StringData.ChoiceFinished);
        // Confirm stays disabled until `SetSelectInfo` runs for the first selection.
        m_ComfirmButton.isEnabled  = false;
    }

    public void SetData(int selectedRunID, long MailNo, Action<long> onConfirm)
    {
        SelectedRuneInfo info = SelectedRuneTable.Get(selectedRunID);
        if (info == null)
        {
            return;
        }

        m_TitleLabel.text = info.m_desc;

        stackItemList = new List<StackItemInfo>();

        // Reads the first `m_count` table IDs and skips IDs whose stack item lookup returns null.
        // The index `i` given to the renderer is the one it later reports on click.
        for (int i = 0; i < info.m_count; i++)
        {
            var itemInfo = StackItemTable.GetInfo(new StackItemTableID(info.m_stackItemTableIDs[i]));

            if (itemInfo == null)
            {
                continue;
            }

            var inventoryRenderer = CreateRenderer(i);
            inventoryRenderer.setData(itemInfo, i);
            stackItemList.Add(itemInfo);
            m_rendererList.Add(inventoryRenderer);
        }

        m_UiGrid.Reposition();

        onItemSelection   = onConfirm;
        m_mailNo          = MailNo;
        m_currentType     = SelectType.Rune; 
    }

    public void SetData(int itemType, GradeType itemGrade, long MailNo, Action<long> onConfirm)
    {
        var selectTypeMessage = string.Empty;
        var itemTableType = ItemType.None;

        // Only types 0 to 4 map to an accessory (necklace, ring, bracelet, belt, cloak). Any other
        // value leaves an empty title and `ItemType.None`.
        switch(itemType)
        {
            case 0: 
                selectTypeMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.Necklace) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceTicket);
                itemTableType = ItemType.Necklace;
                break;
            case 1:
                selectTypeMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.Ring) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceTicket);
                itemTableType = ItemType.Ring;
                break;
            case 2:
                selectTypeMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.Bracelet) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceTicket);
                itemTableType = ItemType.Bracelet;
                break;  
            case 3:
                selectTypeMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.Belt) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceTicket);
                itemTableType = ItemType.Belt;
                break;
            case 4:
                selectTypeMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.Cloak) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceTicket);
                itemTableType = ItemType.Cloak;
                break;

        }

        m_TitleLabel.text = selectTypeMessage;

        // The list is copied so that click indices map directly onto `items`.
        items = new List<ItemInfo>(ItemTable.GetItemList(itemTableType, itemGrade));
        for (int i = 0;  i < items.Count; i++ )
        {
            var inventoryRenderer = CreateRenderer(i);

            inventoryRenderer.setData(items[i], i , true);
            m_rendererList.Add(inventoryRenderer);
        }

        m_UiGrid.Reposition();

        onItemSelection   = onConfirm;
        m_mailNo          = MailNo;
        m_currentType     = SelectType.Accessory;
    }

    private InventoryRenderer CreateRenderer(int idx)
    {
        var newRenderer = Instantiate(m_InventoryRenderer);

        // The index is zero-padded to three digits, so index 7 gives "InventoryRenderer007".
        newRenderer.name                      = "InventoryRenderer" + idx.ToString("000");
        newRenderer.transform.parent          = m_UiGrid.transform;
        newRenderer.transform.localScale      = new Vector3(0.8f, 0.8f, 1);
        // Each renderer reports clicks with the index it was given in `setData`.
        newRenderer.m_SeletClickEvent        += onClickSelectEvent;

        return newRenderer;
    }

    private void onClickSelectEvent(int idx)
    {
        if (m_currentType == SelectType.Accessory)
        {
            // The preview renderer is given index -1.
            m_InventorySeleteRenderer.setData(items[idx], -1, true);
            SetSelectInfo(idx, items[idx].Name);
        }
        else if (m_currentType == SelectType.Rune)
        {
            m_InventorySeleteRenderer.setData(stackItemList[idx], -1);
            SetSelectInfo(idx, stackItemList[idx].Name);
        }
    }

    private void SetSelectInfo(int idx, string name)
    {
        // The previous selection is cleared before the new one is marked, so at most one renderer
        // is highlighted.
        if (selectIdx > -1)
        {
            m_rendererList[selectIdx].SetSelected(false);
        }

        selectItemText            = name;
        m_ComfirmButton.isEnabled = true;
        m_rendererList[idx].SetSelected(true);
        selectIdx                 = idx;
    }

    public void onButtonClick(GameObject obj)
    {
        if (obj == m_ComfirmButton.gameObject)
        {
            if (m_currentType == SelectType.Accessory)
            {
                SendSelectItem();
            }
            else if (m_currentType == SelectType.Rune)
            {
                SendSelectRune();
            }
        }
        else if (obj == m_CancelButton.gameObject)
        {
            // Cancel destroys the dialog without calling `onItemSelection`.
            Destroy(gameObject);
        }
    }

    private void SendSelectRune()
    {
        SelectedRuneRequestPacket packet = new SelectedRuneRequestPacket();

        packet.MailNO                    = m_mailNo;
        // The server receives the selected grid position, not a table ID.
        packet.Position                  = (byte)selectIdx;

        var collector = new PacketBoomerangForGameServer<SelectedRuneRequestPacket, SelectedRuneConfirmPacket>(packet);
        StartCoroutine(collector.Go(this, onRecieveRuneSelectConfirm));
    }

    private void onRecieveRuneSelectConfirm(SelectedRuneConfirmPacket packet)
    {
        // A failed reply does nothing, so the dialog stays open and the player can try again.
        if (packet.IsSuccess)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                "[EA9841FF]" + selectItemText + "[-]\n" + UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceFinished),
                onClose);

            // The stack item is refreshed with the count and remaining time returned by the
            // server.
            Engine.Instance.InventoryManager.RefreshStackItem(packet.StackInventoryItem.StackItemTableID, packet.StackInventoryItem.Count, packet.StackInventoryItem.RemainSec);       
        }
    }

    private void SendSelectItem()
    {
        AccessoriesSelectRequestPacket request = new AccessoriesSelectRequestPacket();
        // The accessory request sends the chosen item's table ID, unlike the rune request, which
        // sends a position.
        request.ItemTableID                    = items[selectIdx].ID;
        request.MailNO                         = m_mailNo;

        var collector = new PacketBoomerangForGameServer<AccessoriesSelectRequestPacket, AccessoriesSelectConfirmPacket>(request);
        StartCoroutine(collector.Go(this, onRecieveItemSelectConfirm));
    }

    private void onRecieveItemSelectConfirm(AccessoriesSelectConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                "[EA9841FF]" + selectItemText + "[-]\n" + UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceFinished),
                onClose);

            Engine.Instance.InventoryManager.AddOrAppendItem(packet.InventoryItem,true,false,false);
        }
    }

    /// <summary>
    /// `onItemSelection` must have been set by a `SetData` call, because it is invoked here without
    /// a null check.
    /// </summary>
    private void onClose()
    {
        onItemSelection((long)m_mailNo);
        Destroy(gameObject);
    }

    public void RuneDetailInfo()
    {
        if(selectIdx < 0)
        {
           return; 
        }

        StackInventoryItem info = new StackInventoryItem(stackItemList[selectIdx].ID, 0, 0);

        // The detail dialog is placed 50 depth levels above the grid's parent panel, or at depth 0
        // when there is no grid.
        var current              = m_UiGrid != null ? m_UiGrid.transform.parent.GetComponent<UIPanel>().depth + 50 : 0;
        Engine.Instance.UIContainer.CreateStorageStackItemMoveDialog(info, current, false, StorageItemMoveDialog.E_ALIGN.Center, 0, 0);
    }

    public void onItemDetailInfo(GameObject obj)
    {
        switch(m_currentType)
        {
            case SelectType.Accessory:
                ItemDetailInfo();
                break;
            case SelectType.Rune:
                RuneDetailInfo();
                break;
        }
    }

    private void ItemDetailInfo()
    {
        if (selectIdx < 0)
        {
            return;
        }
        var nullrune = new StackItemTableID[0];
        // Builds a display-only inventory item from the selected accessory at its table
        // `MaxValue`, with no dynamic options, no runes and an invalid equip index.
        var itemInfo = new InventoryItem(new ItemID(selectIdx), items[selectIdx].ID, EquipIndex.INVALID, ItemTable.GetItemInfo(items[selectIdx].ID).MaxValue, 0,0, new DynamicOption[0], nullrune);
        itemInfo.EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP;

        var current = m_UiGrid != null ? m_UiGrid.transform.parent.GetComponent<UIPanel>().depth + 50 : 0;
        Engine.Instance.UIContainer.CreateStorageItemMoveDialog(itemInfo, string.Empty, null, true, current);
    }
}
