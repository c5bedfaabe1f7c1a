/*
 * Shows a single reward entry as an icon plus name and grade/count labels, filled through one of
 * three SetData overloads: a gacha result, a mission reward type with an amount, or a mail or
 * package reward keyed by an int. Each overload writes only some of the widgets, and whatever it
 * does not write keeps its previous content. Text comes from UIStringDatas and UIUnitConverter
 * lookups, and icons are set by texture name on asset-bundle loaders.
 */
using UnityEngine;
using ServerLibrary;
using Assets.Script.Common;

public class EliteRaidItemRenderer : MonoBehaviour {
	public UITextureLoaderFromAssetBundle m_iconSprite;
	public UITextureLoaderFromAssetBundle m_rewardIconSprite;
	public UILabel m_itemNameLabel;
	public UILabel m_itemGradeLabel;

	public void SetData( GachaData data) {

		// Currency types get a fixed icon name and a localized name; a gacha type not listed in
		// this chain changes nothing.
		if ( data.gachaType == GachaType.Gold ) {
			m_iconSprite.SetTextureName("GoldIcon");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
		}
		else if ( data.gachaType == GachaType.Gem ) {
			m_iconSprite.SetTextureName("shop_gem_1");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Gem);
		}
		else if ( data.gachaType == GachaType.HonorPoint ) {
			m_iconSprite.SetTextureName("HonorIcon");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint);
		}
		else if ( data.gachaType == GachaType.Item ) {
			// Item and Stack_Item read the icon from data.iconURL and the name from itemInfo or
			// stackItemInfo respectively, so the info object matching the type has to be set.
			m_iconSprite.SetTextureName(data.iconURL);
			m_itemNameLabel.text = data.itemInfo.Name;
			
			
			// The grade label is a color code followed by the display grade, both derived from
			// itemGrade with the Equip category; only the two item branches write this label.
			m_itemGradeLabel.text = UIDefines.ItemGradeToColorCode(data.itemGrade, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(data.itemGrade);
		}
		else if ( data.gachaType == GachaType.Stack_Item ) {
			m_iconSprite.SetTextureName(data.iconURL);
			m_itemNameLabel.text = data.stackItemInfo.Name;
			
			m_itemGradeLabel.text = UIDefines.ItemGradeToColorCode(data.itemGrade, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(data.itemGrade);
		}
	}


	/// <summary>
	/// Icon and text both come from UIUnitConverter, given the type and amount; the grade label and
	/// m_rewardIconSprite are left untouched.
	/// </summary>
	public void SetData(RewardType type, int reward) {
		m_iconSprite.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(type, reward));
		m_itemNameLabel.text = UIUnitConverter.GetRewardCountString(type, reward);
	}

	/// <summary>
	/// Unlike the other overloads this one draws on m_rewardIconSprite. For the currency-like types
	/// id is the amount, so id 500 shows "x500" with no space.
	/// </summary>
	public void SetData(int id, RewardType type) {
		string gradeString = string.Empty;
		switch (type) {
		case RewardType.MailGold :
			m_rewardIconSprite.SetTextureName("shop_gold_1");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
			m_itemGradeLabel.text = "x" + id;
			break;

		case RewardType.MailGem :
			m_rewardIconSprite.SetTextureName("shop_gem_1");
			m_itemNameLabel.text =  UIStringDatas.GetStringData(UIStringDatas.StringData.Gem);
			m_itemGradeLabel.text = "x" + id;
			break;

		case RewardType.MailHonorPoint :
			m_rewardIconSprite.SetTextureName("HonorIcon");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint);
			m_itemGradeLabel.text = "x" + id;
			break;

		case RewardType.Ticket :
			m_rewardIconSprite.SetTextureName("shop_storyticket_30");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket);
			m_itemGradeLabel.text = "x" + id;
			break;

		case RewardType.MailExp :
			m_rewardIconSprite.SetTextureName("XpIcon");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Exp);
			m_itemGradeLabel.text = "x" + id;
			break;

		case RewardType.SkillPoint :
			m_rewardIconSprite.SetTextureName("SkillPointIcon");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianValueGetSkill);
			m_itemGradeLabel.text = "x" + id;
			break;

		case RewardType.RoyalExp :
			m_rewardIconSprite.SetTextureName("AchievementIcon");
			m_itemNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RoyalRank);
			m_itemGradeLabel.text = "x" + id;
			break;

		// For package types id is a product id: name, count and icon are all looked up by it, and
		// the count gets a space, so a RewardCount of 3 shows "x 3".
		case RewardType.PackageItem :
			m_itemNameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, id).Name;
			gradeString = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, id).RewardCount.ToString();
			m_itemGradeLabel.text = gradeString;
			m_rewardIconSprite.SetTextureName( UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, id));

			// A non-empty RewardGrade overrides the count text set just above with "x 1".
			if(UIUnitConverter.ProductTypeToString(ProductType.PackageItem, id).RewardGrade != string.Empty)
			{
				m_itemGradeLabel.text = "x 1";
			}

			break;
		case RewardType.LevelPackageItem :
			
			m_itemNameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, id).Name;
			gradeString = "x " + UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, id).RewardCount.ToString();
			
			m_itemGradeLabel.text = gradeString;
			
			// The icon is looked up as LevelPackageItem, the same as the name and count.
			m_rewardIconSprite.SetTextureName( UIUnitConverter.ProductTypeToIcon(ProductType.LevelPackageItem, id));
			
			if(UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, id).RewardGrade != string.Empty)
			{
				m_itemGradeLabel.text = "x 1";
			}
			
			break;
		}
	}
}
