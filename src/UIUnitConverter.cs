/*
 * Turns game values (second counts, prices, reward, product and mail types, class ids, grades,
 * colours and map keys) into the strings, sprite names, colours and view objects the UI displays.
 * Most methods are plain lookups over enums, localized text from UIStringDatas and static tables
 * such as PackageItemTable. Some read live state through Engine.Instance: currency balances,
 * player level and the local player slots. GetMapCategoryName can also write the shared
 * WorldMapCategorySelector.NowShowType before reading it. Package-style rewards pass through
 * ProductTypeToString, which fills a PackageItemDisplayData whose MakeString joins the parts in a
 * chosen layout. Gacha display is two steps: the ...ToGachaTypeInfo methods build GachaResult
 * arrays, and ItemInfoToGachaRendererData turns each result into a GachaData.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// The class must stay static and top-level because ProductTypeToString and ProductTypeToIcon are
/// declared as extension methods on ProductType.
/// </summary>
public static class UIUnitConverter
{
	/// <summary>
	/// Holds the separate display parts of one reward so the same item can be rendered in several
	/// layouts by MakeString. Fields left unset stay null, and MakeStringData skips null parts.
	/// </summary>
	public class PackageItemDisplayData
	{
		public string Name;

		/// <summary>
		/// Zero means "no count": MakeString then drops the "xN" part entirely instead of printing
		/// "x0".
		/// </summary>
		public int RewardCount;

		public string RewardGrade;

		public string RewardLevel;

		/// <summary>
		/// DisplayGrade and DisplayName are set only for SelectedItem products, and MakeString does
		/// not read either of them.
		/// </summary>
		public string DisplayGrade;

		public string DisplayName;

		/// <summary>
		/// Picks which parts to show and whether they are joined by spaces or by newlines, then
		/// delegates the joining to MakeStringData. The count part is "x" followed by RewardCount,
		/// or empty when the count is zero.
		/// </summary>
		public string MakeString(PackageItemNameDiplayType type)
		{
			string text = string.Empty;
			switch (type)
			{
			case PackageItemNameDiplayType.GradeNameCountLevel:
				// Example: RewardGrade "S", Name "Sword", RewardCount 3 and RewardLevel "Lv.10"
				// give "S Sword x3 Lv.10". The LineChange variant below puts each part on its own
				// line instead.
				return MakeStringData(new string[4]
				{
					RewardGrade,
					Name,
					(RewardCount != 0) ? ("x" + RewardCount) : string.Empty,
					RewardLevel
				}, false);
			case PackageItemNameDiplayType.GradeNameCountLevelLineChange:
				return MakeStringData(new string[4]
				{
					RewardGrade,
					Name,
					(RewardCount != 0) ? ("x" + RewardCount) : string.Empty,
					RewardLevel
				}, true);
			case PackageItemNameDiplayType.NameCount:
				return MakeStringData(new string[2]
				{
					Name,
					(RewardCount != 0) ? ("x" + RewardCount) : string.Empty
				}, false);
			// Returns Name as stored, so this layout can yield null where the others yield an
			// empty string.
			case PackageItemNameDiplayType.OnlyName:
				return Name;
			case PackageItemNameDiplayType.NameCountLineChange:
				return MakeStringData(new string[2]
				{
					Name,
					(RewardCount != 0) ? ("x" + RewardCount) : string.Empty
				}, true);
			// Any enum value not listed above produces an empty string.
			default:
				return text;
			}
		}

		/// <summary>
		/// Concatenates the non-empty entries in array order and skips null or empty ones. A
		/// separator, either a space or "\n", is written before every kept entry at an index above
		/// 0.
		/// </summary>
		private string MakeStringData(string[] data, bool isLineChangeType)
		{
			string text = string.Empty;
			for (int i = 0; i < data.Length; i++)
			{
				if (!string.IsNullOrEmpty(data[i]))
				{
					// The test is on the array index, not on whether text is still empty. So when
					// element 0 is empty, for example with no grade, the result starts with the
					// separator.
					if (i == 0)
					{
						text += data[i];
						continue;
					}
					text = ((!isLineChangeType) ? (text + " " + data[i]) : (text + "\n" + data[i]));
				}
			}
			return text;
		}
	}

	/// <summary>
	/// The reward-to-string helpers below use GradeNameCountLevel. The numeric values are explicit,
	/// so changing them changes what any stored or cast integers mean.
	/// </summary>
	public enum PackageItemNameDiplayType
	{
		GradeNameCountLevel = 0,
		GradeNameCountLevelLineChange = 1,
		OnlyName = 2,
		NameCount = 3,
		NameCountLineChange = 4
	}

	/// <summary>
	/// Formats a second count as "mm:ss" and pads each part to two digits. Minutes are not wrapped
	/// into hours, so past 99 minutes the minute part grows to three digits. If TIME_SECONDS_MINUTE
	/// is 60, 125 gives "02:05".
	/// </summary>
	public static string SecondsToTime(int sec)
	{
		int minutes = sec / GlobalDefine.TIME_SECONDS_MINUTE;
		int seconds = sec % GlobalDefine.TIME_SECONDS_MINUTE;
		string minuteText = ((minutes >= 10) ? minutes.ToString() : ("0" + minutes));
		string secondText = ((seconds >= 10) ? seconds.ToString() : ("0" + seconds));
		return minuteText + ":" + secondText;
	}

	/// <summary>
	/// Works within one day, because hours are taken after sec % 86400 and whole days are dropped.
	/// The hour part is shown only when it is above zero. If TIME_SECONDS_MINUTE is 60, 3725 gives
	/// "01:02:05" and 125 gives "02:05".
	/// </summary>
	public static string SecondsToTimeIncludeHour(int sec)
	{
		int hours = sec % 86400 / 3600;
		int minutes = sec % 86400 % 3600 / GlobalDefine.TIME_SECONDS_MINUTE;
		int seconds = sec % GlobalDefine.TIME_SECONDS_MINUTE;
		string hourText = ((hours >= 10) ? hours.ToString() : ("0" + hours));
		string minuteText = ((minutes >= 10) ? minutes.ToString() : ("0" + minutes));
		string secondText = ((seconds >= 10) ? seconds.ToString() : ("0" + seconds));
		string timeText = string.Empty;
		if (hours > 0)
		{
			timeText = timeText + hourText + ":";
		}
		timeText = timeText + minuteText + ":";
		return timeText + secondText;
	}

	/// <summary>
	/// Formats as "hh:mm" within one day, with both parts padded to two digits and seconds
	/// discarded. For example, 90000 seconds leaves 3600 after the day modulus, which gives hour
	/// "01".
	/// </summary>
	public static string SecondsToHourAndMinuts(int sec)
	{
		int hours = sec % 86400 / 3600;
		int minutes = sec % 86400 % 3600 / GlobalDefine.TIME_SECONDS_MINUTE;
		string hourText = ((hours >= 10) ? hours.ToString() : ("0" + hours));
		string minuteText = ((minutes >= 10) ? minutes.ToString() : ("0" + minutes));
		return hourText + ":" + minuteText;
	}

	/// <summary>
	/// Splits milliseconds into minutes, seconds and a remainder. The remainder is appended
	/// unpadded, so 65007 ms gives "01:05.7" when TIME_SECONDS_MINUTE is 60, and 70 ms shows as
	/// ".70".
	/// </summary>
	public static string ConvertMilliseconds(int millisec)
	{
		int totalSeconds = millisec / 1000;
		int milliseconds = millisec % 1000;
		int minutes = totalSeconds / GlobalDefine.TIME_SECONDS_MINUTE;
		int seconds = totalSeconds % GlobalDefine.TIME_SECONDS_MINUTE;
		string minuteText = ((minutes >= 10) ? minutes.ToString() : ("0" + minutes));
		string secondText = ((seconds >= 10) ? seconds.ToString() : ("0" + seconds));
		return minuteText + ":" + secondText + "." + milliseconds;
	}

	/// <summary>
	/// The "##,###" custom format adds culture group separators and prints nothing for zero. For
	/// example, 1234567 gives "1,234,567" under a comma-grouping culture, while 0 gives an empty
	/// string.
	/// </summary>
	public static string PriceConverter(PurchaseType type, int cost)
	{
		string text = "\\";
		string text2 = string.Empty;
		if (type != PurchaseType.Cash)
		{
			// Only Cash prices get the leading backslash prefix; every other currency returns the
			// bare formatted number.
			return cost.ToString("##,###");
		}
		return text + cost.ToString("##,###");
	}

	/// <summary>
	/// Builds a day, hour and minute phrase from the localized unit suffixes. Seconds never appear,
	/// so anything under one minute returns an empty string. With returnBigData set, the method
	/// returns right after the first non-zero unit. For example, 90061 gives just the day part,
	/// because 90061 / 86400 is 1.
	/// </summary>
	public static string SecondToDays(int sec, bool returnBigData = false)
	{
		int days = sec / 86400;
		int hours = sec % 86400 / 3600;
		int minutes = sec % 86400 % 3600 / GlobalDefine.TIME_SECONDS_MINUTE;
		string timeText = string.Empty;
		if (days != 0)
		{
			timeText = timeText + days + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetDayMode1) + " ";
			// With returnBigData set, only the largest unit is shown, followed by a trailing
			// space.
			if (returnBigData)
			{
				return timeText;
			}
		}
		if (hours != 0)
		{
			timeText = timeText + ((hours >= 10) ? hours.ToString() : ("0" + hours)) + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetHourMode1) + " ";
			if (returnBigData)
			{
				return timeText;
			}
		}
		if (minutes != 0)
		{
			// A negative minute value, which comes from a negative input, is shown as "01".
			int shownMinutes = ((minutes < 0) ? 1 : minutes);
			timeText = timeText + ((shownMinutes >= 10) ? shownMinutes.ToString() : ("0" + shownMinutes)) + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetMinMode1);
		}
		return timeText;
	}

	/// <summary>
	/// Covers hours, minutes and seconds within one day; whole days are dropped by the 86400
	/// modulus. Once a larger unit has been written, hasLargerUnit forces every smaller unit to be
	/// written too, as a two-digit value. If TIME_SECONDS_MINUTE is 60, 3725 becomes hours 1,
	/// minutes 02 and seconds 05.
	/// </summary>
	public static string TimeToKorLanguage(int sec, bool returnBigData = false)
	{
		int hours = sec % 86400 / 3600;
		int minutes = sec % 86400 % 3600 / GlobalDefine.TIME_SECONDS_MINUTE;
		int seconds = sec % 86400 % 3600 % GlobalDefine.TIME_SECONDS_MINUTE;
		bool hasLargerUnit = false;
		string timeText = string.Empty;
		if (hours > 0)
		{
			hasLargerUnit = true;
			timeText = timeText + hours + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetHourMode1);
			// With returnBigData set, an exact number of hours returns the hour part alone.
			// Otherwise the method falls through and returns after the minute part.
			if (returnBigData && minutes == 0)
			{
				return timeText;
			}
		}
		// Minutes are printed when hours were printed even if they are zero, so 3605 seconds keeps
		// a "00" minute part between hours and seconds.
		if (hasLargerUnit || minutes > 0)
		{
			hasLargerUnit = true;
			timeText = timeText + minutes.ToString("d2") + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetMinMode1);
			if (returnBigData)
			{
				return timeText;
			}
		}
		if (hasLargerUnit || seconds > 0)
		{
			hasLargerUnit = true;
			timeText = timeText + seconds.ToString("d2") + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);
		}
		// For zero or negative input none of the unit branches run, because each requires a
		// positive value. The result is therefore just "00" followed by the second suffix.
		if (sec <= 0)
		{
			timeText = timeText + "00" + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);
		}
		return timeText;
	}

	/// <summary>
	/// Treats sec as seconds since the Unix epoch shifted forward by nine hours, then shows only
	/// the month and the day, each followed by its localized suffix.
	/// </summary>
	public static string SecondToDateConverter(int sec)
	{
		string empty = string.Empty;
		DateTime d = new DateTime(1970, 1, 1, 9, 0, 0);
		d = d.AddSeconds(sec);
		return string.Concat(d.Month, UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetMonthMode2), " ", d.Day, UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetDayMode2));
	}

	/// <summary>
	/// Maps a currency to its icon sprite name. Any other type, Cash included, yields an empty
	/// string.
	/// </summary>
	public static string PurchaseTypeToIconImageString(PurchaseType type)
	{
		if (type == PurchaseType.Gem)
		{
			return "GemIcon";
		}
		if (type == PurchaseType.Gold)
		{
			return "GoldIcon";
		}
		if (type == PurchaseType.HonorPoint)
		{
			return "HonorIcon";
		}
		if (type == PurchaseType.GuildPoint)
		{
			return "Guild_Point";
		}
		if (type == PurchaseType.GuildGold)
		{
			return "Guild_Gold";
		}
		if (type == PurchaseType.Akkad)
		{
			return "akkad_icon";
		}
		return string.Empty;
	}

	/// <summary>
	/// Seal type 0 accepts Flame, 1 accepts Frost or Freezing, 2 accepts Electric, and 3 accepts
	/// every buff. Any other seal type returns false.
	/// </summary>
	public static bool CheckSealEffectEnable(int sealEffectType, BuffAttribute buffType)
	{
		bool result = false;
		switch (sealEffectType)
		{
		case 0:
			if (buffType == BuffAttribute.Flame)
			{
				result = true;
			}
			break;
		case 1:
			if (buffType == BuffAttribute.Frost || buffType == BuffAttribute.Freezing)
			{
				result = true;
			}
			break;
		case 2:
			if (buffType == BuffAttribute.Electric)
			{
				result = true;
			}
			break;
		case 3:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns four flags, one for each of Element1 to Element4 in that order. Each slot's final
	/// value comes from CheckValue with that element's currency and price.
	/// </summary>
	public static bool[] PurchaseEnable(StageBlessInfo info)
	{
		bool[] array = new bool[4];
		if (info.Element1.Icon == string.Empty)
		{
			array[0] = false;
		}
		array[0] = CheckValue(info.Element1.PurchaseType, info.Element1.Price);
		if (info.Element2.Icon == string.Empty)
		{
			array[1] = false;
		}
		array[1] = CheckValue(info.Element2.PurchaseType, info.Element2.Price);
		if (info.Element3.Icon == string.Empty)
		{
			array[2] = false;
		}
		array[2] = CheckValue(info.Element3.PurchaseType, info.Element3.Price);
		if (info.Element4.Icon == string.Empty)
		{
			array[3] = false;
		}
		array[3] = CheckValue(info.Element4.PurchaseType, info.Element4.Price);
		return array;
	}

	/// <summary>
	/// Package items take their icon URL from PackageItemTable, and a missing id yields an empty
	/// string. Reward types not listed here, such as GuildPoint, also return empty.
	/// </summary>
	public static string MissionRewardTypeToIcon(RewardType type, int reward)
	{
		string result = string.Empty;
		switch (type)
		{
		case RewardType.Gold:
			result = "shop_gold_1";
			break;
		case RewardType.Gem:
			result = "shop_gem_1";
			break;
		case RewardType.HonorPoint:
			result = "HonorIcon";
			break;
		case RewardType.Ticket:
			result = "shop_storyticket_1";
			break;
		case RewardType.Exp:
			result = "XpIcon";
			break;
		case RewardType.PackageItem:
			result = ((PackageItemTable.Get(reward) == null) ? string.Empty : PackageItemTable.Get(reward).IconURL);
			break;
		case RewardType.Akkad:
			result = "Akkad";
			break;
		}
		return result;
	}

	/// <summary>
	/// Plain currencies return the localized name followed by " x", and the caller appends the
	/// amount. Package items return the full grade, name, count and level text from
	/// ProductTypeToString and MakeString.
	/// </summary>
	public static string MissionRewardTypeToString(RewardType type, int value)
	{
		string result = string.Empty;
		switch (type)
		{
		case RewardType.Gold:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold) + " x";
			break;
		case RewardType.Gem:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.Gem) + " x";
			break;
		case RewardType.HonorPoint:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint) + " x";
			break;
		case RewardType.Ticket:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket) + " x";
			break;
		case RewardType.PackageItem:
			if (PackageItemTable.Get(value) != null)
			{
				PackageItemDisplayData packageItemDisplayData = ProductTypeToString(ProductType.PackageItem, value);
				// Forces the count to at least 1, so a package with no display count still shows
				// "x1" here. RewardTypeToNameString does not do this.
				if (packageItemDisplayData.RewardCount <= 0)
				{
					packageItemDisplayData.RewardCount = 1;
				}
				result = packageItemDisplayData.MakeString(PackageItemNameDiplayType.GradeNameCountLevel);
			}
			else
			{
				result = string.Empty;
			}
			break;
		case RewardType.Akkad:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.Akkad) + " x";
			break;
		}
		return result;
	}

	/// <summary>
	/// Same routing as MissionRewardTypeToString but without the trailing " x". For package items
	/// the count is not forced, so a zero DisplayCount is left out of the text.
	/// </summary>
	public static string RewardTypeToNameString(RewardType type, int value)
	{
		switch (type)
		{
		case RewardType.Gold:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
		case RewardType.Gem:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Gem);
		case RewardType.HonorPoint:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint);
		case RewardType.Ticket:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket);
		case RewardType.PackageItem:
			if (PackageItemTable.Get(value) != null)
			{
				PackageItemDisplayData packageItemDisplayData = ProductTypeToString(ProductType.PackageItem, value);
				return packageItemDisplayData.MakeString(PackageItemNameDiplayType.GradeNameCountLevel);
			}
			return string.Empty;
		case RewardType.Akkad:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Akkad);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Package items show the table's StackCount. The lookup result is used directly, so the id
	/// must exist in PackageItemTable.
	/// </summary>
	public static string GetRewardCountString(RewardType rewardType, int reward)
	{
		string empty = string.Empty;
		if (rewardType == RewardType.PackageItem)
		{
			return "x" + PackageItemTable.Get(reward).StackCount;
		}
		// Currency rewards get an "x" prefix, and any other type gets the bare number. Because of
		// the "##,###" format, a zero reward prints as just "x" or as an empty string.
		if (rewardType == RewardType.Gem || rewardType == RewardType.Gold || rewardType == RewardType.Ticket || rewardType == RewardType.Akkad || rewardType == RewardType.HonorPoint)
		{
			return "x" + reward.ToString("##,###");
		}
		return reward.ToString("##,###");
	}

	/// <summary>
	/// Fills only the PackageItemDisplayData fields that each product type supplies; the rest stay
	/// null or zero. Currency products use value as the amount. The table-backed products use value
	/// as a table id.
	/// </summary>
	public static PackageItemDisplayData ProductTypeToString(this ProductType type, int value)
	{
		PackageItemDisplayData packageItemDisplayData = new PackageItemDisplayData();
		switch (type)
		{
		case ProductType.Gold:
			packageItemDisplayData.Name = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
			packageItemDisplayData.RewardCount = value;
			break;
		case ProductType.Gem:
			packageItemDisplayData.Name = UIStringDatas.GetStringData(UIStringDatas.StringData.Gem);
			packageItemDisplayData.RewardCount = value;
			break;
		case ProductType.HonorPoint:
			packageItemDisplayData.Name = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint);
			packageItemDisplayData.RewardCount = value;
			break;
		case ProductType.Ticket:
			packageItemDisplayData.Name = UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket);
			packageItemDisplayData.RewardCount = value;
			break;
		case ProductType.Akkad:
			packageItemDisplayData.Name = UIStringDatas.GetStringData(UIStringDatas.StringData.Akkad);
			packageItemDisplayData.RewardCount = value;
			break;
		case ProductType.PackageItem:
		{
			PackageItemInfo packageItemInfo = PackageItemTable.Get(value);
			packageItemDisplayData.Name = ((packageItemInfo != null) ? packageItemInfo.UIDiaplayName : string.Empty);
			packageItemDisplayData.RewardGrade = ((packageItemInfo != null) ? packageItemInfo.DisplayGrade : string.Empty);
			// A missing package id still yields a count of 1 with empty name, grade and level. The
			// LevelPackageItem branch below defaults its count to 0 instead.
			packageItemDisplayData.RewardCount = ((packageItemInfo != null) ? packageItemInfo.DisplayCount : 1);
			packageItemDisplayData.RewardLevel = ((packageItemInfo != null) ? packageItemInfo.DisplayLevel : string.Empty);
			break;
		}
		case ProductType.LevelPackageItem:
		{
			LevelPackageItemInfo levelPackageItemInfo = LevelPackageItemTable.Get(value);
			packageItemDisplayData.Name = ((levelPackageItemInfo != null) ? levelPackageItemInfo.Name : string.Empty);
			packageItemDisplayData.RewardGrade = ((levelPackageItemInfo != null) ? levelPackageItemInfo.DisplayGrade : string.Empty);
			packageItemDisplayData.RewardCount = ((levelPackageItemInfo != null) ? levelPackageItemInfo.StackCount : 0);
			packageItemDisplayData.RewardLevel = ((levelPackageItemInfo != null) ? levelPackageItemInfo.DisplayLevel : string.Empty);
			break;
		}
		// The SelectedItem, SelectedRune and AccessoriesSelect branches use their lookup results
		// without a null check, so value must be a valid id in the matching table.
		case ProductType.SelectedItem:
		{
			SelectedItemInfo selectedItemInfo = SelectedItemTable.Get(value);
			packageItemDisplayData.Name = selectedItemInfo.m_desc;
			packageItemDisplayData.DisplayGrade = selectedItemInfo.m_uiDisplayGrade;
			packageItemDisplayData.DisplayName = selectedItemInfo.m_uiDisplayName;
			break;
		}
		case ProductType.SelectedRune:
		{
			SelectedRuneInfo selectedRuneInfo = SelectedRuneTable.Get(value);
			packageItemDisplayData.Name = selectedRuneInfo.m_desc;
			break;
		}
		case ProductType.AccessoriesSelect:
		{
			AccessoriesSelectInfo accessoriesSelectInfo = AccessoriesSelectTable.Get(value);
			packageItemDisplayData.Name = accessoriesSelectInfo.Desc;
			break;
		}
		}
		return packageItemDisplayData;
	}

	/// <summary>
	/// Resolves the sprite or icon URL for a product. Table-backed types return an empty string
	/// when their own lookup finds nothing.
	/// </summary>
	public static string ProductTypeToIcon(this ProductType type, int value)
	{
		switch (type)
		{
		case ProductType.Gold:
			return "shop_gold_1";
		case ProductType.Gem:
			return "shop_gem_1";
		case ProductType.Ticket:
			return "shop_storyticket_1";
		case ProductType.HonorPoint:
			return "HonorIcon";
		case ProductType.Akkad:
			return "Akkad";
		case ProductType.PackageItem:
		{
			PackageItemInfo packageItemInfo = PackageItemTable.Get(value);
			if (packageItemInfo == null)
			{
				return string.Empty;
			}
			return packageItemInfo.IconURL;
		}
		case ProductType.LevelPackageItem:
		{
			LevelPackageItemInfo levelPackageItemInfo = LevelPackageItemTable.Get(value);
			if (levelPackageItemInfo == null)
			{
				return string.Empty;
			}
			// A level package shows the icon of whichever package item matches the player's
			// current level. The id that GetCurrentPackageItemID resolves must exist in
			// PackageItemTable, because its IconURL is read without a check.
			int tableID = levelPackageItemInfo.GetCurrentPackageItemID(Engine.Instance.PlayerInfo.Level.RawValue);
			PackageItemInfo currentPackageItemInfo = PackageItemTable.Get(tableID);
			return currentPackageItemInfo.IconURL;
		}
		case ProductType.AccessoriesSelect:
			return "shop_accessory_select_ss";
		case ProductType.SelectedItem:
		{
			SelectedItemInfo selectedItemInfo = SelectedItemTable.Get(value);
			if (selectedItemInfo == null)
			{
				return string.Empty;
			}
			return selectedItemInfo.m_iconID;
		}
		case ProductType.SelectedRune:
		{
			SelectedRuneInfo selectedRuneInfo = SelectedRuneTable.Get(value);
			if (selectedRuneInfo == null)
			{
				return string.Empty;
			}
			return selectedRuneInfo.m_iconID;
		}
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Unlike MissionRewardTypeToIcon, this map includes GuildPoint and has no entry for Exp or
	/// Akkad, which therefore return an empty string.
	/// </summary>
	public static string GetSpriteNameByMissionRewardInfo(RewardType type, int packageItemId)
	{
		switch (type)
		{
		case RewardType.Gold:
			return "shop_gold_1";
		case RewardType.Gem:
			return "shop_gem_1";
		case RewardType.HonorPoint:
			return "HonorIcon";
		case RewardType.Ticket:
			return "shop_storyticket_1";
		case RewardType.GuildPoint:
			return "Guild_Point";
		case RewardType.PackageItem:
		{
			PackageItemInfo packageItemInfo = PackageItemTable.Get(packageItemId);
			if (packageItemInfo != null)
			{
				return packageItemInfo.IconURL;
			}
			break;
		}
		}
		return string.Empty;
	}

	/// <summary>
	/// An element is affordable only for Gold, Gem or HonorPoint when the current balance is at
	/// least the price. An equal balance counts as affordable, and any other currency returns
	/// false.
	/// </summary>
	private static bool CheckValue(PurchaseType type, int price)
	{
		if (type == PurchaseType.Gold && Engine.Instance.InventoryManager.CurrentGold.RawValue >= price)
		{
			return true;
		}
		if (type == PurchaseType.Gem && Engine.Instance.InventoryManager.CurrentGem.RawValue >= price)
		{
			return true;
		}
		if (type == PurchaseType.HonorPoint && Engine.Instance.InventoryManager.CurrentHonor >= price)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// For Gold, Gem and HonorPoint, data.Value is an amount. For Item and Stack_Item it is a table
	/// id whose info supplies the grade and icon. Other gacha types keep grade None and an empty
	/// icon.
	/// </summary>
	public static GachaData ItemInfoToGachaRendererData(GachaResult data)
	{
		GradeType itemGrade = GradeType.None;
		string iconSprite = string.Empty;
		int itemCount = 0;
		GachaData gachaData = new GachaData();
		if (data.GachaType == GachaType.Gold)
		{
			iconSprite = "MoneyButtonImage";
			itemCount = data.Value;
		}
		else if (data.GachaType == GachaType.Item)
		{
			// The looked-up item info is used directly, so the id must exist in the item table.
			ItemInfo itemInfo = ItemTable.GetItemInfo(new ItemTableID(data.Value));
			itemGrade = itemInfo.Grade;
			iconSprite = itemInfo.IconID;
			gachaData.itemInfo = itemInfo;
		}
		else if (data.GachaType == GachaType.Stack_Item)
		{
			StackItemInfo info = StackItemTable.GetInfo(new StackItemTableID(data.Value));
			itemGrade = info.Grade;
			iconSprite = info.IconID;
			gachaData.stackItemInfo = info;
		}
		else if (data.GachaType == GachaType.Gem)
		{
			itemGrade = GradeType.None;
			itemCount = data.Value;
			iconSprite = "shop_gem_1";
		}
		else if (data.GachaType == GachaType.HonorPoint)
		{
			itemGrade = GradeType.None;
			itemCount = data.Value;
			iconSprite = "HonorIcon";
		}
		// itemGroupIndex receives the raw Value in every case, whether that is an amount or a
		// table id.
		gachaData.gachaType = data.GachaType;
		gachaData.iconURL = iconSprite;
		gachaData.itemGrade = itemGrade;
		gachaData.number = itemCount;
		gachaData.itemGroupIndex = data.Value;
		// A non-zero StackCount, which StackItemTableIDToGachaTypeInfo sets, overrides the number.
		// This is the only way item entries get a count, since they otherwise keep 0.
		if (data.StackCount != 0)
		{
			gachaData.number = data.StackCount;
		}
		return gachaData;
	}

	/// <summary>
	/// Builds the minimal GachaData for an equipment item. number keeps its default because no
	/// count is assigned.
	/// </summary>
	public static GachaData ItemToGachaData(ItemInfo item)
	{
		return new GachaData
		{
			gachaType = GachaType.Item,
			itemGrade = item.Grade,
			itemInfo = item,
			iconURL = item.IconID
		};
	}

	/// <summary>
	/// Same result as the ItemInfo overload, using the item's Info, which must be non-null.
	/// </summary>
	public static GachaData ItemToGachaData(ServerLibrary.Packets.InventoryItem item)
	{
		GachaData gachaData = new GachaData();
		ItemInfo info = item.Info;
		gachaData.gachaType = GachaType.Item;
		gachaData.itemGrade = item.Info.Grade;
		gachaData.itemInfo = info;
		gachaData.iconURL = info.IconID;
		return gachaData;
	}

	public static GachaData ItemToGachaData(ServerLibrary.Packets.StackInventoryItem item)
	{
		GachaData gachaData = new GachaData();
		StackItemInfo info = item.Info;
		gachaData.gachaType = GachaType.Stack_Item;
		gachaData.itemGrade = item.Info.Grade;
		gachaData.stackItemInfo = info;
		gachaData.iconURL = info.IconID;
		return gachaData;
	}

	/// <summary>
	/// Type 0 becomes Gold and type 1 becomes Gem. Any other type leaves gachaType at its default
	/// while still storing the amount.
	/// </summary>
	public static GachaData GoodsToGachaData(int type, int value)
	{
		GachaData gachaData = new GachaData();
		if (type == 0)
		{
			gachaData.gachaType = GachaType.Gold;
		}
		if (type == 1)
		{
			gachaData.gachaType = GachaType.Gem;
		}
		gachaData.number = value;
		return gachaData;
	}

	/// <summary>
	/// Level 0 means there is no requirement: the flag is set to false, and the text is "Lv.1" for
	/// heir equipment or the localized no-limit text otherwise. Every non-zero level sets the flag
	/// to true.
	/// </summary>
	public static string RequireLvCheck(int itemLevel, int playerLevel, out bool type, ItemCategory itemCategory = ItemCategory.Equip)
	{
		if (itemLevel == 0)
		{
			type = false;
			if (itemCategory == ItemCategory.HeirEquip)
			{
				return "Lv.1";
			}
			return UIStringDatas.GetStringData(UIStringDatas.StringData.NoLimitLevel);
		}
		if (itemLevel > playerLevel)
		{
			type = true;
		}
		else
		{
			type = true;
		}
		string result = "Lv." + itemLevel;
		// Levels from 71 upward show the GurdianClass text instead of a number, so 50 gives
		// "Lv.50" while 71 gives that text.
		if (itemLevel >= 71)
		{
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass);
		}
		return result;
	}

	/// <summary>
	/// Strings up to length characters are returned unchanged. Longer ones keep length - 1
	/// characters plus "...", so length 5 and "abcdefg" give "abcd...".
	/// </summary>
	public static string StringOverLengthSkip(int length, string data)
	{
		if (data.Length <= length)
		{
			return data;
		}
		// length must be at least 1 when data is longer, since Substring(0, -1) throws. A null
		// data throws on the Length read above.
		return data.Substring(0, length - 1) + "...";
	}

	/// <summary>
	/// Looks up a map's title by its offset within the title array of the given display type.
	/// </summary>
	public static string GetMapCategoryName(int index, WorldMapDisplayType type)
	{
		int firstNormalCategory = 3001;
		int firstMapLevel = 1;
		// Any index below the first normal category rewrites the shared NowShowType to
		// NormalStage1, category 3001 and map level 1, and then uses that category. Callers that
		// read NowShowType afterwards see this change.
		if (index < firstNormalCategory)
		{
			WorldMapCategorySelector.NowShowType.MapDisplayType = WorldMapDisplayType.NormalStage1;
			WorldMapCategorySelector.NowShowType.MapInfoKey.Category = firstNormalCategory;
			WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel = firstMapLevel;
			index = WorldMapCategorySelector.NowShowType.MapInfoKey.Category;
		}
		// The map level is read after the possible reset above, so a reset always reads level 1.
		int mapLevel = WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel;
		if (type == WorldMapDisplayType.EliteStage1)
		{
			int[] mapTitleArray = Engine.Instance.DataManager.WorldmapDatas.GetMapTitleArray(WorldMapDisplayType.EliteStage1);
			// The offset is index minus the start index of the current map level. For example, if
			// StartIndex[1] were 3001, index 3003 would read slot 2.
			return NameTable.Get(mapTitleArray[index - WorldMapCategorySelector.NowShowType.StartIndex[mapLevel]]);
		}
		if (type == WorldMapDisplayType.NormalStage2)
		{
			int[] mapTitleArray = Engine.Instance.DataManager.WorldmapDatas.GetMapTitleArray(WorldMapDisplayType.NormalStage2);
			return NameTable.Get(mapTitleArray[index - WorldMapCategorySelector.NowShowType.StartIndex[mapLevel]]);
		}
		// Normal stages take their start indexes from the category's own display data rather than
		// from NowShowType.
		WorldMapCategorySelector.WorldMapData mapDisplayData = WorldMapCategorySelector.GetMapDisplayData(index);
		int[] normalStageTitles = Engine.Instance.DataManager.WorldmapDatas.GetMapTitleArray(WorldMapDisplayType.NormalStage1);
		return NameTable.Get(normalStageTitles[index - mapDisplayData.StartIndex[mapLevel]]);
	}

	/// <summary>
	/// Read-only counterpart of GetMapCategoryName that returns the nickname. It uses the key's own
	/// MapLevel but NowShowType's StartIndex table for every display type, and never changes shared
	/// state.
	/// </summary>
	public static string GetMapCategorySimpleName(MapInfoKey index, WorldMapDisplayType type)
	{
		if (type == WorldMapDisplayType.EliteStage1)
		{
			int[] mapTitleArray = Engine.Instance.DataManager.WorldmapDatas.GetMapTitleArray(WorldMapDisplayType.EliteStage1);
			return NameTable.GetNickName(mapTitleArray[index.Category - WorldMapCategorySelector.NowShowType.StartIndex[index.MapLevel]]);
		}
		if (type == WorldMapDisplayType.NormalStage2)
		{
			int[] mapTitleArray = Engine.Instance.DataManager.WorldmapDatas.GetMapTitleArray(WorldMapDisplayType.NormalStage2);
			return NameTable.GetNickName(mapTitleArray[index.Category - WorldMapCategorySelector.NowShowType.StartIndex[index.MapLevel]]);
		}
		int[] normalStageTitles = Engine.Instance.DataManager.WorldmapDatas.GetMapTitleArray(WorldMapDisplayType.NormalStage1);
		return NameTable.GetNickName(normalStageTitles[index.Category - WorldMapCategorySelector.NowShowType.StartIndex[index.MapLevel]]);
	}

	/// <summary>
	/// Inserts the amount into a localized template chosen by mail type, and PurchaseGem reuses the
	/// ReceiveGemStone template. Unlisted types return an empty string, and a zero amount is
	/// inserted as an empty string because of "##,###".
	/// </summary>
	public static string MailTypeToString(MailType type, int value)
	{
		string result = string.Empty;
		switch (type)
		{
		case MailType.Gold:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveGold), value.ToString("##,###"));
			break;
		case MailType.Gem:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveGemStone), value.ToString("##,###"));
			break;
		case MailType.HonorPoint:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveHonorPoint), value.ToString("##,###"));
			break;
		case MailType.PVE_TICKET:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveHonorTicket), value.ToString("##,###"));
			break;
		case MailType.PurchaseGem:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveGemStone), value.ToString("##,###"));
			break;
		case MailType.Akkad:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveAkkad), value.ToString("##,###"));
			break;
		case MailType.Exp:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveExp), value.ToString("##,###"));
			break;
		case MailType.SkillPoint:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveSkillPoint), value.ToString("##,###"));
			break;
		case MailType.RoyalRankExp:
			result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveRoyalRank), value.ToString("##,###"));
			break;
		}
		return result;
	}

	/// <summary>
	/// Dialog ids 3011 and 3028 substitute senderName into the description's placeholder. Id 0
	/// returns a fixed literal without touching DialogTable.
	/// </summary>
	public static string StringIndexToString(int type, string senderName = "")
	{
		string result = string.Empty;
		switch (type)
		{
		case 3011:
		case 3028:
			result = string.Format(DialogTable.Get(type).Desc, senderName);
			break;
		case 0:
			result = "테스트 테스트";
			break;
		default:
			// string.Format with no arguments still parses braces, so a description containing
			// "{0}" throws FormatException. The id must also exist in DialogTable.
			result = string.Format(DialogTable.Get(type).Desc);
			break;
		}
		return result;
	}

	/// <summary>
	/// Class ids 0 to 5 map to small portrait sprites, and any other id returns an empty string.
	/// </summary>
	public static string ClassIDToClassIcon(ServerLibrary.Packets.ClassID classId)
	{
		string result = string.Empty;
		switch (classId.RawValue)
		{
		case 0:
			result = "Small_Guardian_00";
			break;
		case 1:
			result = "Small_Guardian_01";
			break;
		case 2:
			result = "Small_Guardian_02";
			break;
		case 3:
			result = "Small_Guardian_03";
			break;
		case 4:
			result = "Small_Guardian_04";
			break;
		case 5:
			result = "Small_Guardian_05";
			break;
		}
		return result;
	}

	public static string GetIconTextureSpriteByClassID(int classId)
	{
		string result = string.Empty;
		switch (classId)
		{
		case 0:
			result = "lobby_Guardian_00";
			break;
		case 1:
			result = "lobby_Guardian_01";
			break;
		case 2:
			result = "lobby_Guardian_02";
			break;
		case 3:
			result = "lobby_Guardian_03";
			break;
		case 4:
			result = "lobby_Guardian_04";
			break;
		case 5:
			result = "lobby_Guardian_05";
			break;
		}
		return result;
	}

	/// <summary>
	/// Only class ids 0, 1 and 2 have localized names here; others return an empty string.
	/// </summary>
	public static string ClassIDToString(ServerLibrary.Packets.ClassID classId)
	{
		string result = string.Empty;
		switch (classId.RawValue)
		{
		case 0:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.Warrior);
			break;
		case 1:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.Mage);
			break;
		case 2:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.SwordMaster);
			break;
		}
		return result;
	}

	/// <summary>
	/// Converts each ranker in order and keeps the output indexes aligned with the input array.
	/// </summary>
	public static List<CharacterData> RankerInfoToCharacterData(RankerInfo[] data)
	{
		List<CharacterData> characterDatas = new List<CharacterData>();
		for (int i = 0; i < data.Length; i++)
		{
			CharacterData characterData = ChangeCharacterData(data[i]);
			characterDatas.Add(characterData);
		}
		return characterDatas;
	}

	/// <summary>
	/// Picks a small class sprite for class ids 0 to 2 and leaves it empty otherwise. It then flags
	/// the entry when its creature name matches any of the three local player slots.
	/// </summary>
	public static CharacterData ChangeCharacterData(RankerInfo data)
	{
		string imageCharacter = string.Empty;
		if (data.ClassID.RawValue == 0)
		{
			imageCharacter = "Warrior_small";
		}
		else if (data.ClassID.RawValue == 1)
		{
			imageCharacter = "Maze_small";
		}
		else if (data.ClassID.RawValue == 2)
		{
			imageCharacter = "SwordMaster_small";
		}
		bool type = false;
		// The loop does not break early. Any match among slots 0 to 2 sets the flag, and empty
		// slots are skipped by the null check.
		for (int i = 0; i < 3; i++)
		{
			CreatureInfo playerInfo = Engine.Instance.GetPlayerInfo(i);
			if (playerInfo != null && playerInfo.CreatureName == data.CreatureName)
			{
				type = true;
			}
		}
		// Ranking is passed in two argument positions. PlayTime is formatted through
		// ConvertMilliseconds as minutes, seconds and milliseconds.
		return new CharacterData(data.UserID, imageCharacter, data.ClassID, data.Ranking, (int)data.InfinityTowerLevel, data.StageCount, data.Level, data.CreatureName, data.RankScore.ToString(), ConvertMilliseconds(data.PlayTime), data.Ranking, data.RankScore, type);
	}

	/// <summary>
	/// A friend has no ranking data, so ranking, tower and stage values are 0 and the score and
	/// time texts are "-".
	/// </summary>
	public static CharacterData ChangeCharacterData(FriendInfo data)
	{
		string imageCharacter = string.Empty;
		if (data.ClassID.RawValue == 0)
		{
			imageCharacter = "Warrior_small";
		}
		else if (data.ClassID.RawValue == 1)
		{
			imageCharacter = "Maze_small";
		}
		else if (data.ClassID.RawValue == 2)
		{
			imageCharacter = "SwordMaster_small";
		}
		bool type = false;
		for (int i = 0; i < 3; i++)
		{
			CreatureInfo playerInfo = Engine.Instance.GetPlayerInfo(i);
			// The local creature names are compared with the friend's UserName, while the
			// CreatureName field is what gets passed on for display.
			if (playerInfo != null && playerInfo.CreatureName == data.UserName)
			{
				type = true;
			}
		}
		return new CharacterData(data.UserID, imageCharacter, data.ClassID, 0, 0, 0, data.Level, data.CreatureName, "-", "-", 0, 0L, type);
	}

	/// <summary>
	/// Wraps each item table id as an Item-type GachaResult, leaving StackCount at its default. An
	/// empty input gives an empty array.
	/// </summary>
	public static GachaResult[] ItemTableIDToGachaTypeInfo(ItemTableID[] value)
	{
		if (value.Length == 0)
		{
			return new GachaResult[0];
		}
		GachaResult[] gachaResults = new GachaResult[value.Length];
		for (int i = 0; i < value.Length; i++)
		{
			GachaResult gachaResult = new GachaResult();
			gachaResult.GachaType = GachaType.Item;
			gachaResult.Value = value[i].RawValue;
			gachaResults[i] = gachaResult;
		}
		return gachaResults;
	}

	/// <summary>
	/// Wraps stacked inventory entries as Stack_Item results, keyed by their stack item table id.
	/// </summary>
	public static GachaResult[] StackItemTableIDToGachaTypeInfo(ServerLibrary.Packets.StackInventoryItem[] value)
	{
		if (value.Length == 0)
		{
			return new GachaResult[0];
		}
		GachaResult[] gachaResults = new GachaResult[value.Length];
		for (int i = 0; i < value.Length; i++)
		{
			GachaResult gachaResult = new GachaResult();
			gachaResult.GachaType = GachaType.Stack_Item;
			// Carrying the count here lets ItemInfoToGachaRendererData show the stack size instead
			// of zero.
			gachaResult.StackCount = value[i].Count;
			gachaResult.Value = value[i].StackItemTableID.RawValue;
			gachaResults[i] = gachaResult;
		}
		return gachaResults;
	}

	/// <summary>
	/// Same affordability rule as CheckValue: the balance must be at least needCount, and only Gem,
	/// Gold and HonorPoint are purchasable.
	/// </summary>
	public static bool IsPossiblePurchase(PurchaseType type, int needCount)
	{
		switch (type)
		{
		case PurchaseType.Gem:
			return Engine.Instance.InventoryManager.CurrentGem.RawValue >= needCount;
		case PurchaseType.Gold:
			return Engine.Instance.InventoryManager.CurrentGold.RawValue >= needCount;
		case PurchaseType.HonorPoint:
			return Engine.Instance.InventoryManager.CurrentHonor >= needCount;
		default:
			return false;
		}
	}

	/// <summary>
	/// Fire, ice and lightning each have a fixed packed colour. Every other legend type, including
	/// poison, uses the default colour.
	/// </summary>
	public static Color GetLegendItemLightColor(LegendType type)
	{
		Color result = default(Color);
		switch (type)
		{
		case LegendType.fire:
			result = NGUIMath.HexToColor(2852455935u);
			break;
		case LegendType.ice:
			result = NGUIMath.HexToColor(780119039u);
			break;
		case LegendType.lightining:
			result = NGUIMath.HexToColor(544635135u);
			break;
		default:
			result = NGUIMath.HexToColor(1200826623u);
			break;
		}
		return result;
	}

	/// <summary>
	/// Unlike the colour lookup, poison has its own text here. Unmatched types return an empty
	/// string.
	/// </summary>
	public static string GetLegendItemAttributeString(LegendType type)
	{
		string result = string.Empty;
		switch (type)
		{
		case LegendType.fire:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.LegendItemAttributeFire);
			break;
		case LegendType.ice:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.LegendItemAttributeIce);
			break;
		case LegendType.poision:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.LegendItemAttributePoision);
			break;
		case LegendType.lightining:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.LegendItemAttributeLightining);
			break;
		}
		return result;
	}

	/// <summary>
	/// Prefix indexes 10000, 10001 and 10003 have their own gradient pairs, and anything else,
	/// 10002 included, gets the default pair. Both out colours are assigned on every path.
	/// </summary>
	public static void GetEliteSetColorCode(int prefixIndex, out Color topColor, out Color bottomColor)
	{
		switch (prefixIndex)
		{
		case 10000:
			topColor = NGUIMath.HexToColor(4285792511u);
			bottomColor = NGUIMath.HexToColor(4283305471u);
			break;
		case 10001:
			topColor = NGUIMath.HexToColor(16056319u);
			bottomColor = NGUIMath.HexToColor(23719935u);
			break;
		case 10003:
			topColor = NGUIMath.HexToColor(3287351295u);
			bottomColor = NGUIMath.HexToColor(783417343u);
			break;
		default:
			topColor = NGUIMath.HexToColor(16712191u);
			bottomColor = NGUIMath.HexToColor(12392703u);
			break;
		}
	}

	/// <summary>
	/// Maps a combat type to its localized dungeon name. Normal and weekday dungeons also look at
	/// the map type to pick between two names.
	/// </summary>
	public static string GetDungeonNameString(CombatType combatType, MapType mapType)
	{
		// Combat types with no case here return null, not an empty string. Interpolation in
		// GetMapNameWithDescription turns that into nothing.
		string result = null;
		switch (combatType)
		{
		case CombatType.ProofTower:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTower);
			break;
		case CombatType.Coop:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.Raid);
			break;
		case CombatType.Defence:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeon);
			break;
		case CombatType.EliteRaid:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaid);
			break;
		case CombatType.FreeForAll:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll);
			break;
		case CombatType.InfinityTower:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTower);
			break;
		case CombatType.Exploration:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationName);
			break;
		case CombatType.Normal:
			result = UIStringDatas.GetStringData((mapType == MapType.EliteNormal || mapType == MapType.EliteNormalBoss) ? UIStringDatas.StringData.EliteNormalName : UIStringDatas.StringData.NormalName);
			break;
		case CombatType.PvPLeague:
			result = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattle);
			break;
		case CombatType.WeekdayDungeon:
			// Weekday dungeons show the gold name only on the Everyday map type, and the myth name
			// on every other.
			result = UIStringDatas.GetStringData((mapType == MapType.Everyday) ? UIStringDatas.StringData.GoldDungeonName : UIStringDatas.StringData.MythDungeonName);
			break;
		}
		return result;
	}

	/// <summary>
	/// Applies a discount from the first active event of the given type. Its Value is in
	/// ten-thousandths, so 2500 on a cost of 1000 removes 250 and leaves 750.
	/// </summary>
	public static int GetCostWithCheckEvent(ServerEventType eventType, int cost)
	{
		int result = cost;
		EventInfoManager.Element[] elementByServerEventType = Engine.Instance.EventInfoManager.GetElementByServerEventType(eventType);
		// Only element 0 is consulted when several events share a type, and with none the cost is
		// returned unchanged.
		if (elementByServerEventType.Length > 0)
		{
			int value = elementByServerEventType[0].m_eventInfo.Value;
			// Values above 10000 are ignored and leave the full cost. The float product is
			// truncated toward zero before it is subtracted.
			if (value <= 10000)
			{
				int num = cost;
				float num2 = (float)value / 10000f;
				float num3 = (float)num * num2;
				result = cost - (int)num3;
			}
		}
		return result;
	}

	/// <summary>
	/// Monday to Friday map to fixed texture names and Everyday to the gold dungeon background.
	/// Other days return an empty string.
	/// </summary>
	public static string GetDayDungeonMapTextureString(WeekdayType dayType)
	{
		switch (dayType)
		{
		case WeekdayType.Monday:
			return "1000019";
		case WeekdayType.Tuesday:
			return "1000022";
		case WeekdayType.Wednesday:
			return "1000025";
		case WeekdayType.Thursday:
			return "1000028";
		case WeekdayType.Friday:
			return "1000031";
		case WeekdayType.Everyday:
			return "GoldDungeon_bg";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns the maximum-level text at the class level cap or the guardian level cap. Otherwise
	/// it returns the share of the next level's experience, formatted with the "P" percent
	/// specifier.
	/// </summary>
	public static string GetLevelProgressTxt(ServerLibrary.Packets.ClassID classId, ServerLibrary.Packets.Level level, ServerLibrary.Packets.Exp exp)
	{
		if (level.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value || level.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ReadableLevelMaximumExp);
		}
		LevelTable.Stat stat;
		if (LevelTable.TryGetStat(classId.m_id, level, out stat))
		{
			// When no stat row exists for the class and level, zero is shown as a percentage
			// rather than an error.
			return (exp / stat.NextLevelExp).ToString("P");
		}
		return 0.ToString("P");
	}

	/// <summary>
	/// Casts the slot number to EquipIndex. Costume armour, weapon and underwear slots share the
	/// base slot's empty-slot art.
	/// </summary>
	public static string GetEmptyIconStringByEquipIndex(int equipIndex)
	{
		switch ((EquipIndex)equipIndex)
		{
		case EquipIndex.Helmet:
			return "slot_empty_01";
		case EquipIndex.Armor:
		case EquipIndex.StatCostumeArmor:
		case EquipIndex.LookCostumeArmor:
			return "slot_empty_02";
		case EquipIndex.Glove:
			return "slot_empty_03";
		case EquipIndex.Boots:
			return "slot_empty_04";
		case EquipIndex.Weapon:
		case EquipIndex.StatCostumeWeapon:
		case EquipIndex.LookCostumeWeapon:
			return "slot_empty_05";
		case EquipIndex.Cloak:
			return "slot_empty_06";
		case EquipIndex.Ring:
			return "slot_empty_07";
		case EquipIndex.Necklace:
			return "slot_empty_08";
		case EquipIndex.Belt:
			return "slot_empty_09";
		case EquipIndex.Bracelet:
			return "slot_empty_10";
		case EquipIndex.StatCostumeUnderwear:
		case EquipIndex.LookCostumeUnderwear:
			return "slot_empty_13";
		case EquipIndex.Pet:
			return "slot_empty_14";
		// Slot 19 and any slot above it match the two stack-item sprites used by
		// GetEmptyIconStringForStackItem for its indexes 0 and 1.
		default:
			if (equipIndex == 19)
			{
				return "slot_empty_11";
			}
			if (equipIndex > 19)
			{
				return "slot_empty_12";
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Index 0 and index 1 have sprites, and every other index returns an empty string.
	/// </summary>
	public static string GetEmptyIconStringForStackItem(int stackItemEquipIndex)
	{
		switch (stackItemEquipIndex)
		{
		case 0:
			return "slot_empty_11";
		case 1:
			return "slot_empty_12";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Chooses among three colours relative to standard. Values more than 5% above it get the
	/// first, values from standard up to 5% above get the second, and values below get the third.
	/// With standard 100, 106, 103 and 99 land in those bands.
	/// </summary>
	public static Color TextColorChanger(int standard, int value)
	{
		Color result = default(Color);
		float upperBound = (float)standard * 1.05f;
		if ((float)value > upperBound)
		{
			return result = NGUIMath.HexToColor(1739399423u);
		}
		if ((float)standard <= (float)value && (float)value <= upperBound)
		{
			return result = NGUIMath.HexToColor(4288680703u);
		}
		return result = NGUIMath.HexToColor(3358401279u);
	}

	/// <summary>
	/// Writes red, green and blue as uppercase two-digit hex without a '#' and without alpha.
	/// Passing the result to HexToColor gives back the colour with full alpha.
	/// </summary>
	public static string ColorToHex(Color32 color)
	{
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
	}

	/// <summary>
	/// Expects hex digits with no leading '#'. Characters 0 to 5 are read as red, green and blue,
	/// so fewer than six characters throws from Substring.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		byte a = byte.MaxValue;
		// Alpha is read only when the string is longer than six characters. It then needs two more
		// digits, so a seven-character input throws, and without them alpha stays 255.
		if (hex.Length > 6)
		{
			a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
		}
		return new Color32(r, g, b, a);
	}

	/// <summary>
	/// Uses the same class-to-sprite mapping as GetIconTextureSpriteByClassID, returning an empty
	/// string for ids outside 0 to 5.
	/// </summary>
	public static string GetPCJobTextureName(int classID)
	{
		switch (classID)
		{
		case 0:
			return "lobby_Guardian_00";
		case 1:
			return "lobby_Guardian_01";
		case 2:
			return "lobby_Guardian_02";
		case 3:
			return "lobby_Guardian_03";
		case 4:
			return "lobby_Guardian_04";
		case 5:
			return "lobby_Guardian_05";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Each difficulty name ends with a space so GetMapNameWithDescription can place the map name
	/// right after it. Unknown levels return an empty string and so add no space.
	/// </summary>
	public static string GetMapLevelString(int mapLevel)
	{
		switch (mapLevel)
		{
		case 0:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Easy) + " ";
		case 1:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Medium) + " ";
		case 2:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Hard) + " ";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Prefixes the grade's colour code, resolved as equipment, to its localized grade name. The
	/// three SSS variants share one name, None gives an empty string, and grades not listed give
	/// null.
	/// </summary>
	public static string GetStackItemGradeName(GradeType type)
	{
		string result = null;
		switch (type)
		{
		case GradeType.None:
			result = string.Empty;
			break;
		case GradeType.D:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Normal);
			break;
		case GradeType.C:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Luxury);
			break;
		case GradeType.B:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Unique);
			break;
		case GradeType.A:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Hero);
			break;
		case GradeType.S:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Legend);
			break;
		case GradeType.SS:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Myth);
			break;
		case GradeType.SSS:
		case GradeType.SSS_2:
		case GradeType.SSS_3:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Extremity);
			break;
		case GradeType.X:
			result = UIDefines.ItemGradeToColorCode(type, ItemCategory.Equip) + UIStringDatas.GetStringData(UIStringDatas.StringData.Imortal);
			break;
		}
		return result;
	}

	/// <summary>
	/// For package items the table row must exist, because DisplayGrade is read without a check. An
	/// empty DisplayGrade gives an empty string.
	/// </summary>
	public static string GetPackageItemGradeName(RewardType type, int reward)
	{
		string result = null;
		if (type == RewardType.PackageItem)
		{
			PackageItemInfo packageItemInfo = PackageItemTable.Get(reward);
			// Every listed grade builds the same colour code plus DisplayGrade. None gives an
			// empty string and unlisted grades leave null.
			if (Util.IsNullOrEmpty(packageItemInfo.DisplayGrade))
			{
				result = string.Empty;
			}
			else
			{
				switch (packageItemInfo.GradeType)
				{
				case GradeType.None:
					result = string.Empty;
					break;
				case GradeType.D:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.C:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.B:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.A:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.S:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.SS:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.SSS:
				case GradeType.SSS_2:
				case GradeType.SSS_3:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.X:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				}
			}
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// Same logic as the RewardType overload, selected by ProductType.PackageItem instead.
	/// </summary>
	public static string GetPackageItemGradeName(ProductType type, int reward)
	{
		string result = null;
		if (type == ProductType.PackageItem)
		{
			PackageItemInfo packageItemInfo = PackageItemTable.Get(reward);
			if (Util.IsNullOrEmpty(packageItemInfo.DisplayGrade))
			{
				result = string.Empty;
			}
			else
			{
				switch (packageItemInfo.GradeType)
				{
				case GradeType.None:
					result = string.Empty;
					break;
				case GradeType.D:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.C:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.B:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.A:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.S:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.SS:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.SSS:
				case GradeType.SSS_2:
				case GradeType.SSS_3:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				case GradeType.X:
					result = UIDefines.ItemGradeToColorCode(packageItemInfo.GradeType) + packageItemInfo.DisplayGrade;
					break;
				}
			}
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// Only these nine equipment types have localized names here; every other item type returns an
	/// empty string.
	/// </summary>
	public static string GetItemTypeString(ItemType type)
	{
		switch (type)
		{
		case ItemType.Helmet:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Helmet);
		case ItemType.Armor:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Armor);
		case ItemType.Glove:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Glove);
		case ItemType.Boots:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Boots);
		case ItemType.Weapon:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Weapon);
		case ItemType.Ring:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Ring);
		case ItemType.Necklace:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Necklace);
		case ItemType.Belt:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Belt);
		case ItemType.Bracelet:
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Bracelet);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Joins the dungeon name, a space, the difficulty with its own trailing space, and the map
	/// display name. A null map gives an empty string.
	/// </summary>
	public static string GetMapNameWithDescription(MapTable.MapInfo mapInfo)
	{
		if (mapInfo == null)
		{
			return string.Empty;
		}
		return $"{GetDungeonNameString(mapInfo.CombatType, mapInfo.MapType)} {GetMapLevelString(mapInfo.Key.MapLevel)}{mapInfo.DisplayName}";
	}

	/// <summary>
	/// Socket indexes 1 to 6 map to Stone01 to Stone06, and every other index, 0 and negatives
	/// included, maps to Stone07.
	/// </summary>
	public static StackItemType GetStackItemTypeBySocketIndex(int index)
	{
		switch (index)
		{
		case 1:
			return StackItemType.Stone01;
		case 2:
			return StackItemType.Stone02;
		case 3:
			return StackItemType.Stone03;
		case 4:
			return StackItemType.Stone04;
		case 5:
			return StackItemType.Stone05;
		case 6:
			return StackItemType.Stone06;
		default:
			return StackItemType.Stone07;
		}
	}

	/// <summary>
	/// Inverse of GetStackItemTypeBySocketIndex for 1 to 7. Any type other than Stone01 to Stone06
	/// returns 7.
	/// </summary>
	public static int GetSealSocketTypeIndexByStackItemType(StackItemType type)
	{
		switch (type)
		{
		case StackItemType.Stone01:
			return 1;
		case StackItemType.Stone02:
			return 2;
		case StackItemType.Stone03:
			return 3;
		case StackItemType.Stone04:
			return 4;
		case StackItemType.Stone05:
			return 5;
		case StackItemType.Stone06:
			return 6;
		default:
			return 7;
		}
	}

	/// <summary>
	/// Called without an argument, the type defaults to 5, which falls to the generic "Elemental"
	/// icon. -1 is the only value that returns an empty string.
	/// </summary>
	public static string GetElementalIconName(int type = 5)
	{
		switch (type)
		{
		case -1:
			return string.Empty;
		case 0:
			return "FireElemental";
		case 1:
			return "WaterElemental";
		case 2:
			return "WoodElemental";
		default:
			return "Elemental";
		}
	}

	/// <summary>
	/// Compares the item's value with its thresholds from highest to lowest and uses the first one
	/// it reaches. This relies on the thresholds in Info being in descending order.
	/// </summary>
	public static string GetItemGradeSpriteName(ServerLibrary.Packets.InventoryItem item)
	{
		int value = item.GetValue();
		if (value >= item.Info.UltraHigh_MinValue)
		{
			return "inven_grade2";
		}
		if (value >= item.Info.SuperHigh_MinValue)
		{
			return "inven_grade2";
		}
		if (value >= item.Info.High_MinValue)
		{
			return "inven_grade1";
		}
		if (value >= item.Info.Medium_MinValue)
		{
			return "inven_grade0";
		}
		return "inven_grade0";
	}

	/// <summary>
	/// Uses the same threshold order as the sprite lookup but gives five distinct texts. Anything
	/// below the Medium threshold gets the Grade5 text.
	/// </summary>
	public static string GetItemGradeText(ServerLibrary.Packets.InventoryItem item)
	{
		int value = item.GetValue();
		if (value >= item.Info.UltraHigh_MinValue)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemInformationGrade4);
		}
		if (value >= item.Info.SuperHigh_MinValue)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemInformationGrade3);
		}
		if (value >= item.Info.High_MinValue)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemInformationGrade2);
		}
		if (value >= item.Info.Medium_MinValue)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemInformationGrade1);
		}
		return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemInformationGrade5);
	}
}
