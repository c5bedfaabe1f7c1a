/*
 * Fills one row of the milestone reward popup: the mission name, plus an amount, icon, grade label
 * and background sprite chosen by reward type. Currency-like rewards use the converter's count and
 * icon with grade D colors and background, while packages take their grade from PackageItemTable.
 * Because rows are reused, the icon is made visible on every call, and types without a case clear
 * the amount and hide the icon.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;

using Assets.Script.Common;
using Assets.Script.Engine;

public class EventMissionRewardPopUpRenderer : MonoBehaviour
{
	[SerializeField] UILabel m_indexLabel;
	[SerializeField] UILabel m_gradeLabel;
	[SerializeField] UILabel m_levelLabel;
	[SerializeField] UISprite m_HighGradeBGSprite;
	[SerializeField] UITextureLoaderFromAssetBundle m_iconTexture;

	public void SetData(MissionTimeLimitInfo info, int index)
	{
		// The mission name goes in this label; everything else depends on the reward type.
		m_indexLabel.text = info.MissionName;
		SetInfo(info.RewardType, info.RewardValue, index);
	}

	public void SetInfo(RewardType rewardType, int rewardValue, int index)
	{
		// This lookup runs for every type but is read only by the PackageItem and LevelPackageItem
		// cases, where rewardValue is a package ID.
		PackageItemInfo stItemInfo = PackageItemTable.Get(rewardValue);

		// A default grade text; every case except default overwrites it, so only the default case
		// keeps this value.
		m_gradeLabel.text = UIUnitConverter.GetPackageItemGradeName(rewardType, rewardValue);

		string rewardCount = string.Empty;
		// Turned back on because the default case may have hidden it on an earlier use of this
		// row.
		m_iconTexture.gameObject.SetActive(true);
		switch(rewardType)
		{
			case RewardType.Gold:
				m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gold, rewardValue).RewardCount.ToString();
				m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gold, rewardValue));
				m_gradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
				m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
				break;
			case RewardType.Gem:
				m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gem, rewardValue).RewardCount.ToString();
				m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gem, rewardValue));
				m_gradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
				m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
				break;
			case RewardType.Ticket:
				m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Ticket, rewardValue).RewardCount.ToString();
				m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Ticket, rewardValue));
				m_gradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
				m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
				break;
			case RewardType.PackageItem:
				rewardCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, rewardValue).RewardCount.ToString();
				m_levelLabel.text = rewardCount;
				m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, rewardValue));
				m_gradeLabel.text = UIUnitConverter.GetPackageItemGradeName(rewardType, rewardValue);
				m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(stItemInfo.GradeType);
				// A package with a non-empty RewardGrade is shown as a single item, "x 1",
				// replacing the count set above.
				if(UIUnitConverter.ProductTypeToString(ProductType.PackageItem, rewardValue).RewardGrade != string.Empty)
					m_levelLabel.text = "x 1";
				break;
			case RewardType.LevelPackageItem:
				rewardCount = "x " + UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, rewardValue).RewardCount.ToString();
				m_levelLabel.text = rewardCount;
				m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.LevelPackageItem, rewardValue));
				// Builds the grade text from the package's GradeType with the equipment color
				// code, instead of going through GetPackageItemGradeName as the PackageItem case
				// does.
				m_gradeLabel.text = UIDefines.ItemGradeToColorCode(stItemInfo.GradeType, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(stItemInfo.GradeType);
				m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(stItemInfo.GradeType);
				if(UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, rewardValue).RewardGrade != string.Empty)
					m_levelLabel.text = "x 1";
				break;
			case RewardType.HonorPoint:
				m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.HonorPoint, rewardValue).RewardCount.ToString();
				m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.HonorPoint, rewardValue));
				m_gradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
				m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
				break;
			// Reward types with no case here, such as Exp, clear the amount and hide the icon,
			// because this renderer is reused.
			default:
				m_levelLabel.text = string.Empty;
				m_iconTexture.gameObject.SetActive(false);
				break;
			// This case still matches although it comes after default, because a C# switch picks
			// the case by value, not by position.
			case RewardType.Akkad:
				m_levelLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Akkad, rewardValue).RewardCount.ToString();
				m_iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Akkad, rewardValue));
				m_gradeLabel.text = UIDefines.ItemGradeToColorCode(GradeType.D, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(GradeType.D);
				m_HighGradeBGSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
				break;


		}
	}
}
