namespace Assets.Script.Common
{
	public enum SubHelpType
	{
		/// <summary>
		/// Values are explicit and run from 1 to 81 without gaps; a new topic takes 82.
		/// </summary>
		None = 0,
		Help_stage_1 = 1, //주간 임무 town
		Help_stage_2 = 2, //일반 전투 town
		Help_stage_3 = 3, //캠프 체류 
		Help_stage_4 = 4,//PvP town
		Help_stage_5 = 5,//상점 town
		Help_stage_6 = 6,//동기화 town
		Help_challenge_1 = 7,//자이언트 킬러 토벌대
		Help_challenge_2 = 8,//전리품 노획자
		Help_challenge_3 = 9,//성벽수호자 토벌대
		Help_challenge_4 = 10,//제압의 선구자 토벌대
		Help_challenge_5 = 11,//질풍노도 토벌대
		Help_challenge_6 = 12,//설원의 광전사 토벌대
		Help_challenge_7 = 13,//별의 수호자 토벌대
		Help_challenge_8 = 14,//정령의 추적자 토벌대
		Help_Skill_1 = 15,//날개의 정석
		Help_Skill_2 = 16,//불타는 날개
		Help_Skill_3 = 17,//투기 향상
		Help_Skill_4 = 18,//하이퍼 보디
		Help_Skill_5 = 19,//기사단 도전 2
		Help_Mission_1 = 20,//미션 총합
		Help_Kingdom_1 = 21,//문장 도전
		Help_Kingdom_2 = 22,//룬 변경
		Help_Kingdom_3 = 23,//룬 흡수
		Help_Kingdom_4 = 24,//문장 강화
		/// <summary>
		/// Help_Equip_1 to Help_Equip_13 are 25 to 37.
		/// </summary>
		Help_Equip_1 = 25,//아이템 강화
		Help_Equip_2 = 26,//아이템 스킨 변경
		Help_Equip_3 = 27,//옵션 가공
		Help_Equip_4 = 28,//아이템 변환
		Help_Equip_5 = 29, //룬 제작
		Help_Equip_6 = 30,//룬 분쇄
		Help_Equip_7 = 31,//펫 강화
		Help_Equip_8 = 32,//펫 각성
		Help_Equip_9 = 33,//코스튬 강화3
		Help_Equip_10 = 34,//코스튬 캠프 할인
		Help_Equip_11 = 35,//중급 방어구 제작
		Help_Equip_12 = 36,//중급 무기 제작
		Help_Equip_13 = 37,//펜던트 제작
		/// <summary>
		/// Help_Guild_1 to Help_Guild_5 are 38 to 42.
		/// </summary>
		Help_Guild_1 = 38,//결성
		Help_Guild_2 = 39,//혈맹전
		Help_Guild_3 = 40,//길드아지트 핵
		Help_Guild_4 = 41,//길드아지트 방호벽(보수)
		Help_Guild_5 = 42,//길드아지트 핵 연료 마검사
		Help_Camp_1 = 43,//캠프 휴식
		Help_RestEXP_1 = 44,//축복도우미조작법
		Help_Ranking_1 = 45,//랭크시스템
		Help_Setting_1 = 46, // 설정
		Help_Craft_1 = 47,//크래프트 연금
		Help_Craft_2 = 48,//크래프트 장비제조
		Help_Craft_3 = 49,//크래프트 분쇄
		Help_Craft_4 = 50,//크래프트 변환
		Help_Shop_1 = 51,//상점 전용보석
		Help_Shop_2 = 52,//상점 플리마켓
		Help_Shop_3 = 53,//상점 블랙마켓
		Help_Shop_4 = 54,//상점 길드상점
		/// <summary>
		/// Help_exploredungeon_1 to Help_exploredungeon_7 are 55 to 61.
		/// </summary>
		Help_exploredungeon_1 = 55 ,//길드던전 비르토
		Help_exploredungeon_2 = 56 ,//탐험의탑(b)
		Help_exploredungeon_3 = 57 ,//길드던전 벨폴 (b)
		Help_exploredungeon_4 = 58 ,//탐험의탑(s)
		Help_exploredungeon_5 = 59 ,//길드던전 세비엘 (s)
		Help_exploredungeon_6 = 60 ,//탐험의탑(g)
		Help_exploredungeon_7 = 61 ,//길드던전 포카 (g)
		/// <summary>
		/// Help_hero_1 to Help_hero_6 are 62 to 67.
		/// </summary>
		Help_hero_1 = 62 ,//용병단모집
		Help_hero_2 = 63 ,//용병단전증
		Help_hero_3 = 64 ,//용병단버프
		Help_hero_4 = 65 ,//용병단캠핑회복
		Help_hero_5 = 66 ,//용병단보상강화
		Help_hero_6 = 67 ,//용병단강화
		Help_SealedBook_1 = 68 , //각성봉인일
		Help_SealedBook_2=69,//이계
		Help_Mileage_1=70,//밀리지상점
		/// <summary>
		/// Help_GuildWarFare_1 to Help_GuildWarFare_4 are 71 to 74.
		/// </summary>
		Help_GuildWarFare_1=71,// 길드전 신청
		Help_GuildWarFare_2=72,//혈전 참가 방법
		Help_GuildWarFare_3=73,//혈전 진행 방식 
		Help_GuildWarFare_4=74,//혈전 클리어 방법
		Help_GuildAgit_1=75,//아지트 건설
		Help_GuildAgit_2=76,
		Help_RewardEvent_1=77,
		Help_RewardEvent_2=78,
		/// <summary>
		/// Help_Elemental_1 is 79; Rune and SpecialRune follow it.
		/// </summary>
		Help_Elemental_1 = 79,//정령
		Rune = 80,
		SpecialRune = 81,
	}
}
