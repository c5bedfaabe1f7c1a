/*
 * Holds per-stage elemental settings read from a CSV table and answers which element a stage or
 * creature has. Load parses each row into an entry keyed by Stage_ID in one shared static
 * dictionary, and every static lookup reads it through Get. GetStageElementInfo turns the ten
 * sub-stage element columns into a single display icon. GetElementalType and CreateElementalInfo
 * give a specific creature its element, with the stage's Monster_Element as its level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Common.DecalMesh;
using Assets.Script.Engine;

/// <summary>
/// Display summary built by GetStageElementInfo. Element_Icon keeps the enum's default value when
/// the stage lists no fire, water or wood element.
/// </summary>
public class StageElementInfo
{
    public int Stage_ID;
    public int Monster_Element;
    public StageElementalType Element_Icon;
}

internal class StageElementTable
{
    /// <summary>
    /// Shared by all lookups, filled by Load and emptied only by Clear.
    /// </summary>
    private static readonly TableDictionary<int, StageElementTable> m_elements = new TableDictionary<int, StageElementTable>();

    public int Stage_ID;
    public int Monster_Element;
    public StageElementalType Element_Icon;
    /// <summary>
    /// After Load this list always holds ten entries, one per StageElement_N column, with the None
    /// default passed to SafeGetEnum where a column gives no value.
    /// </summary>
    public List<ElementalType> StageElementals = new List<ElementalType>();

    public ElementalType BossElemental = ElementalType.None;

    public ElementalType DefaultElemental = ElementalType.None;

    /// <summary>
    /// Adds each row to the shared table without clearing it first; Clear is what removes earlier
    /// entries.
    /// </summary>
    public static void Load(System.IO.MemoryStream stream) 
    {
        CSVData data = CSVLoader.Load(stream, ',');
        for (int i = 0; i < data.RowCount; ++i) 
        {
            CSVRow row = data.GetRow(i);
            StageElementTable stageElement = new StageElementTable();

            stageElement.Stage_ID = row.GetInt("Stage_ID");
            stageElement.Monster_Element = row.GetInt("Monster_Element");

            // Columns StageElement_1 to StageElement_10 become list indices 0 to 9, so a sub-stage
            // id of 0 reads StageElement_1.
            for (int elementIndex = 1; elementIndex <= 10; ++elementIndex)
            {
                stageElement.StageElementals.Add(row.SafeGetEnum<ElementalType>("StageElement_" + elementIndex, ElementalType.None));
            }

            stageElement.BossElemental = row.SafeGetEnum<ElementalType>("BossElement", ElementalType.None);

            stageElement.DefaultElemental = row.SafeGetEnum<ElementalType>("DefaultElement", ElementalType.None);

            m_elements.Add(stageElement.Stage_ID, stageElement);
        }
    }

    public static void Clear() 
    {
        m_elements.Clear();
    }

    public static StageElementTable Get(int stageId)
    {
        // A missing stage gives null rather than throwing, and the callers below check for it.
        return !m_elements.ContainsKey(stageId) ? null : m_elements[stageId];
    }

    public static StageElementInfo GetStageElementInfo(int stageId)
    {
        StageElementTable info = Get(stageId);
        if (info == null) 
        {
            return null;
        }

        StageElementInfo elementInfo = new StageElementInfo();

        elementInfo.Stage_ID = info.Stage_ID;
        elementInfo.Monster_Element = info.Monster_Element;

        // Later checks overwrite earlier ones, so a pair of elements beats a single element, and
        // among pairs the last match wins. Fire and water gives BLAZE_RIOT, but fire, water and
        // wood all present ends as CIRCULATION_STORAGE.
        if (info.StageElementals.Contains(ElementalType.FireElemental) == true)
        {
            elementInfo.Element_Icon = StageElementalType.Elemental_FIRE;
        }

        if (info.StageElementals.Contains(ElementalType.WaterElemental) == true)
        {
            elementInfo.Element_Icon = StageElementalType.Elemental_WATER;
        }

        if (info.StageElementals.Contains(ElementalType.WoodElemental) == true)
        {
            elementInfo.Element_Icon = StageElementalType.Elemental_WOOD;
        }

        if (info.StageElementals.Contains(ElementalType.FireElemental) == true &&
            info.StageElementals.Contains(ElementalType.WaterElemental) == true)
        {
            elementInfo.Element_Icon = elementInfo.Element_Icon = StageElementalType.Elemental_BLAZE_RIOT;
        }

        if (info.StageElementals.Contains(ElementalType.FireElemental) == true &&
            info.StageElementals.Contains(ElementalType.WoodElemental) == true)
        {
            elementInfo.Element_Icon = elementInfo.Element_Icon = StageElementalType.Elemental_EXPLOSIVE_DESTRUCTION;
        }

        if (info.StageElementals.Contains(ElementalType.WaterElemental) == true &&
            info.StageElementals.Contains(ElementalType.WoodElemental) == true)
        {
            elementInfo.Element_Icon = elementInfo.Element_Icon = StageElementalType.Elemental_CIRCULATION_STORAGE;
        }

        return elementInfo;
    }

    public HashSet<ElementalType> GetElementalTypes(int stageId)
    {
        // A set, so an element listed in several sub-stages, or also used as the boss element,
        // appears once. None is left out.
        HashSet<ElementalType> types = new HashSet<ElementalType>();

        foreach (ElementalType type in StageElementals)
        {
            if (type == ElementalType.None)
            {
                continue;
            }
            types.Add(type);
        }


        //보스 속성이 추가로 들어 있는지 검사.
        if (BossElemental != ElementalType.None)
        {
            types.Add(BossElemental);
        }

        return types;
    }

    public static ElementalType GetElementalType(int stageId, int subStageId, CreatureScript creature)
    {
        var info = Get(stageId);
        if (info == null)
        {
            return ElementalType.None;
        }

        // Bosses always use the stage's boss element, whatever sub-stage they are in.
        if (CreatureTypeHelper.IsBoss(creature.CreatureType))
        {
            return info.BossElemental;
        }
        else
        {
            // A sub-stage id of -1 selects the stage default. Ids of 10 and above fall past the
            // ten loaded slots and give None.
            if (subStageId == -1)
            {
                return info.DefaultElemental;
            }
            else if (info.StageElementals.Count <= subStageId)
            {
                return ElementalType.None;
            }
            else
            {
                return info.StageElementals[subStageId];
            }
        }
    }

    /// <summary>
    /// Returns an empty array for an unknown stage or a None element. Otherwise it returns one
    /// entry whose single level is the stage's Monster_Element.
    /// </summary>
    public static ElementalInfo[] CreateElementalInfo(int stageId, int subStageId, CreatureScript creature)
    {
        var info = Get(stageId);
        if (info == null)
        {
            return new ElementalInfo[0];
        }

        if (GetElementalType(stageId, subStageId, creature) == ElementalType.None)
        {
            return new ElementalInfo[0];
        }

        var elementInfo = new ElementalInfo();

        elementInfo.ElementalType = GetElementalType(stageId, subStageId, creature);
        elementInfo.ElementalLevelInfos = new ElementalLevelInfo[1];
        elementInfo.ElementalLevelInfos[0].Level = info.Monster_Element;

        return new ElementalInfo[] { elementInfo };
    }
}
