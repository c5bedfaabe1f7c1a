/*
 * Shows one stackable inventory item in a dialog and turns its buttons into inventory, forge,
 * storage or crafting requests. SetData creates the item renderer once, stores the item and the
 * use callback, picks the description text and then calls SetButtons, which shows and enables each
 * button from the item's type, category, price, expiry and the current scene. OnButtonClick
 * compares the clicked object with each button in turn, runs the first match and then fades the
 * dialog out. The storage-move branch returns early, so the dialog stays open until
 * onSendMoveStackItemPacket sends the move and fades it out.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class StackItemInfomationDialog : DialogComponent
{
    public UILabel m_titleLabel;
    public UILabel m_itemDescLabel;
    public InventoryRenderer m_inventoryItemRendererPrefeb;
	public UILabel m_sellButtonLabel;
    public UILabel m_equipPotionLabel;
    public UILabel m_useButtonLabel;
    public UILabel m_runeUpgradeButtonLabel;
    public UILabel m_runeChangeButtonLabel;
    public UILabel m_itemOptionLabel;
    public UIButton m_runeUpgradeButton;
    public UIButton m_runeChangeButton;
    public UIButton m_closeButton;
    public UIButton m_equipPotionButton;
    public UIButton m_useButton;
    public UIButton m_sellButton;
    public UIButton m_unEquipPotionButton;
    public UIButton m_StorageMoveButton;
    public UILabel m_StorageMoveLabel;
    public UIButton m_makingButton;
    public UILabel m_makingButtonLabel;

    public GameObject m_posGameObject;
    public GameObject m_container;

    public GameObject m_runeUpgradeEventObject;
    public GameObject m_runeChangeEventObject;

    /// <summary>
    /// ユーザーインターフェースのレンダリングスロットに設置されたアイテムの情報を取得するのに使用する
    /// </summary>
    private InventoryRenderer m_stackItemRenderer;
    /// <summary>
    /// アイテム使用をした時に実行するデリゲート
    /// </summary>
    private System.Action<StackInventoryItem> m_useAction;
    /// <summary>
    /// Assigned by SetData and read by SetButtons and every click handler, so SetData must run
    /// before the dialog is used.
    /// </summary>
    private StackInventoryItem m_stackItem;
    
    public System.Action<bool, StackInventoryItem> OnRuneUpgrade = null;

    /// <summary>
    /// Receives the item's ProducedId when the making button is clicked; if nothing is subscribed,
    /// the click only closes the dialog.
    /// </summary>
    public System.Action<int> OnCreateMakingDialog;

    protected override void Start()
    {
        base.Start();
        // Unlike the other labels, the title label has no null check, so it must be assigned in
        // the prefab.
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StackItemTitle);

		if(m_sellButtonLabel != null)
            m_sellButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Sell);
        
        if(m_equipPotionLabel != null)
            m_equipPotionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowEquip);
        if(m_useButtonLabel != null)
            m_useButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Use);
        if(m_runeUpgradeButtonLabel != null)
            m_runeUpgradeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RuneUpgrade);
        if(m_runeChangeButtonLabel != null)
            m_runeChangeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RuneCompose);

        if (m_unEquipPotionButton != null)
        {
            // The unequip button's text comes from the first UILabel among its children, so that
            // button needs a UILabel child.
            var text = m_unEquipPotionButton.gameObject.GetComponentInChildren<UILabel>();
            text.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UnEquip);
        }

        if (m_StorageMoveLabel != null)
            m_StorageMoveLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToStorage);

        if (m_makingButtonLabel != null)
            m_makingButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle);
    }

    /// <summary>
    ///　アイテムと、アイテムの使用を押した時の実行されるアクションを設定する
    /// </summary>
    /// <param name="stackItem"></param>
    /// <param name="useAction"></param>
    public void SetData(StackInventoryItem stackItem, System.Action<StackInventoryItem> useAction)
    {
        // The renderer is instantiated only on the first call and reused afterwards, so calling
        // SetData again replaces the shown item without adding a second renderer.
        if (m_stackItemRenderer == null)
        {
            m_stackItemRenderer = Instantiate(m_inventoryItemRendererPrefeb) as InventoryRenderer;
            m_stackItemRenderer.transform.parent = m_container.transform;
            m_stackItemRenderer.transform.localScale = Vector3.one;
            // The renderer takes m_posGameObject's local position as its own local position inside
            // m_container.
            m_stackItemRenderer.transform.localPosition = m_posGameObject.transform.localPosition;
        }
        m_stackItem = stackItem;
        m_stackItemRenderer.setData(stackItem, null, false);

        m_useAction = useAction;

        // Runes, special runes, buffs, potions and seal stones show their unique option text with
        // values filled in; every other item shows its plain ItemDesc. A SpecialPotion is not in
        // this list, so it shows ItemDesc.
        if (stackItem.Info.StackItemType == StackItemType.Rune ||
            stackItem.Info.StackItemType == StackItemType.SpecialRune ||
            stackItem.Info.StackItemType == StackItemType.Buff ||
            stackItem.Info.StackItemType == StackItemType.Potion ||
            stackItem.Info.StackItemCategory == StackItemCategory.SealStone)
        {
            m_itemOptionLabel.text = Util.TrimAll(stackItem.Info.UniqueOption.GetDescAppendValue(true));
        }
        else
        {
            m_itemOptionLabel.text = Util.TrimAll(stackItem.Info.ItemDesc);
        }

        // Must come after m_stackItem is assigned, because SetButtons reads only that field.
        SetButtons();
    }

    /// <summary>
    /// 버튼 표시나 클릭 설정을 한다.
    /// </summary>
    private void SetButtons()
    {
        // 유효기간 확인.
        bool isExpired = m_stackItem.IsExpired();

        if (m_sellButton != null)
        {		
			// A price of -1 hides the sell button; any other price shows it.
			m_sellButton.gameObject.SetActive(m_stackItem.Info.Price != -1);
		}

        if (m_runeChangeButton != null)
        {
            // Shown for Normal-category runes and for seal stones. It is enabled only when GachaID
            // is not -1 and LimitID is -1. For example, a Normal rune with GachaID 5 and LimitID 3
            // is shown but greyed out.
            m_runeChangeButton.gameObject.SetActive((m_stackItem.Info.StackItemCategory == StackItemCategory.Normal && m_stackItem.Info.StackItemType == StackItemType.Rune) || m_stackItem.Info.StackItemCategory == StackItemCategory.SealStone);
            m_runeChangeButton.isEnabled = m_stackItem.Info.GachaID != -1 && m_stackItem.Info.LimitID == -1;
            
            if (m_stackItem.Info.StackItemCategory == StackItemCategory.SealStone)
            {
                // Destroy removes the badge component from this dialog instance, so it stays gone
                // even if SetData is later called with a different item.
                Destroy(m_runeChangeButton.transform.GetComponent<EventBadge>());
                m_runeChangeEventObject.SetActive(false);
            }
        }

        
        if (m_runeUpgradeButton != null)
        {
            // Shown for any Normal-category item, not only runes, and also for special runes and
            // seal stones. It is enabled only when an upgrade target table ID exists and LimitID
            // is -1.
            m_runeUpgradeButton.gameObject.SetActive(m_stackItem.Info.StackItemCategory == StackItemCategory.Normal || m_stackItem.Info.StackItemType == StackItemType.SpecialRune || m_stackItem.Info.StackItemCategory == StackItemCategory.SealStone);
            m_runeUpgradeButton.isEnabled = m_stackItem.Info.UpgradeStackItemTableID != -1 && m_stackItem.Info.LimitID == -1;
           
            if (m_stackItem.Info.StackItemType == StackItemType.SpecialRune || m_stackItem.Info.StackItemCategory == StackItemCategory.SealStone)
            {
                Destroy(m_runeUpgradeButton.transform.GetComponent<EventBadge>());
                m_runeUpgradeEventObject.SetActive(false);
            }
        }

        if (m_equipPotionButton != null)
        {
            m_equipPotionButton.gameObject.SetActive(m_stackItem.Info.StackItemType == StackItemType.Potion || m_stackItem.Info.StackItemType == StackItemType.SpecialPotion);
            // Expired potions stay visible but cannot be equipped.
            m_equipPotionButton.isEnabled = isExpired == false;
		}

        if (m_useButton != null)
        {
            bool isActive = m_stackItem.Info.StackItemType == StackItemType.Buff || m_stackItem.Info.StackItemType == StackItemType.LevelChangePotion;

            m_useButton.gameObject.SetActive(isActive);

            // The button is disabled when the item is expired. A level change potion is also
            // disabled once the player's raw level or guardian level reaches the configured class
            // maximum. Nothing here sets isEnabled back to true, so otherwise the button keeps
            // whatever enabled state it already had.
            if ((m_stackItem.Info.StackItemType == StackItemType.LevelChangePotion
                && (Engine.Instance.PlayerInfo.Level.RawValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value
                    || Engine.Instance.PlayerInfo.Level.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value))
                || isExpired)
            {
                m_useButton.isEnabled = false;
            }
		}

        if (m_makingButton != null)
        {
            // Shown only when the item has a positive ProducedId, and clickable only while the
            // scene logic is Camp or Village.
            m_makingButton.gameObject.SetActive(m_stackItem.Info.ProducedId > 0);
            m_makingButton.isEnabled = Engine.Instance.SceneLogicType == SceneLogicType.Camp || Engine.Instance.SceneLogicType == SceneLogicType.Village;
        }
    }

    public void OnButtonClick(GameObject target)
    {
        // Each branch checks its button for null before comparing it with the target, and only the
        // first matching branch runs.
        if (m_sellButton != null && target == m_sellButton.gameObject)
        {
            // Opens a count picker titled Sell. The chosen count goes to SellItem.
            Engine.Instance.UIContainer.CreateCountEventDialog(true, m_stackItem, UIStringDatas.GetStringData(UIStringDatas.StringData.Sell), SellItem);
        }
        else if (m_equipPotionButton != null && target == m_equipPotionButton.gameObject)
        {
            Engine.Instance.InventoryManager.ReqEquipStackItem(m_stackItem);
        }
        else if (m_useButton != null && target == m_useButton.gameObject)
        {
            if (null != m_useAction)
                m_useAction(m_stackItem);
        }
        else if (m_runeUpgradeButton != null && target == m_runeUpgradeButton.gameObject)
        {
            ForgeMenuAction forgeMenuAction = Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenuAction.Execute(ForgeMenuDialogType.RuneUpgrade, m_stackItem);
        }
		else if (m_runeChangeButton != null && target == m_runeChangeButton.gameObject)
		{
            ForgeMenuAction forgeMenuAction = Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
            forgeMenuAction.Execute(ForgeMenuDialogType.RuneCompose, m_stackItem);
		}
		else if (m_unEquipPotionButton != null && target == m_unEquipPotionButton.gameObject)
		{
			Engine.Instance.InventoryManager.ReqUnEquipStackItem(m_stackItem);
        }
        else if (m_StorageMoveButton != null && target == m_StorageMoveButton.gameObject)
        {
            // The first storage move only shows the notice and does not move anything. Later
            // clicks load storage info if needed and then open the count picker.
            if (!IsShowFirstStorageMvoeNotice())
            {
                onSetStorageItemInfo();
            }
            // Skips the fade-out below so the dialog stays open behind the notice or count dialog.
            return;
        }
        else if (m_makingButton != null && target == m_makingButton.gameObject)
        {
            if (OnCreateMakingDialog != null)
                OnCreateMakingDialog(m_stackItem.Info.ProducedId);
        }

        // Reached by every other branch, and also when the target matches no button, so the dialog
        // closes at once.
        fadeOutEffect(0.0f);
    }    

    private void SellItem(int count)
    {
        // Selling a level change potion first needs the player to confirm in a notice dialog. The
        // lambda captures count, so the confirmed sale uses the amount picked earlier.
        if (m_stackItem.Info.StackItemType == StackItemType.LevelChangePotion)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                            UIStringDatas.GetStringData(UIStringDatas.StringData.System),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                   UIStringDatas.GetStringData(UIStringDatas.StringData.Jumpingpotionsellingnotice),
                () =>
                {
                    Engine.Instance.InventoryManager.ReqSellStackItem(m_stackItem, count);
                });
        }
        else
        {
            Engine.Instance.InventoryManager.ReqSellStackItem(m_stackItem, count);
        }
    }

    private void OnForgeMenuClick(int index, ItemID targetID)
    {
        ForgeMenuAction forgeMenuAction = Engine.Instance.ContentsLogicManager.Get<ForgeMenuAction>();
        forgeMenuAction.Execute((ForgeMenuDialogType)index, m_stackItem);
    }

    private bool IsShowFirstStorageMvoeNotice()
    {
        // The saved flag makes the notice appear only once per stored local data.
        if (LocalDataContainer.StorageMoveState)
        {
            return false;
        }

        LocalDataContainer.StorageMoveState = true;
        // The flag is saved before the notice is shown, so closing the notice does not bring it
        // back on the next click.
        LocalDataContainer.SaveData();

        Engine.Instance.UIContainer.CreatePassTicketNoticeDialog(null, false, true);
        return true;
    }

    private void onSetStorageItemInfo()
    {
        // If storage contents are not loaded yet, they are requested first and the move continues
        // in the callback.
        if (Engine.Instance.StorageManager.StorageFilled)
        {
            onMoveStackItem();
        }
        else
        {
            Engine.Instance.StorageManager.ReqStorageInfo(() =>
            {
                onMoveStackItem();
            });
        }
    }

    private void onMoveStackItem()
    {
        StackItemTableID stackItemTableID = m_stackItem.StackItemTableID;
        if (stackItemTableID != StackItemTableID.Invalid)
        {
            // Looks up the current inventory entry by table ID instead of passing m_stackItem, so
            // the count picker works from the inventory's present copy. An Invalid table ID does
            // nothing.
            var item = Engine.Instance.InventoryManager.GetStackInventoryItem(stackItemTableID);
            Engine.Instance.UIContainer.CreateCountEventDialog(false, item, UIStringDatas.GetStringData(UIStringDatas.StringData.MoveToStorage), onSendMoveStackItemPacket);
        }
    }

    private void onSendMoveStackItemPacket(int count)
    {
        // Puts the chosen count into shared storage and passes the item's RemainSec along with it.
        // After that the dialog fades out, which the storage branch of OnButtonClick had skipped.
        Engine.Instance.InventoryManager.ReqSharedStorageStackItem(m_stackItem.StackItemTableID, count, m_stackItem.RemainSec, SharedStorageType.PUT);
        fadeOutEffect(0.0f);
    }
}
