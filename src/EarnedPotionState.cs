/*
 * After a potion was earned while no HP potion is equipped, asks the player whether to equip it
 * now. On confirm, sends a stack-item equip request for the HP slot. The earned potion's table id
 * is copied into m_stackItemTableId before InventoryManager.EarnedPotion is reset, and the confirm
 * path works only from that copy. The state ends as soon as the dialog is answered, without
 * waiting for the server reply, which updates the equipped potion later.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class EarnedPotionState : InnerState
{
    private VillageHUDScene m_owner;
    private bool m_isDone;
    private int m_stackItemTableId = -1;

    public void Start(VillageHUDScene owner)
    {
        m_owner = owner;
        // The prompt needs both conditions: no HP potion equipped and an earned potion recorded.
        // Otherwise the state ends at once.
        if(Assets.Script.Engine.Engine.Instance.InventoryManager.EquipPotionItem == StackItemTableID.Invalid &&
           Assets.Script.Engine.Engine.Instance.InventoryManager.EarnedPotion != StackItemTableID.Invalid)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(
                        0,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.NowEquip),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.VillageHUDGetPotionEquip),
                        EquipPotionItem,
                        Cancel,
                        -1,
                        true);
            m_stackItemTableId = Assets.Script.Engine.Engine.Instance.InventoryManager.EarnedPotion.RawValue;
        }
        else
        {
            m_isDone = true;
        }
        // Reset on every path, so each earned potion prompts at most once.
        Assets.Script.Engine.Engine.Instance.InventoryManager.EarnedPotion = StackItemTableID.Invalid;
    }

    private void EquipPotionItem()
    {
        var engine = Assets.Script.Engine.Engine.Instance;
        StackItemTableID stackItemTableID = new StackItemTableID(m_stackItemTableId);
        StackInventoryItem item = engine.InventoryManager.GetStackInventoryItem(stackItemTableID);
        if (item != null)
        {
            OnEquipStackItem(item);
        }
        // Set even when the item is missing from the stack inventory, and before any reply
        // arrives, so the state does not wait on the request.
        m_isDone = true;
    }

    private void OnEquipStackItem(StackInventoryItem item)
    {
        StackItemEquipRequestPacket request = new StackItemEquipRequestPacket();
        request.TargetSlotIndex = StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_HP;
        request.StackItemTableID = item.StackItemTableID;

        PacketBoomerangForGameServer<StackItemEquipRequestPacket, StackItemEquipConfirmPacket> boomerang = new PacketBoomerangForGameServer<StackItemEquipRequestPacket, StackItemEquipConfirmPacket>(request);
        m_owner.StartCoroutine(boomerang.Go(m_owner, OnStackItemEquipConfirmReceived, true, null));
    }

    private void OnStackItemEquipConfirmReceived(StackItemEquipConfirmPacket packet)
    {
        // Result 0 counts as success. Only then is the local equipped HP potion set, from the
        // saved copy of the id.
        if (packet.Result == 0)
        {
            Assets.Script.Engine.Engine.Instance.InventoryManager.EquipPotionItem = new StackItemTableID(m_stackItemTableId);
        }
    }

    private void Cancel()
    {
        m_isDone = true;
    }    

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        return new EarnedSpecialPotionState();
    }
}
