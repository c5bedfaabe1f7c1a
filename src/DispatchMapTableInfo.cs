using ServerLibrary.Packets;

/// <summary>
/// One map of the dispatch table: its name, kind, how long a dispatch there takes (-1 when the
/// row gives none), the map that must be cleared first, its description, the tickets it uses and
/// its image.
/// </summary>
public class DispatchMapTableInfo
{
	public enum DispatchMapType
	{
		Normal,
		Event,
		Lock,
	}

	public MapID m_Map_ID;
	public string m_Map_Name;
	public DispatchMapType m_Map_Type;
	public int m_Map_Time;
	public MapID m_MapRequireID;
	public string m_Map_Desc;
	public int m_Use_Ticket;
	public string m_Map_Image;

	public DispatchMapTableInfo(MapID mapID, string mapName, DispatchMapType mapType, int mapTime, MapID mapRequireID, string mapDesc, int useTicket, string mapImage)
	{
		m_Map_ID = mapID;
		m_Map_Name = mapName;
		m_Map_Type = mapType;
		m_Map_Time = mapTime;
		m_MapRequireID = mapRequireID;
		m_Map_Desc = mapDesc;
		m_Use_Ticket = useTicket;
		m_Map_Image = mapImage;
	}
}
