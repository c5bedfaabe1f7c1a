/// <summary>
/// 월드맵 창이 전투 UI에 요청하는 동작. 월드맵 창이 보내는 번호 그대로다: 퀘스트 버튼은 2,
/// 월드맵 고르기 창은 일반 지역 3, 정예 지역 4를 보낸다 (정예는 이름 없이 기본 처리).
/// </summary>
public enum UIScriptAction
{
    QuestDialog = 2,
    GoAnotherWorldMap = 3,
}
