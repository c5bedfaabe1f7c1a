/*
 * Lets the player choose a second pet to feed into the evolution of the pet passed to SetData, and
 * then sends the evolve request. Awake creates the forge menu bar, so the bar exists before
 * SetData hands it the item. SetData then fills the candidate list, and OnInitItem draws that list
 * row by row as the wrapped content scrolls. Clicking a row stores the pet in m_selectedItem and
 * enables confirm, and the remove button clears it again. Confirm goes through OnEvolve, which
 * asks the player first when either pet has something in a rune socket.
 */
using System;
using System.Collections.Generic;
using Assets.Script;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Engine = Assets.Script.Engine;
using Assets.Script.Common;

public class PetEvolveDialog : DialogComponent, ForgeLinker
{
    [SerializeField]
    private UIWrapContentEx m_wrappedContentsEx = null;

    [SerializeField]
    private ForgeMenuBar m_forgeMenuBarPrefab = null;

    [SerializeField]
    private UIButton m_exitButton = null;

    [SerializeField]
    private InventoryRenderer m_equipedItem = null;

    [SerializeField]
    private InventoryRenderer m_materialItem = null;

    [SerializeField]
    private UIButton m_confirmButton = null;

    [SerializeField]
    private UILabel  m_confirmButtonLabel = null;

    [SerializeField]
    private UIButton m_helpButton = null;

    [SerializeField]
    private UIButton m_shopButton = null;

    [SerializeField]
    private UILabel m_shopButtonLabel = null;

    [SerializeField]
    private UIButton m_upgradeStepButton = null;

    [SerializeField]
    private UILabel m_upgradeStepButtonLabel = null;

    [SerializeField]
    private UIButton m_removeButton = null;

    [SerializeField]
    private UILabel m_titleLabel = null;

    [SerializeField]
    private UILabel m_inventoryTitleLabel = null;

    [SerializeField]
    private UILabel m_informationLabel = null;

    [SerializeField]
    private UILabel m_equipInfomationLabel = null;

    [SerializeField]
    private UILabel m_emptyInventoryLabel = null;

    [SerializeField]
    private UILabel m_emptyInventoryGuidLabel = null;

    private ForgeMenuBar m_forgeMenuBar = null;

    /// <summary>
    /// Pet being evolved, set by SetData and read by every later step, so SetData must run before
    /// the list or any button is used.
    /// </summary>
    private InventoryItem m_currentItem  = null;

    /// <summary>
    /// Material pet chosen by a row click, or null; RemoveMaterial clears it, and OnButtonClick
    /// refuses to evolve while it is null.
    /// </summary>
    private InventoryItem m_selectedItem = null;

    protected override void Awake()
    {
        InitializeForgeMenuBar();
    }

	protected override void Start()
	{
        m_titleLabel.text               = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolution);
        m_inventoryTitleLabel.text      = UIStringDatas.GetStringData(UIStringDatas.StringData.PetChoose);
        m_confirmButtonLabel.text       = UIStringDatas.GetStringData(UIStringDatas.StringData.PetMenuBtn2);
        m_shopButtonLabel.text          = UIStringDatas.GetStringData(UIStringDatas.StringData.PetBuy);
        m_informationLabel.text         = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionGuide1);
        m_equipInfomationLabel.text     = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionChooseList);
        m_emptyInventoryLabel.text      = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionListNone);
        m_emptyInventoryGuidLabel.text  = UIStringDatas.GetStringData(UIStringDatas.StringData.PetBuyToShop);
    }

    /// <summary>
    /// Creates the menu bar only once, parented under this dialog with zero offset and unit scale,
    /// so repeated calls keep the same instance.
    /// </summary>
    private void InitializeForgeMenuBar()
    {
        if (m_forgeMenuBar == null)
        {
            m_forgeMenuBar                      = GameObject.Instantiate(m_forgeMenuBarPrefab) as ForgeMenuBar;
            m_forgeMenuBar.transform.parent     = transform;
            m_forgeMenuBar.transform.localPosition  = Vector3.zero;
            m_forgeMenuBar.transform.localScale     = Vector3.one;
        }
    }

    /// <summary>
    /// Builds the candidate material list from all inventory pets, dropping the current pet itself,
    /// pets of another grade or pet type, pets whose Exp is below the base exp of their grade, and
    /// locked pets.
    /// </summary>
    private void InitializeInventory()
    {
        ItemInfo currentItemInfo            = null;
        currentItemInfo                     = ItemTable.GetItemInfo(m_currentItem.ItemTableID);

        List<InventoryItem> petItemList     = Engine.Engine.Instance.InventoryManager.ExtractItems(ItemCategory.Pet);
        List<InventoryItem>.Enumerator enumerator = petItemList.GetEnumerator();

        while (enumerator.MoveNext())
        {
            InventoryItem item              = enumerator.Current;
            ItemInfo selectedItemInfo       = ItemTable.GetItemInfo(item.ItemTableID);
            int baseExp                     = PetGradeTable.GetExp(item.GetGradeKey().ItemGrade);

            // Example: against a grade base exp of 100, a pet of the same grade and type with Exp
            // 80 is dropped, while one with Exp 100 or more stays unless it is locked.
            if (m_currentItem.ID            == item.ID
           || currentItemInfo.Grade         != selectedItemInfo.Grade
           || currentItemInfo.Pet.Type      != selectedItemInfo.Pet.Type
           || item.Exp                      < baseExp
           || item.ItemLock)
            {
                petItemList.Remove(item);
                // Removing from the list invalidates the old enumerator, so the scan restarts from
                // the front; pets already kept pass the test again, and the loop ends once a full
                // pass removes nothing.
                enumerator                  = petItemList.GetEnumerator();
            }
        }

        m_wrappedContentsEx.SetDatas<InventoryItem>(petItemList, false);
        // Each row the wrapped list lays out is drawn by OnInitItem from its InventoryItem.
        m_wrappedContentsEx.onInitializeItem = OnInitItem;
        m_wrappedContentsEx.ResetAllPosition();
    }

    /// <summary>
    /// Rows are reused while scrolling, so the selection highlight is applied here again to
    /// whichever row now holds m_selectedItem.
    /// </summary>
    private void OnInitItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        InventoryItem item  = data as InventoryItem;
        InventoryRenderer renderer = go.GetComponent<InventoryRenderer>();
        renderer.setData(item, OnClickInventoryItem);
        
        if(m_selectedItem != null && item.ID == m_selectedItem.ID)
        {
            renderer.SetSelected(true);
        }
    }

    private void OnClickInventoryItem(ItemID itemId)
    {
        if (ItemID.Invalid == itemId)
        {
            return;
        }

        // Only rows that are currently active can be unhighlighted here; rows off screen get their
        // state from OnInitItem when they are drawn again.
        if (m_selectedItem != null)
        {
            List<Transform> renderers = m_wrappedContentsEx.GetActiveRenderers();
            for (int i = 0; i < renderers.Count; i++)
            {
                InventoryRenderer inventoryRenderer = renderers[i].GetComponent<InventoryRenderer>();

                if (inventoryRenderer != null)
                {
                    if (inventoryRenderer.ID == m_selectedItem.ID)
                    {
                        inventoryRenderer.SetSelected(false);
                        break;
                    }
                }
            }
        }

        // The clicked pet is looked up again by its ID; only a pet that is found is shown in the
        // material slot and stored as the selection.
        InventoryItem item = Engine.Engine.Instance.InventoryManager.FindPetItem(itemId);

        if (item != null)
        {
            m_materialItem.gameObject.SetActive(true);
            m_materialItem.setData(item.Info, -1, true);

            m_selectedItem = item;
        }

        // Hides the hint that asks for a material; RemoveMaterial shows it again.
        m_equipInfomationLabel.gameObject.SetActive(false);

        m_confirmButton.isEnabled = true;
    }

    /// <summary>
    /// Entry point after the dialog is created: shows the pet in the equipped slot, passes it to
    /// the menu bar, fills the candidate list, and leaves confirm disabled until a material is
    /// clicked.
    /// </summary>
    public void SetData(InventoryItem item)
    {
        m_currentItem = item;
        m_equipedItem.gameObject.SetActive(true);
        m_equipedItem.setData(item.Info, -1, true);

        m_forgeMenuBar.SetData(ForgeMenuDialogType.PetEvolution, item, this);

        InitializeInventory();
        m_upgradeStepButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionGrade, PetTypeHelper.GetTypeName(item.Info.Pet.Type));

        m_confirmButton.isEnabled   = false;
    }

    /// <summary>
    /// Routes each click by comparing the clicked object with each button's GameObject; a click
    /// that matches none of them does nothing.
    /// </summary>
    public void OnButtonClick(GameObject button)
    {
        if (m_exitButton.gameObject == button)
        {
            fadeOutEffect();
        }
        else if(m_helpButton.gameObject == button)
        {
            Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Equip, SubHelpType.Help_Equip_11);
        }
        else if (m_confirmButton.gameObject == button)
        {
            // Both pets are needed for the request, so without a material the click is ignored and
            // the dialog stays open.
            if(m_currentItem == null || m_selectedItem == null)
            {
                return;
            }

            OnEvolve();

            // The fade starts right after OnEvolve, even when OnEvolve has only opened the rune
            // socket notice.
            fadeOutEffect();
        }
        else if (m_shopButton.gameObject == button)
        {
            Engine.Engine.Instance.UIContainer.CreateShopDialog(ShopType.Enchant, 0, null);
        }
        else if (m_upgradeStepButton.gameObject == button)
        {
            OpenGachaList();
        }
        else if (m_removeButton.gameObject == button)
        {
            RemoveMaterial();
        }
    }

    /// <summary>
    /// Sends the evolve request with the current pet and material IDs. If either pet has a filled
    /// socket, a notice is shown instead, and the request goes out only from its callback, which
    /// reads both fields at the moment it runs.
    /// </summary>
    private void OnEvolve()
    {
        bool isStoneChanged     = CheckEquipedRuneSocket(m_currentItem);
        bool isMaterialChanged  = CheckEquipedRuneSocket(m_selectedItem);
        bool changed            = isStoneChanged || isMaterialChanged;
        if(changed)
        {
            Engine.Engine.Instance.UIContainer.CreateNoticeDialog(NoticeButton.Normal,
                UIStringDatas.GetStringData(UIStringDatas.StringData.System),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.RuneSlotSetPet2),
                delegate()
                {
                    Engine.Engine.Instance.InventoryManager.ReqPetEvolve(m_currentItem.ID, m_selectedItem.ID);
                }, -1f, string.Empty);
        }
        else
        {
            Engine.Engine.Instance.InventoryManager.ReqPetEvolve(m_currentItem.ID, m_selectedItem.ID);
        }
    }

    /// <summary>
    /// Returns true as soon as any SocketInfos entry differs from StackItemTableID.Invalid; a pet
    /// with no sockets, or with only empty ones, gives false.
    /// </summary>
    private bool CheckEquipedRuneSocket(InventoryItem item)
    {
        for(int i = 0; i < item.SocketInfos.Length; ++i)
        {
            if(item.SocketInfos[i] != StackItemTableID.Invalid)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Undoes a material pick: clears the highlight on the visible row, forgets the selection,
    /// hides the material slot, shows the hint again and disables confirm. With nothing picked,
    /// only the slot, the hint and the button are reset.
    /// </summary>
    private void RemoveMaterial()
    {
        if (m_selectedItem != null)
        {
            List<Transform> renderers = m_wrappedContentsEx.GetActiveRenderers();
            for (int i = 0; i < renderers.Count; i++)
            {
                InventoryRenderer inventoryRenderer = renderers[i].GetComponent<InventoryRenderer>();

                if (inventoryRenderer != null)
                {
                    if (inventoryRenderer.ID == m_selectedItem.ID)
                    {
                        inventoryRenderer.SetSelected(false);
                        break;
                    }
                }
            }
            m_selectedItem = null;
        }

        m_materialItem.gameObject.SetActive(false);
        m_equipInfomationLabel.gameObject.SetActive(true);

        m_confirmButton.isEnabled = false;
    }

    /// <summary>
    /// Collects the possible results for the current pet: each gacha entry of its GachaTableID
    /// names an item pool, and every item of every pool goes into one list, duplicates included.
    /// With a GachaTableID of -1, no dialog opens.
    /// </summary>
    private void OpenGachaList()
    {
        if(m_currentItem.Info.Pet.GachaTableID == -1)
        {
            return;
        }

        GachaTable.Data[] gachaDatas = GachaTable.Get(m_currentItem.Info.Pet.GachaTableID);
        List<ItemTableID> itemList   = new List<ItemTableID>();

        for (int i = 0; i < gachaDatas.Length; ++i)
        {
            ItemPoolTable.Data itemPoolTable = ItemPoolTable.Get(gachaDatas[i].ID);
            for (int j = 0; j < itemPoolTable.ItemList.Length; j++)
            {
                itemList.Add(itemPoolTable.ItemList[j]);
            }
        }

        // Only the collected item IDs are listed; the stack item list is passed empty.
        ItemListDialog dialog = Engine.Engine.Instance.UIContainer.CreateItemListDialog(itemList.ToArray(), new StackItemTableID[0]);
        dialog.SetTitle(UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionGrade, PetTypeHelper.GetTypeName(m_currentItem.Info.Pet.Type)));
        dialog.SetInformation(UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolutionGuide2));
    }

    /// <summary>
    /// Menu bar callback through ForgeLinker, reached because SetData passes this dialog to the
    /// bar; it only fades the dialog out.
    /// </summary>
    public void OnForgeMenuClick()
    {
        fadeOutEffect();
    }
}
