/*
 * Static table of exploration conditions loaded from CSV. Each row holds an event type, up to
 * three condition type/value pairs, a zone, a next-condition ID and display text. The text comes
 * from ExploreDialogTable, so that table has to be loaded first. At load time the
 * {C1_Value}–{C3_Value} and {Total_Value} placeholders are filled with target values, and GetText
 * later fills the *_Current placeholders with progress values. The instance predicates sort
 * EventType into display and mission-flow groups.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 탐사 이벤트 컨디션
/// </summary>
public class ExploreConditionTable
{
	/// <summary>
	/// Members with equal numbers are the same value: SoloMission_51 equals EventMission_51, and
	/// SoloMission_52 equals NextEventMission_52. A switch case on one name therefore also matches
	/// the other.
	/// </summary>
	public enum ExploreEventType
	{
		NotSet_0 = 0,

		NotShow_11 = 11,
		EndTime_12 = 12,

		EventMission_21 = 21,
		NextEventMission_22 = 22,

		SoloMission_51 = 51,
		SoloMission_52 = 52,

		UnlockGrandMission1_31 = 31,
		UnlockGrandMission2_32 = 32,
		UnlockGrandMission3_33 = 33,

		EventMission_51 = 51,
		NextEventMission_52 = 52,

		GrandMission1_111 = 111,
		NextGrandMission1_112 = 112,
		GrandBossMission1_113 = 113,

		GrandMission2_121 = 121,
		NextGrandMission2_122 = 122,
		GrandBossMission2_123 = 123,

		GrandMission3_131 = 131,
		NextGrandMission3_132 = 132,
		RaidMission_133 = 133
	}

	public int ConditionID;
	public ExploreEventType EventType;
	public string Text;
	public int ZoneID;

	public string ConditionType1;
	public int ConditionValue1;

	public string ConditionType2;
	public int ConditionValue2;

	public string ConditionType3;
	public int ConditionValue3;

	public int nextID;

	/// <summary>
	/// Inserted, wrapped in a color tag, wherever a time-type condition value would appear.
	/// </summary>
	public static string TimeConditionString = "{TIME}";

	private static readonly Dictionary<int, ExploreConditionTable> m_elements = new Dictionary<int, ExploreConditionTable>();

	private const string _ID = "ID";
	private const string _EVENT_TYPE = "Event_Type";
	private const string _Total_Value = "Total_Value";
	private const string _Condition_1 = "Condition_1";
	private const string _Condition_2 = "Condition_2";
	private const string _Condition_3 = "Condition_3";
	private const string _C1Value = "C1_Value";
	private const string _C2Value = "C2_Value";
	private const string _C3Value = "C3_Value";
	private const string _SNextID = "S_NextID";
	private const string _DialogID = "DialogID";
	private const string _PC_Zone = "PC_Zone";

	public static void Load(MemoryStream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);

			int tempID = row.GetInt(_ID);
			// When an ID repeats, the first row is kept and later rows are skipped.
			if (m_elements.ContainsKey(tempID))
			{
				continue;
			}

			ExploreConditionTable element = new ExploreConditionTable();
			element.ConditionID = tempID;
			element.EventType = row.GetEnum<ExploreConditionTable.ExploreEventType>(_EVENT_TYPE);

			element.ConditionType1 = row.GetString(_Condition_1);
			element.ConditionType2 = row.GetString(_Condition_2);
			element.ConditionType3 = row.GetString(_Condition_3);

			element.ConditionValue1 = row.GetInt(_C1Value);
			element.ConditionValue2 = row.GetInt(_C2Value);
			element.ConditionValue3 = row.GetInt(_C3Value);

			element.ZoneID = row.GetInt(_PC_Zone);

			int dialogID = row.GetInt(_DialogID);
			ExploreDialogTable dialogInfo = ExploreDialogTable.Get(dialogID);
			// A missing dialog leaves empty text, so none of the placeholder replacements apply.
			string text = (dialogInfo == null) ? string.Empty : dialogInfo.Text;
			if (text.Contains("{C1_Value}"))
			{
				text = text.Replace("{C1_Value}", ToConditionString(element.ConditionType1, element.ConditionValue1));
			}
			if (text.Contains("{C2_Value}"))
			{
				text = text.Replace("{C2_Value}", ToConditionString(element.ConditionType2, element.ConditionValue2));
			}
			if (text.Contains("{C3_Value}"))
			{
				text = text.Replace("{C3_Value}", ToConditionString(element.ConditionType3, element.ConditionValue3));
			}
			if (text.Contains("{Total_Value}"))
			{
				// An empty condition type means the total is always written as a plain number,
				// never as a time token.
				text = text.Replace("{Total_Value}", ToConditionString(string.Empty, row.GetInt(_Total_Value)));
			}
			element.Text = text;

			element.nextID = row.GetInt(_SNextID);

			m_elements.Add(element.ConditionID, element);
		}
	}

	public static void Clear()
	{
		m_elements.Clear();
	}

	public static ExploreConditionTable Get(int conditionID)
	{
		return Util.TryGetValue(m_elements, conditionID);
	}

	/// <summary>
	/// For example, ("Count", 5) gives "5", while ("Time", 5) gives the color-tagged {TIME} token
	/// and drops the number.
	/// </summary>
	private static string ToConditionString(string conditionType, int conditionValue)
	{
		switch (conditionType)
		{
			case "Time":
			case "Limit_Time":
				return string.Format("[ff4545ff]{0}[-]", TimeConditionString);
		}
		return conditionValue.ToString();
	}

	public static bool IsTimeCondition(string conditionType)
	{
		switch (conditionType)
		{
			case "Time":
			case "Limit_Time":
				return true;
		}
		return false;
	}

	public bool IsShowMission()
	{
		switch (EventType)
		{
			case ExploreEventType.UnlockGrandMission1_31:
			case ExploreEventType.UnlockGrandMission2_32:
			case ExploreEventType.UnlockGrandMission3_33:
			case ExploreEventType.NotShow_11:
			case ExploreEventType.EndTime_12:
			case ExploreEventType.NotSet_0:
				return false;
		}
		return true;
	}

	public bool IsNextEventType()
	{
		switch (EventType)
		{
			case ExploreEventType.NextGrandMission1_112:
			case ExploreEventType.GrandBossMission1_113:
			case ExploreEventType.NextGrandMission2_122:
			case ExploreEventType.GrandBossMission2_123:
			case ExploreEventType.NextGrandMission3_132:
			case ExploreEventType.RaidMission_133:
			case ExploreEventType.NextEventMission_22:
			// Because of the shared value 52, this case also covers NextEventMission_52.
			case ExploreEventType.SoloMission_52:
				return true;
		}
		return false;
	}

	public bool IsNextGrandMissionType()
	{
		switch (EventType)
		{
			case ExploreEventType.NextGrandMission1_112:
			case ExploreEventType.GrandBossMission1_113:
			case ExploreEventType.NextGrandMission2_122:
			case ExploreEventType.GrandBossMission2_123:
			case ExploreEventType.NextGrandMission3_132:
			case ExploreEventType.RaidMission_133:
				return true;
		}
		return false;
	}

	public bool IsGrandMission()
	{
		switch (EventType)
		{
			case ExploreEventType.GrandMission1_111:
			case ExploreEventType.GrandMission2_121:
			case ExploreEventType.GrandMission3_131:
				return true;
		}
		return false;
	}

	public bool IsLastGrandMission()
	{
		switch (EventType)
		{
			case ExploreEventType.GrandMission3_131:
			case ExploreEventType.NextGrandMission3_132:
			case ExploreEventType.RaidMission_133:
				return true;
		}
		return false;
	}

	/// <summary>
	/// False only for the value 52, which SoloMission_52 and NextEventMission_52 share.
	/// </summary>
	public bool IsCanMoveAutoMission()
	{
		switch (EventType)
		{
			case ExploreEventType.SoloMission_52:
				{
					return false;
				}
			default:
				break;
		}
		return true;
	}

	/// <summary>
	/// values[0..2] fill the C1–C3 current placeholders. The total uses the last value but is
	/// formatted with ConditionType3. For example, values {3, 7} put 3 in C1, 7 in C2 and 7 in the
	/// total, while the C3 placeholder stays because the length is under 3. Text "-1" is treated as
	/// no text.
	/// </summary>
	public string GetText(int[] values)
	{
		if (Util.IsNullOrEmpty(Text))
		{
			return string.Empty;
		}
		if (Text == "-1")
		{
			return string.Empty;
		}
		string retText = Text;
		if (retText.Contains("{C1_Value_Current}") && (values.Length >= 1))
		{
			retText = retText.Replace("{C1_Value_Current}", ToConditionString(ConditionType1, values[0]));
		}
		if (retText.Contains("{C2_Value_Current}") && (values.Length >= 2))
		{
			retText = retText.Replace("{C2_Value_Current}", ToConditionString(ConditionType2, values[1]));
		}
		if (retText.Contains("{C3_Value_Current}") && (values.Length >= 3))
		{
			retText = retText.Replace("{C3_Value_Current}", ToConditionString(ConditionType3, values[2]));
		}
		if (retText.Contains("{Total_Value_Current}") && (values.Length >= 1))
		{
			int i = (values.Length - 1);
			retText = retText.Replace("{Total_Value_Current}", ToConditionString(ConditionType3, values[i]));
		}
		return retText;
	}
}
