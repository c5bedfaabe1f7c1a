/*
 * Creature state that stages a spawn. Start hides the creature's UI and effects, optionally locks
 * invincibility, suppresses the HP bar, places the creature, plays its spawn animation and
 * optional camera cut-scene, and sends a SpawnPacket. Process decides when the spawn is over from
 * the spawn animation type and SpawnAnimTime, and meanwhile turns ordinary monsters toward the
 * player. End undoes the changes made in Start, runs the onSpawnEnd callback and reports
 * OnSpawnEnd. StartInherit, Process, End and Type are virtual, so subclasses can change these
 * steps.
 */
using UnityEngine;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using System;
using ServerLibrary.Packets;
using Assets.Script.Common;

namespace CreatureStates
{
	class SpawnState : ICreatureState
	{
		readonly protected CreatureScript m_creature;
		readonly Vector3 m_position;
		readonly float m_rotationY;
		readonly AttackTable.Deal[] m_deals;
		readonly System.Action m_onSpawnEnd;
		/// <summary>
		/// When true, SendPacket does nothing, so no SpawnPacket goes out for this spawn.
		/// </summary>
		readonly bool m_doNotSendPacket;

		float m_elapsedTime = 0;
		/// <summary>
		/// HasHpBar as it was before Start hid the bar; End restores it.
		/// </summary>
		bool m_hasHpBar;

		protected bool	m_finished = false;

		Handle m_playerInvincibleHandle;
		/// <summary>
		/// Index of the next UserDefineSpawnAnimations clip to play.
		/// </summary>
		int m_userDefineAnimationCursor = 0;

		bool m_lookToPlayer;

		Handle	m_camAniHandle;

		Handle	m_alwaysAnimationHandle;

		readonly bool m_spawnStandAnimation;

		public SpawnState( CreatureScript creature, Vector3 position, float rotationY, AttackTable.Deal[] deals, System.Action onSpawnEnd, bool doNotSendPacket, bool spawnStandAnimation = false )
		{
			m_creature = creature;
			m_position = position;
			m_rotationY = rotationY;
			m_deals = deals;
			m_onSpawnEnd = onSpawnEnd;
			m_doNotSendPacket = doNotSendPacket;
			m_spawnStandAnimation = spawnStandAnimation;
		}

		public virtual CreatureStateType Type { get { return CreatureStateType.Spawn; } }

		/// <summary>
		/// Spawn-invincible creatures get priority 33, others 28.
		/// </summary>
		public int Priority { get {
				if (m_creature.IsSpawnInvincible == true)
					return 33;
				return 28;
			}
		}

		public bool Finished
		{
			get { return m_finished; }
		}

		CreatureHidePriority HidePriority
		{
			get
			{
				// Hiding uses the spawn-camera priority only when a camera clip will actually
				// play.
				if (NoSpawnCameraAnimation())
					return CreatureHidePriority.Neutral;

				return CreatureHidePriority.BySpawnCamera;
			}
		}

		public void Start()
		{
			m_alwaysAnimationHandle = m_creature.LockAlwaysAnimation();
			m_creature.HideIndicator = false;
			m_creature.Hide(CreatureHide.EternalEffect | CreatureHide.UI, HidePriority);

			if (m_creature.IsMySelf)
			{
				m_creature.SetCameraTargetBone("__BOTTOM__", m_creature.StandCameraHeight, 0.2f, 0, 0);
			}

			if (m_creature.IsSpawnInvincible)
				m_playerInvincibleHandle = m_creature.LockInvincible(float.MaxValue, false);

			m_hasHpBar = m_creature.HasHpBar;
			m_creature.HasHpBar = false;

			m_creature.RotationY = m_rotationY;
			m_creature.InputRotationY = m_rotationY;
			m_creature.RegisterStandAloneDeals(m_deals,null);
			m_creature.EnableAvoidance(false);
			// NotSet leaves the nav agent alone; otherwise it is switched on or off for the spawn.
			if (m_creature.NavAgentStateOnSpawn != Turn.NotSet)
				m_creature.SetEnableNavMeshAgent(m_creature.NavAgentStateOnSpawn == Turn.TurnOn);

			StartInherit();
			PlaySpawnCamera();
			m_creature.ShowBossDirection();

			if (m_creature.SpawnAnimType != SpawnAnimType.stand)
				m_creature.HideIndicator = true;

			// Sent after StartInherit has warped the creature, so the packet carries the spawn
			// position.
			SendPacket();
		}
		protected virtual void StartInherit()
		{

			m_userDefineAnimationCursor = 0;
			if(m_creature.SpawnTransform != null)
			{
				// A SpawnTransform overrides both the given position and the given rotation.
				m_creature.Warp(m_creature.SpawnTransform.Position);
				m_creature.RotationY = m_creature.SpawnTransform.RotationY;
			}else
			{
				m_creature.Warp(m_position);
			}

			if (m_spawnStandAnimation)
			{
				// Plays the stand animation named by SpawnStandAnimType; Process then finishes on
				// its first update.
				m_creature.PlayAnimation(m_creature.SpawnStandAnimType.ToString(), false, 0.0f, true, 0.0f, true);
			}
			else
			{
				if (m_creature.SpawnAnimType == SpawnAnimType.UserDefine)
					PlayUserDefineAnimation();
				else if (m_creature.SpawnAnimType != SpawnAnimType.AlreadyStand)
					m_creature.PlayAnimation(m_creature.SpawnAnimType.ToString(), false, 0.0f, true, 0.0f, true);
			}

			//보스몬스터는 느낌표주변 애니메이션을 해줄려면 주인공을 볼수 있도록 해줘야 한다.
			if ( m_creature.IsMySelf || m_creature.FixSpawnRotation
				|| CreatureTypeHelper.IsBoss(m_creature.CreatureType))
				m_lookToPlayer = false;
			else
			{
				m_lookToPlayer = true;
			}
		}

		/// <summary>
		/// Plays the next user-defined clip and advances the cursor. Returns false when the list is
		/// null or used up, which callers treat as the end of the chain.
		/// </summary>
		private bool PlayUserDefineAnimation()
		{
			//유저 정의 애니메이션이 없다.
			if (m_creature.UserDefineSpawnAnimations == null)
				return false;

			//유저 정의 애니메이션이 더 이상 없다. 
			if ( m_userDefineAnimationCursor >= m_creature.UserDefineSpawnAnimations.Length)
				return false;

			m_creature.PlayAnimation(m_creature.UserDefineSpawnAnimations[m_userDefineAnimationCursor], false, 0.0f, true, 0.0f, true);
			++m_userDefineAnimationCursor;
			return true;
		}

		bool	NoSpawnCameraAnimation()
		{
			return m_creature.SpawnCameraAnimationClip == null || m_creature.SpawnCameraAnimationClip.Length == 0;
		}
		void PlaySpawnCamera()
		{
			if (NoSpawnCameraAnimation())
				return;

			m_creature.DisplayInvincible = false;

			// Picks one of the configured camera clips at random; integer Range excludes the upper
			// bound, so every index is valid.
			int index = UnityEngine.Random.Range(0, m_creature.SpawnCameraAnimationClip.Length);
			m_camAniHandle = Engine.Engine.Instance.Camera.SetCameraAnimation(new CameraTarget(m_creature), string.Empty, m_creature.SpawnCameraAnimationClip[index], -1.0f, m_creature.SpawnCameraInterplolationTime, m_creature.SpawnCameraInterplolationTime, CameraAnimationPriority.CutScene,
																				true, true, true, true, m_creature.SpawnCameraEnableCharacterMark, m_creature.SpawnCameraEnableCharacterSpeechBubble, false, m_creature.SpawnCameraChangeFog, m_creature.SpawnCameraFogStart, m_creature.SpawnCameraFogEnd, m_creature.SpawnCameraHideWeatherEffect, m_creature.SpawnCameraCasting, m_creature.EnableSpawnCameraLight, m_creature.SpawnCameraLightIntensity, m_creature.ApplySpawnCameraLightToBg);

			if(m_creature.CanSkipSpawnCamera == true)
				Engine.Engine.Instance.UIContainer.CreateSkipButtonDialog(Abort,m_creature.SkipSpawnCameraDelay);
		}

		void StopSpawnCamera()
		{
			if (NoSpawnCameraAnimation())
				return;

			m_creature.DisplayInvincible = true;

			if (m_camAniHandle != null)
				Engine.Engine.Instance.Camera.StopCameraAnimation(m_camAniHandle);
			
			if(m_creature.CanSkipSpawnCamera == true)
				Engine.Engine.Instance.UIContainer.DestroySkipButtonDialog();
			
		}
		public void Update()
		{
			Process();
		}

		public virtual void Process()
		{
			// These cases play no timed spawn, so the state ends on its first update.
			if( m_creature.SpawnAnimType == SpawnAnimType.AlreadyStand 
				|| m_creature.SpawnAnimType == SpawnAnimType.stand
				|| m_spawnStandAnimation)
			{
				m_finished = true;
				return;
			}

			bool isAniOver = m_creature.IsAnimationOver;
			// Time-based spawn: user-defined clips chain while time remains, falling back to
			// stand. The state ends when elapsed time reaches SpawnAnimTime; for example, 2.0
			// seconds at 0.02-second frames takes 100 updates.
			if( m_creature.SpawnAnimTime > 0.0f )
			{
				if( isAniOver && !m_creature.IsLoopAnimation && PlayUserDefineAnimation() == false )
				{
					m_creature.PlayAnimation("stand", true, 0.0f, true, 0.0f, false);
				}

				m_elapsedTime += Engine.Engine.Instance.DeltaTime;

				if( m_elapsedTime >= m_creature.SpawnAnimTime )
				{
					m_finished = true;
				}
			}
			else if( m_creature.SpawnAnimType == SpawnAnimType.UserDefine )
			{
				// Without a time limit, user-defined clips play back to back and the spawn ends
				// when the last one finishes.
				if( isAniOver && PlayUserDefineAnimation() == false )
				{
					m_finished = true;
				}
			}
			else
			{
				if( isAniOver )
				{
					m_finished = true;
				}
			}
		
			//자신과 다른 몬스터들과의 각도 보정
			if ( m_lookToPlayer && Engine.Engine.Instance.Player != null)
			{
				Vector3 v3 = Engine.Engine.Instance.Player.Position - m_creature.Position;
				float angle = v3.ToDegree();
				m_creature.RotationY = angle;
			}
		}

		public void Abort()
		{
			m_finished = true;
		}

		public virtual void End()
		{
			m_creature.UnLockAlwaysAnimation(m_alwaysAnimationHandle, 1.0f);

			m_creature.Hide(CreatureHide.None, HidePriority);

			if (m_creature.IsMySelf)
			{
				m_creature.SetCameraTargetBone("__ROOT__",  0.0f, 0.2f, 0, 0);
			}


			if (m_playerInvincibleHandle != null)
				m_creature.UnlockInvincible(m_playerInvincibleHandle);

			m_creature.HasHpBar = m_hasHpBar;

			m_creature.EnableAvoidance(true);
			if ( m_creature.NavAgentStateOnSpawn != Turn.NotSet)
				m_creature.SetEnableNavMeshAgent(true);
	
			// Puts the creature back at the position and rotation passed to the constructor, not
			// at the SpawnTransform.
			if (m_creature.RestoreTransformAfterSpawn)
			{
				m_creature.RotationY = m_rotationY;
				m_creature.Warp(m_position);
			}

			if(m_onSpawnEnd != null)
				m_onSpawnEnd();

			// Also removes the skip button when the spawn was skippable; StopSpawnCamera returns
			// at once if no camera clip was set.
			StopSpawnCamera();

			m_creature.HideBossDirection();
			m_creature.HideIndicator = false;

			m_creature.OnSpawnEnd(m_creature.NetID);
		}

		private void SendPacket()
		{
			if (m_doNotSendPacket)
				return;
			SpawnPacket packet = new SpawnPacket (m_creature.NetID, m_creature.Position, m_creature.RotationY, m_creature.Hp.RawValue, m_creature.RespawnCount);
			m_creature.SendPacket( packet);
		}

		public bool CanWarp { get {return false; } }
	}
}
