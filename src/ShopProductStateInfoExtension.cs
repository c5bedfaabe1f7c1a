/*
 * Extension methods that turn a server shop product state into UI decisions: whether it can be
 * bought, whether it is shown, how many seconds its current timer holds, and the text that
 * describes that timer.
 */
using ServerLibrary.Packets;
using System;

public static class ShopProductStateInfoExtension
{
	public static bool CanBuyProduct(this ShopProductStateInfo info)
	{
		return info.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_AVAILABLE;
	}

	public static bool CanDisplayProduct(this ShopProductStateInfo info)
	{
		// A product is shown while its open state is unknown or temporarily open; any other open
		// state hides it.
		return info.OpenState == ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_UNKNOWN
			|| info.OpenState == ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_OPEN_TEMPORARILY;
	}

	public static int GetTargetTime(this ShopProductStateInfo info)
	{
		// The open-temporarily check comes first, so its remaining time wins even when the product
		// is also waiting on a cooldown or a purchase count reset. Any other state returns 0.
		if (info.OpenState == ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_OPEN_TEMPORARILY)
		{
			return info.OpenRemainSec;
		}
		if (info.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET
			|| info.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_COOL_TIME)
		{
			return info.NextAvailableRemainSec;
		}
		return 0;
	}

	public static string GetTargetTimeTxt(this ShopProductStateInfo productStateInfo, PurchaseType purchaseType)
	{
		if (productStateInfo.OpenState == ShopProductOpenState.SHOP_PRODUCT_OPEN_STATE_OPEN_TEMPORARILY)
		{
			DateTime endDateTime = Util.ConvertUnix2DateTime(productStateInfo.GetTargetTime());
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ShopProductAvailableForSaleUntilFormat, Util.GetString(endDateTime, DateTimeFormatType.MonthDayHourMinute));
		}
		if (productStateInfo.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET
			|| productStateInfo.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_COOL_TIME)
		{
			DateTime endDateTime = Util.ConvertUnix2DateTime(productStateInfo.GetTargetTime());
			// Free products get their own wait message; both messages format the span from now
			// until endDateTime.
			if(purchaseType == PurchaseType.Free)
			{
				return UIStringDatas.GetStringData(UIStringDatas.StringData.ShopProductAvailableForFreeAfterFormat, Util.MakeReadableDateTime(endDateTime - DateTime.Now));
			}
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ShopProductAvailableForSaleAfterFormat, Util.MakeReadableDateTime(endDateTime - DateTime.Now));
		}
		return string.Empty;
	}
}
