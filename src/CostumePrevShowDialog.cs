/*
 * Shows a preview of costume reward packages on the player's own character. SetData must run
 * before Start, because Start builds the toggle list and the first package's items from the keys
 * it collects. Start fills the item slots and spawns the model with package 0. After that, each
 * toggle click re-equips the model with the package at the toggle's index. m_loadComplete works as
 * a busy flag shared by the close button and the toggle handler, so input is dropped while a model
 * load or equipment swap is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using ResourceProcessScript;

public class CostumePrevShowDialog : DialogComponent
{
    /// <summary>
    /// Placement for the preview model, picked from m_modelTrsList by the player's ClassID. The
    /// list therefore needs one entry for every class ID that can occur.
    /// </summary>
    [Serializable]
    public struct ModelTRS
    {
        public Vector3 Position;
        public float Rotation;
        public float Scale;
    };

    //Components
    [SerializeField] UIButton m_closeButton;
    [SerializeField] UITextureLoaderFromAssetBundle m_texture;
    [SerializeField, Space(10)] UILabel m_titleLabel;
    [SerializeField] UILabel m_informationLabel;

    // ItemSlot
    [SerializeField, Header("ItemSlot"), Space(10)]
    private UITextureLoaderFromAssetBundle[] m_equipSlots;
    [SerializeField] GameObject[] m_equipSlotContainer;
    [SerializeField] UISprite m_equipSlotBackground;
    [SerializeField] UILabel m_equipSlotTitleLabel;
    /// <summary>
    /// Padding added to the summed slot heights when sizing the slot background.
    /// </summary>
    [SerializeField] int m_equipSlotOffset = 10;

    // TabContainer
    [SerializeField, Header("TabContainer"), Space(10)]
    UIToggle[] m_toggleList;
    [SerializeField] UISprite m_toggleBackground;
    [SerializeField] UILabel m_toggleTitleLabel;
    /// <summary>
    /// Padding added to the summed toggle heights when sizing the toggle background.
    /// </summary>
    [SerializeField] int m_toggleBGOffset = 10;

    [SerializeField, Header("Model Option"), Space(10)] GameObject m_modelContainer;
    [SerializeField] ModelTRS[] m_modelTrsList;
    [SerializeField] UIModelController m_modelController;

    //Script 변수
    CostumeRewardInfo m_infoData;
    /// <summary>
    /// Package keys in the order PackageInfos enumerates them. Toggle i and GetOutputList(i) both
    /// resolve to m_keyList[i].
    /// </summary>
    List<int> m_keyList = new List<int>();
    int m_lastToggleIndex;
    /// <summary>
    /// Stays false from the start of a model load or swap until its coroutine has waited one frame.
    /// While it is false, closing and switching packages are ignored.
    /// </summary>
    bool m_loadComplete = false;

    //모델 관련. 
    CreatureScript m_model;

    protected override void Awake()
    {
        InitDepth();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumePreview);
        m_informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyShopItemNoticeOne);
        m_equipSlotTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopCostumePreviewSlot);
        m_toggleTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopCostumePreviewType);
     }

    // Use this for initialization
    IEnumerator Start()
    {
        SetToggleButtons();

        // This needs at least one key from SetData, otherwise m_keyList[0] has nothing to read.
        InventoryItem[] itemList = GetOutputList(0);

        SetItemSlots(itemList);

        yield return OnLoadUIModel(itemList);
    }

    private void SetItemSlots(InventoryItem[] itemList)
    {
        // Only visible slots with a BoxCollider add to the height. For example, 3 items in 80-high
        // slots give 240, plus the offset of 10, so the background is 250.
        int itemSlotTotalHeight = 0;
        for (int i = 0; i < m_equipSlots.Length; i++)
        {
            // Slots past the number of items are hidden. m_equipSlotContainer must be at least as
            // long as m_equipSlots.
            if (i >= itemList.Length)
            {
                m_equipSlotContainer[i].SetActive(false);
                continue;
            }
            m_equipSlotContainer[i].SetActive(true);
            m_equipSlots[i].SetTextureName(itemList[i].Info.IconID);
            BoxCollider collider = m_equipSlots[i].GetComponent<BoxCollider>();
            if (collider != null)
            {
                itemSlotTotalHeight += (int)collider.size.y;
            }
        }
        m_equipSlotBackground.height = itemSlotTotalHeight + m_equipSlotOffset;
    }

    private void SetToggleButtons()
    {
        int toggleTotalHeight = 0;
        for (int i = 0; i < m_toggleList.Length; i++)
        {
            // There is one toggle per package key, and any extra toggles are hidden. Visible
            // toggles are labelled from 1, so key index 0 shows "1".
            if (i >= m_keyList.Count)
            {
                m_toggleList[i].gameObject.SetActive(false);
                continue;
            }

            BoxCollider collider = m_toggleList[i].GetComponent<BoxCollider>();
            if (collider != null)
                toggleTotalHeight += (int) collider.size.y;
            var label = m_toggleList[i].GetComponent<UILabel>();
            if(label != null)
                label.text = (i + 1).ToString();
            
        }
        m_toggleBackground.height = toggleTotalHeight + m_toggleBGOffset;
    }

    public void SetData(CostumeRewardInfo info)
    {
        m_infoData = info;

        // This only adds to m_keyList and never clears it.
        var dicEnum = m_infoData.PackageInfos.GetEnumerator();
        while (dicEnum.MoveNext())
        {
            m_keyList.Add(dicEnum.Current.Key);
        }
    }

    public void OnButtonClick()
    {
        if (!m_loadComplete)
            return;
        fadeOutEffect();
    }

    //Toggle 이벤트 처리
    public void OnToggleClick()
    {
        // The handler also fires for the toggle being switched off, so only the toggle that became
        // active goes on.
        if (!UIToggle.current.value)
            return;

        for (int i = 0; i < m_toggleList.Length; i++)
        {
            // The index is found by matching the sender reference against m_toggleList.
            if (m_toggleList[i] != UIToggle.current)
                continue;

            SetOutput(i);
            break;
        }
    }

    private IEnumerator OnLoadUIModel(InventoryItem[] itemList)
    {
        var classID = Engine.Instance.PlayerInfo.ClassID;
        var trs = m_modelTrsList[classID];

        // The creature is built from the player's own info wearing the previewed items, with
        // rotation and scale taken from the class entry. The class position is applied through the
        // controller's container rather than the spawn position.
        m_model = Engine.CreateUIWindowCreature(Engine.Instance.PlayerInfo, m_modelController.transform, Vector3.zero, new Quaternion(0f, trs.Rotation, 0f, 0f), new Vector3(trs.Scale, trs.Scale, trs.Scale), itemList);
        m_model.GrabWeapon(false);
        m_model.Stand();

        m_modelController.Attach(m_model.gameObject);
        m_modelController.ContainerPosition = trs.Position;

        // Waiting one frame before reopening input lets the newly created model settle before the
        // close button or toggles respond.
        yield return null;
        m_loadComplete = true;
    }

    private IEnumerator OnChangeOutput(int index)
    {
        // Turning off the toggle colliders stops further toggle clicks from reaching the handler
        // during the swap. They are turned back on only after the frame wait.
        OnEnableToggles(false);
        var outputList = GetOutputList(index);
        m_model.EquipItems(outputList, LoadPolicy.Block, true);
        m_model.GrabWeapon(false);
        m_model.Stand();

        SetItemSlots(outputList);

        yield return null;
        m_loadComplete = true;
        OnEnableToggles(true);
    }

    private void SetOutput(int index)
    {
        if (!m_loadComplete)
            return;
        // The flag is cleared before the coroutine starts, so clicks in between are dropped until
        // OnChangeOutput sets it back to true.
        m_loadComplete = false;

        m_lastToggleIndex = index;
        StartCoroutine("OnChangeOutput", index);
    }

    private InventoryItem[] GetOutputList(int index)
    {
        var key = m_keyList[index];
        var outputList = m_infoData.PackageInfos[key];
        List<InventoryItem> totalList = new List<InventoryItem>();
        for (int i = 0; i < outputList.Count; i++)
        {
            // Each package entry is resolved to the item for the player's class. Entries with no
            // item for that class come back Invalid and are skipped, so the result can be shorter
            // than the package.
            ItemTableID itemID = new ItemTableID(ItemGroupTable.Get(outputList[i].MinItemInfo, Engine.Instance.PlayerInfo.ClassID));

            if(itemID == ItemTableID.Invalid)
                continue;

            var itemInfo = ItemTable.GetItemInfo(itemID);
            // Only the first equip index for the item type is used as the slot.
            EquipIndex equipIndex = ItemTypeHelper.ToEquipIndex(itemInfo.Type)[0];
            // A preview-only item: its ItemID is the package entry index, and counts and options
            // are zero or empty. Skipped entries leave gaps in these IDs.
            var item = new InventoryItem(new ItemID(i), itemID, equipIndex, 0, 0, 0, new DynamicOption[0], new StackItemTableID[0]);
            totalList.Add(item);
        }

        return totalList.ToArray();
    }

    private void OnEnableToggles(bool bEnable)
    {
        for (int i = 0; i < m_toggleList.Length; i++)
        {
            BoxCollider collider = m_toggleList[i].GetComponent<BoxCollider>();
            if (collider != null)
                collider.enabled = bEnable;
        }
    }
}
