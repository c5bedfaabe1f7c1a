/*
 * Prompts the player to equip a newly earned special potion when none is equipped in the special
 * slot. A confirm sends a stack-item equip request for that slot. The id from
 * InventoryManager.EarnedSpecialPotion is saved in m_stackItemTableId and the inventory field is
 * reset, so the confirm callback relies on the saved copy. Answering the dialog ends the state
 * immediately, and the server reply arriving afterward sets the equipped special potion.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class EarnedSpecialPotionState : InnerState
{
    private VillageHUDScene m_owner;
    private bool m_isDone;
    private int m_stackItemTableId = -1;

    public void Start(VillageHUDScene owner)
    {
        m_owner = owner;
        // The prompt appears only when the special slot is empty and a special potion was earned.
        // Any other combination finishes the state immediately.
        if (Assets.Script.Engine.Engine.Instance.InventoryManager.EquipSpecialPotionItem == StackItemTableID.Invalid &&
            Assets.Script.Engine.Engine.Instance.InventoryManager.EarnedSpecialPotion != StackItemTableID.Invalid)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(
                        0,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.NowEquip),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.VillageHUDGetSpecialPotionEquip),
                        EquipPotionItem,
                        Cancel,
                        -1,
                        true);
            m_stackItemTableId = Assets.Script.Engine.Engine.Instance.InventoryManager.EarnedSpecialPotion.RawValue;
        }
        else
        {
            m_isDone = true;
        }
        // Reset whether or not the prompt was shown, so one earned special potion leads to at most
        // one prompt.
        Assets.Script.Engine.Engine.Instance.InventoryManager.EarnedSpecialPotion = StackItemTableID.Invalid;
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
        // Set even if the stack inventory has no such item, and before the reply, so the state
        // never blocks on the server.
        m_isDone = true;
    }

    private void OnEquipStackItem(StackInventoryItem item)
    {
        StackItemEquipRequestPacket request = new StackItemEquipRequestPacket();
        request.TargetSlotIndex = StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_SPECIAL;
        request.StackItemTableID = item.StackItemTableID;

        PacketBoomerangForGameServer<StackItemEquipRequestPacket, StackItemEquipConfirmPacket> boomerang = new PacketBoomerangForGameServer<StackItemEquipRequestPacket, StackItemEquipConfirmPacket>(request);
        m_owner.StartCoroutine(boomerang.Go(m_owner, OnStackItemEquipConfirmReceived, true, null));
    }

    private void OnStackItemEquipConfirmReceived(StackItemEquipConfirmPacket packet)
    {
        // Only Result 0 updates the local equipped special potion, using the saved id rather than
        // the cleared earned field.
        if (packet.Result == 0)
        {
            Assets.Script.Engine.Engine.Instance.InventoryManager.EquipSpecialPotionItem = new StackItemTableID(m_stackItemTableId);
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
        return new BetterEquipItemState();
    }
}
