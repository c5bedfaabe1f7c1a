using System;

namespace ServerLibrary.Packets
{
	// 탐사 시스템/퀘스트(Quest)에서 OpenContent_Count Where Type(ContentOpenType.Exploration)에 사용됩니다. 개수 추가시 Database 스크립트와 연계하여 변경하여야합니다.(byte의 제한과 관련). 탐사 시스템 서버에서 참조하고 있습니다.
	public enum Exploration_CategoryType : int
	{
		/// <summary>
		/// Its note says these values are tied to a database script with a byte limit. Adding an
		/// entry requires a matching change to that script. Daily_Step is 0 and Final_Step is 7.
		/// </summary>
		Daily_Step = 0,	// 일일
		Step_1 = 1,	// 1단계
		Step_2 = 2,	// 2단계
		Step_3 = 3,	// 3단계
		Step_4 = 4,	// 4단계
		Step_5 = 5,	// 5단계
		Total_Step = 6,	// 누적
		Final_Step = 7,	// 시련 완료
	}
}
