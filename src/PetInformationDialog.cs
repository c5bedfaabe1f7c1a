/*
 * Shows the details of one pet inventory item and routes the dialog's button clicks to equip, sell
 * or disassemble, upgrade or evolve, socket, lock and storage actions. SetData must be called
 * first: it stores the item, then derives the equip, upgrade and experience state, and finally
 * fills the labels, rune slots, gauge and icon from that state. OnButtonClick compares the clicked
 * GameObject against each serialized button and forwards to the matching handler. Most handlers
 * open another dialog or send an inventory or storage request through Engine.Instance, then fade
 * this dialog out and raise OnClickedMenu.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class PetInformationDialog : DialogComponent
{
    /// <summary>
    /// One rune socket row; each element of m_runeSlots maps by index to the item's socket list.
    /// </summary>
    [System.Serializable]
    public struct RuneSlot
    {
        public UILabel nameLabel;
        public UILabel valueLabel;

        public UISprite plusIcon;
        public UISprite descSprite;

        public UITextureLoaderFromAssetBundle socketIcon;

        /// <summary>
        /// Shows or hides every part of the row together, so a slot beyond the item's socket count
        /// disappears entirely.
        /// </summary>
        public void SetActive(bool active)
        {
            nameLabel.gameObject.SetActive(active);
            valueLabel.gameObject.SetActive(active);
            socketIcon.gameObject.SetActive(active);
            plusIcon.gameObject.SetActive(active);
            descSprite.gameObject.SetActive(active);
        }
    }

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_nameLabel;

    [SerializeField, Space]
    private UILabel m_upgradeGaugeLabel;

    [SerializeField]
    private UILabel m_upgradeGaugeValueLabel;

    [SerializeField]
    private UIProgressBar m_upgradeGauge;

    [SerializeField, Space]
    private UILabel m_optionTitleLabel;

    [SerializeField]
    private UILabel m_optionValueLabel;

    [SerializeField, Space]
    private RuneSlot[] m_runeSlots;

    [SerializeField]
    private UIButton m_runePlusButton;

    [SerializeField, Space]
    private UIButton m_equipButton;
    [SerializeField]
    private UILabel m_equipButtonLabel;

    [SerializeField]
    private UIButton m_disassembleSellButton;
    [SerializeField]
    private UILabel m_disassembleSellButtonLabel;

    [SerializeField]
    private UIButton m_upgradeEvolveButton;
    [SerializeField]
    private UILabel m_upgradeEvolveButtonLabel;

    [SerializeField]
    private UIButton m_exitButton;

    [SerializeField]
    private UIButton m_lockButton;

    [SerializeField]
    private UIButton m_storageButton;

    [SerializeField, Space]
    private InventoryRenderer m_itemRendererPrefab;
    [SerializeField]
    private Transform m_itemContainer;

    [SerializeField, Space]
    private UIButton m_infoOpenButton;
    [SerializeField]
    private UIButton m_infoCloseButton;
    [SerializeField]
    private GameObject m_infoContainer;
    [SerializeField]
    private UILabel m_infoLabel;

    [SerializeField, Space]
    private GameObject m_lockIcon;
    [SerializeField]
    private GameObject m_unLockIcon;

    /// <summary>
    /// The item passed to SetData; every handler and refresh method reads it, so none of them can
    /// run before SetData.
    /// </summary>
    private ServerLibrary.Packets.InventoryItem m_selectItem;
    
    private InventoryRenderer m_itemRenderer;
    /// <summary>
    /// Copied from the item's IsEquip flag: true means the pet is equipped, so the equip button
    /// unequips it.
    /// </summary>
    private bool m_isCanEquip;
    /// <summary>
    /// True while the pet's experience is below its grade's requirement; it picks upgrade over
    /// evolve for both the button label and the click handler.
    /// </summary>
    private bool m_isUpgradable;

    /// <summary>
    /// Experience divided by the grade requirement, where 1 means full; it is set in
    /// InvalidteButtonState and read by SetData's gauge.
    /// </summary>
    private float m_experienceRate;

    public Action OnClickedMenu { get; set; }

    /// <summary>
    /// Sets only the fixed captions here; every item-dependent text waits for SetData.
    /// </summary>
    protected override void Awake()
    {
        m_optionTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);
        m_upgradeGaugeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEXPpointLabel);
    }

    public void SetData(ServerLibrary.Packets.InventoryItem item)
    {
        m_selectItem = item;

        m_titleLabel.text = item.IsEquip ? UIStringDatas.GetStringData(UIStringDatas.StringData.MyPetInfo) : UIStringDatas.GetStringData(UIStringDatas.StringData.SelectPetInfo);

        // This must run before InitButtonLabel and the gauge code below, because both read the
        // flags and rate it computes.
        InvalidteButtonState();

        InitButtonLabel();

        InitSocket();

        m_nameLabel.text = item.Info.Name;

        // A missing unique option and an empty description both fall back to the "no options"
        // text.
        string optionDesc = item.Info.UniqueOption != null ? item.Info.UniqueOption.GetDescAppendValue(true) : string.Empty;

        if (string.IsNullOrEmpty(optionDesc))
        {
            optionDesc = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneOptionsPet);
        }

        m_optionValueLabel.text = optionDesc;

        m_infoLabel.text = item.Info.ItemDesc;

        GradeType maxGrade = (GradeType)LocalFormulaTable.Get(LocalFormulaDataTitle.PetMaxGrade).Value;

        // The percentage shows only below full experience and below the maximum grade. For
        // example, a rate of 0.4567 shows "45.67%". A full bar or a max-grade pet shows the max
        // text and a full gauge.
        if (m_experienceRate < 1f && item.Info.Grade != maxGrade)
        {
            m_upgradeGaugeValueLabel.text = string.Format("{0:F2}%", m_experienceRate * 100);
            m_upgradeGauge.value = m_experienceRate;
        }
        else
        {
            m_upgradeGaugeValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
            m_upgradeGauge.value = 1f;
        }

        UpdateLockState();
    }

    /// <summary>
    /// Public so the lock icons can be refreshed on their own. It also rebuilds the item icon
    /// through InitIcon.
    /// </summary>
    public void UpdateLockState()
    {
        if (m_selectItem != null && m_lockIcon != null && m_unLockIcon != null)
        {
            m_lockIcon.SetActive(m_selectItem.ItemLock);
            m_unLockIcon.SetActive(!m_selectItem.ItemLock);
        }

        InitIcon();
    }

    public void OnButtonClick(GameObject button)
    {
        if (m_equipButton != null && m_equipButton.gameObject == button)
        {
            OnEquip();
        }
        else if (m_disassembleSellButton != null && m_disassembleSellButton.gameObject == button)
        {
            OnDisassembleOrSell();
        }
        else if (m_upgradeEvolveButton != null && m_upgradeEvolveButton.gameObject == button)
        {
            OnUpgradeOrEvolve();
        }
        else if (m_runePlusButton != null && m_runePlusButton.gameObject == button)
        {
            // The socket dialog opens with the selected item. This dialog then fades out like the
            // generic close branch below.
            Engine.Instance.UIContainer.CreateItemSocketDialog(m_selectItem, false);

            fadeOutEffect();

            if (OnClickedMenu != null && m_exitButton.gameObject != button)
            {
                OnClickedMenu();
            }
        }
        else if (m_infoOpenButton != null && m_infoOpenButton.gameObject == button)
        {
            m_infoContainer.SetActive(true);
        }
        else if (m_infoCloseButton != null && m_infoCloseButton.gameObject == button)
        {
            m_infoContainer.SetActive(false);
        }
        else if (m_lockButton != null && m_lockButton.gameObject == button)
        {
            // Requests the opposite of the current lock state. The icons change only when
            // UpdateLockState runs again.
            Engine.Instance.InventoryManager.ReqLockItem(m_selectItem, !m_selectItem.ItemLock);
        }
        else if (m_storageButton != null && m_storageButton.gameObject == button)
        {
            OnMoveStorage();
        }
        else
        {
            // Any other button, including the exit button, closes the dialog. OnClickedMenu is
            // raised only for buttons other than exit.
            fadeOutEffect();

            if (OnClickedMenu != null && m_exitButton.gameObject != button)
            {
                OnClickedMenu();
            }
        }
    }

    /// <summary>
    /// The name is inverted: m_isCanEquip holds IsEquip, so a pet that is not equipped is equipped,
    /// and an equipped pet is unequipped.
    /// </summary>
    private void OnEquip()
    {
        if (m_isCanEquip == false)
        {
            OnEquipItem();
        }
        else
        {
            Engine.Instance.InventoryManager.ReqUnEquipItem(m_selectItem.ID, false);
        }

        fadeOutEffect();
    }

    private void OnDisassembleOrSell()
    {
        // Locked pets cannot be sold or disassembled. The check shows its own notice, and the
        // dialog stays open.
        if (CheckItemLockStat(m_selectItem))
        {
            return;
        }

        Engine.Instance.UIContainer.CreateItemDisassembleDialog(m_selectItem);

        fadeOutEffect();
    }

    private void OnUpgradeOrEvolve()
    {
        // The flag was computed in InvalidteButtonState. An exhausted upgrade path switches this
        // button to evolution.
        if (m_isUpgradable)
        {
            Engine.Instance.UIContainer.CreateItemUpgradeDialog(m_selectItem, null);
        }
        else
        {
            Engine.Instance.UIContainer.CreatePetEvolveDialog(m_selectItem);
        }

        if (OnClickedMenu != null)
        {
            OnClickedMenu();
        }

        fadeOutEffect();
    }

    private void OnMoveStorage()
    {
        // If storage data is already loaded, the put request goes out immediately. Otherwise the
        // storage info is fetched first, and the put runs in its completion callback.
        if (Engine.Instance.StorageManager.StorageFilled)
        {
            OnStorageItem();
        }
        else
        {
            Engine.Instance.StorageManager.ReqStorageInfo(() => { OnStorageItem(); });
        }

        if (OnClickedMenu != null)
        {
            OnClickedMenu();
        }

        fadeOutEffect();
    }

    private void OnStorageItem()
    {
        // Sends a put request to shared storage for the selected pet's ID.
        Engine.Instance.InventoryManager.ReqSharedStorageItem(m_selectItem.ID, SharedStorageType.PUT);

        fadeOutEffect();
        
        if (OnClickedMenu != null)
        {
            OnClickedMenu();
        }
    }

    private void OnEquipItem()
    {
        // Only one pet slot is checked. If it is empty, the pet is equipped directly.
        var equippedItem = Engine.Instance.InventoryManager.GetEquippedItem(EquipIndex.Pet);

        if (equippedItem == null)
        {
            //선택한 펫을 착용시킴
            Engine.Instance.InventoryManager.ReqEquipItem(m_selectItem.ID, EquipIndex.Pet);
        }
        else
        {
            // If a pet is already equipped, a notice is shown first. The equip request is sent
            // only from its confirm callback, using the ID of the pet selected when the notice was
            // confirmed.
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.PetSlotInBtn),
                UIStringDatas.GetStringData(UIStringDatas.StringData.PetSlotInGuideTxt),
                () => { Engine.Instance.InventoryManager.ReqEquipItem(m_selectItem.ID, EquipIndex.Pet); },
                -1, string.Empty, true, false, false);
        }

        // This is raised right away, whether the equip was sent directly or is still waiting on
        // the notice.
        if (OnClickedMenu != null)
        {
            OnClickedMenu();
        }
    }

    private void InvalidteButtonState()
    {        
        m_isCanEquip = m_selectItem.IsEquip;

        // Example: if the grade requires 200 exp and the pet has 150, the rate is 0.75 and
        // upgrading is allowed. At 200, the rate is 1 and evolving is offered. A requirement of 0
        // gives a rate of 0 and avoids dividing by zero.
        int maxExp = PetGradeTable.GetExp(m_selectItem.Info.Grade);
        int exp = m_selectItem.Exp;

        m_experienceRate = maxExp != 0 ? (float)exp / maxExp : 0f;

        m_isUpgradable = exp < maxExp;

        if (m_upgradeEvolveButton != null)
        {
            // Both a zero requirement and a LimitID other than -1 disable upgrading and evolving.
            m_upgradeEvolveButton.isEnabled = maxExp != 0 && m_selectItem.Info.LimitID == -1;
        }

        if (m_runePlusButton != null)
        {
            // Items with no sockets, or with a LimitID other than -1, cannot open the socket
            // dialog.
            m_runePlusButton.isEnabled = m_selectItem.Info.SocketCount > 0 && m_selectItem.Info.LimitID == -1;
        }

        if (m_equipButton != null)
        {
            // An expired pet cannot be equipped, but an equipped pet stays clickable so it can
            // still be unequipped.
            m_equipButton.isEnabled = m_selectItem.IsEquip || !m_selectItem.IsExpired();
        }
    }

    private void InitButtonLabel()
    {
        if (m_equipButtonLabel != null)
        {
            if (!m_selectItem.IsEquip)
            {
                //착용버튼
                m_equipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetSlotInBtn);
            }
            else
            {
                //장비벗기
                m_equipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetSlotOutBtn);
            }
        }

        if (m_disassembleSellButtonLabel != null)
        {
            //펫 매각 or 펫 핸들 변경
            m_disassembleSellButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetBuyorChangeBtn);
        }

        if (m_upgradeEvolveButtonLabel != null)
        {
            if (m_isUpgradable)
            {
                //강화
                m_upgradeEvolveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetUpgrade);
            }
            else
            {
                //진화
                m_upgradeEvolveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEvolution);
            }
        }
    }

    /// <summary>
    /// The renderer is created on the first call only and reused afterward. Later calls just rebind
    /// it to the current item.
    /// </summary>
    private void InitIcon()
    {
        if (m_itemRenderer == null)
        {
            m_itemRenderer = GameObject.Instantiate(m_itemRendererPrefab) as InventoryRenderer;

            m_itemRenderer.transform.parent = m_itemContainer;
            m_itemRenderer.transform.localPosition = Vector3.zero;
            m_itemRenderer.transform.localScale = Vector3.one;
        }

        // Clicking the icon opens the same description panel as the info-open button.
        m_itemRenderer.setData(m_selectItem, (ItemID id) =>
        {
            m_infoContainer.SetActive(true);
        });
    }

    /// <summary>
    /// First shows rows up to SocketCount, then fills one row per entry in SocketInfos.
    /// </summary>
    private void InitSocket()
    {
        SetItemSockets(m_selectItem.Info.SocketCount);

        for (int i = 0; i < m_selectItem.SocketInfos.Length; ++i)
        {
            // RuneSlot is a struct, so this is a copy. Its fields are component references,
            // however, so the changes below still reach the real labels and icons.
            RuneSlot socket = m_runeSlots[i];

            // A filled socket shows the rune's option description, its value and its icon.
            if (m_selectItem.SocketInfos[i] != StackItemTableID.Invalid)
            {
                var item = StackItemTable.GetInfo(m_selectItem.SocketInfos[i]);

                socket.nameLabel.text = item.UniqueOption.GetDesc(1, false);
                socket.valueLabel.text = item.UniqueOption.GetValue(1, false);
                socket.socketIcon.SetTextureName(item.IconID);
                socket.plusIcon.gameObject.SetActive(false);
            }
            else
            {
                // An unfilled index within SocketCount reads as an empty slot. Indexes past it get
                // blank text.
                if (i < m_selectItem.Info.SocketCount)
                {
                    socket.nameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EmptySlot);
                }
                else
                {
                    socket.nameLabel.text = string.Empty;
                }

                socket.valueLabel.text = string.Empty;

                // The plus icon stays hidden for both filled and empty sockets.
                socket.plusIcon.gameObject.SetActive(false);

                //소캣은 다끔
                socket.socketIcon.gameObject.SetActive(false);
            }

            socket.descSprite.spriteName = "slot_slot01";
        }
    }

    /// <summary>
    /// Example: with 3 rows and a count of 2, rows 0 and 1 are shown and row 2 is hidden.
    /// </summary>
    private void SetItemSockets(int count)
    {
        for (int i = 0; i < m_runeSlots.Length; i++)
        {
            m_runeSlots[i].SetActive(i < count);
        }
    }

    /// <summary>
    /// Returns true and shows an error notice when the item is locked, so the caller can stop.
    /// Returns false otherwise and shows nothing.
    /// </summary>
    private bool CheckItemLockStat(ServerLibrary.Packets.InventoryItem item)
    {
        if (item.ItemLock)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
               UIStringDatas.GetStringData(UIStringDatas.StringData.PetLockPositionNotice),
                null, -1 , string.Empty , true , false , false);

            return true;
        }

        return false;
    }
}
