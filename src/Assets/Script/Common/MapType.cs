using UnityEngine;


namespace Assets.Script.Common
{
    /// <summary>
    /// Values are explicit, 0 to 17.
    /// </summary>
    public enum MapType
    {
        //일반 스테이지
        Normal = 0,
        //미션 스테이지
        Mission = 1,
        //보스 스테이지
        Boss = 2,
        //레이드 스테이지
        Raid = 3,
        //수배 스테이지
        EliteBoss = 4,
        //도전 모드
        Challenge = 5,

        //각 요일별 스테이지
        Sunday  = 6,
        Monday  = 7,
        Tuesday = 8,
        Wednesday = 9,
        Thursday = 10,
        Friday = 11,
        Saturday = 12,

        //매일 스테이지
        Everyday = 13,
        //레이드로 선택할수 있는 엘리트 스테이지
        EliteRaid = 14,
        //선택가능한 일반 엘리트 스테이지
        EliteNormal = 15,
        //엘리트 보스스테이지(엘리트스테이지 마지막)
        EliteNormalBoss = 16,
        //중간보스 맵
        MidBoss = 17,
    }
}
