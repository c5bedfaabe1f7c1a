namespace Assets.Script.Engine
{
    /// <summary>
    /// 지원 스킬 버튼 (왕실 계급 2 이상에서 쓸 수 있다). 누르면 플레이어가 지원 스킬을 쓴다; 계급,
    /// 사용 횟수, 쿨타임 검사는 CreatureScript.SupportSkill이 한다.
    /// </summary>
    public class SupportSkillButton : IActionButton
    {
        public SupportSkillButton(CombatHUDScene uiCombatScene)
        {
        }

        public void Update()
        {
        }

        public void OnButtonDown()
        {
            if (Engine.Instance.UserControlHalt.Halt)
            {
                return;
            }

            Engine.Instance.Player.SupportSkill();
        }

        public void OnButtonUp()
        {
        }

        public void OnButtonDoubleClick()
        {
        }
    }
}
