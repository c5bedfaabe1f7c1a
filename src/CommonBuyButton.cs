/*
 * Shows a shop item's price on a buy button, either as plain text or next to a currency icon. The
 * public SetButton(ShopItemInfo) goes into the four-argument overload, which picks the label
 * layout by purchase type and toggles the free-item effect; the other overloads build the text
 * from a raw string or price first.
 */
using UnityEngine;

public class CommonBuyButton : MonoBehaviour
{
	public UIButton button;
	public GameObject freeItemEffect;
	
	[SerializeField] UISprite	purchaseTypeIcon;
	[SerializeField] UILabel	priceWithIconLabel;
	[SerializeField] UILabel	priceWithoutIconLabel;

	public void SetButton(ShopItemInfo info)
	{
		// The free effect shows when the price is 0 or the type is Free, so a Free item with a
		// nonzero price still counts as free.
		SetButton(info.PurchaseType, info.GetPriceString(), info.Price == 0 || info.PurchaseType == PurchaseType.Free);
	}

	void SetButton(string txt)
	{
		SetButton(PurchaseType.None, txt);
	}

	void SetButton(PurchaseType purchaseType, int price)
	{
		// A positive price is formatted, with the cash flag passed on; zero or negative shows the
		// free-of-charge string, but isFree stays false so the effect is hidden.
		if (0 < price)
		{
			SetButton(purchaseType, Util.GetCurrencyFormat(price, purchaseType == PurchaseType.Cash));
		}
		else
		{
			SetButton(purchaseType, UIStringDatas.GetStringData(UIStringDatas.StringData.FreeOfCharge));
		}
	}

	void SetButton(PurchaseType purchaseType, string txt, bool isFree = false)
	{
		// None, Free and Cash use the text-only label with no icon; every other type shows the
		// icon beside its own label.
		if (purchaseType == PurchaseType.None || purchaseType == PurchaseType.Free || purchaseType == PurchaseType.Cash)
		{
			purchaseTypeIcon.gameObject.SetActive(false);
			priceWithIconLabel.gameObject.SetActive(false);
			priceWithoutIconLabel.gameObject.SetActive(true);
			priceWithoutIconLabel.text = txt;
		}
		else
		{
			purchaseTypeIcon.gameObject.SetActive(true);
			purchaseTypeIcon.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(purchaseType);
			SetIconSpriteSize(purchaseType);
			
			priceWithIconLabel.gameObject.SetActive(true);
			priceWithIconLabel.text = txt;
			priceWithoutIconLabel.gameObject.SetActive(false);
		}
		if (freeItemEffect != null)
		{
			freeItemEffect.SetActive(isFree);
		}

	}

	void SetIconSpriteSize(PurchaseType type)
    {
        // Akkad icons are 56 by 56; every other type is 46 wide and 50 high.
        if(type == PurchaseType.Akkad)
        {
            purchaseTypeIcon.width = purchaseTypeIcon.height = 56;
        }
        else
        {
            purchaseTypeIcon.width = 46;
            purchaseTypeIcon.height = 50;
        }
    }

	UILabel GetActivePriceLabel()
	{
		// Returns whichever price label the last layout switched on, checking the icon layout
		// first.
		if (priceWithIconLabel.gameObject.activeSelf)
		{
			return priceWithIconLabel;
		}
		
		return priceWithoutIconLabel;
	}
}
