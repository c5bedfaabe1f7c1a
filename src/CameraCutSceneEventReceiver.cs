/*
 * Runs a camera cutscene when a trigger fires. On "start" it picks a target and creates a
 * DelayedTargetActivator, which after m_delay applies slow motion, an attached sound and a camera
 * animation to that target. If boss direction is enabled, the boss dialog is shown right away
 * rather than after the delay. On "abort" it stops the last camera animation through its stored
 * handle. Both events are dropped when the activator is already closer to the target than
 * m_ignoreDistance.
 */
using System;
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;
using Assets.Script.Engine.AI;
using Assets.Script.Engine.Effect;

public class CameraCutSceneEventReceiver : AbstractTriggerEventReceiver
{
	private const string StartEventName = "start";
	private const string AbortEventName = "abort";
	public float m_followTargetTime = -1;

	public float m_delay;
	public float m_interpolationTime;
	public float m_returnTime;

	public AnimationClip m_clip;
	public AnimationClip[] m_clips;

	/// <summary>
	/// Used only when the player, m_target and m_dummyTarget are all not chosen; the target is then
	/// looked up in the creature repository by this id.
	/// </summary>
	public int m_lockNetID = NetID.Invalid.RawValue;
	public string m_targetBoneName = string.Empty;
	
	public string m_audioID;
	
	public bool m_isMySelf = false;
	
	[When("m_isMySelf", false)]
	public CreatureScript m_target;
	[When("m_isMySelf", false)]
	public DummyTargetScript m_dummyTarget;
	
	public bool m_bossDirectionEnabled;
	[When("m_bossDirectionEnabled", true)]
	public BossDirectionData m_bossDirectionData;
	
	public bool m_haltUserControl;
	public bool m_haltBattle;
	public bool m_noDamage;
	public bool m_stopQuake = true;
	public bool m_characterMarkEnabled;
	public bool m_characterSpeechBubbleEnabled = true;
	public bool m_eternalEffectEnabled;

	public bool m_slowMotion;
	[When("m_slowMotion", true)]
	public float m_slowDelay;
	[When("m_slowMotion", true)]
	public float m_slowTime = 1.5f;
	[When("m_slowMotion", true)]
	public float m_slowSpeed = 0.2f;
	[When("m_slowMotion", true)]
	public float m_slowFadeoutTime;

	public bool m_changeFog;
	[When("m_changeFog", true)]
	public float m_fogStart = 10;
	[When("m_changeFog", true)]
	public float m_fogEnd = 20;
	public bool m_hideWeatherEffect;

	public CameraAnimationCasting m_casting;
	
	public bool m_enableCameraLight;
	[When("m_enableCameraLight", true)]
	public float m_cameraLightIntensity = 1f;
	[When("m_enableCameraLight", true)]
	public bool m_applyCameraLightToBg;

	/// <summary>
	/// Zero or below turns the distance check off. A positive value is the radius inside which the
	/// activator's events are ignored.
	/// </summary>
	public float m_ignoreDistance = -1f;
	
	/// <summary>
	/// Set by SetCameraAnimation and read by the abort event. Only the most recent animation is
	/// kept, so an abort stops just that one.
	/// </summary>
	private Handle m_camAniHandle;
	
	[Serializable]
	public class BossDirectionData
	{
		public float delay = 0;
		public bool targetIsBoss = true;
		[When("targetIsBoss", false)]
		public int bossName = 0;
		public bool targetIsRanker = false;
		public float interpolationTime = 2;
		public bool playMusic = true;
	}
	
	protected override void AwakeImpl()
	{
	}

	public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
	{
		// The check runs before the event name is read, so an abort can be dropped too.
		if (IgnoreDistance(activator))
		{
			return;
		}

		if (EventNames[eventIndex] == StartEventName)
		{
			var target = this.GetTarget();
			System.Action<ITarget> actionCutscene = (t) =>
			{
				SlowMotion();
				PlaySound(t);
				SetCameraAnimation(t);
			};
			// Each start event creates its own carrier object, so repeated starts can queue
			// overlapping cutscenes.
			var go = new GameObject("camera_cutscene_activator");
			var del = go.AddComponent<DelayedTargetActivator>();
			del.Play(m_delay, target, actionCutscene);
			if (!m_bossDirectionEnabled)
			{
				return;
			}
			// Called without the delay, so the dialog and encounter sound start at once.
			ShowBossDirection();
		}
		else if (EventNames[eventIndex] == AbortEventName)
		{
			// An abort before any animation has started does nothing.
			if (m_camAniHandle == null)
			{
				return;
			}

			Engine.Instance.Camera.StopCameraAnimation(this.m_camAniHandle);
		}
	}

	bool IgnoreDistance(CreatureScript activator)
	{
		if (m_isMySelf)
		{
			return false;
		}
		
		if (m_ignoreDistance <= 0)
		{
			return false;
		}

		var target = GetTarget();
		if (Util.IsNull(target))
		{
			return false;
		}

		// The comparison is strict. With m_ignoreDistance 5, an activator 3 units away is ignored,
		// and one exactly 5 units away is not.
		return (activator.Position - target.Position).magnitude < m_ignoreDistance;
	}

	private ITarget GetTarget()
	{
		// The order of precedence is: player, explicit creature, dummy target, then repository
		// lookup by m_lockNetID.
		if (m_isMySelf)
		{
			return Engine.Instance.Player;
		}
		else if(m_target != null)
		{
			return m_target;
		}
		else if(m_dummyTarget != null)
		{
			return m_dummyTarget;
		}
		
		return Engine.Instance.CreatureRepository.Get(new NetID(m_lockNetID));
	}

	private void SlowMotion()
	{
		// A slow time of zero or below skips the slowdown even when m_slowMotion is set.
		if (m_slowMotion && m_slowTime > 0)
		{
			Engine.Instance.Slow(m_slowDelay, m_slowSpeed, m_slowTime, m_slowFadeoutTime);
		}
	}
	
	private void ShowBossDirection()
	{
		var combatHudScene = Engine.Instance.UIContainer.CombatHUDScene;
		if (combatHudScene == null)
		{
			return;
		}
		
		var data = m_bossDirectionData;

		int bossName;
		// When targetIsBoss is set but m_target is null, it falls back to the configured bossName.
		if (data.targetIsBoss && m_target != null)
		{
			bossName = m_target.m_nameID;
		}
		else
		{
			bossName = data.bossName;
		}
		
		Engine.Instance.PlayBossEncounterSound();
		combatHudScene.ShowDirectionDialog(data.delay, bossName, data.interpolationTime, false, string.Empty);
	}

	private void SetCameraAnimation(ITarget t)
	{
		AnimationClip clip;
		// The clip array takes precedence over the single clip. With no clips and a null m_clip,
		// no animation runs and the handle keeps its old value.
		if (m_clips != null && m_clips.Length > 0)
		{
			// The int overload excludes the upper bound, so the index is always a valid slot.
			int index = UnityEngine.Random.Range(0, m_clips.Length);
			clip = m_clips[index];
		}
		else if(m_clip == null)
		{
			return;
		}
		else
		{
			clip = m_clip;
		}
		
		// The returned handle is stored so that a later abort event can stop this animation.
		m_camAniHandle = Engine.Instance.Camera.SetCameraAnimation(
			new CameraTarget(t),
			m_targetBoneName,
			clip,
			m_followTargetTime, m_interpolationTime, m_returnTime,
			CameraAnimationPriority.CutScene, m_haltUserControl,
			m_haltBattle, m_noDamage,
			m_stopQuake, m_characterMarkEnabled, m_characterSpeechBubbleEnabled,
			m_eternalEffectEnabled, m_changeFog, m_fogStart, m_fogEnd, m_hideWeatherEffect,
			m_casting,
			m_enableCameraLight, m_cameraLightIntensity, m_applyCameraLightToBg);
	}

	private void PlaySound(ITarget t)
	{
		// A null or empty audio id plays no sound.
		if (string.IsNullOrEmpty(m_audioID))
		{
			return;
		}
		
		EffectCreator.CreateAttachedAudio(m_audioID, t.Transform);
	}

	protected override string[] GetEventNames()
	{
		return new string[] { StartEventName, AbortEventName };
	}

	void OnDrawGizmos()
	{
		if (m_ignoreDistance <= 0)
		{
			return;
		}
		
		// Mirrors GetTarget but skips the repository lookup, and draws nothing for m_isMySelf
		// because the player has no fixed editor position.
		ITarget target = null;
		if (m_isMySelf)
		{
			return;
		}
		else if(m_target != null)
		{
			target = m_target;
		}
		else if (m_dummyTarget != null)
		{
			target = m_dummyTarget;
		}
		
		if(Util.IsNull(target))
		{
			return;
		}

		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(target.Position, m_ignoreDistance);
	}
}
