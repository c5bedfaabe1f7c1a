/// <summary>
/// 엘리트 협력전 정보 담는 변수
/// </summary>
public class EliteCoopMatchingInfo
{
    // 매칭 ID
    public int MatchingID;
    // 맵 ID
    public int MapID;
    // 시작 시간
    public string[] StartTime;
    // 끝 시간
    public string[] EndTime;
    // 보스 명
    public string BossName;
    // 아이콘 갱신 주소
    public string IconUrl;
    // 타임 카운트 체크
    public int CheckTimeCount;
    // 등급 텍스트
    public string GradeText;
    // 등급 타입
    public EliteCoopMatchingGradeType GradeType;

    // 등급 타입
    public enum EliteCoopMatchingGradeType
    {
        Frist,
        Second,
        Third,
    }

    /// <summary>
    /// Copies the time arrays. _endTime must be at least as long as _startTime.
    /// </summary>
    public EliteCoopMatchingInfo(int _matchingID, int _mapID, string[] _startTime, string[] _endTime, string _bossName, string _iconUrl, int _checkTimeCount, string _gradeText, int gradeType)
    {
        MatchingID = _matchingID;
        MapID = _mapID;
        // The slot count comes from _startTime only.
        int timeCnt = _startTime.Length;
        StartTime = new string[timeCnt];
        EndTime = new string[timeCnt];
        for (int i = 0; i < timeCnt; i++)
        {
            StartTime[i] = _startTime[i];
            EndTime[i] = _endTime[i];
        }
        BossName = _bossName;
        IconUrl = _iconUrl;
        CheckTimeCount = _checkTimeCount;
        GradeText = _gradeText;

        // gradeType 1–3 maps to the enum. Any other value leaves GradeType at its default, Frist.
        if (gradeType == 1)
            GradeType = EliteCoopMatchingGradeType.Frist;
        else if (gradeType == 2)
            GradeType = EliteCoopMatchingGradeType.Second;
        else if (gradeType == 3)
            GradeType = EliteCoopMatchingGradeType.Third;
    }
}
