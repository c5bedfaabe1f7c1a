/*
 * Loads dispatch map rows from a CSV stream into a static dictionary keyed by MapID, and answers
 * lookups from it. Map_ID is read with GetString. The other columns use Safe getters, which fall
 * back to Normal type, -1 time, -1 ticket and a require ID parsed from "-1" where shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ServerLibrary.Packets;
using UnityEngine;

public class DispatchMapTable
{
	/// <summary>
	/// Static and shared by every caller, so entries stay across Load calls until Clear runs; a
	/// repeated key makes Add throw at that row.
	/// </summary>
	static readonly Dictionary<MapID, DispatchMapTableInfo> m_elements = new Dictionary<MapID, DispatchMapTableInfo>();

	private const string _Map_ID = "Map_ID";
	private const string _Map_Name = "Map_Name";
	private const string _Map_Type = "Map_Type";
	private const string _Map_Time = "Map_Time";
	private const string _Map_RequireID = "Map_RequireID";
	private const string _Map_Desc = "Map_Desc";
	private const string _Use_Ticket = "Use_Ticket";
	private const string _Map_Image = "Map_Image";

	public static void Load(MemoryStream stream)
	{
		CSVData data = CSVLoader.Load(stream);
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);

			MapID iMapID = MapID.Parse(row.GetString(_Map_ID));

			DispatchMapTableInfo element = new DispatchMapTableInfo(
				iMapID,
				row.SafeGetString(_Map_Name),
				row.SafeGetEnum(_Map_Type, DispatchMapTableInfo.DispatchMapType.Normal),
				row.SafeGetInt(_Map_Time, -1),
				MapID.Parse(row.SafeGetString(_Map_RequireID, "-1")),
				row.SafeGetString(_Map_Desc),
				row.SafeGetInt(_Use_Ticket, -1),
				row.SafeGetString(_Map_Image));

			m_elements.Add(iMapID, element);
		}
	}

	public static DispatchMapTableInfo GetDispatchMapInfo(MapID mapid)
	{
		// An unknown map gives null rather than an exception.
		if (m_elements.ContainsKey(mapid) == false)
			return null;

		return m_elements[mapid];
	}

	public static IEnumerable<DispatchMapTableInfo> GetDispatchMaps()
	{
		return m_elements.Values;
	}

	public static void Clear()
	{
		m_elements.Clear();
	}
}
