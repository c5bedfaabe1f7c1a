/*
 * Loads the skill mastery ability CSV into a static dictionary keyed by Mastery_ID and answers
 * lookups from it. Lookups return null until LoadTable has run. LoadTable reads every row, takes
 * ClassID and Mastery_ID through plain GetInt, and gives each buff column a fallback value. The
 * dictionary is shared by the whole process and nothing here clears it, so a second LoadTable over
 * the same rows throws at the first ID that is already present.
 */
using System.Collections.Generic;
using System.IO;

using ServerLibrary.Packets;
using Assets.Script.Engine;


public class SkillMasteryAbilityInfo
{
	public int Class_ID;
	public int Mastery_ID;
	public int BuffType_ID;
	public int BuffLevel_PerTT;
	public int BuffProbablity_PerTT;
	public BuffTarget Buff_Target;
	public FromBuffCondition From_BuffCondition;
	public int BuffRange;
	public BuffTargetMask BuffTarget_Mask;
}

public static class SkillMasteryAbilityTable
{
	/// <summary>
	/// Header names the rows are read by. ColumnNames returns these same nine in this order.
	/// </summary>
	private const string _ClassID = "ClassID";
	private const string _MasteryID = "Mastery_ID";
	private const string _BuffTypeID = "BuffTypeID";
	private const string _BuffLevelPerTT = "BuffLevelPerTT";
	private const string _BuffProbabilityPerTT = "BuffProbabilityPerTT";
	private const string _BuffTarget = "BuffTarget";
	private const string _FromBuffCondition = "FromBuffcondition";
	private const string _BuffRange = "BuffRange";
	private const string _BuffTargetMsk = "BuffTargetMask";


	/// <summary>
	/// Keyed by Mastery_ID; a repeated ID in the table makes Add throw during load.
	/// </summary>
	private static readonly Dictionary<int, SkillMasteryAbilityInfo> m_skillMasteryAbility = new Dictionary<int, SkillMasteryAbilityInfo>();

	public static SkillMasteryAbilityInfo GetSkillMasteryAbilityInfo(int id)
	{
		// -1 is treated as "no mastery" and returns null without a lookup.
		if (id == -1)
			return null;

		SkillMasteryAbilityInfo info;

		if (!m_skillMasteryAbility.TryGetValue(id, out info))
			return null;

		return info;
	}

	public static string[] ColumnNames
	{
		// Returns a new array on each read, so a caller can change it without affecting later
		// reads.
		get
		{
			return new string[] 
			{
			  _ClassID,	
			  _MasteryID, 
			  _BuffTypeID,
			  _BuffLevelPerTT,
			  _BuffProbabilityPerTT,
			  _BuffTarget,
			  _FromBuffCondition,
			  _BuffRange,
			  _BuffTargetMsk
			};
		}
	}

	public static void LoadTable(Stream stream)
	{
		CSVData data = CSVLoader.Load(stream);

		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);
			
			// The key comes from the same column as info.Mastery_ID, so the key and the stored
			// Mastery_ID are always equal.
			int id =row.GetInt(_MasteryID);
			
			// The buff columns use the Safe readers with fallbacks of 0, BuffTarget.From,
			// FromBuffCondition.Start and BuffTargetMask.BossMonster. ClassID and Mastery_ID have
			// no fallback.
			SkillMasteryAbilityInfo info = new SkillMasteryAbilityInfo()
			{
				Class_ID = row.GetInt(_ClassID),
				Mastery_ID = row.GetInt(_MasteryID),
				BuffType_ID = row.SafeGetInt(_BuffTypeID, 0),
				BuffLevel_PerTT = row.SafeGetInt(_BuffLevelPerTT, 0),
				BuffProbablity_PerTT = row.SafeGetInt(_BuffProbabilityPerTT, 0),
				Buff_Target = row.SafeGetEnum<BuffTarget>(_BuffTarget, BuffTarget.From),
				From_BuffCondition = row.SafeGetEnum<FromBuffCondition>(_FromBuffCondition, FromBuffCondition.Start),
				BuffRange = row.SafeGetInt(_BuffRange, 0),
				BuffTarget_Mask = row.SafeGetEnum<BuffTargetMask>(_BuffTargetMsk, BuffTargetMask.BossMonster),
			};
			
			m_skillMasteryAbility.Add(id, info);
		}
	}
}
