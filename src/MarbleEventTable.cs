/*
 * Holds three static lookups for a board event, each keyed by the BoardID column and filled from
 * CSV streams: block rewards with a board title, rewards for each finish count, and point values
 * with their text codes. Each Load method appends one entry per row to its board's list, creating
 * the list on that board's first row, and Clear empties all three. The Get methods never return
 * null: an unknown board yields an empty list or array, and GetBoardData also gives it an Error
 * title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Assets.Script.Common;

public class MarbleEventTable
{
    public const int MAX_BLOCK_COUNT = 16;
    public const int INVALIDE_EVENT_ID = -1;

    /// <summary>
    /// The values are structs that hold a reference to a list, so a copy taken from TryGetValue
    /// still adds to the stored BlockList.
    /// </summary>
    static Dictionary<int, BoardData> m_boardDatas = new Dictionary<int, BoardData>();
    static Dictionary<int, List<FinishRewardData>> m_finishDatas = new Dictionary<int, List<FinishRewardData>>();
    static Dictionary<int, List<PointData>> m_pointDatas = new Dictionary<int, List<PointData>>();

    /// <summary>
    /// Column names; the block, finish and point tables share BoardID and reuse the Type, Value and
    /// TextCode names.
    /// </summary>
    const string _EventID = "BoardID";

    const string _BlockID = "Block";
    const string _BlockType = "Type";
    const string _BlockValue = "Value";
    const string _BlockTitleCode = "TextCode";

    const string _FinishCount = "Finish";
    const string _FinishType = "Type";
    const string _FinishValue = "Value";

    const string _PointMapLevel = "Map_Level";
    const string _PointType = "Type";
    const string _PointPoint = "Point";
    const string _PointTextCode = "TextCode";

    public struct BoardData
    {
        public UIStringDatas.StringData TitleCode;
        public List<BlockData> BlockList;
    }

    public struct BlockData
    {
        public int ID;
        public RewardType Type;
        public long Value;
        public string Desc;
    }

    public struct FinishRewardData
    {
        public int FinishCount;
        public RewardType Type;
        public int Value;
    }

    public struct PointData
    {
        public int Point;
        public UIStringDatas.StringData TextCode;
    }

    /// <summary>
    /// Load EvnetData
    /// </summary>
    /// <param name="stream"></param>
    public static void LoadBoardTable(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int rIdx = 0; rIdx < csvData.RowCount; rIdx++)
        {
            CSVRow row = csvData.GetRow(rIdx);
            // Rows for one board may appear anywhere in the file, and each is appended in file
            // order.
            int boardID = row.GetInt(_EventID);

            BlockData boardData = new BlockData();

            boardData.ID = row.GetInt(_BlockID);
            boardData.Type = row.GetEnum<RewardType>(_BlockType);
            // Value is read with GetInt and widened into the long field.
            boardData.Value = row.GetInt(_BlockValue);

            BoardData tempBoardData;
            if (!m_boardDatas.TryGetValue(boardID, out tempBoardData))
            {
                tempBoardData = new BoardData();
                // The title comes from the first row seen for a board; the TextCode on that
                // board's later rows is not read.
                tempBoardData.TitleCode = row.GetEnum<UIStringDatas.StringData>(_BlockTitleCode);
                tempBoardData.BlockList = new List<BlockData>();
                m_boardDatas.Add(boardID, tempBoardData);
            }
            // tempBoardData is a copy of the struct, but BlockList refers to the stored list, so
            // this add reaches the dictionary without writing the struct back.
            tempBoardData.BlockList.Add(boardData);

        }
    }

    /// <summary>
    /// Load Finish reward table
    /// </summary>
    /// <param name="stream"></param>
    public static void LoadFinishTable(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);
        for (int rIdx = 0; rIdx < csvData.RowCount; rIdx++)
        {
            CSVRow row = csvData.GetRow(rIdx);
            int boardID = row.GetInt(_EventID);

            FinishRewardData finishReward = new FinishRewardData();

            finishReward.FinishCount = row.GetInt(_FinishCount);
            finishReward.Type = row.GetEnum<RewardType>(_FinishType);
            finishReward.Value = row.GetInt(_FinishValue);
            List<FinishRewardData> finishRewardList = null;
            // Loading the same stream twice without Clear appends every reward a second time.
            if (!m_finishDatas.TryGetValue(boardID, out finishRewardList))
            {
                finishRewardList = new List<FinishRewardData>();
                m_finishDatas.Add(boardID, finishRewardList);
            }

            finishRewardList.Add(finishReward);
        }
    }

    /// <summary>
    /// Load Point reward Table
    /// </summary>
    /// <param name="stream"></param>
    public static void LoadPointTable(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);
        for (int rIdx = 0; rIdx < csvData.RowCount; rIdx++)
        {
            CSVRow row= csvData.GetRow(rIdx);;

            int boardID = row.GetInt(_EventID);
            PointData pointData = new PointData();
            pointData.Point = row.GetInt(_PointPoint);
            // TextCode is parsed as a UIStringDatas.StringData enum member.
            pointData.TextCode = row.GetEnum<UIStringDatas.StringData>(_PointTextCode);

            List<PointData> pointList = null;
            if (!m_pointDatas.TryGetValue(boardID, out pointList))
            {
                pointList = new List<PointData>();
                m_pointDatas.Add(boardID, pointList);
            }

            pointList.Add(pointData);
        }
    }

    /// <summary>
    /// Clear loaded datas
    /// </summary>
    public static void Clear()
    {
        m_boardDatas.Clear();
        m_finishDatas.Clear();
        m_pointDatas.Clear();
    }

    /// <summary>
    /// Get BoardData
    /// </summary>
    /// <param name="eventID"></param>
    /// <returns></returns>
    public static BoardData GetBoardData(int eventID)
    {
        // The fallback board is built on each call and not stored, so a later load for that ID
        // still takes effect.
        BoardData boardData;
        if (!m_boardDatas.TryGetValue(eventID, out boardData))
        {
            boardData = new BoardData();
            boardData.TitleCode = UIStringDatas.StringData.Error;
            boardData.BlockList = new List<BlockData>();
        }

        return boardData;
    }

    public static FinishRewardData[] GetFinishData(int eventID)
    {
        List<FinishRewardData> finishRewardList;

        if (!m_finishDatas.TryGetValue(eventID, out finishRewardList))
        {
            finishRewardList = new List<FinishRewardData>();
        }
        // ToArray returns a new array, so callers can change it without touching the table; an
        // unknown board gives length 0.
        return finishRewardList.ToArray();
    }

    public static PointData[] GetPointData(int eventID)
    {
        List<PointData> pointList;

        if (!m_pointDatas.TryGetValue(eventID, out pointList))
        {
            pointList = new List<PointData>();
        }
        return pointList.ToArray();
    }
}
