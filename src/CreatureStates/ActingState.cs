/*
 * Runs a creature through scripted or emote animations as a creature state, holding engine and
 * creature locks while it lasts. The long constructor takes a list of animation names and options.
 * The two-argument one builds an emote from an ActiviconState, marked by a null animation list.
 * Start plays the first animation, sends the emote packet when needed and takes each lock its
 * flags ask for. Update walks the animation list and decides when Finished turns true. End runs
 * the callback and releases the locks under the same flags.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;
using System;

namespace CreatureStates {
	public class ActingState : ICreatureState {
		readonly CreatureScript m_creature;
		readonly ActiviconState m_activiconState;
		readonly string[] m_animationNames;
		/// <summary>
		/// Index of the next name PlayCursorAnimation will play; Start resets it to 0.
		/// </summary>
		int m_animationCursor;
		readonly bool m_forceLifeTime;
		readonly ITarget m_transformTarget;
		readonly float m_moveSpeedPerSec;
		bool m_pinRotation;
		readonly float m_pinRotationAngle;
		readonly bool m_restoreTransform;
		readonly Turn m_navAgentStateOnActing;
		readonly Turn m_navAgentStateOnEnd;
		readonly bool m_haltUserControl;
		readonly bool m_haltBattle;
		readonly bool m_noDamage;
		readonly bool m_stopQuake;
		readonly bool m_characterMarkEnable;
		readonly bool m_characterSpeechBubbleEnable;
		readonly bool m_enableAvodiance;
		readonly bool m_animationCrossFade;
		readonly bool m_hideEternalEffect;
		readonly Action m_onEnd;
		readonly bool m_pinCameraTarget;
		/// <summary>
		/// Captured in the constructor, not in Start, so the creature returns to where it stood
		/// when the state was created.
		/// </summary>
		readonly Vector3 m_restorePos;
		readonly float m_restoreRotateY;

		float m_remainLifeTime;
		Handle m_invincibleHandle;
		bool m_isAnimationOver;
		bool m_isActivicon;
		bool m_isActingAnimationLoop;
		Handle m_userControlHaltHandle;
		Handle m_battleHaltHandle;
		Handle m_noDamageHandle;
		Handle m_stopQuakeHandle;
		Handle m_hideCharacterMarkHandle;
		Handle m_hideCharacterSpeechBubbleHandle;
		Handle m_alwaysAnimationHandle;

		/// <summary>
		/// Starts at the value given, but Update can lower it to NormalMove once a looping
		/// animation is reached.
		/// </summary>
		StatePriority m_priority = StatePriority.Extra;

		/// <summary>
		/// 액션 모션입니다.
		/// </summary>
		/// <param name="creature">주체.</param>
		/// <param name="animationNames">모션명.</param>
		/// <param name="forceLifeTime">animationNames가 끝나도 lifeTime동안 유지.</param>
		/// <param name="lifeTime">잔여 유지 시간.</param>
		/// <param name="transformTarget">위치조정.</param>
		/// <param name="moveSpeedPerSec">밀어내기가 동반된다면 입력.</param>
		/// <param name="pinRotationAngle">고정 바라보기가 필요하면 입력.</param>
		/// <param name="restoreTransform">끝나고 원래 위치로 복귀.</param>
		/// <param name="navAgentStateOnEnd">끝나고 NavMeshAgent 제어.</param>
		/// <param name="haltUserControl">유저 컨트롤 정지.</param>
		/// <param name="haltBattle">전투 정지.</param>
		/// <param name="noDamage">데미지 정지.</param>
		/// <param name="stopQuake">카메라 흔들림 정지.</param>
		/// <param name="characterMarkEnable">캐릭터 마크 출력 여부.</param>
		/// <param name="characterSpeechBubbleEnable">대화 말풍선 출력 여부.</param>
		/// <param name="enableAvodiance">회피 여부.</param>
		/// <param name="animationCrossFade">크로스 페이드 여부.</param>
		/// <param name="hideEternalEffect">영속 이펙트를 숨길것인가.</param>
		/// <param name="onEnd">끝날 때 호출한다.</param>
		public ActingState(
			CreatureScript creature,
			string[] animationNames,
			bool forceLifeTime,
			float lifeTime,
			ITarget transformTarget,
			float moveSpeedPerSec,
			bool pinRotation,
			float pinRotationAngle,
			bool restoreTransform,
			Turn navAgentStateOnActing,
			Turn navAgentStateOnEnd,
			bool haltUserControl = false,
			bool haltBattle = false,
			bool noDamage = false,
			bool stopQuake = false,
			bool characterMarkEnable = true,
			bool characterSpeechBubbleEnable = true,
			bool enableAvodiance = true,
			bool animationCrossFade = true,
			bool hideEternalEffect = false,
			Action onEnd = null,
			bool pinCameraTarget = false,
			bool isActingAnimationLoop = false,
			StatePriority statePriority = StatePriority.Extra)
		{
			m_creature = creature;
			m_animationNames = animationNames;
			m_forceLifeTime = forceLifeTime;
			m_transformTarget = transformTarget;
			m_remainLifeTime = lifeTime;
			m_moveSpeedPerSec = moveSpeedPerSec;
			m_pinRotation = pinRotation;
			m_pinRotationAngle = pinRotationAngle;
			m_restoreTransform = restoreTransform;
			m_navAgentStateOnActing = navAgentStateOnActing;
			m_navAgentStateOnEnd = navAgentStateOnEnd;
			m_haltUserControl = haltUserControl;
			m_haltBattle = haltBattle;
			m_noDamage = noDamage;
			m_stopQuake = stopQuake;
			m_characterMarkEnable = characterMarkEnable;
			m_characterSpeechBubbleEnable = characterSpeechBubbleEnable;
			m_enableAvodiance = enableAvodiance;
			m_animationCrossFade = animationCrossFade;
			m_hideEternalEffect = hideEternalEffect;
			m_onEnd = onEnd;
			m_pinCameraTarget = pinCameraTarget;
			m_isActingAnimationLoop = isActingAnimationLoop;
			m_priority = statePriority;

			if (m_restoreTransform)
			{
				m_restorePos = m_creature.Position;
				m_restoreRotateY = m_creature.RotationY;
			}
		}

		/// <summary>
		/// Emote constructor. The null animation list is what Start and End test to take the
		/// activicon path, and m_isActivicon makes Update finish as soon as a move is requested.
		/// Priority stays Extra and eternal effects are not hidden.
		/// </summary>
		public ActingState(CreatureScript creature, ActiviconState activiconState)
		{
			m_creature = creature;
			m_activiconState = activiconState;
			m_animationNames = null;
			m_forceLifeTime = false;
			m_remainLifeTime = 0;
			m_transformTarget = null;
			m_moveSpeedPerSec = 0;
			m_pinRotation = false;
			m_pinRotationAngle = 0;
			m_restoreTransform = false;
			m_navAgentStateOnActing = Turn.NotChange;
			m_navAgentStateOnEnd = Turn.NotChange;
			m_haltUserControl = false;
			m_haltBattle = false;
			m_noDamage = false;
			m_stopQuake = false;
			m_characterMarkEnable = true;
			m_characterSpeechBubbleEnable = true;
			m_enableAvodiance = true;
			m_animationCrossFade = true;
			m_isActivicon = true;
			m_onEnd = null;
			m_pinCameraTarget = false;
		}

		private enum RotatingDir
		{
			None,
			Left,
			Right,
		}

		//업데이트 처음...(셋팅)
		bool m_updateFirst = false;
		RotatingDir m_rotationDir = RotatingDir.None;
		/// <summary>
		/// Runs only once, guarded by m_updateFirst, and repeats the warp to the transform target
		/// on the first Update.
		/// </summary>
		private void UpdateFirst()
		{
			if (m_updateFirst)
				return;

			//스타트에서 사용할 수 없다.
			//게임 모드가 Mode_UserControl_CreationLobby에 있을 때 부활할 경우.
			//Actor m_ActorComponent 가 null이 됨.
			if (m_transformTarget != null)
			{
				m_creature.Warp(m_transformTarget.Position);
				m_creature.RotationY = m_transformTarget.RotationY;
			}

			m_updateFirst = true;
		}

		/// <summary>
		/// Turns toward the pinned angle at 200 degrees per second and remembers the side it turned
		/// to. When the signed difference changes side, it has overshot, so it snaps to the angle
		/// and stops pinning. For example, from 0 toward 90 at 0.016 s per frame it adds 3.2
		/// degrees a frame; reaching 91.6 gives -1.6, which with direction Right snaps to 90.
		/// Within one degree it snaps at once.
		/// </summary>
		private void UpdateRotationY()
		{
			//위치조정을 하는 상태에서는 이걸 사용하지 말아야겠지.
			if (m_transformTarget != null)
				return;

				if (m_pinRotation == false)
					return;

				// Mathf.DeltaAngle gives the shortest signed difference in -180 to 180, so the
				// turn never goes the long way round.
				var deltaAngle = Mathf.DeltaAngle(m_creature.RotationY, m_pinRotationAngle);
				if (deltaAngle > 1)
				{
					if (m_rotationDir == RotatingDir.Left)
					{
						m_pinRotation = false;
						m_creature.RotationY = m_pinRotationAngle;
					}
					else
					{
						m_rotationDir = RotatingDir.Right;
						m_creature.RotationY += Assets.Script.Engine.Engine.Instance.DeltaTime * 200;
					}
				}
				else if (deltaAngle < -1)
				{
					if (m_rotationDir == RotatingDir.Right)
					{
						m_pinRotation = false;
						m_creature.RotationY = m_pinRotationAngle;
					}
					else
					{
						m_rotationDir = RotatingDir.Left;
						m_creature.RotationY -= Assets.Script.Engine.Engine.Instance.DeltaTime * 200;
					}
				}
				else
				{
					m_pinRotation = false;
					m_creature.RotationY = m_pinRotationAngle;
				}
		}

		public void Update()
		{
			UpdateFirst();

			// Pushes along the current facing at the given speed per second, scaled by frame time.
			if (m_moveSpeedPerSec > 0)
			{
				Vector2 dir = CommonMath.RotateToVec2(m_creature.RotationY);
				Vector2 pushing = dir * m_moveSpeedPerSec * Assets.Script.Engine.Engine.Instance.DeltaTime;
				m_creature.Push(pushing);
			}

			bool animationEnd = m_creature.IsAnimationOver;

			// With a forced lifetime the state ends by time, not by animation: a finished
			// non-looping animation moves on to the next name or falls back to stand. If lifeTime
			// starts at zero or less, this branch never sets Finished.
			if (m_forceLifeTime)
			{
				if (animationEnd && m_creature.IsLoopAnimation == false)
				{
					if (false == PlayCursorAnimation())
						m_creature.PlayAnimation(AniDefine.stand, true, forceUpdateAnimator: true);
				}

				if (m_remainLifeTime > 0)
				{
					m_remainLifeTime = Mathf.Max(0, m_remainLifeTime - Assets.Script.Engine.Engine.Instance.DeltaTime);
					if (m_remainLifeTime <= 0)
					{
						Finished = true;
					}
				}
			}
			else if (false == m_isAnimationOver)
			{
				// The flag latches on the first frame the animation is over, so this branch acts
				// once per animation; PlayCursorAnimation clears it again for the next name.
				m_isAnimationOver = animationEnd;
				if (animationEnd)
				{
					if (m_creature.IsLoopAnimation)
					{
						// Here only the priority changes and Finished stays false, unless the
						// acting loop was requested, in which case nothing changes.
						if (false == m_isActingAnimationLoop)
						{
							m_priority = StatePriority.NormalMove;
						}
						//나갈 수 없다. 외부에서 누군가 다른 상태로 바꿔줘야 한다.
					}
					else
					{
						if (PlayCursorAnimation() == false)
							Finished = true;
					}
				}
			}

			// Emotes end as soon as the creature is asked to move.
			if (m_isActivicon)
			{
				if (m_creature.MoveRequested)
					Finished = true;
			}

			UpdateRotationY();
		}

		public int Priority
		{
			get { return (int)m_priority; }
		}

		public CreatureStateType Type
		{
			get { return CreatureStateType.Acting; }
		}

		public bool Finished { get; private set; }

		/// <summary>
		/// The invincibility lock is always taken, with float.MaxValue, so it lasts until End
		/// unlocks it. Each other lock is taken only when its flag is set, and End checks the same
		/// flags before unlocking.
		/// </summary>
		public void Start()
		{
			m_creature.DisplayInvincible = false;
			m_alwaysAnimationHandle = m_creature.LockAlwaysAnimation();
			m_animationCursor = 0;
			if (m_animationNames == null)
			{
				SendActiviconPacket();
				// The emote animation is named after the ActiviconState value.
				m_creature.PlayAnimation(m_activiconState.ToString(),
										m_animationCrossFade,
										forceUpdateAnimator: true);
			}
			else
			{
				PlayCursorAnimation();
			}

			//회피 봉인
			if (m_enableAvodiance == false)
				m_creature.EnableAvoidance(false);
				
			if (m_transformTarget != null)
			{
				m_creature.Warp(m_transformTarget.Position);
				m_creature.RotationY = m_transformTarget.RotationY;
			}

			//NavMeshAgent 상태 변경
			if (m_navAgentStateOnActing != Turn.NotChange)
				m_creature.SetEnableNavMeshAgent(m_navAgentStateOnActing == Turn.TurnOn);

			//무적상태 진입
			m_invincibleHandle = m_creature.LockInvincible(float.MaxValue, false);

			//유저 컨트롤 모션 입력
			if (m_haltUserControl)
				m_userControlHaltHandle = Assets.Script.Engine.Engine.Instance.UserControlHalt.LockHalt();

			//전투 중단
			if (m_haltBattle)
				m_battleHaltHandle = Assets.Script.Engine.Engine.Instance.BattleHalt.LockHalt();
				
			//대미지 중단
			if (m_noDamage)
				m_noDamageHandle = Assets.Script.Engine.Engine.Instance.NoDamage.LockHalt();
				
			//카메라 흔들림 중단
			if (m_stopQuake)
				m_stopQuakeHandle = Assets.Script.Engine.Engine.Instance.Camera.StopQuake.LockHalt();

			//캐릭터 마크, 대화 말풍선 숨기기
			if (m_characterMarkEnable == false)
				m_hideCharacterMarkHandle = Assets.Script.Engine.Engine.Instance.HideCharacterMark.LockHalt();
			if (m_characterSpeechBubbleEnable == false)
				m_hideCharacterSpeechBubbleHandle = Assets.Script.Engine.Engine.Instance.HideCharacterSpeechBubble.LockHalt();

			//영속 이펙트 숨기기
			if (m_hideEternalEffect)
				m_creature.Hide(CreatureHide.EternalEffect, CreatureHidePriority.ByCasting);

			//카메라 타겟
			if (m_pinCameraTarget)
				m_creature.SetCameraTargetBone("__BOTTOM__", m_creature.StandCameraHeight, 0.2f);
		}

		/// <summary>
		/// Plays the name at the cursor and moves the cursor on. With two names, calls play [0],
		/// then [1], then return false. It also returns false when there is no list, as for emotes.
		/// </summary>
		private bool PlayCursorAnimation()
		{
			if (m_animationNames == null)
				return false;
			if (m_animationNames.Length <= m_animationCursor)
				return false;
			m_creature.PlayAnimation(m_animationNames[m_animationCursor++],
									m_animationCrossFade,
									forceUpdateAnimator: true);
			m_isAnimationOver = false;
			return true;
		}

		/// <summary>
		/// Creatures in a show window send the multi-battle packet only for the local player; all
		/// others send the plain activicon packet.
		/// </summary>
		private void SendActiviconPacket()
		{
			if (m_creature.IsShowWindowCreature)
			{
				if (m_creature.IsMySelf)
				{
					var packet = new ServerLibrary.Packets.MultiBattleActiviconPacket(m_activiconState);
					m_creature.SendPacket(packet);
				}
			}
			else
			{
				var packet = new ServerLibrary.Packets.ActiviconPacket(m_activiconState);
				m_creature.SendPacket(packet);
			}
		}

		/// <summary>
		/// The callback runs before any lock is released or the transform is restored.
		/// </summary>
		public void End()
		{
			if (m_onEnd != null)
				m_onEnd();

			m_creature.DisplayInvincible = true;
			m_creature.UnLockAlwaysAnimation(m_alwaysAnimationHandle);

			//회피 복구
			if (m_enableAvodiance == false)
				m_creature.EnableAvoidance(true);

			if (m_restoreTransform)
			{
				m_creature.Warp(m_restorePos);
				m_creature.RotationY = m_restoreRotateY;
			}

			//무적상태를 끝낸다.
			if (m_invincibleHandle != null)
				m_creature.UnlockInvincible(m_invincibleHandle);

			//NavMeshAgent 상태 변경
			if (m_navAgentStateOnEnd != Turn.NotChange)
				m_creature.SetEnableNavMeshAgent(m_navAgentStateOnEnd == Turn.TurnOn);

			//유저 컨트롤 모션 해제
			if (m_haltUserControl)
				Assets.Script.Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlHaltHandle);

			//전투 허용
			if (m_haltBattle)
				Assets.Script.Engine.Engine.Instance.BattleHalt.UnlockHalt(m_battleHaltHandle);
				
			//대미지 허용
			if (m_noDamage)
				Assets.Script.Engine.Engine.Instance.NoDamage.UnlockHalt(m_noDamageHandle);
				
			//카메라 흔들림 허용
			if (m_stopQuake)
				Assets.Script.Engine.Engine.Instance.Camera.StopQuake.UnlockHalt(m_stopQuakeHandle);

			//캐릭터 마크, 대화 말풍선 표시
			if (m_characterMarkEnable == false)
				Assets.Script.Engine.Engine.Instance.HideCharacterMark.UnlockHalt(m_hideCharacterMarkHandle);

			if (m_characterSpeechBubbleEnable == false)
				Assets.Script.Engine.Engine.Instance.HideCharacterSpeechBubble.UnlockHalt(m_hideCharacterSpeechBubbleHandle);

			//영속 이펙트 표시
			if (m_hideEternalEffect)
				m_creature.Hide(CreatureHide.None, CreatureHidePriority.ByCasting);

			//와드 도착 시간을 0으로 정상화
			if (m_animationNames != null && m_animationNames.Length != 0)
				m_creature.OnActingEnd(m_animationNames[0]);
			else
				m_creature.OnActingEnd(m_activiconState.ToString());

			//카메라 타겟
			if (m_pinCameraTarget)
				m_creature.SetCameraTargetBone("__ROOT__", 0.0f, 0.2f);
		}

		/// <summary>
		/// Only marks the state finished and releases nothing itself; the locks are given back in
		/// End.
		/// </summary>
		public void Abort()
		{
			Finished = true;
		}


		public bool CanWarp
		{
			get { return true; }
		}
	}
}
