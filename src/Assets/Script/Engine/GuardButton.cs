namespace Assets.Script.Engine
{
    /// <summary>
    /// 방어 버튼. 누르고 있는 동안 플레이어가 방어하고, 떼면 방어를 푼다. 조작이 멈추면 방어를 푼다.
    /// </summary>
    public class GuardButton : IActionButton
    {
        private bool m_guardButtonPressed = false;

        public GuardButton()
        {
        }

        public void Update()
        {
            if (m_guardButtonPressed && Engine.Instance.UserControlHalt.Halt)
            {
                OnButtonUp();
            }
        }

        public void OnButtonDown()
        {
            if (Engine.Instance.UserControlHalt.Halt)
            {
                return;
            }

            m_guardButtonPressed = true;
            Engine.Instance.ButtonPressed = true;
            Engine.Instance.Player.GuardStart();
        }

        /// <summary>
        /// 눌리지 않은 채로 불려도(강제로 떼기) 방어를 푼다.
        /// </summary>
        public void OnButtonUp()
        {
            bool wasPressed = m_guardButtonPressed;
            m_guardButtonPressed = false;

            if (wasPressed)
            {
                Engine.Instance.ButtonPressed = false;
                Engine.Instance.Player.GuardEnd();
            }
        }

        public void OnButtonDoubleClick()
        {
        }
    }
}
