using System;

/// <summary>
/// Values 0 to 10 are contiguous, so they can index arrays of buttons.
/// </summary>
public enum CombatButtonType
{
	NormalAttack   = 0,
	Action         = 1,
	Command        = 2,
	Guard          = 3,
	Skill1         = 4,
	Skill2         = 5,
	SupportSkill   = 6,
	Event          = 7,
	AutoPlay       = 8,
	VirtualPad     = 9,
	TagStrike	   = 10,
	/// <summary>
	/// Kept far above the real buttons so new buttons can be added below it.
	/// </summary>
	None 		   = 10000		// Invalid한 값(여러 버튼을 사용할 때, 이 값과 비교해서 안의 루프를 종료한다.)
}
