/*
 * Parses item rows from CSV into SelectedItemInfo objects and stores them in a static dictionary
 * keyed by the SelectedItemID column, which Get looks up. Each column name constant maps one CSV
 * column to one field. Load uses Dictionary.Add, so a repeated ID, or a second Load without Clear,
 * throws ArgumentException and stops loading at that row.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Data holder with public mutable fields; the package IDs and the five value rates come straight
/// from integer columns with no range checks.
/// </summary>
public class SelectedItemInfo
{
	#region properties
	public int m_itemID;
	public string m_desc;
	public string m_uiDisplayGrade;
	public string m_uiDisplayName;
	public int m_weaponPackageID;
	public int m_helmetPackageID;
	public int m_armorPackageID;
	public int m_glovePackageID;
	public int m_bootsPackageID;
	public int m_ultraHighValueRate;
	public int m_superHighValueRate;
	public int m_highValueRate;
	public int m_mediumValueRate;
	public int m_lowValueRate;
	public string m_iconID;
	#endregion

	#region Functions
	public SelectedItemInfo(int itemID,
		string desc,
		string uiDisplayGrade,
		string uiDisplayName,
		int weaponPackageID,
		int helmetPackageID,
		int armorPackageID,
		int glovePackageID,
		int bootsPackageID,
		int ultraHighValueRate,
		int superHighValueRate,
		int highValueRate,
		int mediumValueRate,
		int lowValueRate,
		string iconID)
	{
		this.m_itemID = itemID;
		this.m_desc = desc;
		this.m_uiDisplayGrade = uiDisplayGrade;
		this.m_uiDisplayName = uiDisplayName;
		this.m_weaponPackageID = weaponPackageID;
		this.m_helmetPackageID = helmetPackageID;
		this.m_armorPackageID = armorPackageID;
		this.m_glovePackageID = glovePackageID;
		this.m_bootsPackageID = bootsPackageID;
		this.m_ultraHighValueRate = ultraHighValueRate;
		this.m_superHighValueRate = superHighValueRate;
		this.m_highValueRate = highValueRate;
		this.m_mediumValueRate = mediumValueRate;
		this.m_lowValueRate = lowValueRate;
		this.m_iconID = iconID;
	}

	/// <summary>
	/// Leaves every field at its default: 0 for the ints and null for the strings.
	/// </summary>
	public SelectedItemInfo()
	{
	}
	#endregion
}

public class SelectedItemTable
{
	#region properties
	private static readonly Dictionary<int, SelectedItemInfo> m_elements = new Dictionary<int, SelectedItemInfo>();

	const string _SelectedItemID = "SelectedItemID";
	const string _Desc = "Desc";
	const string _UiDisplayGrade = "UIDisplayGrade";
	const string _UiDisplayName = "UIDisplayName";
	const string _WeaponPackageID = "WeaponPackageID";
	const string _HelmetPackageID = "HelmetPackageID";
	const string _ArmorPackageID = "ArmorPackageID";
	const string _GlovePackageID = "GlovePackageID";
	const string _BootsPackageID = "BootsPackageID";
	const string _UltraHigh_Value_Rate = "UltraHigh_Value_Rate";
	const string _SuperHigh_Value_Rate = "SuperHigh_Value_Rate";
	const string _High_Value_Rate = "High_Value_Rate";
	const string _Medium_Value_Rate = "Medium_Value_Rate";
	const string _Low_Value_Rate = "Low_Value_Rate";
	const string _Icon_ID = "Icon_ID";
	#endregion

	#region Functions
	static public void Load(Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);

		for (int rowIndex = 0; rowIndex < csvData.RowCount; ++rowIndex)
		{
			CSVRow row = csvData.GetRow(rowIndex);

			int id = row.GetInt(_SelectedItemID);
			// Desc, grade, display name and icon ID are read as strings and all other columns as
			// ints, in the constructor's positional order, so adding a column means keeping both
			// lists aligned.
			SelectedItemInfo newInfo = new SelectedItemInfo(id,
				row.GetString(_Desc),
				row.GetString(_UiDisplayGrade),
				row.GetString(_UiDisplayName),
				row.GetInt(_WeaponPackageID),
				row.GetInt(_HelmetPackageID),
				row.GetInt(_ArmorPackageID),
				row.GetInt(_GlovePackageID),
				row.GetInt(_BootsPackageID),
				row.GetInt(_UltraHigh_Value_Rate),
				row.GetInt(_SuperHigh_Value_Rate),
				row.GetInt(_High_Value_Rate),
				row.GetInt(_Medium_Value_Rate),
				row.GetInt(_Low_Value_Rate),
				row.GetString(_Icon_ID));
			m_elements.Add(id, newInfo);
		}
    }

	/// <summary>
	/// Returns null rather than throwing when the ID was never loaded, so callers must check the
	/// result.
	/// </summary>
	static public SelectedItemInfo Get(int itemIndex)
	{
		if (m_elements.ContainsKey(itemIndex))
			return m_elements[itemIndex];
		return null;
	}

	/// <summary>
	/// Needed before Load runs again on the same data, since Load rejects repeated IDs.
	/// </summary>
	static public void Clear()
	{
		m_elements.Clear();
	}
	#endregion
}
