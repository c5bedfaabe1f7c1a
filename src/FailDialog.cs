/*
 * Shows the defeat dialog with shortcuts to the bag, shop and skills. A single click handler,
 * OnClickButton, receives the clicked object and dispatches by comparing it with each button's
 * GameObject. The bag path fades and calls OnOpenInventory, leaving the dialog object in place.
 * The shop and skill paths open their dialog through the UI container, then close this one by
 * fading and destroying it.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;

public class FailDialog : DialogComponent
{
    public UILabel m_titleLabel;

    public UILabel m_helpLebal;

    public UILabel m_inventoryLabel;
    public UILabel m_inventoryDescLabel;

    public UILabel m_shopLabel;
    public UILabel m_shopDescLabel;

    public UILabel m_skillLabel;
    public UILabel m_skillDescLabel;

    public UIButton m_inventoryButton;

    public UIButton m_shopButton;
    
    public UIButton m_skillButton;
    
    public UIButton m_helpButton;

    public UIButton m_closeButton;

    public Action OnOpenInventory;

    public Action OnOpenShop;

    public Action OnOpenSkill;

    public Action OnExit;

    protected override void Start()
    {
        base.Start();
        // Labels are filled after the base Start has run.
        SetLabels();

    }

    private void SetLabels()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultFail);
        m_helpLebal.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FailDialogHelpDesc);
        m_inventoryLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Bag);
        m_inventoryDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FailDialogInventoryDesc);
        m_shopLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Shop);
        m_shopDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FailDialogShopDesc);
        m_skillLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Skill);
        m_skillDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FailDialogSkillDesc);
    }

    public void OnClickButton(GameObject target)
    {
        // Objects that match no button are ignored.
        if(target == m_inventoryButton.gameObject)
            GoToInventoryDialog();
        else if (target == m_shopButton.gameObject)
            GoToShopDialog();
        else if (target == m_skillButton.gameObject)
            GoToSkillDialog();
        else if (target == m_closeButton.gameObject)
            OnClickCloseButton();
        else if (target == m_helpButton.gameObject)
            ShowHelpDialog();
    }

    private void ShowHelpDialog()
    {

    }

    private void GoToInventoryDialog()
    {
        fadeOutEffect();
        // With no subscriber, the dialog only fades.
        if (OnOpenInventory != null)
            OnOpenInventory();
    }

    private void GoToShopDialog()
    {
        // The new dialog is created before this one closes.
        Engine.Instance.UIContainer.CreateShopDialog();
        OnClickCloseButton();
    }

    private void GoToSkillDialog()
    {
        Engine.Instance.UIContainer.CreateSkillDialog();
        OnClickCloseButton();
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect();
        // The object is destroyed only while it is active.
        if( gameObject.activeSelf )
            DestroyObject(gameObject);

    }
}
