namespace ServerLibrary.Packets
{
	/// <summary>
	/// Explicit values end at 16. Every later member counts up from there, so ToChallenge_PVP is
	/// 24, ToMap is 25 and ToMapID is 26.
	/// </summary>
	public enum AutoMoveType : int
	{
		None = 0,

		//마을
		ToBag = 1,		// 가방
		ToShop = 2,		// 상점
		ToSkill = 3,	// 스킬
		ToFriend = 4,	// 친구
		ToMission = 5,	// 미션
		ToForge = 6,	// 대장간
		ToBook = 7,		// 도감
		ToTown = 8,		// 마을
		ToRanking = 9,	// 랭킹
		ToKingdom = 10,	// 왕국
		ToStorage = 11,	// 창고
		ToSeal = 12,	// 봉인의서
		ToDispatch = 13, // 파견장소
		ToGuild = 14,		//길드
		ToTreasureBox = 15,	//보물상자

		//도전
		ToChallenge = 16,				//기본 도전모드
		ToChallenge_Explore,			//모험(탐험)
		ToChallenge_InfinityTower,		//시간의 탑
		ToChallenge_FreeForAll,			//난투
		ToChallenge_Abyss,				//디펜스 모드
		ToChallenge_ProofTower,			//검증의 도전
		ToChallenge_WeekDungeon,		//주간 던전
		ToChallenge_Raid,				//레이드모드
		ToChallenge_PVP,				// PVP 챌린지

		//맵(월드맵, TutorialMap, Agit)에서 서식지 바로가기
		ToMap, //scene 이동이 필요할 때
		ToMapID, //scene 이동이 필요없을 때
	}
}
