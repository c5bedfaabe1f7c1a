/*
 * Loads help text rows from CSV into a static map from HelpType to that type's rows, kept in file
 * order, and answers lookups over it. The getters filter a type's rows by TextType and subType.
 * They index the map directly, so Load must run first, and a HelpType with no rows throws
 * KeyNotFoundException. Load only appends, so Clear is needed before reloading to avoid duplicate
 * rows.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;

public class QuestionTable
{
	#region const, static
	/// <summary>
	/// Row order in each list decides which row wins in the last-match getters and the order in
	/// which description lines are joined.
	/// </summary>
	private static readonly Dictionary<HelpType, List<QuestionInfo>> m_elements = new Dictionary<HelpType, List<QuestionInfo>>();

	static public string[] ColumnNames { get { return new string[] { _ID, _Desc, _HelpType, _SubHelpType, _TextType }; } }

	const string _ID = "ID";
	const string _Desc = "Name_Text";
	const string _HelpType = "Use_Type";
	const string _SubHelpType = "Use_SubType";
	const string _TextType = "Type";

	static public void Load(Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);

		for (int rowIndex = 0; rowIndex < csvData.RowCount; ++rowIndex)
		{
			CSVRow row = csvData.GetRow(rowIndex);

			HelpType helpType = row.GetEnum<HelpType>(_HelpType);
			SubHelpType subHelpType = row.GetEnum<SubHelpType>(_SubHelpType);
			TextType textType = row.GetEnum<TextType>(_TextType);

			QuestionInfo questionInfo = new QuestionInfo(row.GetInt(_ID), row.GetString(_Desc), helpType, subHelpType, textType);

			AddList(helpType, questionInfo);
		}
	}

	static private void AddList(HelpType type, QuestionInfo info)
	{
		List<QuestionInfo> infoList;
		// The list is created on a HelpType's first row, so a type that never appears in the file
		// never gets a key.
		bool isSucceed = m_elements.TryGetValue(type, out infoList);
		
		if (!isSucceed)
		{
			infoList = new List<QuestionInfo>();
			infoList.Add(info);

			m_elements.Add(type, infoList);
		}
		else
		{
			infoList.Add(info);            
		}
	}

	static QuestionInfo[] GetQuestionInfos(HelpType type)
	{
		return m_elements[type].ToArray();
	}

	static public void GetQuestionInfoToStrings(HelpType type, out string title, out string desc)
	{
		string tempTitle = string.Empty;
		string tempDesc = string.Empty;
		
		title = tempTitle;
		desc = tempDesc;
	}

	static public void GetQuestionInfo(HelpType type, SubHelpType subType, out string title, out string desc)
	{
		List<QuestionInfo> questionInfoList = GetSubQuestionInfo(type, subType);
		string tempTitle = string.Empty;
		string tempDesc = string.Empty;

		// Each Title row overwrites the previous one, so the last one wins. Desc rows are joined
		// with a newline in file order, e.g. rows "A" then "B" give "A\nB". If the first Desc is
		// empty, tempDesc stays empty and the next Desc is added without a leading newline. Rows
		// of other TextTypes are ignored.
		foreach(QuestionInfo data in questionInfoList)
		{
			if(data.TextType == TextType.Title)
			{                
				tempTitle = data.Desc;
			}
			else if(data.TextType == TextType.Desc)
			{
				if (tempDesc == string.Empty)
                {
					tempDesc += data.Desc;       
				}
				else
				{
					tempDesc = tempDesc + '\n' + data.Desc;
				}               
			}
		}
		
		title = tempTitle;
		desc = tempDesc;
	}

	static public string GetTabNameString(HelpType type)
	{
		List<QuestionInfo> infoList = m_elements[type];
		string tabName = string.Empty;

		// When a type has several TabName rows, the last one in file order wins; when it has none,
		// the result is an empty string.
		foreach (QuestionInfo info in infoList)
		{
			if (info.TextType == TextType.TabName)
			{
				tabName = info.Desc;
			}
		}

		return tabName;
	}

	static public string GetSubTabNameString(HelpType type,SubHelpType subType)
	{
		List<QuestionInfo> infoList = m_elements[type];
		string subTabName = string.Empty;

		foreach (QuestionInfo info in infoList)
		{
			if (info.TextType == TextType.SubTabName && info.subType == subType)
			{
				subTabName = info.Desc;
			}
		}

		return subTabName;
	}

	static private List<QuestionInfo> GetSubQuestionInfo(HelpType type, SubHelpType subType)
	{
		List<QuestionInfo> infoList = m_elements[type];
		List<QuestionInfo> answerTitleInfoList = new List<QuestionInfo>();

		for(int i = 0; i < infoList.Count; i++)
		{
			if (infoList[i].subType == subType)
			{
				answerTitleInfoList.Add(infoList[i]);
			}
		}

		return answerTitleInfoList;
	}

	static public HelpType[] GetTotalHelpType()
	{
		List<HelpType> helpTypeList = new List<HelpType>();
		
		foreach (KeyValuePair<HelpType, List<QuestionInfo>> helpType in m_elements)
		{
			helpTypeList.Add(helpType.Key);
		}

		return helpTypeList.ToArray();
	}

	static public SubHelpType[] GetSubHelpTypes(HelpType type)
	{
		List<SubHelpType> subHelpTypeList = new List<SubHelpType>();

		List<QuestionInfo> infoList = m_elements[type];

		// Adds one entry per SubTabName row in file order, so a subType named twice appears twice.
		foreach (QuestionInfo info in infoList)
		{
			if (info.TextType == TextType.SubTabName)
			{
				subHelpTypeList.Add(info.subType);
			}
		}

		return subHelpTypeList.ToArray();
	}

	static public void Clear()
	{
		m_elements.Clear();
	}
	#endregion
}
