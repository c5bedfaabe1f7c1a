/*
 * Remembers which URLs the user chose not to see again today, stored as a text file of alternating
 * key and timestamp lines. LoadFromData fills the loaded map, which must happen before IsDoNotShow
 * is asked. IsDoNotShow copies still-valid entries into the save map, and DoNotShow adds new ones.
 * SaveData writes only the save map, so a loaded entry that was never queried is dropped from the
 * file on the next save.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DontShowEventHistory
{
	public static readonly string ShowEventHistoryDataPath = Application.persistentDataPath + "/DontShowEventHistory.dat";
	public static readonly string ShowCrmHistoryDataPath = Application.persistentDataPath + "/DontShowCrmHistory.dat";
	public static readonly string MultipleCrmHistoryDataPath = Application.persistentDataPath + "/DontShowMultipleCrmHistory.dat";
	public static readonly string ShowSeason2GuildPath = Application.persistentDataPath + "/DontShowSeason2Guild.dat";
	public static readonly string ShowEventMissionPath = Application.persistentDataPath + "/DontShowEventMission.dat";
    readonly Dictionary<string, System.DateTime> m_loadedHistories;
    readonly Dictionary<string, System.DateTime> m_saveHistories;

    public DontShowEventHistory()
	{
        m_loadedHistories = new Dictionary<string, System.DateTime>();
        m_saveHistories = new Dictionary<string, System.DateTime>();
	}

    public void LoadFromData(string filePath)
    {
        Stream stream = null;
        try
        {
            if (!File.Exists(filePath))
            {
                return;
            }

            stream = File.OpenRead(filePath);
            StreamReader reader = new StreamReader(stream);

            //  Loading
            while (!reader.EndOfStream)
            {
                string url = reader.ReadLine();
                // Parses the text that SaveData wrote with the current culture. A missing or
                // malformed line, or a duplicate key in Add, throws; the empty catch then ends
                // loading and keeps the entries already read.
                System.DateTime showTime = System.DateTime.Parse(reader.ReadLine());

                m_loadedHistories.Add(url, showTime);
            }
        }
        catch (System.Exception)
        {
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    public void SaveData(string filePath)
    {
        FileStream fs = File.Open(filePath, FileMode.OpenOrCreate);
        // OpenOrCreate does not truncate, so this clears the old content; otherwise a shorter
        // write would leave stale trailing lines.
        fs.SetLength(0);
        StreamWriter writer = new StreamWriter(fs);

        //  Save
        foreach (var pair in m_saveHistories)
        {
            writer.WriteLine(pair.Key);
            writer.WriteLine(pair.Value);
        }

        writer.Flush();
        writer.Close();
    }

    public bool IsDoNotShow(string url)
    {
        //  Load data에 해당 url이 없으면 보여줌
        System.DateTime showTime;
        if (!m_loadedHistories.TryGetValue(url, out showTime))
        {
            return false;
        }

        //  show_time이 하루가 지났으면 보여줌
        if (IsOneDayOver(showTime))
        {
            return false;
        }

        //  Show time이 하루 지나지 않았으므로 savedata에 포함시킴
        m_saveHistories[url] = showTime;

        return true;
    }

    bool IsOneDayOver(System.DateTime dateTime)
    {
        System.DateTime now = System.DateTime.Now;
        // Compares calendar dates, not elapsed time: a choice made at 23:59 expires at 00:01. A
        // date in the future also counts as over.
        return now.Year != dateTime.Year || now.Month != dateTime.Month || now.Day != dateTime.Day;
    }

    public void DoNotShow(string url)
    {
        //  Load data에 해당 url이 있음
        if (IsDoNotShow(url))
        {
            return;
        }

        m_saveHistories[url] = System.DateTime.Now;
    }
}
