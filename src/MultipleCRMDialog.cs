/*
 * A popup that offers several shop items at once. SetData loads the background, resolves each shop
 * ID through ShopDataManager into item info for MultipleCRMDatas, and applies the layout preset
 * named by the data's placement key. Buy clicks run through NoticeShopBuyProcess, and when that
 * chain ends the price and count labels are refreshed. Preview clicks open a costume preview
 * dialog as a child.
 */
using System;
using UnityEngine;

public class MultipleCRMDialog : DialogComponent
{
    public MultipleCRMDatas m_multipleCRMData;

    public UIButton m_closeButton;

    public UIButton m_withdrawalButton;
    public UILabel m_withDrawalInfoLabel;

    public UILabel m_todayDonotShowToggleLabel;

    public UITextureLoaderFromAssetBundle m_backgroundTexture;

    public UIToggle m_dontShowToggle;

    public System.Action m_onDesposeDelegate;

    public MultipleCRMBtnPlacementData MultipleCrmBtnPlacementData;

    private NoticeShopBuyProcess m_packetProcess;

    private CostumePrevShowDialog m_costumePrevShowDialog;

    [SerializeField]
    private CostumePrevShowDialog m_costumePrevShowDialogPrefab;

    protected override void Awake()
    {
        m_packetProcess = new NoticeShopBuyProcess();
    }

    public void SetData(MultipleCRMDataTable.MultipleCRMElements data)
    {
        m_packetProcess = new NoticeShopBuyProcess();
        m_backgroundTexture.SetTextureName(data.BackGroundURL);

        SetPrice(data.ShopIds.ToArray());

        ButtonPlacement(data);
    }

    private void SetPrice(int[] shopIDs)
    {
        var priceList = new System.Collections.Generic.List<ShopItemInfo>();

        for (int i = 0; i < shopIDs.Length; ++i)
        {
            // The result is used without a null check, so every ID must be known to the shop data
            // manager.
            var data = Assets.Script.Engine.Engine.Instance.ShopDataManager.GetShopItem(shopIDs[i]);

            priceList.Add(data.Info);
        }

        m_multipleCRMData.gameObject.SetActive(true);
        // The container is switched on before binding, and this dialog's purchase and preview
        // handlers become its callbacks.
        m_multipleCRMData.SetData(priceList.ToArray(), PurchaseButtonClick, PreviewButtonClick);
    }
    public void OnButtonClick(GameObject target)
    {
        if (target == m_closeButton.gameObject)
        {
            this.fadeOutEffect(0.0f);
        }
        else if (target == m_withdrawalButton.gameObject)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.ShowWithdrawalWebView();

        }
    }

    public void OnToggleDontShow()
    {
        // Only a checked toggle closes the dialog; the caller reads the choice later through
        // DoNotShowState.
        if (m_dontShowToggle.value)
        {
            // 꺼라.
            fadeOutEffect(0.0f);
        }
    }

    public bool DoNotShowState()
    {
        return m_dontShowToggle.value;
    }

    public void PurchaseButtonClick(int shopTableID)
    {
        m_packetProcess.TryPurchaseItem(shopTableID, ProcessEnd);
    }

    public void PreviewButtonClick(int shopTableID)
    {
        var data = ShopInformationTable.Get(shopTableID);
        // An unknown shop table ID leaves the preview unopened.
        if (data == null) return;

        SetCostumeShow(data);
    }

    private void SetCostumeShow(CostumeRewardInfo data)
    {
        // The preview is built only while no instance is held, and the data is set only at
        // creation; clicks while an instance exists do nothing.
        if (m_costumePrevShowDialog == null)
        {
            m_costumePrevShowDialog = GameObject.Instantiate(m_costumePrevShowDialogPrefab) as CostumePrevShowDialog;
            m_costumePrevShowDialog.transform.parent = this.transform;
            m_costumePrevShowDialog.transform.localPosition = Vector3.zero;
            m_costumePrevShowDialog.transform.localScale = Vector3.one;

            m_costumePrevShowDialog.SetData(data);
        }
    }

    private void ProcessEnd()
    {
        // Runs after the whole purchase chain, so remaining counts and buy states reflect the
        // updated shop data.
        m_multipleCRMData.Refresh();
    }

    private void ButtonPlacement(MultipleCRMDataTable.MultipleCRMElements data)
    {
        MultipleCRMBtnPlacementData.MultipleDicInfo info = MultipleCrmBtnPlacementData.GetMutipleInfo(data.PlacementKey);

        // Everything is hidden before the lookup, so a missing preset leaves no buttons, labels or
        // previews visible.
        m_multipleCRMData.DisableAllButton();

        if (info == null) return;

        for (int i = 0; i < info.m_placementInfos.Count; ++i)
        {
            // Entries beyond the number of buy buttons are dropped by SetButtonPlacement.
            m_multipleCRMData.SetButtonPlacement(i, info.m_placementInfos[i]);
        }

        if (info.m_isActiveStack)
        {
            for (int i = 0; i < info.m_stackPlacementInfoList.Count; ++i)
            {
                m_multipleCRMData.SetStackLabelPlacement(i, info.m_stackPlacementInfoList[i]);
            }
        }

        if (info.m_isActivePrev)
        {
            for (int i = 0; i < info.m_prevPlacementInfoList.Count; ++i)
            {
                m_multipleCRMData.SetPrevButtonPlacement(i, info.m_prevPlacementInfoList[i]);
            }
        }
    }
}
