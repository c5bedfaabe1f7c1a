/*
 * Turns the attack button into repeated attacks: pressing attacks once and raises the engine's
 * press flags, each Update while held attacks again, and release or a user-control halt clears the
 * flags.
 */
namespace Assets.Script.Engine
{
    public class AttackButton : IActionButton
    {
        #region Private Fields

        private bool m_attackButtonPressed = false;

        #endregion

        #region Instance Management

        public AttackButton()
        {
        }

        #endregion

        #region Public Interface

        public void Update()
        {
            if (this.m_attackButtonPressed)
            {
                // Runs before AvoidPress, so on the frame a halt starts one more attack can still
                // fire.
                this.OnButtonStay();
            }
            this.AvoidPress();
        }

        private void AvoidPress()
        {
            // While control is halted, the held state is dropped each frame, so attacks stop until
            // the button is pressed again.
            if(!Engine.Instance.UserControlHalt.Halt)
            {
                return;
            }

            this.m_attackButtonPressed = false;
            Engine.Instance.ButtonPressed = false;
            Engine.Instance.AttackButtonPressed = false;
        }

        public void OnButtonDown()
        {
            this.Attack();
            this.m_attackButtonPressed = true;
            Engine.Instance.ButtonPressed = true;
            Engine.Instance.AttackButtonPressed = true;
            Engine.Instance.Player.ProcessAttackMoreWhenGroggyAttacking(Engine.Instance.Player, true);
        }

        public void OnButtonUp()
        {
            this.m_attackButtonPressed = false;
            Engine.Instance.ButtonPressed = false;
            Engine.Instance.AttackButtonPressed = false;
        }

        public void OnButtonDoubleClick()
        {
        }

        private void OnButtonStay()
        {
            this.Attack();
        }

        private void Attack()
        {
            Engine.Instance.Player.Attack();
        }

        #endregion
    }
}
