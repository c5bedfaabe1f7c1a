/*
 * Attaches the main camera to a bone of the owning creature for an attack, then puts the camera
 * and game state back afterwards. StartAnimation first restores this instance if it already holds
 * the lock. If its priority is at least the locked one, it stops the current locker and calls
 * AttachCameraParent, which reparents the camera, may swap fog distances, registers this instance
 * with CameraAttachmentLockChecker and takes the halt handles that the AttachmentInfo flags ask
 * for. The camera parent, fog backup and every handle are static, so all instances share one set,
 * and RestoreCameraParentWhenThisIsLock undoes them only while this instance is the registered
 * locker.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;


namespace CreatureStates {
public class CameraAttachmentForAttack : Assets.Script.Engine.ICameraAttachmentLocker {
	readonly Assets.Script.Engine.CreatureScript m_owner;

	/// <summary>
	/// Parent the camera returns to on restore; set by the first constructor that runs while this
	/// is empty and no locker is registered, and never cleared afterwards.
	/// </summary>
	static Transform g_originalParent;
	/// <summary>
	/// These five halt handles are null when their flag did not ask for that lock, so restore
	/// unlocks only what was actually taken.
	/// </summary>
	static Handle g_userControlHaltHandle;
	static Handle g_battleHaltHandle;
	static Handle g_noDamageHandle;
	static Handle g_hideCharacterMarkHandle;
	static Handle g_hideCharacterSpeechBubbleHandle;
	/// <summary>
	/// Taken on every attach whatever the flags say, and handed back to the owner on restore.
	/// </summary>
	static Handle g_alwaysAnimationHandle;

	/// <summary>
	/// Copied from the info at attach time; restore reads this rather than the info, so it puts
	/// back only fog that was actually changed.
	/// </summary>
	static bool g_changeFog;
	static float g_fogStartBackup;
	static float g_fogEndBackup;

	/// <summary>
	/// Camera that was main when attached; restore reparents this one and skips reparenting if
	/// Unity reports it destroyed.
	/// </summary>
	static Camera g_mainCamera;

	[Serializable]
	public class AttachmentInfo {
		public bool ChangeFog;

		/// <summary>値が大きいほど優先する</summary>
		public int Priority;

		public bool StopUserControl;
		public bool StopBattle;
		public bool NoDamage;
		public bool CharacterMarkEnable;
		public Transform AttachmentTarget;

		public float Fov = 45;
		[When("ChangeFog", true)]
		public float FogStart = 10;
		[When("ChangeFog", true)]
		public float FogEnd = 20;
		public bool CharacterSpeechBubbleEnable = true;
	}

	AttachmentInfo m_attachmentInfo;

	public CameraAttachmentForAttack(Assets.Script.Engine.CreatureScript owner) {
		m_owner = owner;
		// The parent is taken only while no attachment has moved the camera.
		if(g_originalParent == null && Assets.Script.Engine.CameraAttachmentLockChecker.Locker == null) {
			g_originalParent = Camera.main.transform.parent;
		}
	}
	void AttachCameraParent() {
		// Without info, or when the target is unassigned or the owner has no bone of that name,
		// nothing is changed and no lock is taken.
		if(m_attachmentInfo == null) return;
		if(m_attachmentInfo.AttachmentTarget == null) {
			UnityEngine.Debug.LogWarning(String.Format("[creature:{0}] attach camera bone {1} not assigned", m_owner.Name, m_attachmentInfo.AttachmentTarget));
			return;
		}
		// Only the assigned transform's name is used; the bone actually attached to is the owner's
		// bone found under that name.
		Transform bone = m_owner.GetBone(m_attachmentInfo.AttachmentTarget.name);
		if(bone == null) {
			UnityEngine.Debug.LogWarning(String.Format("[creature:{0}] attach camera bone {1} not exist", m_owner.Name, m_attachmentInfo.AttachmentTarget));
			return;
		}
		Assets.Script.Engine.Engine.Instance.Camera.CurrentAudioListenerType = AudioListenerType.Camera;
		// The engine camera controller is turned off while the camera rides the bone; restore
		// turns it back on.
		Assets.Script.Engine.Engine.Instance.Camera.Enable(false);
		Camera.main.transform.parent = bone;
		Camera.main.fieldOfView = m_attachmentInfo.Fov;
		// Zero local position plus a fixed local rotation pins the camera to the bone's origin;
		// Update reapplies the same pose.
		Camera.main.transform.localPosition = Vector3.zero;
		Camera.main.transform.localRotation = Quaternion.Euler(0, -90, -90);

		g_changeFog = m_attachmentInfo.ChangeFog;
		if(g_changeFog) {
			g_fogStartBackup = RenderSettings.fogStartDistance;
			g_fogEndBackup = RenderSettings.fogEndDistance;
			RenderSettings.fogStartDistance = m_attachmentInfo.FogStart;
			RenderSettings.fogEndDistance = m_attachmentInfo.FogEnd;
		}

		// From here IsLocker(this) holds, which is what allows restore to run for this instance.
		Assets.Script.Engine.CameraAttachmentLockChecker.SetLocker(this, m_attachmentInfo.Priority);

		g_alwaysAnimationHandle = m_owner.LockAlwaysAnimation();
		if(m_attachmentInfo.StopUserControl) {
			g_userControlHaltHandle = Assets.Script.Engine.Engine.Instance.UserControlHalt.LockHalt();
		}
		else {
			g_userControlHaltHandle = null;
		}
		if(m_attachmentInfo.StopBattle) {
			g_battleHaltHandle = Assets.Script.Engine.Engine.Instance.BattleHalt.LockHalt();
		}
		else {
			g_battleHaltHandle = null;
		}
		if(m_attachmentInfo.NoDamage) {
			g_noDamageHandle = Assets.Script.Engine.Engine.Instance.NoDamage.LockHalt();
		}
		else {
			g_noDamageHandle = null;
		}
		if(!m_attachmentInfo.CharacterMarkEnable) {
			g_hideCharacterMarkHandle = Assets.Script.Engine.Engine.Instance.HideCharacterMark.LockHalt();
		}
		else {
			g_hideCharacterMarkHandle = null;
		}
		if(!m_attachmentInfo.CharacterSpeechBubbleEnable) {
			g_hideCharacterSpeechBubbleHandle = Assets.Script.Engine.Engine.Instance.HideCharacterSpeechBubble.LockHalt();
		}
		else {
			g_hideCharacterSpeechBubbleHandle = null;
		}

		g_mainCamera = Camera.main;
	}
		
	public void StartAnimation(AttachmentInfo attachmentInfo) {
		if(attachmentInfo == null) return;
		m_attachmentInfo = attachmentInfo;
		// Undoing a still-active lock of this instance first keeps a restart from taking halt
		// locks twice and from backing up fog that is already swapped.
		RestoreCameraParentWhenThisIsLock();
		// Equal priority also takes over: with 3 locked, a new priority of 3 attaches, while 2
		// does nothing.
		if(Assets.Script.Engine.CameraAttachmentLockChecker.LockedPriority <= m_attachmentInfo.Priority) {
			// The current locker is stopped before attaching because the handles and fog backups
			// are static: when it is another instance of this class, its restore must read them
			// before AttachCameraParent overwrites them.
			if(Assets.Script.Engine.CameraAttachmentLockChecker.Locker != null) {
				// A receiver restores at once instead of blending back, so its halts are released.
				CameraAttachmentEventReceiver receiver = Assets.Script.Engine.CameraAttachmentLockChecker.Locker as CameraAttachmentEventReceiver;
				if(receiver != null) {
					receiver.StopAnimationAtOnce();
				}
				else {
					Assets.Script.Engine.CameraAttachmentLockChecker.Locker.StopAnimation();
				}
			}
			AttachCameraParent();
		}
	}
	public void StopAnimation() {
		// Does nothing until StartAnimation has been given info; otherwise it restores only if
		// this instance holds the lock.
		if(m_attachmentInfo == null) return;
		RestoreCameraParentWhenThisIsLock();
	}

	void Update() {
		// Reapplies the attach pose each time it runs, but only for the current locker.
		if(!Assets.Script.Engine.CameraAttachmentLockChecker.IsLocker(this)) return;
		Camera.main.transform.localPosition = Vector3.zero;
		Camera.main.transform.localRotation = Quaternion.Euler(0, -90, -90);

	}
	void OnDestroy() {
		RestoreCameraParentWhenThisIsLock();
	}
	/// <summary>
	/// Undoes AttachCameraParent; a non-locker returns at once, so stopping a preempted instance
	/// cannot disturb a camera that another instance holds.
	/// </summary>
	void RestoreCameraParentWhenThisIsLock() {
		if(!Assets.Script.Engine.CameraAttachmentLockChecker.IsLocker(this)) return;
		Assets.Script.Engine.Engine.Instance.Camera.Enable(true);

		Camera camera = g_mainCamera;
		if(camera != null) {
			camera.transform.parent = g_originalParent;
			camera.transform.localPosition = Vector3.zero;
			camera.transform.localRotation = Quaternion.identity;
		}
		if(g_changeFog) {
			RenderSettings.fogStartDistance = g_fogStartBackup;
			RenderSettings.fogEndDistance = g_fogEndBackup;
		}

		// After release IsLocker(this) is false, so a second restore from this instance returns at
		// once and cannot unlock the same handles twice.
		Assets.Script.Engine.CameraAttachmentLockChecker.ReleaseLocker();

		if(g_userControlHaltHandle != null) {
			Assets.Script.Engine.Engine.Instance.UserControlHalt.UnlockHalt(g_userControlHaltHandle);
		}
		if(g_battleHaltHandle != null) {
			Assets.Script.Engine.Engine.Instance.BattleHalt.UnlockHalt(g_battleHaltHandle);
		}
		if(g_noDamageHandle != null) {
			Assets.Script.Engine.Engine.Instance.NoDamage.UnlockHalt(g_noDamageHandle);
		}
		if(g_hideCharacterMarkHandle != null) {
			Assets.Script.Engine.Engine.Instance.HideCharacterMark.UnlockHalt(g_hideCharacterMarkHandle);
		}
		if(g_hideCharacterSpeechBubbleHandle != null) {
			Assets.Script.Engine.Engine.Instance.HideCharacterSpeechBubble.UnlockHalt(g_hideCharacterSpeechBubbleHandle);
		}
		// Re-enables all casting groups in the creature repository and returns the audio listener
		// to the target before forcing a camera update.
		Assets.Script.Engine.Engine.Instance.CreatureRepository.FilterCasting(Assets.Script.Engine.CameraAnimationCasting.All, true);
		Assets.Script.Engine.Engine.Instance.Camera.CurrentAudioListenerType = AudioListenerType.Target;
		m_owner.UnLockAlwaysAnimation(g_alwaysAnimationHandle);
		Assets.Script.Engine.Engine.Instance.Camera.ForceUpdate();
	}
}
}
