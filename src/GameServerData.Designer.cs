/// <summary>
/// 옵션을 갖는 장비 등급입니다
/// </summary>
public enum ItemGrade {
	
	/// <remarks/>
	None,
	
	/// <remarks/>
	D,
	
	/// <remarks/>
	C,
	
	/// <remarks/>
	B,
	
	/// <remarks/>
	A,
	
	/// <remarks/>
	S,
	
	/// <remarks/>
	SS,
	
	/// <remarks/>
	SSS,
	Epic,
}

/// <summary>
/// 보상의 종류입니다.
/// </summary>
public enum MissionRewardType {
	
	/// <remarks/>
	Gold,
	
	/// <remarks/>
	Gem,
	
	/// <remarks/>
	HonorPoint,
	
	/// <remarks/>
	Ticket,
	
	/// <remarks/>
	PackageItem,
	
	/// <remarks/>
	Exp,
	
	/// <remarks/>
	Title,
}

/// <summary>
/// 옵션을 갖는 장비 등급입니다
/// </summary>
public enum OptionGrade {
	
	/// <remarks/>
	D,
	
	/// <remarks/>
	C,
	
	/// <remarks/>
	B,
	
	/// <remarks/>
	A,
	
	/// <remarks/>
	S,
	
	/// <remarks/>
	SS,
	
	/// <remarks/>
	SSS,
}

/// <summary>
/// 퀘스트 종류 분류입니다. 일반,이벤트, 일반-총합누적, 이벤트-총합누적
/// </summary>
public enum QuestBookCategory {
	
	/// <remarks/>
	Quest_0,
	
	/// <remarks/>
	Total_Quest_0,
	
	/// <remarks/>
	Quest_1,
	
	/// <remarks/>
	Total_Quest_1,
	
	/// <remarks/>
	Quest_2,
	
	/// <remarks/>
	Total_Quest_2,
	
	/// <remarks/>
	Quest_3,
	
	/// <remarks/>
	Total_Quest_3,
	
	/// <remarks/>
	Quest_4,
	
	/// <remarks/>
	Total_Quest_4,
	
	/// <remarks/>
	Quest_5,
	
	/// <remarks/>
	Total_Quest_5,
	
	/// <remarks/>
	Quest_6,
	
	/// <remarks/>
	Total_Quest_6,
	
	/// <remarks/>
	Quest_7,
	
	/// <remarks/>
	Total_Quest_7,
	
	/// <remarks/>
	Quest_8,
	
	/// <remarks/>
	Total_Quest_8,
	
	/// <remarks/>
	Quest_9,
	
	/// <remarks/>
	Total_Quest_9,
	
	/// <remarks/>
	Quest_10,
	
	/// <remarks/>
	Total_Quest_10,
	
	/// <remarks/>
	Quest_11,
	
	/// <remarks/>
	Total_Quest_11,
	
	/// <remarks/>
	Quest_12,
	
	/// <remarks/>
	Total_Quest_12,
	
	/// <remarks/>
	Quest_13,
	
	/// <remarks/>
	Total_Quest_13,
	
	/// <remarks/>
	Quest_14,
	
	/// <remarks/>
	Total_Quest_14,
	
	/// <remarks/>
	Quest_15,
	
	/// <remarks/>
	Total_Quest_15,
	
	/// <remarks/>
	Quest_16,
	
	/// <remarks/>
	Total_Quest_16,
	
	/// <remarks/>
	Quest_17,
	
	/// <remarks/>
	Total_Quest_17,
	
	/// <remarks/>
	Quest_18,
	
	/// <remarks/>
	Total_Quest_18,
	
	/// <remarks/>
	Quest_19,
	
	/// <remarks/>
	Total_Quest_19,
	
	/// <remarks/>
	Quest_20,
	
	/// <remarks/>
	Total_Quest_20,
	
	/// <remarks/>
	Quest_21,
	
	/// <remarks/>
	Total_Quest_21,
}

/// <summary>
/// 리스폰 종류입니다. 미사용
/// </summary>
public enum RespawnType {
	
	/// <remarks/>
	Raid,
	
	/// <remarks/>
	AbyssDungeon,
	
	/// <remarks/>
	InfinityTower,
	
	/// <remarks/>
	Freeforall,
	
	/// <remarks/>
	EliteRaid,
}
