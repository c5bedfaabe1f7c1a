/*
 * Holds loading-screen tip and image rows from two CSV streams in static collections, then narrows
 * them to the ones that fit the current player. Load and LoadImages fill full dictionaries keyed
 * by Id. SetLoadingTips and SetImages rebuild the filtered collections from those dictionaries,
 * and GetTip, GetTipRandomID, GetTipsCount and GetLoadingImages read only the filtered ones. Those
 * getters therefore return nothing useful until a Set method runs after loading. Clear empties
 * only the two full dictionaries and leaves the filtered collections as they were.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class LoadingTipTable
{
    private const string _ID = "Id";
	private const string _MinLevel = "Min_Level";
	private const string _MaxLevel = "Max_Level";
	private const string _ClassID = "Class_ID";
	private const string _Word = "Word";
	private const string _URL = "URL";
    /// <summary>
    /// All word tips read by Load, keyed by Id; SetLoadingTips picks from these.
    /// </summary>
    private static readonly Dictionary<int, LoadingTipWordInfo> m_elements = new Dictionary<int, LoadingTipWordInfo>();
    private static readonly Dictionary<int, LoadingTipImageInfo> m_imageElements = new Dictionary<int, LoadingTipImageInfo>();

    /// <summary>
    /// Tips chosen by the last SetLoadingTips, keyed by the same ids that m_loadingTipStrIndex
    /// lists.
    /// </summary>
    private static readonly Dictionary<int, LoadingTipWordInfo> m_useTips = new Dictionary<int, LoadingTipWordInfo>();
    /// <summary>
    /// Images chosen by the last SetImages, in the enumeration order of m_imageElements.
    /// </summary>
    private static readonly List<LoadingTipImageInfo> m_images = new List<LoadingTipImageInfo>();
    /// <summary>
    /// Ids that GetTipRandomID draws from. SetLoadingTips fills it together with m_useTips.
    /// </summary>
    private static readonly List<int> m_loadingTipStrIndex = new List<int>();

    public static string[] ColumnNames
    {
        get
        {
            // ClassID and URL are read only by LoadImages; Load ignores them.
            return new[] {_ID, _MinLevel, _MaxLevel, _ClassID, _Word, _URL};
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');

        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);

            int id = row.GetInt(_ID);
            LoadingTipWordInfo element = new LoadingTipWordInfo(id, row.GetInt(_MinLevel), row.GetInt(_MaxLevel), row.GetString(_Word));
            // Dictionary.Add throws on a repeated Id, so a duplicate row stops the load there, and
            // calling Load a second time without Clear fails on the first row.
            m_elements.Add(id, element);
        }
    }
    public static void LoadImages(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');

        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);

            int id = row.GetInt(_ID);
            // A ClassID of -1 marks an image for every class, which is how SetImages reads it.
            LoadingTipImageInfo element = new LoadingTipImageInfo(id, row.GetInt(_MinLevel), row.GetInt(_MaxLevel), row.GetInt(_ClassID), row.GetString(_URL));
            m_imageElements.Add(id, element);
        }

        
    }
    public static LoadingTipImageInfo[] GetLoadingImages()
    {
        return m_images.ToArray();
    }

    public static LoadingTipWordInfo Get(int id)
    {
        if (m_elements.ContainsKey(id)) return m_elements[id];

        return null;
    }

    public static LoadingTipWordInfo GetTip(int index)
    {
        if (m_useTips.ContainsKey(index)) return m_useTips[index];
        return null;
    }

    public static int GetTipRandomID()
    {
        // With int arguments Random.Range excludes the upper bound, so the index falls in
        // 0..Count-1. With an empty list (before SetLoadingTips, or when no tip matched) Range
        // returns 0 and the indexer throws.
        int index = UnityEngine.Random.Range(0, m_loadingTipStrIndex.Count);
        return m_loadingTipStrIndex[index];
    }

    public static int GetTipsCount()
    {
        return m_loadingTipStrIndex.Count;
    }

    public static void Clear()
    {
        m_elements.Clear();
        m_imageElements.Clear();
    }

    public static void SetLoadingTips()
    {
        m_useTips.Clear();
        m_loadingTipStrIndex.Clear();
        // A PCClassID of -1 is handled as having no character: only tips with MinLevel 0 are kept,
        // and MaxLevel is not checked.
        if (Engine.Instance.PCClassID == -1)
        {
            foreach (KeyValuePair<int, LoadingTipWordInfo> pair in m_elements)
            {
                if (pair.Value.MinLevel == 0)
                {
                    m_loadingTipStrIndex.Add(pair.Value.ID);
                    m_useTips.Add(pair.Value.ID, pair.Value);
                }
            }
        }
        else
        {
            int playerLevel = Engine.Instance.PlayerInfo.Level.RawValue;

            foreach(KeyValuePair<int, LoadingTipWordInfo> pair in m_elements)
            {
                // Both bounds are inclusive, so level 10 matches a row with range 10..20 and a row
                // with range 1..10.
                if( playerLevel >= pair.Value.MinLevel && playerLevel <= pair.Value.MaxLevel)
                {
                    m_loadingTipStrIndex.Add(pair.Value.ID);
                    m_useTips.Add(pair.Value.ID, pair.Value);
                }
            }
        }
    }

    public static void SetImages()
    {
        m_images.Clear();
        if (Engine.Instance.PCClassID == -1)
        {
            foreach (KeyValuePair<int, LoadingTipImageInfo> pair in m_imageElements)
            {
                // With no class, only images marked for every class (ClassID -1) qualify, and
                // level is not checked.
                if (pair.Value.ClassID == -1) m_images.Add(pair.Value);
            }
        }
        else
        {
            CreatureInfo myInfo = Engine.Instance.PlayerInfo;

            int playerLevel = Engine.Instance.PlayerInfo.Level.RawValue;

            foreach (KeyValuePair<int, LoadingTipImageInfo> pair in m_imageElements)
            {
                // An image qualifies when it is for every class or for the player's class, and the
                // player's level lies inclusively within its MinLevel..MaxLevel range.
                if ( pair.Value.ClassID == -1 || myInfo.ClassID == pair.Value.ClassID)
                {
                    if (playerLevel >= pair.Value.MinLevel && playerLevel <= pair.Value.MaxLevel)
                    {
                        m_images.Add(pair.Value);
                    }
                }
            }
        }
    }
}
