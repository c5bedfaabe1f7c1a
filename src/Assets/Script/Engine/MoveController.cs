/*
 * Turns player input into creature movement each frame. Keyboard and pad axes are used in the
 * editor and standalone builds, and touches elsewhere. The input becomes a camera-relative
 * direction for the player's MoveDirection and is mirrored on the HUD joystick; the player is
 * stopped when input ends. Input sets Engine.Instance.MoveRequested and StopPlayer clears it.
 * Every accepted input resets a timer that keeps the virtual pad visible.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public class MoveController
    {
        private Vector3 m_uiCoordTouchStart;
        private readonly CreatureScript m_player;
        private bool m_virtualPadEnable;
        /// <summary>
        /// How long after the last accepted input the virtual pad stays shown.
        /// </summary>
        public const float HideVirtualPadTime = 0.2f;
        /// <summary>
        /// fingerId of the touch steering movement, or -1 when no finger is tracked.
        /// </summary>
        private int m_moveFingerID = -1;
        private float m_virtualPadTimer = HideVirtualPadTime;

        public MoveController(CreatureScript player)
        {
            m_player = player;
        }

        public MoveController()
        {
            m_player = Engine.Instance.Player;
        }

        public void Update()
        {
            if (Util.IsNull(m_player)) return;
            if (m_player.IsRiding) return;

            // 사용자 제어 불가
            if (Engine.Instance.UserControlHalt.Halt)
            {
                // While control is halted the pad is forced hidden and the joystick centred; input
                // is still read below, but the axis and touch paths each check Halt before moving.
                m_virtualPadTimer = HideVirtualPadTime;
                
                if (false == m_player.IsDoingStateProgram())
                {
                    m_player.Stand();
                }
                NeutralizeJoystick();
            }

            if (Util.IsEditor || Util.IsStandalone)
                MoveByAxis();
            else
                MoveBYTouch();

            UpdateVirtualPadEnable();
        }

        private void UpdateVirtualPadEnable()
        {
            // Shown while less than HideVirtualPadTime has passed since input reset the timer to
            // 0, so with 0.2 the pad hides about 0.2 after the last move; the HUD is only called
            // when visibility changes.
            bool show = m_virtualPadTimer < HideVirtualPadTime;
            
            if (m_virtualPadEnable != show)
            {
                m_virtualPadEnable = show;

                if (Engine.Instance.UIContainer.HudScene != null)  // scene 전환시 null
                {
                    Engine.Instance.UIContainer.HudScene.SetJoyStickEnabled(m_virtualPadEnable);
                }
            }

            m_virtualPadTimer += Engine.Instance.DeltaTime;
        }

        private void MoveByAxis()
        {
            if (Engine.Instance.AutoGameModeLock)
                return;

            //good for keyboard and pad
            float x; //Horizontal axis
            float y; //Vertical axis

            // Raw axes decide whether there is input at all, while the smoothed axes below give
            // the values actually passed to Move.
            x = Input.GetAxisRaw("Horizontal");
            y = Input.GetAxisRaw("Vertical");

            float x2; //Horizontal axis
            float y2; //Vertical axis

            x2 = Input.GetAxis("Horizontal");
            y2 = Input.GetAxis("Vertical");

            if (Engine.Instance.UserControlHalt.Halt || (0 == x && 0 == y) || Engine.Instance.MoveDeactivate)
            {
                NeutralizeJoystick();

                StopPlayer();
            }
            else
            {
                m_virtualPadTimer = 0;
                Move(x2, y2);
            }
        }

        private void MoveFps(float x, float y)
        {
            m_player.RotationY = m_player.RotationY + x * Engine.Instance.DeltaTime * 180;

            if (y > 0)
            {
                Vector2 v2 = CommonMath.RotateToVec2(m_player.RotationY);
                m_player.MoveDirection(v2, true);
            }
            else if (y < 0)
            {
                m_player.InputRotationY = m_player.RotationY;
                m_player.Retreat(0.0f);
            }
            else
            {
                StopPlayer();
            }
        }

        public void StopPlayer()
        {
            // In an auto mode the player is only stood still if a manual move had been requested,
            // so ending input does not cancel automatic movement.
            bool isAutoMode = Engine.Instance.IsAutoPlay || Engine.Instance.IsExplorationAutoMove ||
                              Engine.Instance.IsExplorationAutoPointMove;

            if( !isAutoMode || Engine.Instance.MoveRequested)
            {
                if (false == m_player.IsDoingStateProgram())
                {
                    m_player.Stand();
                }
                Engine.Instance.MoveRequested = false; //Click으로 움직이는 것을 멈춤.
            }
        }

        private void Move(float x, float y)
        {
            // The direction is normalised and then rotated by the camera's Y angle so movement
            // follows the camera's heading; the joystick gets the unrotated values.
            Vector2 direction = new Vector2(x, y);
            direction.Normalize();

            float angleY = Engine.Instance.Camera.GetRotationY();
            CommonMath.Rotate(ref direction, angleY);

            m_player.MoveDirection(direction, true);
            Engine.Instance.MoveRequested = true;

            PushJoystick(x, y); // 조이스틱입력 값이 넘어오는 분기점.
        }

        private void PushJoystick(float x, float y)
        {
            if (Engine.Instance.UIContainer.HudScene == null)
            {
                return;
            }
            Engine.Instance.UIContainer.HudScene.SetJoystickData(x, y);
        }

        private void NeutralizeJoystick()
        {
            if (Engine.Instance.UIContainer.HudScene == null)
            {
                return;
            }
            Engine.Instance.UIContainer.HudScene.SetJoystickData(0, 0);
        }

        //! 모바일 조작
        private void MoveBYTouch()
        {
            if (Engine.Instance.AutoGameModeLock)
                return;

            if (Engine.Instance.MoveDeactivate)
            {
                NeutralizeJoystick();
                StopPlayer();
                m_moveFingerID = -1;
                return;
            }

            // Only one finger steers: a Began touch claims the slot when it is free and records
            // its UI start point; Moved/Stationary events of that finger move relative to that
            // point, and Ended/Canceled releases it. The claiming touch is not also treated as a
            // move in that frame.
            var touches = Input.touches;

            for (var i = 0; i < touches.Length; ++i)
            {
                var touch = touches[i];
                var screenPos = new Vector2(touch.position.x, touch.position.y);
                var uiPos = Engine.Instance.GetScreenToUIPosition((int)screenPos.x, (int)screenPos.y);

                // In exploration a claiming touch must start in the lower left: on a 1080x1920
                // screen, x below 540 and y below 768, with touch y counted from the bottom.
                if (Engine.Instance.CombatType == CombatType.Exploration)
                {
                    //! 탐험모드일때는 왼쪽 아래를 눌러야만 조이스틱이 활성화 된다.
                    if (screenPos.x < Screen.width * 0.5f)
                    {
                        if (screenPos.y < Screen.height * 0.4f)
                        {
                            if (touch.phase == TouchPhase.Began && m_moveFingerID == -1)
                            {
                                m_uiCoordTouchStart = uiPos;
                                m_moveFingerID = touch.fingerId;
                                Engine.Instance.MoveRequested = true;
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    // Outside exploration, any touch starting in the left half can claim movement.
                    if (screenPos.x < Screen.width * 0.5f && touch.phase == TouchPhase.Began && m_moveFingerID == -1)
                    {
                        m_uiCoordTouchStart = uiPos;
                        m_moveFingerID = touch.fingerId;
                        Engine.Instance.MoveRequested = true;
                        continue;
                    }
                }

                if (touch.fingerId == m_moveFingerID)
                {
                    switch (touch.phase)
                    {
                        case TouchPhase.Canceled:
                        case TouchPhase.Ended:
                            NeutralizeJoystick();
                            StopPlayer();
                            m_moveFingerID = -1;
                            break;

                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                            var uiCoord = uiPos - m_uiCoordTouchStart;
                            TouchMove(uiCoord);
                            break;
                    }
                }
            }
        }

		private void TouchMove( Vector2 uiCoordDir )
		{
			// Halted control and offsets under 10 UI units return before the pad timer is reset,
			// so the pad can hide while the finger rests near its start.
			if (Engine.Instance.UserControlHalt.Halt)
				return;
			
			// 10보다 작으면 입력을 무시한다.
			if( uiCoordDir.magnitude < 10.0f )
				return;
			
			m_virtualPadTimer = 0;

			// 이동 방향 갱신.
			Vector2 vec2 = uiCoordDir;

			// Rotated by the camera angle and then normalised, so MoveDirection gets only the
			// direction, not the drag length.
			float angleY = Engine.Instance.Camera.GetRotationY();
			CommonMath.Rotate(ref vec2, angleY);
			vec2.Normalize();
			m_player.MoveDirection(vec2, true);

			// 조이스틱에 데이터를 전달한다.
			const float kMaxDistanceSqrt = 50.0f;
			// The knob uses the unrotated offset scaled to at most 1: a 25-unit drag shows 0.5,
			// and 80 units shows 1.
			float fix = Mathf.Clamp01(uiCoordDir.magnitude / kMaxDistanceSqrt);

			uiCoordDir.Normalize();
			uiCoordDir *= fix;

			PushJoystick( uiCoordDir.x, uiCoordDir.y );
		}
	}
}
