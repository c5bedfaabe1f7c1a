/*
 * Spawns a creature that first climbs up and then jumps to a landing point, moving one phase at a
 * time per Process call through Climbing, ClimbingEnd, Jumping and Landing until m_finished is
 * set. Every phase after Climbing waits for its animation to end, or moves on at once when that
 * animation name is empty. The nav mesh agent stays off for the whole state and is turned back on
 * in End.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;


namespace CreatureStates {
class ClimbingSpawnState : SpawnState {
	enum Phase {
		Climbing,
		ClimbingEnd,
		Jumping,
		Landing,
	}

	Phase m_phase;
	readonly AttackTable.ClimbingSpawnInfo m_info;
	Vector3 m_jumpStartPosition;
	Vector3 m_destination;
	float m_originalYPos;
	bool m_decalAttached;

	public override CreatureStateType Type { get { return CreatureStateType.ClimbingSpawn; } }
	public ClimbingSpawnState(CreatureScript creature, Vector3 position, float rotationY, AttackTable.Deal[] deals,
	                          Action onSpawnEnd)
		: base(creature, position, rotationY, deals, onSpawnEnd, false, false) {
		m_info = m_creature.ClimbingSpawnInfo;
		m_phase = Phase.Climbing;
	}
	protected override void StartInherit() {
		if(m_info.RandomRotationY) {
			m_creature.RotationY = UnityEngine.Random.Range(0, 360);
		}
		SetLandingPoint();
		// Climb height goal is the spawn y plus ClimbingBelow; Climbing ends once the creature's y
		// reaches it.
		m_originalYPos = m_creature.Position.y + m_info.ClimbingBelow;
		m_creature.SetEnableNavMeshAgent(false);
		m_creature.PlayAnimation(m_info.ClimbingAnimation, false, 0, true, UnityEngine.Random.Range(0f, 1f), true);
	}
	void SetLandingPoint() {
		if(m_info.IsRandom) {
			float x = UnityEngine.Random.Range(m_info.LeftRightMinMax.x, m_info.LeftRightMinMax.y);
			float z = UnityEngine.Random.Range(m_info.FrontMinMax.x, m_info.FrontMinMax.y);
			// The Vector3 is widened to a Vector4 with w = 0, so the matrix only rotates and
			// scales the offset; y is then dropped and the result is added to the current
			// position.
			Vector3 p = m_creature.transform.localToWorldMatrix * new Vector3(x, 0, z);
			m_destination = m_creature.Position + new Vector3(p.x, 0, p.z);

			m_destination = Util.GetValidPosition(m_destination, 97);
		}
		else {
			m_destination = Util.GetValidPosition(m_info.LandingPoint, 97);
		}
	}
	public override void Process() {
		switch(m_phase) {
		case Phase.Climbing:
			if(m_creature.Position.y >= m_originalYPos) {
				m_phase = Phase.ClimbingEnd;
				if(!string.IsNullOrEmpty(m_info.ClimbingEndAnimation)) {
					m_creature.PlayAnimation(m_info.ClimbingEndAnimation, true, 0, true, 0, false);
				}
			}
			break;
		case Phase.ClimbingEnd:
			if(string.IsNullOrEmpty(m_info.ClimbingEndAnimation) || m_creature.IsAnimationOver) {
				m_phase = Phase.Jumping;
				m_jumpStartPosition = m_creature.Position;
				
				if(!string.IsNullOrEmpty(m_info.JumpingAnimation)) {
					m_creature.RotationY = CommonMath.GetRotationY(m_creature.Position, m_destination);
					m_creature.PlayAnimation(m_info.JumpingAnimation, true, 0, true, 0, false);
					m_decalAttached = true;
					m_creature.AttachCreatureDecal();
				}
			}
			break;
		case Phase.Jumping:
			if(string.IsNullOrEmpty(m_info.JumpingAnimation) || m_creature.IsAnimationOver) {
				m_phase = Phase.Landing;
				
				if(!string.IsNullOrEmpty(m_info.LandingAnimation)) {
					// Snaps to the destination only when a landing animation exists; without one
					// the creature stays where the jump left it.
					m_creature.Position = m_destination;
					m_creature.PlayAnimation(m_info.LandingAnimation, true, 0, true, 0, false);
				}
			}
			else {
				// Straight-line move driven by animation progress: with start y 5, destination y 0
				// and normalized time 0.5, y becomes 2.5 and the decal offset is 2.5 above the
				// landing point.
				m_creature.Position = Vector3.Lerp(m_jumpStartPosition, m_destination, m_creature.CurrentAnimationNormalizedTime);
				m_creature.CreatureDecalYOffset = m_creature.Position.y - m_destination.y;
			}
			break;
		case Phase.Landing:
			if(string.IsNullOrEmpty(m_info.LandingAnimation) || m_creature.IsAnimationOver) {
				m_finished = true;
				m_creature.CreatureDecalYOffset = 0;
			}
			break;
		}
	}
	public override void End() {
		base.End();
		m_creature.SetEnableNavMeshAgent(true);
		m_creature.CreatureDecalYOffset = 0;
		// Covers the case where no jumping animation played, so the decal is still attached
		// exactly once.
		if(!m_decalAttached) {
			m_creature.AttachCreatureDecal();
		}
	}
}
}
