/*
 * Stores elemental table rows in a list and computes a creature's fire, water and wood elemental
 * values from them. Get scans the list linearly for the first row matching type, socket type and
 * level. For each elemental on the creature, CalculateElementalValue sums the Outer-socket values
 * for each level entry plus one Inner-socket value at the lowest level. It writes that sum to the
 * matching CreatureScript field, and ApplyElementalOption then adds flat and percent stat bonuses.
 * The calculation reads only rows that Load has added.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// One table row: the value for one elemental type, socket type and level, plus the needed exp and
/// display text.
/// </summary>
public class ElementalTableInfo
{
    public ElementalType ElementalType;
    public ElementalSocketType ElementalSocketType;
    public int Level;
    public int NeedExp;
    public int ElementalValue;
    public string Name;
    public string Desc;
    public string IconURL;
}

/// <summary>
/// 정령표 관련. 정령의 레벨, 속성에 알맞은 정령 값을 반환받고자 할 때는 Get 함수 사용.
/// </summary>
public class ElementalTable
{
	private const string _ElementalType = "ElementalType";
	private const string _SocketType = "SocketType";
	private const string _Level = "Level";
	private const string _NeedExp = "NeedExp";
	private const string _Elemental_Value = "Elemental_Value";
	private const string _Name = "Name";
	private const string _Desc = "Desc";
	private const string _IconURL = "IconURL";

	/// <summary>
	/// A list rather than a dictionary, so duplicate (type, socket, level) rows are all kept and
	/// Get returns the earliest loaded one.
	/// </summary>
	private static readonly List<ElementalTableInfo> m_elements = new List<ElementalTableInfo>();

	public static void Load(Stream stream)
	{
		CSVData data = CSVLoader.Load(stream);
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);

			ElementalTableInfo info = new ElementalTableInfo();
			info.ElementalType = row.GetEnum<ElementalType>(_ElementalType);
			info.ElementalSocketType = row.GetEnum<ElementalSocketType>(_SocketType);
			info.Level = row.GetInt(_Level);
			info.NeedExp = row.GetInt(_NeedExp);
			info.ElementalValue = row.GetInt(_Elemental_Value);
			info.Name = row.GetString(_Name);
			info.Desc = row.GetString(_Desc);
			info.IconURL = row.GetString(_IconURL);
			m_elements.Add(info);
		}
	}

	public static ElementalTableInfo Get(ElementalType elementalType, ElementalSocketType socketType, int level)
	{
		foreach (var element in m_elements)
		{
			if (element.ElementalType == elementalType && element.ElementalSocketType == socketType && element.Level == level)
				return element;
		}
		return null;
	}

    public static void Clear()
    {
        m_elements.Clear();
    }

    /// <summary>
    /// 엔진에서 호출해서 사용하는 정령 값 데이타는 엔진에서 관리.
    /// </summary>
    public static void CalculateElementalValue(CreatureInfo creatureInfo, CreatureScript creatureScript)
    {
        foreach (ElementalInfo elementalInfo in creatureInfo.ElementalInfos)
        {
            // Only these three types set a field; a field for an element the creature lacks keeps
            // its previous value, and ApplyElementalOption still adds bonuses to it.
            switch (elementalInfo.ElementalType)
            {
                case ElementalType.FireElemental:
                    creatureScript.FireElementalValue = CalculateSocketValue(creatureInfo, elementalInfo.ElementalType, elementalInfo.ElementalLevelInfos);
                    break;

                case ElementalType.WaterElemental:
                    creatureScript.WaterElementalValue = CalculateSocketValue(creatureInfo, elementalInfo.ElementalType, elementalInfo.ElementalLevelInfos);
                    break;

                case ElementalType.WoodElemental:
                    creatureScript.WoodElementalValue = CalculateSocketValue(creatureInfo, elementalInfo.ElementalType, elementalInfo.ElementalLevelInfos);
                    break;
            }
        }

        ApplyElementalOption(creatureScript);
    }

    static int CalculateSocketValue(CreatureInfo creatureInfo, ElementalType elementalType, ElementalLevelInfo[] elementalLevelInfos)
    {
        // Lookups use the type of the elemental entry being summed; a creature with no element
        // chosen has no elemental value.
        if (creatureInfo.ElementalType == ElementalType.None)
            return 0;

        int elementalValue = 0;
        // Starts at int.MaxValue so the first level seen becomes the minimum. Example: levels 3, 5
        // and 2 add the Outer values for 3, 5 and 2, then the Inner value for level 2.
        int minLevel = int.MaxValue;

        foreach (var elementalLevelInfo in elementalLevelInfos)
        {
            ElementalTableInfo elementalTableInfo = Get(elementalType, ElementalSocketType.Outer,
                elementalLevelInfo.Level);

            elementalValue += elementalTableInfo.ElementalValue;

            if (elementalLevelInfo.Level < minLevel)
                minLevel = elementalLevelInfo.Level;
        }

        ElementalTableInfo tableInfo = Get(elementalType, ElementalSocketType.Inner, minLevel);
        elementalValue += tableInfo.ElementalValue;

        return elementalValue;
    }

    /// <summary>
    /// Adds to the fields' current values rather than recomputing them, so calling it again without
    /// a fresh calculation applies the bonuses a second time.
    /// </summary>
    public static void ApplyElementalOption(CreatureScript creatureScript)
    {
        CreatureStat stat = creatureScript.Stat;

        // Flat bonuses are added before the percent step, so the percentage is taken on the
        // boosted value. Example: a value of 100 with a flat 10 becomes 110, and ManPercentValue
        // then works on 110 with the summed percent raws.
        creatureScript.FireElementalValue += stat.IncFireElementalValue.Int + stat.IncAllElementalValue.Int;
        creatureScript.FireElementalValue += CommonMath.ManPercentValue(
            creatureScript.FireElementalValue,
            stat.IncFireElementalValuePercent.Raw + stat.IncAllElementalValuePercent.Raw);

        creatureScript.WaterElementalValue += stat.IncWaterElementalValue.Int + stat.IncAllElementalValue.Int;
        creatureScript.WaterElementalValue += CommonMath.ManPercentValue(
            creatureScript.WaterElementalValue,
            stat.IncWaterElementalValuePercent.Raw + stat.IncAllElementalValuePercent.Raw);

        creatureScript.WoodElementalValue += stat.IncWoodElementalValue.Int + stat.IncAllElementalValue.Int;
        creatureScript.WoodElementalValue += CommonMath.ManPercentValue(
            creatureScript.WoodElementalValue,
            stat.IncWoodElementalValuePercent.Raw + stat.IncAllElementalValuePercent.Raw);
    }
}
