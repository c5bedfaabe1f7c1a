/*
 * Static table mapping server event types to display text, filled from CSV columns Id and Text.
 * Load appends without clearing, so Clear is needed before loading again, or duplicate rows build
 * up. GetText returns the first matching entry's text, or an empty string when the type has no
 * row.
 */
using System.IO;
using System.Collections.Generic;
using ServerLibrary.Packets;

/// <summary>
/// 이벤트 타입 테이블
/// </summary>
public class EventTextInfo
{
	public ServerEventType EventType;
	public string Text;
	public EventTextInfo(ServerEventType eventType, string text)
	{
		EventType = eventType;
		Text = text;
	}
}

/// <summary>
/// 이벤트 타입 테이블
/// </summary>
public class EventTextTable
{
	private static readonly List<EventTextInfo> m_elements = new List<EventTextInfo>();

	private const string _ID = "Id";
	private const string _TEXT = "Text";

	public static string[] ColumnNames
	{
		get
		{
			// Builds a new array on each call, so callers can change it without affecting the
			// table.
			return new string[] { _ID, _TEXT };
		}
	}

	public static void Load(Stream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);
			EventTextInfo data1 = new EventTextInfo(row.GetEnum<ServerEventType>(_ID), row.GetString(_TEXT));
			m_elements.Add(data1);
		}
	}

	public static string GetText(ServerEventType eventType)
	{
		string text = string.Empty;
		for (int i = 0; i < m_elements.Count; ++i)
		{
			// A linear scan, so the earliest loaded row for a type wins over later ones.
			if (m_elements[i].EventType == eventType)
			{
				text = m_elements[i].Text;
				break;
			}
		}
		return text;
	}

	public static void Clear()
	{
		m_elements.Clear();
	}
}
