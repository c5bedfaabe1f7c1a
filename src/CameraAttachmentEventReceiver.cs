/*
 * Runs camera shots that hand the main camera to an animated transform. An event index picks an
 * attachment entry, and PlayAnimation takes the lock from CameraAttachmentLockChecker when that
 * entry's priority is at least the locked one. AttachCameraParent then reparents the camera and
 * saves its pose, and the Animator plays the chosen state. Update keeps the camera at the target's
 * local origin until the state finishes; StopAnimation then either restores at once or blends back
 * over m_returnTime. The static fields are shared by every instance and belong to whichever
 * receiver holds the lock, so RestoreCameraParentWhenThisIsLock does nothing unless this instance
 * is the locker.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using System.Collections.Generic;

public class CameraAttachmentEventReceiver : AbstractTriggerEventReceiver, ICameraAttachmentLocker, IEventReceiverContainer
{
    // static var
    static Transform g_originalParent = null;
    /// <summary>
    /// World pose and field of view saved in AttachCameraParent right after reparenting, which
    /// keeps the world pose, so they describe the pre-shot view; both the return blend and the
    /// restore end on them.
    /// </summary>
    Vector3 m_orgCamPos;
    Quaternion m_orgCamRot;
    float m_orgCamFov;

    /// <summary>
    /// Camera pose at the moment the return blend starts; ReturningCameraToOrigin lerps from these
    /// values to the saved original ones.
    /// </summary>
    Vector3 m_lastCamPos;
    Quaternion m_lastCamRot;
    float m_lastCamFov;

    /// <summary>
    /// Each handle is null unless the current shot took that lock, and the restore unlocks only the
    /// non-null ones.
    /// </summary>
    static Handle g_userControlHaltHandle;
    static Handle g_battleHaltHandle;
    static Handle g_noDamageHandle;
    static Handle g_hideCharacterMarkHandle;
    static Handle g_hideCharacterSpeechBubbleHandle;
    static Handle g_indicatorHideHandle;

    /// <summary>
    /// The fog backups hold meaningful values only while g_changeFog is true, and the restore
    /// writes them back only in that case.
    /// </summary>
    static bool g_changeFog;
    static float g_fogStartBackup;
    static float g_fogEndBackup;

    /// <summary>
    /// Set at the end of AttachCameraParent; StopAnimation and the restore reach the camera through
    /// this field rather than Camera.main.
    /// </summary>
    static Camera g_mainCamera;

    // in inspector
    public Transform m_attachmentTarget;
    public Animator m_animator;

    public bool m_leadingActorIsMyself;

    [When("m_leadingActorIsMyself", false)]
    public CreatureScript m_leadingActorTarget;

    Light m_cameraLight;

    /// <summary>
    /// Seconds of blend back to the original pose when a shot stops; below 0.01 StopAnimation
    /// restores immediately instead.
    /// </summary>
    [SerializeField]
    float m_returnTime;
    float m_returningTime;

    public CameraAttachmentScript.AttachmentInfo[] m_attachmentInfos;

    enum AnimationState
    {
        Run,
        Return,
        Stop
    }

    /// <summary>
    /// In Stop, Update does nothing; in Run it pins the camera and watches for the end of the
    /// state; in Return it drives the blend back.
    /// </summary>
    AnimationState m_state = AnimationState.Stop;

    /// <summary>
    /// Set in OnApplicationQuit and checked in OnDestroy.
    /// </summary>
    private bool quitting = false;

    /// <summary>
    /// True only when the plain skip button was created, not the narrative dialog, so the restore
    /// destroys the button dialog only in that case.
    /// </summary>
    private bool m_skipButtonCreated = false;

    /// <summary>
    /// Entry of the last shot this instance attached; the restore fires its skip sockets.
    /// </summary>
    private CameraAttachmentScript.AttachmentInfo m_info;

    protected override void AwakeImpl()
    {
        if (m_animator != null)
        {
            // Frozen until PlayAnimationImplement sets speed to 1, so the animator does not
            // advance before a shot is triggered.
            m_animator.speed = 0.0f;
        }

        if (g_originalParent == null && CameraAttachmentLockChecker.Locker == null)
        {
            g_originalParent = Camera.main.transform.parent;
        }
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (m_attachmentInfos == null)
        {
            return;
        }

        // Indexes past the entry list are ignored; an event index is the position of the name
        // returned by GetEventNames.
        if (m_attachmentInfos.Length <= eventIndex)
        {
            return;
        }

        PlayAnimation(eventIndex, GetLeadingActor());
    }

    protected override string[] GetEventNames()
    {
        if (m_attachmentInfos == null || m_attachmentInfos.Length == 0)
        {
            return new string[0];
        }

        // Name i comes from entry i, which is how an event index from TriggerActivate maps back to
        // m_attachmentInfos[index].
        string[] ret = new string[m_attachmentInfos.Length];

        for (int i = 0; i < ret.Length; ++i)
        {
            ret[i] = m_attachmentInfos[i].GetAttachmentAnimationName();
        }

        return ret;
    }

    void Update()
    {
        switch (m_state)
        {
            case AnimationState.Return:
                m_returningTime += Time.deltaTime;

                ReturningCameraToOrigin();
                break;
            case AnimationState.Run:
                {
                    // Re-pinned every frame so the camera stays at the animated target's origin
                    // with the same fixed local rotation AttachCameraParent uses.
                    Camera.main.transform.localPosition = Vector3.zero;
                    Camera.main.transform.localRotation = Quaternion.Euler(0, -90, -90);

                    AnimatorStateInfo info = GetCurrentAnimatorStateInfo();
                    // normalizedTime reaches 1 once the state has played through, which ends the
                    // shot through StopAnimation.
                    if (info.normalizedTime >= 1.0f)
                    {
                        StopAnimation();
                    }
                    break;
                }
        }
    }

    void OnApplicationQuit()
    {
        quitting = true;
    }

    void OnDestroy()
    {
        // 이미 사라지는 상태에서 복원될경우, 게임오브젝트가 파괴되지 않는 문제가 생기므로 무시 처리한다
        if (quitting)
            return;

        // Releases the camera lock and engine halts if this instance is destroyed while it holds
        // them.
        RestoreCameraParentWhenThisIsLock();
    }

    AnimatorStateInfo GetCurrentAnimatorStateInfo()
    {
        // During a transition the next state is read, so the end check follows the state being
        // entered rather than the one fading out.
        if (m_animator.IsInTransition(0))
        {
            return m_animator.GetNextAnimatorStateInfo(0);
        }

        return m_animator.GetCurrentAnimatorStateInfo(0);
    }

    void PlayAnimation(int index, CreatureScript leadingActor)
    {
        if (m_attachmentInfos == null || m_attachmentInfos.Length <= index)
        {
            return;
        }

        // If this instance already holds the lock, the camera is first put back to its original
        // pose, so the pose saved in AttachCameraParent is the pre-shot one and not a mid-shot
        // one.
        RestoreCameraParentWhenThisIsLock();

        CameraAttachmentScript.AttachmentInfo info = m_attachmentInfos[index];

        // An equal priority takes over the current shot; a lower one leaves it running and the
        // trigger does nothing.
        if (info.Priority >= CameraAttachmentLockChecker.LockedPriority)
        {
            if (CameraAttachmentLockChecker.Locker != null)
            {
                // Stops the current holder before taking its place; a receiver holder is restored
                // at once so its halts are released before this shot takes them.
                CameraAttachmentEventReceiver receiver = CameraAttachmentLockChecker.Locker as CameraAttachmentEventReceiver;
                if (receiver != null)
                {
                    receiver.StopAnimationAtOnce();
                }
                else
                {
                    CameraAttachmentLockChecker.Locker.StopAnimation();
                }
            }

            AttachCameraParent(info, leadingActor);

            info.RandomSelectedAttachmentAnimation();

            PlayAnimationImplement(info.GetAttachmentAnimationName());
        }
    }

    /// <summary>
    /// Returns the engine's player when m_leadingActorIsMyself is set, else the inspector target,
    /// else null; callers skip the actor work when it is null.
    /// </summary>
    CreatureScript GetLeadingActor()
    {
        if (m_leadingActorIsMyself)
        {
            return Engine.Engine.Instance.Player;
        }

        if (m_leadingActorTarget != null)
        {
            return m_leadingActorTarget;
        }

        return null;
    }

    protected virtual void PlayAnimationImplement(string animationName)
    {
        if (m_animator == null)
        {
            return;
        }

        // Speed 1 resumes the animator frozen in AwakeImpl or StopAnimationImplement, and the Run
        // state makes Update follow the playing state.
        m_animator.speed = 1.0f;

        m_animator.Play(animationName);

        m_state = AnimationState.Run;
    }

    public void StopAnimation()
    {
        // With m_returnTime near zero the shot ends now; otherwise the current pose is saved as
        // the blend start, and the lock and halts stay held until ReturningCameraToOrigin
        // finishes.
        if (m_returnTime < 0.01f)
        {
            m_state = AnimationState.Stop;

            RestoreCameraParentWhenThisIsLock();
            StopAnimationImplement();
        }
        else
        {
            m_state = AnimationState.Return;
            m_returningTime = 0f;

            m_lastCamPos = g_mainCamera.transform.position;
            m_lastCamRot = g_mainCamera.transform.rotation;
            m_lastCamFov = g_mainCamera.fieldOfView;
        }
    }


    /// <summary>
    /// Restores without the return blend, for a shot that takes the camera over.
    /// </summary>
    public void StopAnimationAtOnce()
    {
        m_state = AnimationState.Stop;

        RestoreCameraParentWhenThisIsLock();
        StopAnimationImplement();
    }

    /// <summary>
    /// Only freezes the animator; camera, lock and halts are handled by the restore.
    /// </summary>
    protected virtual void StopAnimationImplement()
    {
        if (m_animator == null)
        {
            return;
        }

        m_animator.speed = 0.0f;
    }

    void AttachCameraParent(CameraAttachmentScript.AttachmentInfo info, CreatureScript leadingActor)
    {
        Engine.Engine.Instance.Camera.CurrentAudioListenerType = AudioListenerType.Camera;
        // Disabled here and enabled again at the start of the restore.
        Engine.Engine.Instance.Camera.Enable(false);

        // Reparenting keeps the world pose, so the values saved next are the camera's view before
        // the shot.
        Camera.main.transform.parent = m_attachmentTarget;

        m_orgCamPos = Camera.main.transform.position;
        m_orgCamRot = Camera.main.transform.rotation;
        m_orgCamFov = Camera.main.fieldOfView;

        Camera.main.fieldOfView = info.GetAttachmentFov();
        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.localRotation = Quaternion.Euler(0, -90, -90);

        g_changeFog = info.ChangeFog;

        // Fog is backed up only when the entry changes it; g_changeFog tells the restore whether
        // to write the backup back.
        if (g_changeFog)
        {
            g_fogStartBackup = RenderSettings.fogStartDistance;
            g_fogEndBackup = RenderSettings.fogEndDistance;

            RenderSettings.fogStartDistance = info.FogStart;
            RenderSettings.fogEndDistance = info.FogEnd;
        }

        Engine.Engine.Instance.HideWeatherEffect = info.HideWeatherEffect;

        // Taking the lock here is what later lets RestoreCameraParentWhenThisIsLock act for this
        // instance.
        CameraAttachmentLockChecker.SetLocker(this, info.Priority);

        // Each flag either takes a lock or stores null, so every handle field is overwritten on
        // each attach and a handle already released by an earlier restore is never unlocked again.
        if (info.StopUserControl)
        {
            g_userControlHaltHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();
        }
        else
        {
            g_userControlHaltHandle = null;
        }

        if (info.StopBattle)
        {
            g_battleHaltHandle = Engine.Engine.Instance.BattleHalt.LockHalt();
        }
        else
        {
            g_battleHaltHandle = null;
        }

        if (info.NoDamage)
        {
            g_noDamageHandle = Engine.Engine.Instance.NoDamage.LockHalt();
        }
        else
        {
            g_noDamageHandle = null;
        }

        if (!info.CharacterMarkEnable)
        {
            g_hideCharacterMarkHandle = Engine.Engine.Instance.HideCharacterMark.LockHalt();
        }
        else
        {
            g_hideCharacterMarkHandle = null;
        }

        if (!info.CharacterSpeechBubbleEnable)
        {
            g_hideCharacterSpeechBubbleHandle = Engine.Engine.Instance.HideCharacterSpeechBubble.LockHalt();
        }
        else
        {
            g_hideCharacterSpeechBubbleHandle = null;
        }

        // The indicator handle is cleared when no combat HUD exists, so no earlier value is kept.
        if (Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
        {
            g_indicatorHideHandle = Engine.Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.LockHide();
        }
        else
        {
            g_indicatorHideHandle = null;
        }
        
        // The casting filter and richer lighting apply only when a leading actor exists; the
        // restore resets the filter for all creatures and drops the actor back to one pixel light.
        if (!Util.IsNull(leadingActor))
        {
            Engine.Engine.Instance.CreatureRepository.FilterCasting(info.Casting, info.EternalEffectEnable, leadingActor);
            leadingActor.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.ManyPixelLight);
        }

        Util.CreateCameraLight(info.m_enableCameraLight, info.m_cameraLightIntensity, info.m_cameraLightApplyToBg, ref m_cameraLight, Camera.main.transform);

        // Stored after the setup, so the blend and the restore address the same camera that was
        // attached.
        g_mainCamera = Camera.main;


        CreateSkipButton(info);

        m_info = info;
    }

    void ReturningCameraToOrigin()
    {
        // Blend fraction; for example, with m_returnTime 0.5, after 0.25 s the rate is 0.5 and the
        // camera sits halfway between the stopping pose and the original.
        float rate = m_returningTime / m_returnTime;

        // At the end the restore snaps to the exact original pose, releases the lock and halts,
        // and the animator is frozen.
        if (rate >= 1f)
        {
            m_state = AnimationState.Stop;

            RestoreCameraParentWhenThisIsLock();
            StopAnimationImplement();
            return;
        }

        // World values are set every frame, so movement of the still-attached parent does not
        // disturb the blend.
        g_mainCamera.transform.position = Vector3.Lerp(m_lastCamPos, m_orgCamPos, rate);
        g_mainCamera.transform.rotation = Quaternion.Lerp(m_lastCamRot, m_orgCamRot, rate);
        g_mainCamera.fieldOfView = Mathf.Lerp(m_lastCamFov, m_orgCamFov, rate);
    }

    void CreateSkipButton(CameraAttachmentScript.AttachmentInfo info)
    {
        // Reset first so the flag reflects only this shot's button.
        m_skipButtonCreated = false;

        if (info.m_canSkip)
        {
            // -1 means a plain skip button; any other value is a dialog table id for a narrative
            // dialog whose callback is also Abort.
            if (info.m_skipNarrativeID == -1)
            {
                Engine.Engine.Instance.UIContainer.CreateSkipButtonDialog(Abort, info.m_skipDelay, false);
                m_skipButtonCreated = true;
                return;
            }
            else
            {
                // These two locks are handed to the narrative dialog and not stored in the static
                // handles, so the restore here does not unlock them.
                Handle h_battleHaltHandle = Engine.Engine.Instance.BattleHalt.LockHalt();
                Handle h_noDamageHandle = Engine.Engine.Instance.NoDamage.LockHalt();
                
                var info_d = Engine.DialogTable.Get(info.m_skipNarrativeID);
                var contents = new AttachComponent.NarrativeContents(info.m_skipPortrait, info_d.NPCName, info_d.Desc, true, false, -1.0f, info.m_skipDelay, Abort);
                Engine.Engine.Instance.UIContainer.createNarrativeDialog(new[] { contents }, false, h_battleHaltHandle, h_noDamageHandle);
            }
        }
    }

    public void Abort()
    {
        // Skipping goes through StopAnimation, so it still uses the return blend when m_returnTime
        // is set.
        StopAnimation();
    }

    void RestoreCameraParentWhenThisIsLock()
    {
        // Only the lock holder owns the static handles and the saved pose; any other instance
        // returns without touching the camera.
        if (false == CameraAttachmentLockChecker.IsLocker(this))
            return;

        Engine.Engine.Instance.Camera.Enable(true);

        g_mainCamera.transform.parent = g_originalParent;
        g_mainCamera.transform.position = m_orgCamPos;
        g_mainCamera.transform.rotation = m_orgCamRot;
        g_mainCamera.fieldOfView = m_orgCamFov;

        if (g_changeFog)
        {
            RenderSettings.fogStartDistance = g_fogStartBackup;
            RenderSettings.fogEndDistance = g_fogEndBackup;
        }

        Engine.Engine.Instance.HideWeatherEffect = false;

        CameraAttachmentLockChecker.ReleaseLocker();

        if (g_userControlHaltHandle != null)
        {
            Engine.Engine.Instance.UserControlHalt.UnlockHalt(g_userControlHaltHandle);
        }

        if (g_battleHaltHandle != null)
        {
            Engine.Engine.Instance.BattleHalt.UnlockHalt(g_battleHaltHandle);
        }

        if (g_noDamageHandle != null)
        {
            Engine.Engine.Instance.NoDamage.UnlockHalt(g_noDamageHandle);
        }

        if (g_indicatorHideHandle != null)
        {
            Engine.Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.UnlockHide(g_indicatorHideHandle);
        }

        if (g_hideCharacterMarkHandle != null)
        {
            Engine.Engine.Instance.HideCharacterMark.UnlockHalt(g_hideCharacterMarkHandle);
        }

        if (g_hideCharacterSpeechBubbleHandle != null)
        {
            Engine.Engine.Instance.HideCharacterSpeechBubble.UnlockHalt(g_hideCharacterSpeechBubbleHandle);
        }

        // Resets the casting filter for all creatures whether or not this shot applied one.
        Engine.Engine.Instance.CreatureRepository.FilterCasting(CameraAnimationCasting.All, true, null);

        Engine.Engine.Instance.Camera.CurrentAudioListenerType = AudioListenerType.Target;

        Util.DestroyCameraLight(ref m_cameraLight);

        // Looked up again here, so the actor that is reset is whichever GetLeadingActor returns
        // now.
        CreatureScript leadingActor = GetLeadingActor();
        if (false == Util.IsNull(leadingActor))
        {
            leadingActor.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.OnePixelLight);
        }

        // Runs on every restore by this instance, including a natural end and a takeover, not only
        // after Abort.
        if (m_info != null)
        {
            m_info.ActivateSkipSockets(Engine.Engine.Instance.Player, gameObject);
        }

        if (m_skipButtonCreated)
        {
            Engine.Engine.Instance.UIContainer.DestroySkipButtonDialog();
        }

        Engine.Engine.Instance.Camera.ForceUpdate();
    }

    public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
    {
        get
        {
            // Yields one pair for each non-null entry, keyed "Skip " plus its animation name and
            // holding that entry's skip sockets.
            if (m_attachmentInfos == null || m_attachmentInfos.Length == 0)
                yield break;

            for (int i = 0; i < m_attachmentInfos.Length; i++)
            {
                if (m_attachmentInfos[i] == null)
                    continue;

                yield return new KeyValuePair<string, EventReceiveSocket[]>("Skip " + m_attachmentInfos[i].GetAttachmentAnimationName(), m_attachmentInfos[i].m_skipSocekts);
            }
        }
    }

    public void EventReceiverSocketsCleaning()
    {
        if (m_attachmentInfos == null || m_attachmentInfos.Length == 0)
            return;

        for (int i = 0; i < m_attachmentInfos.Length; i++)
        {
            if (null == m_attachmentInfos[i])
                continue;

            // Each non-null entry's skip socket array is replaced by the array
            // EventReceiverSocketsCleaner returns.
            m_attachmentInfos[i].m_skipSocekts = EventReceiverSocketsCleaner.Cleaning(m_attachmentInfos[i].m_skipSocekts);
        }
    }
}
