/*
 * Static table of option buffs keyed by OptionBuffTableID, filled row by row from a
 * comma-separated stream. Each row becomes an OptionBuff; optional columns fall back to defaults,
 * and the ApplyConditionExtend column is read according to the row's apply condition.
 * GetOptionBuff is the lookup, and Clear empties the table before a reload.
 */
using System.Collections.Generic;
using System.IO;

namespace Assets.Script.Engine.Option
{
	/// <summary>
	/// OptionBuff Table. OptionBuff을 관리한다.
	/// </summary>
	public static class OptionBuffTable
	{
		private static readonly Dictionary<OptionBuffTableID, OptionBuff> m_optionBuffs = new Dictionary<OptionBuffTableID, OptionBuff>();
        const string _OptionBuff_ID = "OptionBuff_ID";
        const string _Buff_ID = "Buff_ID";
        const string _LevelPerTT = "LevelPerTT";
        const string _ProbabilityPerTT = "ProbabilityPerTT";
        const string _ApplyCondition = "ApplyCondition";
        const string _ApplyConditionExtend = "ApplyConditionExtend";
        const string _Target = "Target";
        const string _TargetMask = "TargetMask";
        const string _Range = "Range";
        const string _Desc = "Desc";

        public static OptionBuff GetOptionBuff(OptionBuffTableID id)
        {
            // Invalid and unknown ids both give null; only an unknown id is logged.
            if (id == OptionBuffTableID.Invalid)
                return null;
            OptionBuff data;
            var discoveryResult = m_optionBuffs.TryGetValue(id, out data);
            if( discoveryResult == false )    // TableID에 해당하는 옵션이 없으면 에러
            {
                System.Console.WriteLine("Can not Find OptionBuff. OptionBuffTableID: " + id);
                return null;
            }

            return data;
        }

        public static string[] ColumnNames
        {
            get
            {
                // Names of every column the loader reads.
                return new string[]
                {
                    _OptionBuff_ID,
                    _Buff_ID,
                    _LevelPerTT,
                    _ProbabilityPerTT,
                    _ApplyCondition,
                    _ApplyConditionExtend,
                    _Target,
                    _TargetMask,
                    _Range,
                    _Desc,
                };
            }
        }

		public static void LoadTable( Stream stream )
		{
			// The table is not cleared first: a repeated OptionBuff_ID, or a second load without
			// Clear, makes Dictionary.Add throw.
			CSVData data = CSVLoader.Load(stream, ',');
			for (int i = 0; i < data.RowCount; ++i)
			{
				CSVRow row = data.GetRow(i);
				OptionBuffTableID id = new OptionBuffTableID( row.GetInt(_OptionBuff_ID) );
			    // The apply condition defaults to Attack; it is read first because it decides how
			    // the extend column is parsed.
			    var condition = row.SafeGetEnum<OptionBuff.ApplyCondition>(_ApplyCondition, OptionBuff.ApplyCondition.Attack);
				int extend = LoadExtend(condition, row);

				// Missing optional columns become 0 for level and probability, Target To,
				// TargetMask 63, range 0 and an empty description.
				OptionBuff buff = new OptionBuff(
					new BuffTypeID(row.GetInt(_Buff_ID)),
					row.SafeGetInt(_LevelPerTT, 0),
					row.SafeGetInt(_ProbabilityPerTT, 0),
					condition,
					extend,
					row.SafeGetEnum<BuffTarget>(_Target, BuffTarget.To),
					(BuffTargetMask)row.SafeGetInt(_TargetMask, 63),
					row.SafeGetFloat(_Range, 0),
					row.SafeGetString(_Desc, string.Empty)
				);
				
				m_optionBuffs.Add(id, buff);
			}

		}

        private static int LoadExtend(OptionBuff.ApplyCondition condition, CSVRow row)
        {
            // The meaning of the extend column depends on the condition. The skill start, end and
            // on-skill conditions read an OptionGroup name (default Swap). Their category forms
            // read an OptionGroupCategory name (default Active). ComboX reads a plain number
            // (default -1), and any other condition gives -1 whatever the column holds. Enum
            // values pass through a byte cast, so they land in 0 to 255.
            switch(condition)
            {
                // OptionGroup
                case OptionBuff.ApplyCondition.SkillStart:
                case OptionBuff.ApplyCondition.SkillEnd:
                case OptionBuff.ApplyCondition.OnSkill:
                    return (byte)row.SafeGetEnum(_ApplyConditionExtend, OptionGroup.Swap);

                // OptionGroupCategory
                case OptionBuff.ApplyCondition.SkillStartCategory:
                case OptionBuff.ApplyCondition.SkillEndCategory:
                case OptionBuff.ApplyCondition.OnSkillCategory:
                    return (byte)row.SafeGetEnum(_ApplyConditionExtend, OptionGroupCategory.Active);

                // ComboX
                case OptionBuff.ApplyCondition.ComboX:
                    return row.SafeGetInt(_ApplyConditionExtend, -1);
                default:
                    return -1;
            }
        }

        public static void Clear()
        {
            m_optionBuffs.Clear();
        }
    }
}
