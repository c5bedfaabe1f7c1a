/*
 * Defines shop products built from CSV rows and loads them into the normal, guild, black market
 * and guild agit shops. ShopTable turns each row into a ShopItemInfo, wraps it with its guide and
 * question button flags, and hands it to the ShopDataManager or keeps it in a static list. While
 * parsing, it also collects the store product IDs into static sets. ShopItemInfo answers price,
 * purchase limit, sold-out and linked-product questions from its row data combined with live state
 * taken from the engine's ShopDataManager and EventInfoManager.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using ServerLibrary.Packets;

using Assets.Script.Service;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using Assets.Script.Common;

/// <summary>
/// Immutable row of the shop table. Values that depend on server state, such as purchase count and
/// sold-out status, are looked up by ShopTableID on every call rather than stored.
/// </summary>
public class ShopItemInfo
{
	public readonly int ShopTableID;
	public readonly int RequireMinLevel;
	public readonly int RequireMaxLevel;
	public readonly int GrowthPackageMissionID;
	public readonly PurchaseCountResetType PurchaseCountResetType;
	public readonly int PurchaseCountResetValue_0;
	public readonly int PurchaseCountResetValue_1;
	public readonly int PurchaseCountResetValue_2;
	/// <summary>
	/// Raw limit from the table; callers should read MaxPurchaseCount, which applies the
	/// review-server cap and the event bonus on top of this.
	/// </summary>
	private readonly int _MaxPurchaseCount;
	public readonly PurchaseRestrictionType PurchaseRestrictionType;
	public readonly string DisplayLevel;
	public readonly int RegionID;
	public readonly PurchaseType PurchaseType;
	public readonly int Price;
	public readonly string IosPriceKRW;
	public readonly string CashPrice;
	public readonly int TabGroup;
	public readonly string NameText;
	public readonly string Desc;
	public readonly string Recommand;
	public readonly string IconURL;
	public readonly int ClassID;
	public readonly int LinkTableID;
	public readonly string TabName;
	public readonly ProductType ProductType;
	public readonly int PackageItemID;
	public readonly int IsUnLocked;
	public readonly string AOSMarketProductID;
	public readonly string IOSMarketProductID;
	public readonly bool IsGooglePromoProduct;
	public readonly bool IsPet;
	public readonly bool DisplayOldClass;
	public readonly bool Display_Flag;

	public readonly ProductCloseType ProductCloseType;
	public readonly int ProductCloseValue;
	public readonly int FixedTermProductTableID;
	public readonly string Bonus_Text;

	/// <summary>
	/// Assigns the arguments to fields with no checks, so invalid or missing values from the row
	/// are kept exactly as given.
	/// </summary>
	public ShopItemInfo (
		int tableID,
		int requireMinLevel,
		int requireMaxLevel,
		int growthPackageMissionID,
		PurchaseCountResetType purchaseCountResetType,
		int purchaseCountResetValue_0,
		int purchaseCountResetValue_1,
		int purchaseCountResetValue_2,
		int maxPurchaseCount,
		PurchaseRestrictionType purchaseRestrictionType,
		string displayLevel,
		int regionID,
		PurchaseType purchaseType,
		int price,
		string cash_price,
		int tabGroup,
		string nameText,
		string desc,
		string recommand,
		string iconURL,
		int classID,
		int linkTableID,
		string tabName,
		ProductType productType,
		int packageItemID,
		int isUnLocked,
		string aosMarketID,
		string iosMarketID,
		bool display_Flag,

		ProductCloseType productCloseType,
		int productCloseValue,
		int fixedTermProductTableID,
		string bonus_txt,
		bool isGooglePromoProduct,
		string iosPriceKRW,
		bool isPet,
		bool displayOldClass)
	{
		ShopTableID = tableID;
		RequireMinLevel = requireMinLevel;
		RequireMaxLevel = requireMaxLevel;
		GrowthPackageMissionID = growthPackageMissionID;
		PurchaseCountResetType = purchaseCountResetType;
		PurchaseCountResetValue_0 = purchaseCountResetValue_0;
		PurchaseCountResetValue_1 = purchaseCountResetValue_1;
		PurchaseCountResetValue_2 = purchaseCountResetValue_2;
		_MaxPurchaseCount = maxPurchaseCount;
		PurchaseRestrictionType = purchaseRestrictionType;
		RegionID = regionID;
		PurchaseType = purchaseType;
		Price = price;
		CashPrice = cash_price;
		TabGroup = tabGroup;
		NameText = nameText;
		Desc = desc;
		Recommand = recommand;
		IconURL = iconURL;
		ClassID = classID;
		LinkTableID = linkTableID;
		TabName = tabName;
		ProductType = productType;
		PackageItemID = packageItemID;
		IsUnLocked = isUnLocked;
		DisplayLevel = displayLevel;
		AOSMarketProductID = aosMarketID;
		IOSMarketProductID = iosMarketID;
		Display_Flag = display_Flag;
		ProductCloseType = productCloseType;
		ProductCloseValue = productCloseValue;
		FixedTermProductTableID = fixedTermProductTableID;
		Bonus_Text = bonus_txt;
		IsGooglePromoProduct = isGooglePromoProduct;
		IosPriceKRW = iosPriceKRW;
		IsPet = isPet;
		DisplayOldClass = displayOldClass;
	}

	public int MaxPurchaseCount
	{
		// The review-server cap is checked first, so when it applies any Shop_Free_Count event
		// bonus is ignored. For example, a restricted cash product with a table limit of 3 reports
		// 1 on that server.
		get
		{
			// 애플 심사 문제로 임시 코드 추가
			if (
				Engine.Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview &&
			    this.PurchaseRestrictionType != PurchaseRestrictionType.None &&
				this.PurchaseType == global::PurchaseType.Cash &&
				this._MaxPurchaseCount > 1)
			{
				return 1;
			}


			// 이벤트가 있을때 최대 구매 횟수 증가
			EventInfoManager.Element eventInfo;

			if (GetEventElementInfo(out eventInfo))
			{
				if (eventInfo.m_eventInfo.ServerEventType == ServerLibrary.Packets.ServerEventType.Shop_Free_Count)
				{
					// The event value is added to the table limit, so a limit of 2 with an event
					// value of 1 gives 3 purchases.
					return this._MaxPurchaseCount + eventInfo.m_eventInfo.Value;
				}
				
			}

			return this._MaxPurchaseCount;
		}
	}
	/// <summary>
	/// 상품 연결상품이 있는지 체크
	/// </summary>
	/// <returns></returns>
	public bool HasLinkShopItem()
	{
		// Zero counts as a valid link, so only a negative LinkTableID (for example -1) means there
		// is no linked product.
		if (LinkTableID >= 0)
			return true;
		
		return false;
	}

	/// <summary>
	/// 최종적으로 유효한 실제 상품 정보를 리턴한다
	/// </summary>
	/// <returns></returns>
	public ShopItemInfo GetAvailableShopItemInfo()
	{
		// Falls through to the linked product only when the server reports that this product can
		// no longer be bought or shown. The link is resolved recursively, so chains of linked
		// products are followed until one is available or has no link. If no state info exists,
		// the product itself is returned.
		if (HasLinkShopItem())
		{
			ServerLibrary.Packets.ShopProductStateInfo stateInfo;

			if (GetShopProductStateInfo(out stateInfo))
			{
				if (!stateInfo.CanBuyProduct() || !stateInfo.CanDisplayProduct())
				{
					WrapShopItemInfo wrappedInfo = Engine.Engine.Instance.ShopDataManager.GetShopItem(LinkTableID);
					ShopItemInfo info = wrappedInfo.Info.GetAvailableShopItemInfo();

					if (info != null)
					{
						return info;
					}
				}
			}
		}

		return this;
	}

	public bool IsSoldOut()
	{
		ServerLibrary.Packets.ShopProductStateInfo stateInfo;

		// A limit of zero or less is never reported as sold out. This check uses the adjusted
		// MaxPurchaseCount, so an event bonus can make an item buyable again.
		if (0 < MaxPurchaseCount && GetShopProductStateInfo(out stateInfo))
		{
			if (stateInfo.PurchaseState == ServerLibrary.Packets.ShopProductPurchaseState.SHOP_PRODUCT_STATE_OUT_OF_STOCK ||
			    stateInfo.PurchaseState == ServerLibrary.Packets.ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET)
				return true;
		}		

		return false;
	}


	public string GetPriceString()
	{
		// Non-cash products with a price of zero or less show the free text. Cash products never
		// do, even when Price is 0, because their displayed price comes from the CashPrice string.
		if (PurchaseType == PurchaseType.Free || ((PurchaseType != PurchaseType.Cash) && Price <= 0))
			return UIStringDatas.GetStringData(UIStringDatas.StringData.FreeOfCharge);
		
		if (this.PurchaseType == PurchaseType.Cash)
			return "\\" + this.CashPrice;
		
		return Util.GetCurrencyFormat(Price, false);
	}

	/// <summary>
	/// 구매가능횟수 정보 텍스트
	/// </summary>
	/// <returns></returns>
	public string GetBuyCountLimitInfoTxt()
	{
		string txt = GetCountLimitTxt();
		return UIStringDatas.GetStringData(UIStringDatas.StringData.ShopOkBuyCount, txt);
	}

	public string GetCountLimitTxt()
	{
		int buyCount = GetPurchaseCount();
		// Shows remaining over maximum, padded with spaces; with a maximum of 3 and 1 purchase
		// already made, this gives " 2/3 ".
		return string.Format(" {0}/{1} ", MaxPurchaseCount - buyCount, MaxPurchaseCount);
	}

	/// <summary>
	/// 구매 횟수를 얻어 온다
	/// </summary>
	/// <returns></returns>
	public int GetPurchaseCount()
	{
		ServerLibrary.Packets.ShopProductStateInfo statInfo;

		if (GetShopProductStateInfo(out statInfo))
		{
			return statInfo.PurchaseCount;
		}

		// Having no server state for the product counts as zero purchases.
		return 0;
	}

	/// <summary>
	/// 이벤트 정보를 가져온다
	/// </summary>
	/// <param name="element"></param>
	/// <returns></returns>
	public bool GetEventElementInfo(out EventInfoManager.Element element)
	{
		return Engine.Engine.Instance.EventInfoManager.FindShopEventInfo(ShopTableID, out element);
	}
	
	public bool GetShopProductStateInfo(out ShopProductStateInfo info)
	{
		return Engine.Engine.Instance.ShopDataManager.GetShopProductStateInfo(ShopTableID, out info);
	}
}

public class ShopTable
{
	/// <summary>
	/// CSV column headers. Some fields read a differently named column; for example, CashPrice
	/// comes from "AOS_Price", and PackageItemID comes from "Value_0".
	/// </summary>
	private const string _ShopTableID = "ShopTableID";
	private const string _RequireMinLv = "Require_Min_Lv";
	private const string _RequireMaxLv = "Require_Max_Lv";
	private const string _GrowthPackageMissionID = "GrowthPackageMissionID";
	private const string _PurchaseCountResetType = "PurchaseCountResetType";
	private const string _PurchaseCountResetValue_0 = "PurchaseCountResetValue_0";
	private const string _PurchaseCountResetValue_1 = "PurchaseCountResetValue_1";
	private const string _PurchaseCountResetValue_2 = "PurchaseCountResetValue_2";
	private const string _MaxPurchaseCount = "MaxPurchaseCount";
	private const string _PurchaseRestrictionType = "PurchaseRestrictionType";
	private const string _DisplayLevel = "Display_Level";
	private const string _Region_ID = "Region_ID";
	private const string _Purchase_Type = "Purchase_Type";
	private const string _Price = "Price";
	private const string _Cash_Price = "AOS_Price";
	private const string _IOS_Price_KRW = "IOS_Price_KRW";
	private const string _Tab_Group = "Tab_Group";
	private const string _Name_Txt = "Name_Txt";
	private const string _Desc_Txt = "Desc_Txt";
	private const string _Recommand_Txt = "Recommand_Txt";
	private const string _Icon_ID = "Icon_ID";
	private const string _Class_ID = "Class_ID";
	private const string _Link_ShopTableID = "Link_ShopTableID";
	private const string _TabName = "Tab_Name";
	private const string _ProductType = "Product_Type_0";
	private const string _ProductTypeValue = "Value_0";
	private const string _IsUnLocked = "Lock";
	private const string _AOSMarketID = "AOS_MarketProductID";
	private const string _IOSMarketID = "IOS_MarketProductID";
	private const string _Display_Flag = "Display_Flag";
	private const string _ProductCloseType = "ProductCloseType";
	private const string _ProductCloseValue = "ProductCloseValue";
	private const string _FixedTermProductTableID = "FixedTermProductTableID";
	private const string _Bonus_Text = "Bonus_Text";
	private const string _IsGooglePromoProduct = "IsGooglePromoProduct";
	private const string _GuideButton = "GuideButton";
	private const string _IsPet = "isPet";
	private const string _QuestionButton = "QuestionButton";
	private const string _DisplayOldClass = "Display_OldClass";



	/// <summary>
	/// Static lists and sets shared by all loads; they keep growing across calls until Clear is
	/// called.
	/// </summary>
	private static readonly List<WrapShopItemInfo> m_shopItemInfos = new List<WrapShopItemInfo>();
	private static readonly List<WrapShopItemInfo> m_guildShopItemInfos = new List<WrapShopItemInfo>();
	private static readonly List<WrapShopItemInfo> m_blackMarketShopItemInfos = new List<WrapShopItemInfo>();
	private static readonly List<WrapShopItemInfo> m_guildAgitShopItemInfos = new List<WrapShopItemInfo>();
	/// <summary>
	/// Product IDs from every shop table loaded so far; the HashSet drops duplicate IDs.
	/// </summary>
	private static readonly HashSet<string> m_googleProductIDs = new HashSet<string>();
	private static readonly HashSet<string> m_appleProductIDs = new HashSet<string>();

	public static string[] ColumnNames
	{
		get
		{
			// A new array is built on each access, so callers may modify it without affecting
			// other callers.
			return new[]
			{
				_ShopTableID,
				_RequireMinLv,
				_RequireMaxLv,
				_GrowthPackageMissionID,
				_PurchaseCountResetType,
				_PurchaseCountResetValue_0,
				_PurchaseCountResetValue_1,
				_PurchaseCountResetValue_2,
				_MaxPurchaseCount,
				_PurchaseRestrictionType,
				_DisplayLevel,
				_Region_ID,
				_Purchase_Type,
				_Price,
				_Cash_Price,
				_Tab_Group,
				_Name_Txt,
				_Desc_Txt,
				_Recommand_Txt,
				_Icon_ID,
				_Class_ID,
				_Link_ShopTableID,
				_TabName,
				_ProductType,
				_ProductTypeValue,
				_IsUnLocked,
				_AOSMarketID,
				_IOSMarketID,
				_Display_Flag,
				_ProductCloseType,
				_ProductCloseValue,
				_FixedTermProductTableID,
				_Bonus_Text,
				_IsGooglePromoProduct,
				_IOS_Price_KRW,
				_GuideButton,
				_IsPet,
				_QuestionButton,
				_DisplayOldClass
			};
		}
	}

	/// <summary>
	/// Rows are stored only in the ShopDataManager under ShopType.Normal. SetTabGroup runs after
	/// every row has been added, and Purchaser.InitInstance runs last, so the product ID sets that
	/// MakeShopItemInfo fills are complete by that time.
	/// </summary>
	public static void Load(Stream stream)
	{
		ShopDataManager shopManager = Engine.Engine.Instance.ShopDataManager;

		CSVData datas = CSVLoader.Load(stream);

		for(int i = 0;i < datas.RowCount;++i)
		{
			CSVRow row = datas.GetRow(i);

			ShopItemInfo info = MakeShopItemInfo(row);
			WrapShopItemInfo wrapInfo = new WrapShopItemInfo(info);

			// Button flags are read case-insensitively; "y" or "Y" means true, and a missing
			// column defaults to "N", which means false.
			wrapInfo.SetGuideButtonState(row.SafeGetString(_GuideButton, "N").ToUpper().Equals("Y"));
			wrapInfo.SetQuestionButtonState(row.SafeGetString(_QuestionButton, "N").ToUpper().Equals("Y"));

			shopManager.AddShopItemInfos(ShopType.Normal, wrapInfo);
		}

		//대표 상품 담기
		shopManager.SetTabGroup(ShopType.Normal);

		//인스턴스 초기화
		Purchaser.InitInstance();
	}

	/// <summary>
	/// Same per-row parsing as Load, but each item is also kept in the static guild list, and no
	/// purchaser initialisation follows.
	/// </summary>
	public static void LoadGuildShop(Stream stream)
	{
		ShopDataManager shopManager = Engine.Engine.Instance.ShopDataManager;
		CSVData datas = CSVLoader.Load(stream);

		for (int i = 0; i < datas.RowCount; ++i)
		{
			CSVRow row = datas.GetRow(i);
			ShopItemInfo info = MakeShopItemInfo(row);
			WrapShopItemInfo wrapInfo = new WrapShopItemInfo(info);

			wrapInfo.SetGuideButtonState(row.SafeGetString(_GuideButton, "N").ToUpper().Equals("Y"));
			wrapInfo.SetQuestionButtonState(row.SafeGetString(_QuestionButton, "N").ToUpper().Equals("Y"));

			m_guildShopItemInfos.Add(wrapInfo);
			shopManager.AddShopItemInfos(ShopType.Guild, wrapInfo);
		}

		//대표 상품 담기
		shopManager.SetTabGroup(ShopType.Guild);
	}


	/// <summary>
	/// Same pattern as LoadGuildShop, but for the black market list and ShopType.BlackMarket.
	/// </summary>
	public static void LoadBlackMarket(Stream stream)
	{
		ShopDataManager shopManager = Engine.Engine.Instance.ShopDataManager;
		CSVData datas = CSVLoader.Load(stream);

		for (int i = 0; i < datas.RowCount; ++i)
		{
			CSVRow row = datas.GetRow(i);

			ShopItemInfo info = MakeShopItemInfo(row);
			WrapShopItemInfo wrapInfo = new WrapShopItemInfo(info);

			wrapInfo.SetGuideButtonState(row.SafeGetString(_GuideButton, "N").ToUpper().Equals("Y"));
			wrapInfo.SetQuestionButtonState(row.SafeGetString(_QuestionButton, "N").ToUpper().Equals("Y"));

			m_blackMarketShopItemInfos.Add(wrapInfo);
			shopManager.AddShopItemInfos(ShopType.BlackMarket, wrapInfo);
		}

		//대표 상품 담기
		shopManager.SetTabGroup(ShopType.BlackMarket);
	}

	/// <summary>
	/// Guild agit items are kept only in the static list here and are not passed to the
	/// ShopDataManager; they are reached through GetGuildAgitItemInfo.
	/// </summary>
	public static void LoadGuildAgitShop(MemoryStream stream)
	{
		CSVData datas = CSVLoader.Load(stream);

		for (int i = 0; i < datas.RowCount; ++i)
		{
			CSVRow row = datas.GetRow(i);
			ShopItemInfo info = MakeShopItemInfo(row);
			WrapShopItemInfo wrapInfo = new WrapShopItemInfo(info);

			wrapInfo.SetGuideButtonState(row.SafeGetString(_GuideButton, "N").ToUpper().Equals("Y"));
			wrapInfo.SetQuestionButtonState(row.SafeGetString(_QuestionButton, "N").ToUpper().Equals("Y"));

			m_guildAgitShopItemInfos.Add(wrapInfo);
		}
	}

	public static WrapShopItemInfo GetGuildAgitItemInfo(int shopTableID)
	{
		// List.Find returns null when no loaded agit item has this ID.
		return m_guildAgitShopItemInfos.Find(x => x.Info.ShopTableID == shopTableID);
	}

	/// <summary>
	/// Columns read with SafeGet fall back to the given default when they are absent, while the
	/// others are read with plain Get calls. As a side effect, the row's store product IDs are
	/// recorded for whichever shop is being loaded.
	/// </summary>
	private static ShopItemInfo MakeShopItemInfo(CSVRow row)
	{
		PurchaseType purchaseType = row.GetEnum<PurchaseType>(_Purchase_Type);
		int tabGroup = row.GetInt(_Tab_Group);
		string aosMarketID = row.GetString(_AOSMarketID);
		string iosMarketID = row.GetString(_IOSMarketID);
		int linkTableID = row.GetInt(_Link_ShopTableID);

		ShopItemInfo info = new ShopItemInfo(
			row.GetInt(_ShopTableID),
			row.GetInt(_RequireMinLv),
			row.GetInt(_RequireMaxLv),
			row.GetInt(_GrowthPackageMissionID),
			row.SafeGetEnum<PurchaseCountResetType>(_PurchaseCountResetType, PurchaseCountResetType.None),
			row.GetInt(_PurchaseCountResetValue_0),
			row.GetInt(_PurchaseCountResetValue_1),
			row.GetInt(_PurchaseCountResetValue_2),
			row.GetInt(_MaxPurchaseCount),
			row.SafeGetEnum<PurchaseRestrictionType>(_PurchaseRestrictionType, PurchaseRestrictionType.None),
			row.GetString(_DisplayLevel),
			row.GetInt(_Region_ID),
			purchaseType,
			row.GetInt(_Price),
            row.SafeGetString(_Cash_Price, "0"),
			tabGroup,
			row.GetString(_Name_Txt),
			row.GetString(_Desc_Txt),
			row.SafeGetString(_Recommand_Txt, string.Empty),
			row.GetString(_Icon_ID),
			row.GetInt(_Class_ID),
			linkTableID,
			row.GetString(_TabName),
			row.GetEnum<ProductType>(ShopTable._ProductType),
			row.GetInt(ShopTable._ProductTypeValue),
			row.GetInt(_IsUnLocked),
			aosMarketID,
			iosMarketID,
			row.SafeGetString(_Display_Flag, "N").ToUpper().Equals("Y"),
			
			row.SafeGetEnum<ProductCloseType>(_ProductCloseType, ProductCloseType.None),
			row.GetInt(_ProductCloseValue),
			row.GetInt(_FixedTermProductTableID),
			row.SafeGetString(_Bonus_Text, null),
			row.SafeGetString(_IsGooglePromoProduct, "N").ToUpper().Equals("Y"),
			row.SafeGetString(_IOS_Price_KRW, "0"),
			row.SafeGetString(_IsPet, "N").ToUpper().Equals("Y"),
			row.SafeGetString(_DisplayOldClass, "N").ToUpper().Equals("Y"));



		if (!string.IsNullOrEmpty(aosMarketID))
		{
			// Every non-empty Google ID is recorded, including those of promotion-only products.
			m_googleProductIDs.Add(aosMarketID);
		}

		//프로모션 전용 상품은 빼고 넣음
		if (!string.IsNullOrEmpty(iosMarketID) && !info.IsGooglePromoProduct)
		{
			m_appleProductIDs.Add(iosMarketID);
		}

		return info;
	}

	/// <summary>
	/// 구글 마켓 상점에 등록할 상품 정보들을 가져온다
	/// </summary>
	/// <returns></returns>
	public static IEnumerable<string> GetGoogleProductIDs()
	{
		// Returns the live set itself, so later loads or a Clear call change what the caller sees.
		return m_googleProductIDs;
	}

	/// <summary>
	/// 애플 마켓 상점에 등록할 상품 정보들을 가져온다
	/// </summary>
	/// <returns></returns>
	public static IEnumerable<string> GetAppleProductIDs()
	{
		// Returns the live set itself, which excludes the iOS IDs of Google promotion products.
		return m_appleProductIDs;
	}

	/// <summary>
	/// 무료 상품 정보
	/// </summary>
	/// <returns></returns>
	private static WrapShopItemInfo FreeShopItemInfo(PurchaseType type)
	{
		// Returns the first normal-shop entry whose purchase type matches, in list order, or null
		// if none matches.
		for(var i = 0;i < m_shopItemInfos.Count;++i)
		{
			if (m_shopItemInfos[i].Info.PurchaseType == type)
				return m_shopItemInfos[i];
		}

		return null;
	}

	/// <summary>
	/// Empties only the static collections held by this class; it does not change the
	/// ShopDataManager's contents.
	/// </summary>
	public static void Clear()
	{
		m_blackMarketShopItemInfos.Clear();
		m_guildShopItemInfos.Clear();
		m_shopItemInfos.Clear();
		m_guildAgitShopItemInfos.Clear();
		m_googleProductIDs.Clear();
		m_appleProductIDs.Clear();
	}

}
