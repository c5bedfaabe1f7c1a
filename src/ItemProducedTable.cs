/*
 * Loads production recipes from a comma-separated table into a static list of ItemProducedInfo.
 * Fixed column slots are parsed into arrays sized by each row's count columns. Lookups scan the
 * list linearly: by produced ID, by produced type, by group ID, and as a per-type tab summary
 * gated by LocalFormulaTable switches. IsPossibleMaking reads the player's stack inventory through
 * Engine.Instance to check a recipe's stack materials. Load only appends, so Clear must run before
 * a reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

/// <summary>
/// One material requirement: a stack item ID and how many of it are needed.
/// </summary>
public struct ProduceMaterialData
{
    public StackItemTableID StackItemId;
    public int NeedCount;

    public ProduceMaterialData(int stackItemId, int needCount)
    {
        StackItemId = new StackItemTableID(stackItemId);
        NeedCount = needCount;
    }
}

/// <summary>
/// Flat record of one recipe row. The array fields are sized by their matching count fields, so
/// after construction StackMaterials.Length equals StackMaterialCount.
/// </summary>
public class ItemProducedInfo
{
    public ProducedType ItemProducedType = ProducedType.Invalid;
    public int ItemProducedGroupID = 0;
    public int ItemProducedID = 0;
    public int SelectDynamicOptionCount = 0;

    public int DynamicValueCount = 0;
    public int[] DynamicValues = null;

    public ProducedRewardType RewardType = ProducedRewardType.Invlaid;
    public int RewardID = 0;
    public int RewardCount = 0;

    public int ItemMaterialCount = 0;
    public ProduceMaterialData[] ItemMaterials = null;

    public int StackMaterialCount = 0;
    public ProduceMaterialData[] StackMaterials = null;

    public PurchaseType NeedType = PurchaseType.Invalid;
    public int NeedCount = 0;

    public string Title = "";
    public string FrontExplanation = "";
    public string BackExplanation = "";
    public string Icon = "";

    public LegendType LegendType = LegendType.Invalid;
    public int TabPosition = 0;
    public string TapName = "";

    /// <summary>
    /// Takes every column as a separate parameter. The count arguments decide how many of the fixed
    /// dynamic value and material slots are kept; the remaining slots are ignored.
    /// </summary>
    public ItemProducedInfo( ProducedType type, int producedGroupId, int producedId, int selectDynamicOptionCnt
        , int dynamicValueCnt, int dynamicValue0,  int dynamicValue1, int dynamicValue2, int dynamicValue3, int dynamicValue4, int dynamicValue5, int dynamicValue6
        , ProducedRewardType rewardType, int rewardId, int rewardCnt, int itemMaterialCnt, string ItemMaterail0, string ItemMaterail1
        , int stackMaterialCnt, string stackMaterial0, string stackMaterail1, string stackMaterail2, string stackMaterial3, string stackMaterial4, string stackMaterial5, string stackMaterial6, string stackMaterial7
        , PurchaseType needType, int needCount, string title, string frontExplan, string backExplan, string icon, LegendType legendType, int tapPos, string tapName)
    {
        ItemProducedType = type;
        ItemProducedGroupID = producedGroupId;
        ItemProducedID = producedId;

        SelectDynamicOptionCount = selectDynamicOptionCnt;
        
        DynamicValueCount = dynamicValueCnt;
        // Keeps only the first dynamicValueCnt of the seven values.
        DynamicValues = GetDynamicValues(dynamicValueCnt, dynamicValue0, dynamicValue1, dynamicValue2, dynamicValue3, dynamicValue4, dynamicValue5, dynamicValue6);

        RewardType = rewardType;
        RewardID = rewardId;
        RewardCount = rewardCnt;

        ItemMaterialCount = itemMaterialCnt;
        // Item materials are parsed into the same pairs of stack ID and count as stack materials.
        ItemMaterials = GetMaterialItem( itemMaterialCnt, ItemMaterail0, ItemMaterail1);

        // Stack materials can use up to eight slots and item materials up to two; a higher count
        // throws during parsing.
        StackMaterialCount = stackMaterialCnt;
        StackMaterials = GetMaterialItem(stackMaterialCnt, stackMaterial0, stackMaterail1, stackMaterail2, stackMaterial3, stackMaterial4, stackMaterial5, stackMaterial6, stackMaterial7);

        NeedType = needType;
        NeedCount = needCount;

        Title = title;
        FrontExplanation = frontExplan;
        BackExplanation = backExplan;
        Icon = icon;

        LegendType = legendType;
        TabPosition = tapPos;
        TapName = tapName;
    }

    /// <summary>
    /// Each used slot must hold two integers separated by 'x', so "1001x5" gives StackItemId 1001
    /// and NeedCount 5. A non-numeric part makes Convert.ToInt32 throw FormatException. A slot
    /// without 'x' throws IndexOutOfRangeException at nameCount[1]. A cnt larger than the number of
    /// slots throws at items[i]. A cnt of 0 yields an empty array.
    /// </summary>
    private ProduceMaterialData[] GetMaterialItem(int cnt, params string[] items)
    {
        ProduceMaterialData[] datas = new ProduceMaterialData[cnt];

        for (int i = 0; i < cnt; i++)
        {
            string[] nameCount = items[i].Split('x');

            datas[i].StackItemId = new StackItemTableID(Convert.ToInt32(nameCount[0]));
            datas[i].NeedCount = Convert.ToInt32(nameCount[1]);
        }

        return datas;
    }

    /// <summary>
    /// Copies the first cnt values in order, so cnt 3 yields values[0] to values[2]. A cnt above
    /// the number of values passed throws IndexOutOfRangeException, and a negative cnt throws
    /// OverflowException when the array is created.
    /// </summary>
    private int[] GetDynamicValues(int cnt, params int[] values) 
    {
        int[] datas = new int[cnt];

        for (int i = 0; i < cnt; i++)
        {
            datas[i] = values[i];
        }

        return datas;
    }
}

public class ItemProducedTable
{
    const string _ItemProduced_Type = "ItemProduced_Type";
    const string _ItemProduced_GroupID = "ItemProduced_GroupID";
    const string _ItemProducedID = "ItemProducedID";
    const string _Selet_DynamicOption_Count = "Select_DynamicOption_Count";
    const string _DynamicValue_Count = "DynamicValue_Count";
    const string _DynamicValue_0 = "DynamicValue_0";
    const string _DynamicValue_1 = "DynamicValue_1";
    const string _DynamicValue_2 = "DynamicValue_2";
    const string _DynamicValue_3 = "DynamicValue_3";
    const string _DynamicValue_4 = "DynamicValue_4";
    const string _DynamicValue_5 = "DynamicValue_5";
    const string _DynamicValue_6 = "DynamicValue_6";
    const string _Reward_Type = "Reward_Type";
    const string _Reward_ID = "Reward_ID";
    const string _Reward_Count = "Reward_Count";
    const string _ItemMaterialCount = "ItemMaterialCount";
    const string _ItemMaterial_0 = "ItemMaterial_0";
    const string _ItemMaterial_1 = "ItemMaterial_1";
    const string _StackMaterialCount = "StackMaterialCount";
    const string _StackMaterial_0 = "StackMaterial_0";
    const string _StackMaterial_1 = "StackMaterial_1";
    const string _StackMaterial_2 = "StackMaterial_2";
    const string _StackMaterial_3 = "StackMaterial_3";
    const string _StackMaterial_4 = "StackMaterial_4";
    const string _StackMaterial_5 = "StackMaterial_5";
    const string _StackMaterial_6 = "StackMaterial_6";
    const string _StackMaterial_7 = "StackMaterial_7";
    const string _Need_Type = "NeedPossessionType";
    const string _Need_Count = "PossessionCount";
    const string _Title = "Title";
    const string _Front_Explanation = "Front_Explanation";
    const string _Back_Explanation = "Back_Explanation";
    const string _Icon = "Icon";
    const string _Legend_Type = "Legend_Type";
    const string _Tap = "Tap";
    const string _Tap_Desc = "Tap_Desc";

    public ItemProducedTable()
    { }

    /// <summary>
    /// Kept in file order. Nothing rejects duplicate produced IDs, and the lookups return the first
    /// match.
    /// </summary>
    static readonly List<ItemProducedInfo> m_elements = new List<ItemProducedInfo>();

    public static string[] ColumnNames
    {
        get
        {
            return new[] { 
                _ItemProduced_Type, _ItemProduced_GroupID, _ItemProducedID, _Selet_DynamicOption_Count, 
                _DynamicValue_Count, _DynamicValue_0, _DynamicValue_1, _DynamicValue_2, _DynamicValue_3, _DynamicValue_4, _DynamicValue_5, _DynamicValue_6,
                _Reward_Type, _Reward_ID, _Reward_Count,
                _ItemMaterialCount, _ItemMaterial_0, _ItemMaterial_1, 
                _StackMaterialCount, _StackMaterial_0, _StackMaterial_1, _StackMaterial_2, _StackMaterial_3, _StackMaterial_4, _StackMaterial_5, _StackMaterial_6, _StackMaterial_7,
                _Need_Type, _Need_Count, 
                _Title, _Front_Explanation, _Back_Explanation, _Icon, 
                _Legend_Type, _Tap, _Tap_Desc
                 };
        }
    }

    public static void Load( Stream stream )
    {
        var data = CSVLoader.Load(stream, ',');

        for (var i = 0; i < data.RowCount; i++)
        {
            var row = data.GetRow(i);

            // The argument order must match the constructor's parameter list exactly. Most
            // neighbouring parameters share a type, so a swap would still compile.
            var value = new ItemProducedInfo(row.GetEnum<ProducedType>(_ItemProduced_Type), 
                row.GetInt(_ItemProduced_GroupID), row.GetInt( _ItemProducedID),
                row.GetInt(_Selet_DynamicOption_Count),
                row.GetInt( _DynamicValue_Count),                
                row.GetInt(_DynamicValue_0), row.GetInt(_DynamicValue_1),
                row.GetInt(_DynamicValue_2), row.GetInt(_DynamicValue_3), row.GetInt(_DynamicValue_4), row.GetInt(_DynamicValue_5), row.GetInt(_DynamicValue_6),
                row.GetEnum<ProducedRewardType>(_Reward_Type), row.GetInt(_Reward_ID), row.GetInt(_Reward_Count),
                row.GetInt(_ItemMaterialCount), row.GetString(_ItemMaterial_0), row.GetString(_ItemMaterial_1),
                row.GetInt(_StackMaterialCount), 
                row.GetString(_StackMaterial_0), row.GetString(_StackMaterial_1), row.GetString(_StackMaterial_2), row.GetString(_StackMaterial_3), row.GetString(_StackMaterial_4), row.GetString(_StackMaterial_5), row.GetString(_StackMaterial_6), row.GetString(_StackMaterial_7), 
                row.GetEnum<PurchaseType>(_Need_Type), row.GetInt(_Need_Count),
                row.GetString(_Title), row.GetString(_Front_Explanation), row.GetString(_Back_Explanation), row.GetString(_Icon),
                row.GetEnum<LegendType>(_Legend_Type), row.GetInt(_Tap), row.GetString(_Tap_Desc)
            );

            m_elements.Add(value);
        }
    }

    /// <summary>
    /// Linear scan that returns the first row with this produced ID, or null.
    /// </summary>
    public static ItemProducedInfo GetByProduceID(int id)
    {
        for (int i = 0 ; i < m_elements.Count ; ++i)
        {
            if (m_elements[i].ItemProducedID == id)
            {
                return m_elements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Tab placement for one produced type: its position and its tab name text.
    /// </summary>
    public struct TabData
    {
        public int position;
        public string tabNameText;

        public TabData(int pos, string name)
        {
            position = pos;
            tabNameText = name;
        }
    }

    /// <summary>
    /// Returns a new array on each call, in load order; the array is empty when no row has the
    /// type.
    /// </summary>
    public static ItemProducedInfo[] GetItemProducedInfosByProduceType( ProducedType type )
    {
        List<ItemProducedInfo> reVal = new List<ItemProducedInfo>();
        for (int i = 0; i < m_elements.Count; ++i)
        {
            if (m_elements[i].ItemProducedType == type)
            {
                reVal.Add(m_elements[i]);
            }
        }

        return reVal.ToArray();
    }

    /// <summary>
    /// An unknown group yields an empty array, not null.
    /// </summary>
    public static ItemProducedInfo[] GetByGroupId(int groupID)
    {
        List<ItemProducedInfo> reVal = new List<ItemProducedInfo>();
        for (int i = 0; i < m_elements.Count; ++i)
        {
            if (m_elements[i].ItemProducedGroupID == groupID)
            {
                reVal.Add(m_elements[i]);
            }
        }

        return reVal.ToArray();
    }

    /// <summary>
    /// Builds one tab entry per produced type from the first row of that type in load order. Later
    /// rows of the same type do not change the entry.
    /// </summary>
    public static Dictionary<ProducedType, TabData> GetAllDataByProdecedType()
    {
        Dictionary<ProducedType, TabData> reval = new Dictionary<ProducedType, TabData>();

        for (int i = 0; i < m_elements.Count; i++)
        {
            // A formula value of 0 hides Guardian_Equip or Legend_Equip. The formula checks run
            // only for types not yet added, so a hidden type is checked again on each of its rows
            // and is never added.
            if (!reval.ContainsKey(m_elements[i].ItemProducedType))
            {
                // Immortality
                if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Production_ImmortalityTab).Value == 0 &&
                    m_elements[i].ItemProducedType == ProducedType.Guardian_Equip)
                {
                    continue;
                }            
                
                // Ultimate
                if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Production_UltimateTab).Value == 0 &&
                    m_elements[i].ItemProducedType == ProducedType.Legend_Equip)
                {
                    continue;
                }

                reval.Add(m_elements[i].ItemProducedType, new TabData(m_elements[i].TabPosition, m_elements[i].TapName));
            }
        }

        return reval;
    }

    /// <summary>
    /// Checks only the stack materials against the current inventory; item materials and the
    /// NeedType cost are not examined. A recipe with no stack materials passes, and an unknown ID
    /// returns false.
    /// </summary>
    public static bool IsPossibleMaking(int producedId)
    {
        var producedInfo = GetByProduceID(producedId);
        if (producedInfo == null)
        {
            return false;
        }

        foreach (var stackItem in producedInfo.StackMaterials)
        {
            var inventoryItem = Engine.Instance.InventoryManager.GetStackInventoryItem(stackItem.StackItemId);
            // A missing inventory stack counts as not having the material.
            if(inventoryItem == null)
            {
                return false;
            }

            // Fails at the first shortfall, for example a need of 5 with 3 in stock.
            if(inventoryItem.Count < stackItem.NeedCount)
            {
                return false;
            }
        }

        return true;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
