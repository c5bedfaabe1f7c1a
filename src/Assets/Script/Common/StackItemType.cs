using System.Text;

namespace Assets.Script.Common
{
    #region 스텍 아이템 타입

    /// <summary>
    /// 시리얼라이즈 해서, 클라이언트&lt;-&gt;서버간 통신을 하고 있는 상태이더라도, 
    /// 기존 타입들의 값만 유지된다면, 
    /// 1. 클라이언트 서버가 다르게 떠도 교류가 일단 되어야 하고
    /// 2. 서버나 클라이언트를 업데이트 된 것으로 적용해도 작동이 되어야 함. 
    /// 즉, 값을 바꾸고, 새롭게 추가하고 클라이언트 서버가 다른 버전이라도 교류가 되게 하려면 이 Enum의 값들을 바꾸거나 제거 하면 안됨.
    /// 
    /// - 선언된 타입 값은 고정해야 하고, 
    /// - 타입 값을 새로 추가할 때, 비워져 있는 값을 사용하지 않고 계속 아래에 추가 시켜줘야 함
    /// </summary>
    public enum StackItemType
    {
        /// <summary>
        /// None is 0; All at 99999 sits far above the counted range.
        /// </summary>
        None = 0,

        /// <summary>
        /// 룬
        /// </summary>
        Rune = 1,

        /// <summary>
        /// 특수 룬
        /// </summary>
        SpecialRune,

        //다 쓰지 않는 매재
        LevelupStone = 3,
        BlessLevelupStone,
        /// <summary>
        /// Members below count up implicitly, so SpecialStone is 6 and GuardianValueChangeMaterial
        /// is 25.
        /// </summary>
        BlessLevelupStone2,

        /// <summary>
        /// 특수 강화석
        /// </summary>
        SpecialStone,
        /// <summary>
        /// 장비 파괴 방지석
        /// </summary>
        PreventStone,

        /// <summary>
        /// 포션
        /// </summary>
        Potion,
        /// <summary>
        /// 특수 포션
        /// </summary>
        SpecialPotion,        

        /// <summary>
        /// 버프
        /// </summary>
        Buff,

        /// <summary>
        /// 장비 강화 매재
        /// </summary>
        UpgradeMaterial,

        /// <summary>
        /// 선택지 옵션 확정 매재
        /// </summary>
        OptionSelectMaterial,

        /// <summary>
        /// 옵션 그룹 확률변경 매재
        /// </summary>
        OptionGroupMaterial,

        /// <summary>
        /// 옵션 수치확률 변경 매재
        /// </summary>
        ValueChangeMaterial,

        /// <summary>
        /// 가공재료
        /// </summary>
        ProducedMaterial,

        /// <summary>
        /// 문장석
        /// </summary>
        KingdomMaterial,

        /// <summary>
        /// Item의 사전/사주/속잠 선택 확정 스톤
        /// </summary>
        PrefixChoiceMaterial,

        /// <summary>
        /// 코스튬 스키니 (변경권)
        /// </summary>
        CostumeSkein,

        /// <summary>
        /// 펫 레벨업 재료
        /// </summary>
        PetUpgradeMaterial,
            
        /// <summary>
        /// 포션 레벨 변경
        /// </summary>
        LevelChangePotion,

        /// <summary>
        /// Guardian Item의 사전/사주/속잠 선택 확정 스톤
        /// </summary>
        GuardianPrefixChoiceMaterial,
        /// <summary>
        /// 수호기 사용 옵션 그룹 확률 변경 무늬
        /// </summary>
        GuardianOptionGroupMaterial,
        /// <summary>
        /// 수호기 사용 옵션 확률 변경 무늬
        /// </summary>
        GuardianOptionChoiceMaterial,
        /// <summary>
        /// 수호기 사용 수치 확률 변경 무늬
        /// </summary>
        GuardianOptionValueMaterial,
        /// <summary>
        /// 수호기 사용 수치 변경 무늬
        /// </summary>
        GuardianValueChangeMaterial,


        /// <summary>
        /// Stone01 to Stone07 take 26 to 32.
        /// </summary>
        Stone01,
        Stone02,
        Stone03,
        Stone04,
        Stone05,
        Stone06,
        Stone07,
        TranscendenceStone,
        /// <summary>
        /// PhilosopherStone is 34; the elemental stones after it take 35 to 38.
        /// </summary>
        PhilosopherStone,

	    /// <summary>
	    /// 불의 정령석.
	    /// </summary>
	    Elemental_Fire,
	    /// <summary>
	    /// 물의 정령석.
	    /// </summary>
	    Elemental_Water,
	    /// <summary>
	    /// 대지의 정령석.
	    /// </summary>
	    Elemental_Wood,
	    /// <summary>
	    /// 원소의 정령석.
	    /// </summary>
	    Elemental_Elder,




        /// <summary>
        /// 소모품 전체 : 소모품 보기 목록에서 사용
        /// </summary>
        All = 99999,
    }

    #endregion

}
