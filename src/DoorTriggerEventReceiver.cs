/*
 * Opens and closes a door on the "open" (index 0) and "close" (index 1) events, plays the matching
 * state on a child Animator and spawns optional effects parented to the door. TriggerActivate sets
 * Opening or Closing, and Update finishes the change once that animation has played to its end, or
 * at once when there is no animator. Child NavMeshObstacle objects are switched on as soon as
 * closing starts, but switched off only when opening has finished, so the path stays blocked while
 * the door moves.
 */
using Assets.Script.Engine;
using UnityEngine;

public class DoorTriggerEventReceiver : AbstractTriggerEventReceiver
{
	private enum State
	{
		Closed,
		Closing,
		Opened,
		Opening
	}

	private const string OpenEventName = "open";

	private const string CloseEventName = "close";

	public GameObject m_openEffectPrefab;

	public GameObject m_closeEffectPrefab;

	private Animator m_animator;

	private NavMeshObstacle[] m_obstacles = new NavMeshObstacle[0];

	private DoorTriggerEventReceiver.State m_state;

	public bool CloseAnimationIsOver
	{
		get
		{
			AnimatorStateInfo currentAnimatorStateInfo = this.GetCurrentAnimatorStateInfo();
			// A normalizedTime of 1 or more means the state has played through at least once.
			return currentAnimatorStateInfo.IsName("close") && currentAnimatorStateInfo.normalizedTime >= 1f;
		}
	}

	public bool OpenAnimationIsOver
	{
		get
		{
			AnimatorStateInfo currentAnimatorStateInfo = this.GetCurrentAnimatorStateInfo();
			return currentAnimatorStateInfo.IsName("open") && currentAnimatorStateInfo.normalizedTime >= 1f;
		}
	}

	protected override string[] GetEventNames()
	{
		return new string[]
		{
			"open",
			"close"
		};
	}

	protected override void AwakeImpl()
	{
		// The animator may be null; Update checks for null before reading state, so the door then
		// snaps to Opened or Closed on the next frame.
		this.m_animator = base.gameObject.GetComponentInChildren<Animator>();
		this.LoadBarriers();
	}

	private void EnableBarriors(bool enable)
	{
		NavMeshObstacle[] obstacles = this.m_obstacles;
		for (int i = 0; i < obstacles.Length; i++)
		{
			NavMeshObstacle navMeshObstacle = obstacles[i];
			navMeshObstacle.gameObject.SetActive(enable);
		}
	}

	private void Update()
	{
		if (this.m_state == DoorTriggerEventReceiver.State.Opening)
		{
			if (this.m_animator == null || this.OpenAnimationIsOver)
			{
				this.m_state = DoorTriggerEventReceiver.State.Opened;
				// Obstacles clear only once the open animation is complete.
				this.EnableBarriors(false);
			}
		}
		else if (this.m_state == DoorTriggerEventReceiver.State.Closing && (this.m_animator == null || this.CloseAnimationIsOver))
		{
			this.m_state = DoorTriggerEventReceiver.State.Closed;
		}
	}

	private AnimatorStateInfo GetCurrentAnimatorStateInfo()
	{
		// During a transition the target state is read, so a just-requested "open" or "close" is
		// checked as soon as the blend begins.
		return (!this.m_animator.IsInTransition(0)) ? this.m_animator.GetCurrentAnimatorStateInfo(0) : this.m_animator.GetNextAnimatorStateInfo(0);
	}

	private void LoadBarriers()
	{
		this.m_obstacles = base.gameObject.GetComponentsInChildren<NavMeshObstacle>();
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		switch (eventIndex)
		{
		case 0:
			this.m_state = DoorTriggerEventReceiver.State.Opening;
			if (this.m_animator != null)
			{
				this.m_animator.Play("open");
			}
			if (this.m_openEffectPrefab != null)
			{
				GameObject openEffect = GameObjectPool.Instantiate(this.m_openEffectPrefab, true);
				TransformLinker.LinkToParent(openEffect, base.gameObject);
			}
			break;
		case 1:
			this.m_state = DoorTriggerEventReceiver.State.Closing;
			if (this.m_animator != null)
			{
				this.m_animator.Play("close");
			}
			if (this.m_closeEffectPrefab != null)
			{
				GameObject closeEffect = GameObjectPool.Instantiate(this.m_closeEffectPrefab, true);
				TransformLinker.LinkToParent(closeEffect, base.gameObject);
			}
			// Obstacles go up immediately, before the close animation runs.
			this.EnableBarriors(true);
			break;
		}
	}
}
