using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;

/// <summary>
/// How an AI picks its target; AbstractAI asks it every frame and swaps in the default finder
/// when ShouldChangeTargetFinder says so.
/// </summary>
public interface IAITargetFinder
{
	ITarget Target { get; set; }
	void Process(float elapsedTime);
	bool ShouldChangeTargetFinder();
	ITarget FindTargetCore(bool attackCoreOnly);
	ITarget FindTargetImmediately(bool considerPrevTarget);
	ITarget FindTargetPlayerFirst();
	ITarget FindTargetOnlyPlayer();
	ITarget FindTarget(bool considerPrevTarget);
	ITarget FindTarget(Vector3 origin, float searchRange);
	ITarget FindTargetAroundCreature(CreatureScript master);
	void ClearPreviousTarget();
	void ClearPreviousTarget(ITarget target);
}
