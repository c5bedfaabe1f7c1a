/*
 * Shows a text-entry dialog with a title, descriptions and either a plain or a priced confirm
 * button. It hands the typed text to OnSubmit when either confirm button or the input itself is
 * the click target. The close button runs OnCancel instead. Both paths fade the dialog out, except
 * that doNotCloseAfterSubmit keeps it open after a submit.
 */
using System;
using UnityEngine;

public class NormalInputDialog : DialogComponent
{
    public UIButton closeButton;

    public UILabel titleLabel;
    public UILabel mainDescLabel;
    public UILabel subDescLabel;

    public UIInput input;
    public UIContainerProxy confirmButton;
    public UIContainerProxy confirmPurchaseButton;    
    public bool doNotCloseAfterSubmit;

    public Action<DialogComponent, string> OnSubmit;
    public Action OnCancel;

    public void SetData(string title, string mainDesc, string subDesc, 
                        string inputDefaultTxt, int inputMaxLimit, string confirmTxt,
                        PurchaseType purchaseType = PurchaseType.None, string purchaseCost = null)
    {
        this.titleLabel.text = title;

        if (mainDescLabel != null) this.mainDescLabel.text = (mainDesc != null) ? mainDesc : string.Empty;
        if (subDescLabel != null) subDescLabel.text = subDesc;

        this.input.defaultText = (inputDefaultTxt != null) ? inputDefaultTxt : string.Empty;
        this.input.characterLimit = inputMaxLimit;

        // PurchaseType.None picks the plain button. Any other type shows the priced button with
        // that type's icon, confirmTxt in text slot 0 and the cost in slot 1. Only the chosen
        // button is activated; the other is left as it is.
        if (purchaseType == PurchaseType.None)
        {
            confirmButton.SetText(confirmTxt);
            confirmButton.gameObject.SetActive(true);
        }
        else
        {            
            confirmPurchaseButton.gameObject.SetActive(true);
            confirmPurchaseButton.SetSpriteName(UIUnitConverter.PurchaseTypeToIconImageString(purchaseType));
            confirmPurchaseButton.SetText(0, confirmTxt);
            confirmPurchaseButton.SetText(1, (purchaseCost != null) ? purchaseCost : string.Empty);
        }
    }

    public void ChangeConfirmButtonSound(string soundID)
    {
        FactorialUIPlaySound s = confirmButton.GetComponent<FactorialUIPlaySound>();
        if (s != null)
            s.m_audioID = soundID;

        s = confirmPurchaseButton.GetComponent<FactorialUIPlaySound>();
        if (s != null)
            s.m_audioID = soundID;
    }

    public void OnButtonClick(GameObject target)
    {
        // && binds tighter than ||, so each null check guards only its own button comparison.
        if (confirmButton != null && target == confirmButton.button.gameObject ||
            confirmPurchaseButton != null && target == confirmPurchaseButton.button.gameObject ||
            target == input.gameObject)
        {
            // The dialog itself is passed, so a handler can close it later when
            // doNotCloseAfterSubmit keeps it open.
            if (OnSubmit != null) OnSubmit(this, input.value);
            if (doNotCloseAfterSubmit == false) fadeOutEffect();
        }
        else if (target == closeButton.gameObject)
        {
            if (OnCancel != null) OnCancel();
            fadeOutEffect();
        }
    }

    public void Close()
    {
        fadeOutEffect();
    }
}
