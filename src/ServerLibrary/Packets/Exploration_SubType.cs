namespace ServerLibrary.Packets
{
	// 탐사 시스템/퀘스트(Quest)에서 OpenContent_Count Where SubType(Exploration_SubType)에 사용됩니다. 개수 추가시 Database 스크립트와 연계하여 변경하여야합니다.(byte의 제한과 관련). 탐사 시스템 서버에서 참조하고 있습니다.
	public enum Exploration_SubType : int
	{
		/// <summary>
		/// The same byte-limited database coupling applies here. Weekly_Sun to Weekly_Sat are 2 to
		/// 8, after the daily entry at 0 and the weekly entry at 1.
		/// </summary>
		Explore_Daily = 0,	// 일일
		Explore_Weekly = 1,	// 주간
		Weekly_Sun = 2, // 일
		Weekly_Mon = 3, // 월
		Weekly_Tue = 4, // 화
		Weekly_Wed = 5, // 수
		Weekly_Thu = 6, // 목
		Weekly_Fri = 7, // 금
		Weekly_Sat = 8, // 토
		Weekly = Explore_Weekly,
		NONE = -1,
	}
}
