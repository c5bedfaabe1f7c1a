/*
 * Maps shop link types to shop table IDs loaded from CSV, and turns them into the shop items that
 * fit the player's current level. Load appends one LinkShopInfo per row. GetShopItemInfoList
 * filters the entries by link type, asks the engine's ShopDataManager for each item and compares
 * it with the player's level taken from the engine.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

public class LinkShopInfo
{
    public enum ShopLinkType
    {
        Kingdomstone,
        Rune,
        ItemLevel,
        Potion,
        ItemGrade_Weapon,
        ItemGrade_Armor,
        Pet,
    }

    public ShopLinkType LinkType;
    public int ShopTableID;

    public LinkShopInfo(ShopLinkType linkType, int shopTableTD)
    {
        LinkType = linkType;
        ShopTableID = shopTableTD;
    }
}

public class LinkShopTable
{
    const string _LinkType = "LinkType";
    const string _ShopTableID = "ShopTableID";

    static readonly List<LinkShopInfo> m_elements = new List<LinkShopInfo>();

    public static string[] ColumnNames
    {
        get
        {
            return new[]
            {
                _LinkType,
                _ShopTableID
            };
        }
    }
    public static void Load(Stream stream)
    {
        var csvData = CSVLoader.Load(stream, ',');

        for (var i = 0; i < csvData.RowCount; ++i)
        {
            var row = csvData.GetRow(i);

            var info = new LinkShopInfo(
                row.GetEnum<LinkShopInfo.ShopLinkType>(_LinkType),
                row.GetInt(_ShopTableID));

            // Entries keep file order and are never merged, so two rows with the same link type
            // both contribute items.
            m_elements.Add(info);
        }
    }

    public static List<WrapShopItemInfo> GetShopItemInfoList(LinkShopInfo.ShopLinkType linkType)
    {
        var list = new List<WrapShopItemInfo>();

        var playerLevel = Engine.Instance.PlayerInfo.Level.RawValue;
        foreach (var elem in m_elements)
        {
            if (elem.LinkType == linkType)
            {
                var info = Engine.Instance.ShopDataManager.GetShopItem(elem.ShopTableID);

                // An item is kept when the player's level is within its minimum and maximum
                // inclusive; min 10 and max 20 keep levels 10 through 20.
                var requireLevel = info.Info.RequireMinLevel <= playerLevel && !(info.Info.RequireMaxLevel < playerLevel);

                // A minimum level of -1 keeps the item whatever its maximum is.
                if (info.Info.RequireMinLevel == -1 || requireLevel)
                {
                    list.Add(info);
                }
            }
        }
        return list;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
