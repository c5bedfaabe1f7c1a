using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 엘리트 협력전 테이블 파일 담는 클래스
/// </summary>
public class EliteCoopMatchingTable : MonoBehaviour
{
    // 엘리트 협력전 정보
    static readonly Dictionary<int, EliteCoopMatchingInfo> m_elements = new Dictionary<int, EliteCoopMatchingInfo>();

    // 시간 컬럼 개수
    private const int TimeColumnCoutn = 5;

    private const string _MatchingID = "MatchingID";
    private const string _MapID = "MapID";
    private const string _StartTime = "StartTime";
    private const string _EndTime = "EndTime";
    private const string _BossName = "BossName";
    private const string _IconUrl = "IconUrl";
    private const string _CheckTimeCount = "CheckTimeCount";
    private const string _GradeText = "GradeText";
    private const string _GradeType = "GradeType";

    /// <summary>
    /// 파싱하는 함수
    /// </summary>
    /// <param name="stream"> 파일 스트림 </param>
    public static void Load(Stream stream)
    {
        CSVData data = CSVLoader.Load(stream);
        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);

            // 시작 시간
            List<string> startTimeList = new List<string>();
            // 끝 시간
            List<string> endTimeList = new List<string>();

            // 시작 시간과 끝 시간 담는곳
            for (int k = 1; k <= TimeColumnCoutn; k++ )
            {
                // Reads StartTime1..5 and EndTime1..5 with GetString, so all ten columns must
                // exist.
                string startTime = row.GetString(string.Format("{0}{1}", _StartTime, k)).Trim();
                string endTime = row.GetString(string.Format("{0}{1}", _EndTime, k)).Trim();
                // Skips slots with an empty start time, and keeps the end time even when it is
                // empty, so both lists stay the same length.
                if (!string.IsNullOrEmpty(startTime))
                {
                    startTimeList.Add(startTime);
                    endTimeList.Add(endTime);
                }
            }

            // 네이티브 맵 ID
            int nativeMapID = row.GetInt(_MapID);

            EliteCoopMatchingInfo element = new EliteCoopMatchingInfo(
                row.GetInt(_MatchingID),
                row.GetInt(_MapID),
                startTimeList.ToArray(),
                endTimeList.ToArray(),
                row.GetString(_BossName),
                row.GetString(_IconUrl),
                row.GetInt(_CheckTimeCount),
                row.GetString(_GradeText),
                row.GetInt(_GradeType));

            // Entries are keyed by map ID, not matching ID. A repeated map ID throws.
            m_elements.Add(nativeMapID, element);
        }
    }

    /// <summary>
    /// 맵 ID 로 엘리트 협력전 정보 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 엘리트 협력전 정보 </returns>
    public static EliteCoopMatchingInfo GetEliteCoopMatchingInfoByMapID(int _mapID)
    {
        return m_elements.ContainsKey(_mapID) ? m_elements[_mapID] : null;
    }

    /// <summary>
    /// 매칭 ID 로 엘리트 협력전 정보 받아오는 함수
    /// </summary>
    /// <param name="_matchingID"> 매칭 ID </param>
    /// <returns> 엘리트 협력전 정보 </returns>
    public static EliteCoopMatchingInfo GetEliteCoopMatchingInfoByMatchingID(int _matchingID)
    {
        // Linear scan. The first match in dictionary order is returned.
        foreach (var item in m_elements)
        {
            if (item.Value.MatchingID == _matchingID)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 맵 ID 로 시작 하는 시간들 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 시작 하는 시간들 </returns>
    public static string[] GetStartTimesByMapID(int _mapID)
    {
        // These getters need a loaded map ID, because the lookup returns null otherwise.
        return GetEliteCoopMatchingInfoByMapID(_mapID).StartTime;
    }

    /// <summary>
    /// 맵 ID 로 끝 나는 시간 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 끝 나는 시간 </returns>
    public static string[] GetEndTimesByMapID(int _mapID)
    {
        return GetEliteCoopMatchingInfoByMapID(_mapID).EndTime;
    }

    /// <summary>
    /// 맵 ID 로 시작 하는 시간 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <param name="_index"> 시작 시간 번호 </param>
    /// <returns> 시작 시간 </returns>
    public static string GetStartTimeByMapID(int _mapID, int _index)
    {
        // _index is 1-based over the compacted slot list. After an empty slot is skipped, slot k
        // need not be column StartTimek.
        return GetEliteCoopMatchingInfoByMapID(_mapID).StartTime[_index - 1];
    }

    /// <summary>
    /// 맵 ID 로 끝 나는 시간 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <param name="_index"> 끝 나는 시간 번호 </param>
    /// <returns> 끝 나는 시간 </returns>
    public static string GetEndTimeByMapID(int _mapID, int _index)
    {
        return GetEliteCoopMatchingInfoByMapID(_mapID).EndTime[_index - 1];
    }

    /// <summary>
    /// 맵 ID 로 보스 명 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 보스 명 </returns>
    public static string GetBossNameByMapID(int _mapID)
    {
        return GetEliteCoopMatchingInfoByMapID(_mapID).BossName;
    }

    /// <summary>
    /// 맵 ID 로 아이콘 갱신 주소 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 아이콘 갱신 주소 </returns>
    public static string GetIconUrlByMapID(int _mapID)
    {
        return GetEliteCoopMatchingInfoByMapID(_mapID).IconUrl;
    }

    /// <summary>
    /// 맵 ID 로 등급 텍스트 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 등급 텍스트 </returns>
    public static string GetGradeTextByMapID(int _mapID)
    {
        return GetEliteCoopMatchingInfoByMapID(_mapID).GradeText;
    }

    /// <summary>
    /// 맵 ID 로 타임 카운트 체크 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 타임 카운트 체크 </returns>
    public static int GetTimeCount(int _mapID)
    {
        return GetEliteCoopMatchingInfoByMapID(_mapID).CheckTimeCount;
    }

    /// <summary>
    /// 맵 ID 로 맵 ID 선택의 다음 맵 ID 받아오는 함수
    /// </summary>
    /// <param name="_mapID"> 맵 ID </param>
    /// <returns> 맵 ID 선택의 다음 맵 ID </returns>
    public static int GetNextMapID(int _mapID)
    {
        // Treats the map-ID keys as the sequence 1..Count. After the key equal to Count it wraps
        // to key 1, so map IDs must run 1..N without gaps. Returns 0 when _mapID is not found.
        foreach (var item in m_elements)
        {
            if (item.Value.MapID == _mapID)
            {
                // The wrap check compares the key with the entry count; it does not compare a
                // position in the list.
                if (item.Key == m_elements.Count)
                {
                    return m_elements[1].MapID;
                }
                return m_elements[(item.Key + 1)].MapID;
            }
        }
        return 0;
    }

    /// <summary>
    /// 받아옴 엘리트 협력전 정보의 총 길이
    /// </summary>
    /// <returns> 받아옴 엘리트 협력전 정보의 총 길이 </returns>
    public static int GetTotalCount()
    {
        return m_elements.Count;
    }

    /// <summary>
    /// 데이터 초기화
    /// </summary>
    public static void Clear()
    {
        m_elements.Clear();
    }
}
