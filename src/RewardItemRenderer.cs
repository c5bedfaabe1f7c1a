/*
 * Fills a reward slot from one of four sources: a RewardInfo, a package item, an ItemInfo with a
 * grade name, or a stack item. Each SetData overload writes the name and count labels and loads
 * one icon. The RewardInfo and package overloads use iconTexture, while the item and stack
 * overloads use iconTexture2 and set the grade background sprite.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class RewardItemRenderer : MonoBehaviour
{
    [SerializeField]
    private UILabel itemNameLabel;
    
    [SerializeField]
    private UILabel gradeLabel;

    [SerializeField]
    private UILabel conuntLabel;

    /// <summary>
    /// This is separate from gradeLabel: the ItemInfo overload uses only this one, and package
    /// rewards in the RewardInfo overload use only gradeLabel.
    /// </summary>
    [SerializeField]
    private UILabel GradeLabel;

    [SerializeField]
    private UISprite GradeShowSprite;

    [SerializeField]
    private UISprite backLineSprite;

    public GameObject particleObject;

    public UITextureLoaderFromAssetBundle iconTexture;
    public UITextureLoaderFromAssetBundle iconTexture2;

    public void SetData(RewardInfo info)
    {
        // Each call turns on the scale tween and the particle object before the labels are filled,
        // whatever the reward type.
        GetComponent<TweenScale>().enabled = true;
        particleObject.gameObject.SetActive(true);
        // Reward types without a case leave the labels and icon as they were.
        switch (info.RewardType)
        {
            case RewardType.Gold:
                // RewardValue is cast to int and used as the product value for both the
                // name-and-count lookup and the icon lookup.
                itemNameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.Gold, (int)info.RewardValue).Name;
                conuntLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gold, (int)info.RewardValue).RewardCount.ToString();
                iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gold, (int)info.RewardValue));
                break;

            case RewardType.Gem:
                itemNameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.Gem, (int)info.RewardValue).Name;
                conuntLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Gem, (int)info.RewardValue).RewardCount.ToString();
                iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Gem, (int)info.RewardValue));
                break;

            case RewardType.RewardTicketCount:
                itemNameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.Ticket, (int)info.RewardValue).Name;
                conuntLabel.text = "x " + UIUnitConverter.ProductTypeToString(ProductType.Ticket, (int)info.RewardValue).RewardCount.ToString();
                iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.Ticket, (int)info.RewardValue));
                break;

            case RewardType.PackageItem:
                itemNameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, (int)info.RewardValue).Name;
                var countStr = "x " + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, (int)info.RewardValue).RewardCount.ToString();
                conuntLabel.text = countStr;
                    // The back line is picked from the package table's grade for the same value.
                    backLineSprite.spriteName = Util.GetPackageItemLineSpriteName(PackageItemTable.Get((int)info.RewardValue).GradeType);
                iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.PackageItem, (int)info.RewardValue));
                // A non-empty reward grade shows the colour-coded grade label and overrides the
                // count with x 1, so a package whose converted count is 5 still reads x 1.
                if (UIUnitConverter.ProductTypeToString(ProductType.PackageItem, (int)info.RewardValue).RewardGrade != string.Empty)
                {
                    gradeLabel.gameObject.SetActive(true);
                    gradeLabel.text = UIDefines.ItemGradeToColorCode(PackageItemTable.Get((int)info.RewardValue).GradeType, ItemCategory.Equip)
                                     + UIUnitConverter.ProductTypeToString(ProductType.PackageItem, (int)info.RewardValue).RewardGrade;
                    conuntLabel.text = "x 1";
                }
                break;
            
            // Follows the same steps as PackageItem, but reads the grade from the level package
            // table.
            case RewardType.LevelPackageItem:
                itemNameLabel.text = UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, (int)info.RewardValue).Name;
                var countStrC = "x " + UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, (int)info.RewardValue).RewardCount.ToString();
                conuntLabel.text = countStrC;
                backLineSprite.spriteName = Util.GetPackageItemLineSpriteName(LevelPackageItemTable.Get((int)info.RewardValue).GradeType);
                iconTexture.SetTextureName(UIUnitConverter.ProductTypeToIcon(ProductType.LevelPackageItem, (int)info.RewardValue));
                if (UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, (int)info.RewardValue).RewardGrade != string.Empty)
                {
                    gradeLabel.gameObject.SetActive(true);
                    gradeLabel.text = UIDefines.ItemGradeToColorCode(LevelPackageItemTable.Get((int)info.RewardValue).GradeType, ItemCategory.Equip)
                                     + UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, (int)info.RewardValue).RewardGrade;
                    conuntLabel.text = "x 1";
                }
                break;
        }
    }

    public void SetData(PackageItemInfo info)
    {
        var item = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, info.Index);
        itemNameLabel.text = item.Name;
        conuntLabel.text = "x" + item.RewardCount;
        iconTexture.SetTextureName(info.IconURL);
        // Packages use the grade D background whatever the package.
        GradeShowSprite.spriteName = UIDefines.SlotHighGradeBGSelect(GradeType.D);
    }

    public void SetData(ItemInfo info, string gradeName)
    {
        itemNameLabel.text = info.Name;
        // Costume armour, underwear or weapons show the grade name and x1. A pet shows the grade
        // name with no count, and any other item gets an empty count.
        if (info.Type == ItemType.CostumeArmor || info.Type == ItemType.CostumeUnderwear || info.Type == ItemType.CostumeWeapon)
        {
            GradeLabel.gameObject.SetActive(true);
            GradeLabel.text = gradeName;
            conuntLabel.text = "x1";
        }
        else if (info.Type == ItemType.Pet)
        {
            GradeLabel.gameObject.SetActive(true);
            GradeLabel.text = gradeName;
            conuntLabel.text = string.Empty;
        }
        else
        {
            conuntLabel.text = string.Empty;
        }
        // The background follows the item's own grade, and the icon goes to iconTexture2.
        GradeShowSprite.spriteName = UIDefines.SlotHighGradeBGSelect(info.Grade);
        iconTexture2.SetTextureName(info.IconID);
    }

    public void SetData(StackItemInfo info)
    {
        itemNameLabel.text = info.Name;
        // Stack rewards show no count, only the name, grade background and icon.
        conuntLabel.text = string.Empty;
        GradeShowSprite.spriteName = UIDefines.SlotHighGradeBGSelect(info.Grade);
        iconTexture2.SetTextureName(info.IconID);
    }
}
