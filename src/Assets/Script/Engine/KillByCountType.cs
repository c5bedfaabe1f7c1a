namespace Assets.Script.Engine
{
    /// <summary>
    /// Implicit values: None 0, AtLeast 1, Equal 2; default is None.
    /// </summary>
    public enum KillByCountType
    {
        /// <summary>
        /// 스킬을 사용할 때, 특정 HP 조건에 따른 추가 동작을 하지 않음.
        /// 1S machine에서 KillByCountType컬럼에 아무 값도 넣지 않을 때, 적용됨. 관리 편이성을 위해서 None 타입 역시 기본적으로 생성함.
        /// 예: 체력과 상관없이 저격 스킬.
        /// </summary>
        None,

        /// <summary>
        /// 스킬 1번 사용으로 특정 조건이상의 피해를 입으면, 스킬 종료 뒤에 死화.
        /// 예: 체력의 80% 이상에 대한 피해를 입었을 때, 사망 (스킬 종료 뒤에 사망)
        /// </summary>
        AtLeast,

        /// <summary>
        /// 스킬 1번 사용으로 특정 조건과 같은 피해를 입으면, 스킬 종료 뒤에 死화.
        /// 예: 체력의 80% 딱 그만큼의 피해를 입었을 때, 사망.
        /// </summary>
        Equal
    }
}
