using UnityEngine;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;

public class GuildTerritoryTaxRenderer : MonoBehaviour 
{
	[SerializeField] private UITextureLoaderFromAssetBundle m_itemIconTexture;
	[SerializeField] private UISprite m_itemIconFrameSprite;
	[SerializeField] private UILabel m_itemValueLabel;
	[SerializeField] private UILabel m_itemGradeLabel;

	private GradeType m_grade;

	/// <summary>
	/// Fills one reward slot. The value is an item id for item types and is passed as-is for the
	/// other types. Any type not listed here leaves the value label, icon and frame unchanged.
	/// </summary>
	public void SetData( ProductType type, int value )
	{
		// The table is read for every type, but only the package item cases use info.
		PackageItemInfo info = Assets.Script.PackageItemTable.Get( value );
		m_itemGradeLabel.text = UIUnitConverter.GetPackageItemGradeName( type, value );

		string valueStr = string.Empty;

		switch( type )
		{
		case ProductType.Gold:
			m_itemValueLabel.text = "x "+UIUnitConverter.ProductTypeToString(ProductType.Gold, value).RewardCount.ToString();
			m_itemIconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gold, value));
			// Currency rewards have no item grade, so they use the D-grade frame.
			m_itemIconFrameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
			break;
			
		case ProductType.Gem:
			m_itemValueLabel.text = "x "+UIUnitConverter.ProductTypeToString(ProductType.Gem, value).RewardCount.ToString();
			m_itemIconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gem, value));
			m_itemIconFrameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
			break;
			
		case ProductType.Ticket:
			m_itemValueLabel.text = "x "+UIUnitConverter.ProductTypeToString(ProductType.Ticket, value).RewardCount.ToString();
			m_itemIconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Ticket, value));
			m_itemIconFrameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
			break;

		case ProductType.PackageItem:
			valueStr = "x "+UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardCount.ToString();

			m_itemValueLabel.text = valueStr;
			m_itemIconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, value));
			m_itemIconFrameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(info.GradeType);

			// A graded package item always shows "x 1" in place of its reward count.
			if( UIUnitConverter.ProductTypeToString(ProductType.PackageItem, value).RewardGrade != string.Empty)
			{
				m_itemValueLabel.text = "x 1";
			}	
			break;

		// Works the same way as PackageItem: the frame comes from the table entry's grade, and a
		// graded item shows "x 1".
		case ProductType.LevelPackageItem:
			valueStr = "x "+UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, value).RewardCount.ToString();
			
			m_itemValueLabel.text = valueStr;
			m_itemIconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.LevelPackageItem, value));
			m_itemIconFrameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(info.GradeType);
			
			if( UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, value).RewardGrade != string.Empty)
			{
				m_itemValueLabel.text = "x 1";
			}	
			break;
			
		case ProductType.HonorPoint:
			m_itemValueLabel.text = "x "+UIUnitConverter.ProductTypeToString(ProductType.HonorPoint, value).RewardCount.ToString();
			m_itemIconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.HonorPoint, value));
			m_itemIconFrameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
			break;
			
		case ProductType.Akkad:
			m_itemValueLabel.text = "x "+UIUnitConverter.ProductTypeToString(ProductType.Akkad, value).RewardCount.ToString();
			m_itemIconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Akkad, value));
			m_itemIconFrameSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
			break;
		}
	}
}
