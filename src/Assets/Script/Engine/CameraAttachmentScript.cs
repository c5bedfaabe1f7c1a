/*
 * Parents the main camera to a transform of an animated owner so a camera animation can drive it,
 * then undoes every side effect when the animation ends. PlayAnimation looks up an AttachmentInfo
 * by animation name and checks its Priority against the shared lock. It makes the current holder
 * stop, and then AttachCameraParent saves the fog, the actor's pose and scale, and the mesh
 * bounds, and takes engine halt handles into static fields. While this instance holds the lock,
 * Update pins the camera's local pose. RestoreCameraParentWhenThisIsLock reverses the attach for a
 * stop, an abort, a takeover or destruction, and the static state belongs only to the lock holder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Script.Engine
{
    public class CameraAttachmentScript : MonoBehaviour, ICameraAttachmentLocker, IEventReceiverContainer
    {
        /// <summary>
        /// Per-animation settings picked by name in PlayAnimation; each flag either turns on an
        /// engine lock for the attachment or is copied to the camera, fog, actor or UI there.
        /// </summary>
        [Serializable]
        public class AttachmentInfo
        {
            /// <summary>
            /// One alternative clip with its own field of view, used instead of AnimationName and
            /// Fov once RandomSelectedAttachmentAnimation has chosen an index.
            /// </summary>
            [Serializable]
            public struct CameraAttachmentAnimation
            {
                public string AnimationName;
                public float Fov;
            };

            public string AnimationName;
            public CameraAttachmentAnimation[] m_animations;
            /// <summary>
            /// Field of view used while no alternative clip is selected.
            /// </summary>
            public float Fov = 45f;
            public bool ChangeFog = false;
            [WhenAttribute("ChangeFog", true)]
            public float FogStart = 10;
            [WhenAttribute("ChangeFog", true)]
            public float FogEnd = 20;
            public bool HideWeatherEffect;
            /// <summary>
            /// Compared with CameraAttachmentLockChecker.LockedPriority in PlayAnimation: an equal
            /// or higher value takes the camera from the current holder, and a lower one is
            /// ignored.
            /// </summary>
            public int Priority = 0;
            public bool StopUserControl = true;
            public bool StopBattle;
            public bool NoDamage;

            /// <summary>
            /// These become hide locks when false. With the defaults, character marks are hidden
            /// during the attachment and speech bubbles stay visible.
            /// </summary>
            public bool CharacterMarkEnable;
            public bool CharacterSpeechBubbleEnable = true;
            public bool EternalEffectEnable;

            /// <summary>
            /// Only matters when TargetTransform is set: the leading actor is warped there on
            /// attach, and this flag saves its earlier position and Y rotation so the restore warps
            /// it back.
            /// </summary>
            public bool RestoreTransform = true;
            public DummyTargetScript TargetTransform;

            public bool m_changeScale;
            [WhenAttribute("m_changeScale", true)]
            public float m_scale = 1f;

            public CameraAnimationCasting Casting;

            public bool m_enableCameraLight;
            public float m_cameraLightIntensity = 1f;
            public bool m_cameraLightApplyToBg;

            /// <summary>
            /// Enables the skip UI in CreateSkipButton; m_skipNarrativeID -1 gives a plain skip
            /// button, and any other id gives a narrative dialog built from DialogTable.
            /// </summary>
            public bool m_canSkip;
            [WhenAttribute("m_canSkip", true)]
            public string m_skipPortrait;
            [WhenAttribute("m_canSkip", true)]
            public int m_skipNarrativeID = -1;
            [WhenAttribute("m_canSkip", true)]
            public float m_skipDelay = -1;
            /// <summary>
            /// Activated at the end of each restore, so these receivers run whether the attachment
            /// was stopped, aborted, taken over or destroyed.
            /// </summary>
            public EventReceiveSocket[] m_skipSocekts = new EventReceiveSocket[0];

            /// <summary>
            /// -1 means no alternative clip is chosen, so the plain AnimationName and Fov apply.
            /// </summary>
            private int m_selectedAttachmentAnimation = -1;

            public void ActivateSkipSockets(CreatureScript owner, GameObject go)
            {
                if (m_skipSocekts == null || m_skipSocekts.Length == 0)
                {
                    return;
                }

                for (int i = 0; i < m_skipSocekts.Length; i++)
                {
                    var socket = m_skipSocekts[i];
                    socket.Activate(owner, go);
                }
            }

            public string GetAttachmentAnimationName()
            {
                // A chosen index stays in use until RandomSelectedAttachmentAnimation runs again;
                // -1 falls back to the plain fields.
                if (m_selectedAttachmentAnimation != -1 && (m_animations.Length != 0))
                {
                    return m_animations[m_selectedAttachmentAnimation].AnimationName;
                }
                else
                {
                    return AnimationName;
                }
            }
            public float GetAttachmentFov()
            {
                if (m_selectedAttachmentAnimation != -1 && (m_animations.Length != 0))
                {
                    return m_animations[m_selectedAttachmentAnimation].Fov;
                }
                else
                {
                    return Fov;
                }
            }
            public void RandomSelectedAttachmentAnimation() 
            {
                if(m_animations != null && m_animations.Length != 0 )
                {
                    // Random.Range with int bounds excludes the upper bound, so with 3 clips the
                    // index is 0, 1 or 2.
                    m_selectedAttachmentAnimation = UnityEngine.Random.Range(0, m_animations.Length);
                }
                else
                {
                    m_selectedAttachmentAnimation = -1;
                }
            }
        }
       
        /// <summary>
        /// This is captured only while no attachment holds the camera, so later instances never
        /// overwrite the parent with a camera that is already attached somewhere.
        /// </summary>
        private static Transform g_originalParent;

        /// <summary>
        /// Taken in AttachCameraParent and given back in RestoreCameraParentWhenThisIsLock. They
        /// are static because only the single lock holder owns them, and a null handle is skipped
        /// on release.
        /// </summary>
        private static Handle g_userControlHaltHandle;
        private static Handle g_battleHaltHandle;
        private static Handle g_noDamageHandle;
        private static Handle g_hideCharacterMarkHandle;
        private static Handle g_hideCharacterSpeechBubbleHandle;
        private static Handle g_indicatorHideHandle;
        private static Handle g_alwaysAnimationHandle;

        /// <summary>
        /// Fog distances saved before an attachment overrides them; they are written back only when
        /// that attachment set g_changeFog.
        /// </summary>
        private static bool g_changeFog;
        private static float g_fogStartBackup;
        private static float g_fogEndBackup;

        /// <summary>
        /// The camera that was actually attached; the restore moves this same camera back.
        /// </summary>
        private static Camera g_mainCamera;

        #region EDITOR_PROPERTY

        /// <summary>
        /// Selects how GetAttachmentTarget finds the camera parent: by searching the owner's
        /// hierarchy for m_attachmentTargetName, or by using the assigned m_attachmentTarget.
        /// </summary>
        public bool m_attachmentByName;

        [WhenAttribute("m_attachmentByName", false)]
        public Transform m_attachmentTarget;

        [WhenAttribute("m_attachmentByName", true)]
        public string m_attachmentTargetName;

        /// <summary>
        /// Actor pose saved on attach when the info asks for it, and applied once on restore.
        /// </summary>
        private bool m_restoreTransform;
        private Vector3 m_restorePos;
        private float m_restoreRotY;

        public AttachmentInfo[] m_attachmentInfos;

        #endregion

        /// <summary>
        /// Filled in Awake from m_attachmentInfos and keyed by animation name, for PlayAnimation
        /// lookups.
        /// </summary>
        private Dictionary<string, AttachmentInfo> m_attachmentInfoDictionary;

        private CreatureScript m_leadingActor;
        private CreatureScript m_owner;

        private bool m_scaleChanged;
        private Vector3 m_scaleBackup;

        private Light m_cameraLight;

        /// <summary>
        /// Renderers and their original bounds, index-aligned; filled on attach and written back on
        /// restore.
        /// </summary>
        private SkinnedMeshRenderer[] m_renderers;
        private Bounds[] m_backupSkinnedMeshBounds;

        /// <summary>
        /// Set only for the plain skip button, so the restore destroys that dialog but never a
        /// narrative dialog.
        /// </summary>
        private bool m_skipButtonCreated;

        /// <summary>
        /// Info of the last attachment, kept so the restore can activate its skip sockets.
        /// </summary>
        private AttachmentInfo m_info;

        private void Awake()
        {
            // The parent is read only while nothing holds the camera; at any other time
            // Camera.main would already sit under an attachment target.
            if (g_originalParent == null && CameraAttachmentLockChecker.Locker == null)
            {
                g_originalParent = Camera.main.transform.parent;
            }

            // Initialize dictionary using array
            m_attachmentInfoDictionary = new Dictionary<string, AttachmentInfo>();
            for (int i = 0; i < m_attachmentInfos.Length; ++i)
            {
                var info = m_attachmentInfos[i];
                // Keys come from GetAttachmentAnimationName, which gives the plain AnimationName
                // while no alternative is selected. A repeated name makes Dictionary.Add throw,
                // and the rest of Awake, including AwakeImplement, is then skipped.
                m_attachmentInfoDictionary.Add(info.GetAttachmentAnimationName(), info);
            }

            AwakeImplement();
        }

        private void OnDestroy()
        {
            // Gives back the camera and all shared locks when this instance is destroyed while
            // holding them.
            RestoreCameraParentWhenThisIsLock();
        }

        #region COMMON_INTERFACE

        /// <summary>
        /// ForceNullState is applied as soon as the owner is assigned. SetOwner must run before
        /// PlayAnimation, Abort or any restore, because all of them use m_owner.
        /// </summary>
        public void SetOwner(CreatureScript owner)
        {
            m_owner = owner;
            m_owner.ForceNullState();
        }

        protected virtual void AwakeImplement()
        {
            // for custom implement in derived class
        }

        public void PlayAnimation(string animationName, CreatureScript leadingActor)
        {
            if (!m_owner.CanCameraAttach())
            {
                return;
            }

            // If this instance already holds the camera, it is released first, so the attach below
            // backs up the restored values and not its own overrides.
            RestoreCameraParentWhenThisIsLock();

            AttachmentInfo info;
            // Unknown names and lower priorities leave the camera untouched. For example, against
            // a lock at priority 2, an info with Priority 2 or 3 takes over and one with Priority
            // 1 does nothing.
            if (m_attachmentInfoDictionary.TryGetValue(animationName, out info) &&
                CameraAttachmentLockChecker.LockedPriority <= info.Priority)
            {
                if (CameraAttachmentLockChecker.Locker != null)
                {
                    // The current holder has to stop before this instance takes over, because the
                    // stop restores the shared static state that AttachCameraParent is about to
                    // back up again. A receiver restores at once instead of blending back.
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

                // The attach runs before PlayAnimationImplement, so a derived class starts its
                // animation with the camera already parented and the locks taken.
                AttachCameraParent(info, leadingActor);
                PlayAnimationImplement(animationName);
            }
        }

        protected virtual void PlayAnimationImplement(string animationName)
        {
            // for custom implement in derived class
        }

        public void StopAnimation()
        {
            RestoreCameraParentWhenThisIsLock();
            StopAnimationImplement();
        }

        /// <summary>
        /// CreateSkipButton passes this as the skip action. It resets the owner's animation state
        /// before taking the normal stop path.
        /// </summary>
        public void Abort()
        {
            m_owner.CrossFadeOffOnce();
            m_owner.ForceNullState();
            StopAnimation();
        }

        protected virtual void StopAnimationImplement()
        {
            // for custom implement in derived class
        }

        private void Update()
        {
            // it must overwrite camera.localposition because an another script(like cameraScript.cs) can override camera position
            if (!CameraAttachmentLockChecker.IsLocker(this))
            {
                return;
            }

            // These are the same values AttachCameraParent sets, so the camera stays at the
            // target's origin with the axis correction applied.
            Camera.main.transform.localPosition = Vector3.zero;
            Camera.main.transform.localRotation = Quaternion.Euler(0f, -90f, -90f);
        }
        #endregion

        #region COMMON_KERNEL

        /// <summary>
        /// Applies every override of an AttachmentInfo. Each value saved or handle taken here has a
        /// matching undo in RestoreCameraParentWhenThisIsLock.
        /// </summary>
        private void AttachCameraParent(AttachmentInfo info, CreatureScript leadingActor)
        {
            // Widens the owner's mesh bounds before anything moves, so culling against the
            // original bounds doesn't hide meshes during the animation.
            BackupSkinnedMeshBounds();

            m_leadingActor = leadingActor;

            if (info.TargetTransform != null)
            {
                if (info.RestoreTransform)
                {
                    m_restoreTransform = true;
                    m_restorePos = leadingActor.Position;
                    m_restoreRotY = leadingActor.RotationY;
                }

                // The pose is saved above before this warp; otherwise the restore would return the
                // actor to the target point.
                leadingActor.Warp(info.TargetTransform.Position);
                leadingActor.RotationY = info.TargetTransform.RotationY;
            }

            Engine.Instance.Camera.CurrentAudioListenerType = AudioListenerType.Camera;
            Engine.Instance.Camera.Enable(false);

            // With worldPositionStays set to false the camera keeps its local pose, which is
            // overwritten right below.
            Camera.main.transform.SetParent(GetAttachmentTarget(), false);

            Camera.main.fieldOfView = info.GetAttachmentFov();

            Camera.main.transform.localPosition = Vector3.zero;

            // In game default z axis Vector3.forward = (0.0f, 0.0f, 1.0f); but in viewer default z axis Vector3.forward = (0.0f, 0.0f, -1.0f)
            Camera.main.transform.localRotation = Quaternion.Euler(0f, -90f, -90f);

            g_changeFog = info.ChangeFog;
            if (g_changeFog)
            {
                g_fogStartBackup = RenderSettings.fogStartDistance;
                g_fogEndBackup = RenderSettings.fogEndDistance;

                RenderSettings.fogStartDistance = info.FogStart;
                RenderSettings.fogEndDistance = info.FogEnd;
            }

            // From here on this instance is the locker that Update and the restore check for.
            CameraAttachmentLockChecker.SetLocker(this, info.Priority);

            g_alwaysAnimationHandle = m_owner.LockAlwaysAnimation();

            // Each flag either takes a handle or stores null, so the restore releases only what
            // this attachment took.
            if (info.StopUserControl)
            {
                g_userControlHaltHandle = Engine.Instance.UserControlHalt.LockHalt();
            }
            else
            {
                g_userControlHaltHandle = null;
            }

            if (info.StopBattle)
            {
                g_battleHaltHandle = Engine.Instance.BattleHalt.LockHalt();
            }
            else
            {
                g_battleHaltHandle = null;
            }

            if (info.NoDamage)
            {
                g_noDamageHandle = Engine.Instance.NoDamage.LockHalt();
            }
            else
            {
                g_noDamageHandle = null;
            }

            if (!info.CharacterMarkEnable)
            {
                g_hideCharacterMarkHandle = Engine.Instance.HideCharacterMark.LockHalt();
            }
            else
            {
                g_hideCharacterMarkHandle = null;
            }

            if (!info.CharacterSpeechBubbleEnable)
            {
                g_hideCharacterSpeechBubbleHandle = Engine.Instance.HideCharacterSpeechBubble.LockHalt();
            }
            else
            {
                g_hideCharacterSpeechBubbleHandle = null;
            }

            // The indicator is hidden only when a combat HUD exists, and the restore checks for
            // the HUD again before unlocking.
            if (Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                g_indicatorHideHandle = Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.LockHide();
            }

            // The restore undoes this by calling FilterCasting with CameraAnimationCasting.All,
            // true and null.
            Engine.Instance.CreatureRepository.FilterCasting(info.Casting, info.EternalEffectEnable, leadingActor);
           
            leadingActor.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.ManyPixelLight);
           
            ChangeScale(info);

            Util.CreateCameraLight(info.m_enableCameraLight, info.m_cameraLightIntensity, info.m_cameraLightApplyToBg, ref m_cameraLight, Camera.main.transform);

            g_mainCamera = Camera.main;

            CreateSkipButton(info);

            // Stored last; the restore reads it to activate this info's skip sockets.
            m_info = info;
        }

        private void BackupSkinnedMeshBounds()
        {
            m_renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            m_backupSkinnedMeshBounds = new Bounds[m_renderers.Length];

            for (int i = 0; i < m_renderers.Length; ++i)
            {
                SkinnedMeshRenderer renderer = m_renderers[i];

                Bounds bounds = renderer.localBounds;

                m_backupSkinnedMeshBounds[i] = bounds;

                // Only the extents change, so each box keeps its center and becomes 200 units wide
                // on every axis.
                bounds.extents = new Vector3(100.0f, 100.0f, 100.0f);
                renderer.localBounds = bounds;
            }
        }

        private void RestoreSkinnedMeshBounds()
        {
            for (int i = 0; i < m_renderers.Length; ++i)
            {
                SkinnedMeshRenderer renderer = m_renderers[i];

                // Renderers destroyed since the backup compare equal to null in Unity and are
                // skipped; the backup array keeps the same indices.
                if (renderer == null)
                {
                    continue;
                }

                renderer.localBounds = m_backupSkinnedMeshBounds[i];
            }
        }

        private void CreateSkipButton(AttachmentInfo info)
        {
            m_skipButtonCreated = false;
           
            if (info.m_canSkip)
            {
                // The plain button is flagged so the restore destroys it; a skip press calls
                // Abort.
                if (info.m_skipNarrativeID == -1)
                {
                    Engine.Instance.UIContainer.CreateSkipButtonDialog(Abort, info.m_skipDelay, false);
                    m_skipButtonCreated = true;
                }
                else
                {
                    // The narrative dialog takes its own battle-halt and no-damage handles and
                    // receives them. It is not tracked by m_skipButtonCreated, so the restore
                    // leaves it alone.
                    var battleHalt = Engine.Instance.BattleHalt.LockHalt();
                    var noDamage = Engine.Instance.NoDamage.LockHalt();

                    var dialogInfo = DialogTable.Get(info.m_skipNarrativeID);
                    var narrativeContents = new AttachComponent.NarrativeContents(info.m_skipPortrait, dialogInfo.NPCName, dialogInfo.Desc, true, false, -1, info.m_skipDelay, Abort);
                    Engine.Instance.UIContainer.createNarrativeDialog(new AttachComponent.NarrativeContents[] { narrativeContents }, false, battleHalt, noDamage);
                }
            }
        }

        private void ChangeScale(AttachmentInfo info)
        {
            if (info.m_changeScale == false)
            {
                return;
            }

            m_scaleChanged = true;
            // Reads m_leadingActor, so this must run after AttachCameraParent has assigned it.
            m_scaleBackup = m_leadingActor.Transform.localScale;
            m_leadingActor.Transform.localScale = new Vector3(info.m_scale, info.m_scale, info.m_scale);
        }

        private Transform GetAttachmentTarget()
        {
            if (m_attachmentByName)
            {
                // Searches below the owner's transform, so SetOwner must have run first.
                return Util.FindTransform(m_owner.Transform, m_attachmentTargetName);
            }
            else
            {
                return m_attachmentTarget;
            }
        }

        /// <summary>
        /// Returns at once unless this instance holds the lock, so a stop or destroy from any other
        /// instance never touches the shared static state.
        /// </summary>
        private void RestoreCameraParentWhenThisIsLock()
        {
            if (!CameraAttachmentLockChecker.IsLocker(this))
            {
                return;
            }

            Engine.Instance.Camera.Enable(true);
            // The stored camera is used instead of Camera.main, so the camera that was attached is
            // the one moved back.
            Camera camera = g_mainCamera;
            if (camera != null)
            {
                // Local position and rotation are reset right after reparenting, so the camera
                // sits at the original parent's origin.
                camera.transform.parent = g_originalParent;
                camera.transform.localPosition = Vector3.zero;
                camera.transform.localRotation = Quaternion.identity;
            }

            if (g_changeFog)
            {
                RenderSettings.fogStartDistance = g_fogStartBackup;
                RenderSettings.fogEndDistance = g_fogEndBackup;
            }

            // The lock is released before the handles are unlocked; the handles are still read
            // from their static fields afterwards.
            CameraAttachmentLockChecker.ReleaseLocker();

            if (g_userControlHaltHandle != null)
            {
                Engine.Instance.UserControlHalt.UnlockHalt(g_userControlHaltHandle);
            }

            if (g_battleHaltHandle != null)
            {
                Engine.Instance.BattleHalt.UnlockHalt(g_battleHaltHandle);
            }

            if (g_noDamageHandle != null)
            {
                Engine.Instance.NoDamage.UnlockHalt(g_noDamageHandle);
            }

            if (g_indicatorHideHandle != null)
            {
                if (Engine.Instance.UIContainer.CombatHUDScene != null)
                {
                    Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.UnlockHide(g_indicatorHideHandle);
                }
            }

            if (g_hideCharacterMarkHandle != null && Engine.Instance.HideCharacterMark != null)
            {
                Engine.Instance.HideCharacterMark.UnlockHalt(g_hideCharacterMarkHandle);
            }

            if (g_hideCharacterSpeechBubbleHandle != null && Engine.Instance.HideCharacterSpeechBubble != null)
            {
                Engine.Instance.HideCharacterSpeechBubble.UnlockHalt(g_hideCharacterSpeechBubbleHandle);
            }

            Engine.Instance.CreatureRepository.FilterCasting(CameraAnimationCasting.All, true, null);

            Engine.Instance.Camera.CurrentAudioListenerType = AudioListenerType.Target;

            // Util.IsNull covers an actor that was destroyed during the animation, both here and
            // in the pose and scale restores.
            if (!Util.IsNull(m_leadingActor))
            {
                m_leadingActor.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.OnePixelLight);
            }

            // The saved transform is applied only if the actor is still alive, and the flag is
            // cleared either way.
            if (m_restoreTransform)
            {
                if (!Util.IsNull(m_leadingActor))
                {
                    m_leadingActor.Warp(m_restorePos);
                    m_leadingActor.RotationY = m_restoreRotY;
                }
                m_restoreTransform = false;
            }

            RestoreScale();
            Util.DestroyCameraLight(ref m_cameraLight);
            // Cleared only after the pose and scale restores, which both read it.
            m_leadingActor = null;

            if (m_skipButtonCreated)
            {
                Engine.Instance.UIContainer.DestroySkipButtonDialog();
            }

            m_owner.UnLockAlwaysAnimation(g_alwaysAnimationHandle, 0);

            Engine.Instance.Camera.ForceUpdate();

            // Needs the arrays from BackupSkinnedMeshBounds, which AttachCameraParent fills
            // whenever this instance takes the lock.
            RestoreSkinnedMeshBounds();

            // Runs on every restore after an attachment, whatever ended it.
            if(m_info != null)
                m_info.ActivateSkipSockets(m_owner, gameObject);
        }

        private void RestoreScale()
        {
            // Runs only when ChangeScale applied a scale; the flag is cleared below even if the
            // actor is gone.
            if (m_scaleChanged == false)
            {
                return;
            }

            if (!Util.IsNull(m_leadingActor))
            {
                m_leadingActor.Transform.localScale = m_scaleBackup;
            }
            m_scaleChanged = false;
        }

        #endregion
        #region EVENT_RECEIVER_OWNER

        /// <summary>
        /// Pairs each info's skip sockets with the key "Skip " followed by its animation name; null
        /// infos are skipped and an empty array yields nothing.
        /// </summary>
        public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                if (m_attachmentInfos == null || m_attachmentInfos.Length == 0)
                {
                    yield break;
                }

                for (int i = 0; i < m_attachmentInfos.Length; ++i)
                {
                    if (m_attachmentInfos[i] == null)
                    {
                        continue;
                    }

                    yield return new KeyValuePair<string, EventReceiveSocket[]>("Skip " + m_attachmentInfos[i].GetAttachmentAnimationName(), m_attachmentInfos[i].m_skipSocekts);
                }
            }
        }

        /// <summary>
        /// Replaces each info's socket array with the result of
        /// EventReceiverSocketsCleaner.Cleaning; null infos are left alone.
        /// </summary>
        public void EventReceiverSocketsCleaning()
        {
            if (m_attachmentInfos == null || m_attachmentInfos.Length == 0)
            {
                return;
            }

            for (int i = 0; i < m_attachmentInfos.Length; ++i)
            {
                if (m_attachmentInfos[i] == null)
                {
                    continue;
                }

                m_attachmentInfos[i].m_skipSocekts = EventReceiverSocketsCleaner.Cleaning(m_attachmentInfos[i].m_skipSocekts);
            }
        }

        #endregion
    }
}
