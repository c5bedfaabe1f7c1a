/*
 * Places a Unity camera on an orbit around a target and runs the time and screen effects tied to
 * it. Each LateUpdate runs Process, which applies slow motion, then positions the camera (a
 * two-character duel framing in FPS mode, otherwise a spring-smoothed orbit), adds quake, applies
 * the field of view, advances the zoom factors and moves the target audio listener. The orbit is
 * read from the Current* properties; Awake and edit-mode gizmo drawing fill them from the
 * inspector fields plus the tracing offsets. SetTarget decides whether the next placement snaps or
 * blends, through HasToResetPosition and the interpolation timers. Idle framing and camera
 * animations are passed to a CameraAnimationScript that is found or added on first use.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
    public partial class CameraScript : MonoBehaviour, ICameraScript
    {
        /// <summary>
        /// Fraction of the normalized device half-extent (NDC runs -1..1) that
        /// ReverseCalculateDistanceOffset aims for along a point's dominant screen axis; 0.8 means
        /// 80% of the way from the centre to the edge.
        /// </summary>
        private const float ExpectTraceScreenRate = 0.8f;
     
        #region Variable
        /// <summary>
        /// Inspector base values; RefreshCurrentValuesFromInspectorValues adds
        /// DistanceTracingOffset and FovTracingOffset to them to get CurrentDistance and
        /// CurrentFov.
        /// </summary>
        [Range(1, 20)] public float m_distance = 8.0f;
        [Range(1, 179)] public float m_fov = 60.0f;
        /// <summary>
        /// Zoom targets set by SetZoom; m_zoomFactor moves between 0 and 1 at m_zoomSpeed per
        /// second, and ZoomDistanceOffset and ZoomFovOffset scale these targets by it.
        /// </summary>
        private float m_zoomDistOffset;
        private float m_zoomFovOffset;      
        private float m_zoomSpeed = 5.0f;
        private float m_zoomFactor;

        /// <summary>
        /// Same scheme as the zoom fields, driven by RideZoom and SetRideZoom.
        /// </summary>
        private float m_rideZoomDistOffset;
        private float m_rideZoomFovOffset;
        private float m_rideZoomSpeed = 5.0f;
        private float m_rideZoomFactor;

        /// <summary>
        /// Orbit angles in degrees for GetOffset. The inspector range for latitude stops below 90,
        /// because at 90 the offset points straight up and LookRotation(-Offset) would have no
        /// usable up direction.
        /// </summary>
        [Range(-45, 89)] public float m_latitude = 45.0f;
        /// <summary>
        /// Base longitude; CurrentLongitude is this plus m_longitudeOffset plus
        /// LongitudeForFollowTarget.
        /// </summary>
        public float m_longitude;
        [Range(-1080, 1080)] public float m_longitudeOffset;
        [Range(-3, 3)] public float m_heightOffset = -1.0f;
        /// <summary>
        /// When false, the target's Y rotation is taken as 0, so the camera longitude does not turn
        /// with the target's facing.
        /// </summary>
        public bool m_followTargetRotation = false;
        [Range(-10.0f, 10.0f)] public float m_rightShift = 0.0f;
        /// <summary>
        /// Camera right vector. The Rotation setter refreshes it, and it shifts the aim point
        /// sideways by CurrentRightShift.
        /// </summary>
        private Vector3 m_rightDir = Vector3.right;

        /// <summary>
        /// m_target is the followed character; m_enemy is read only by the FPS duel framing.
        /// </summary>
        private ICameraTarget m_target;
        private string m_targetBoneName = string.Empty;
        private ICameraTarget m_enemy;

        /// <summary>
        /// Last result of GetInterpolatedTargetPositionAndRotationY: the start point of a blend
        /// after SetTarget, and the value kept while the follow time is zero.
        /// </summary>
        private Vector3 m_previousTargetPosition;
        private float m_previousTargetRotY = 0.0f;

        /// <summary>
        /// Spring-smoothed aim point that trails the target; it also places the target audio
        /// listener and is exposed as SpringTargetPosition.
        /// </summary>
        private Vector3 m_previousSpringTargetPosition;
        private float m_previousSpringTargetRotY = 0.0f;

        // slow
        enum SlowState
        {
            /// <summary>
            /// Idle means no slow motion, Delay counts down m_slowDelay, and Slow writes m_slowRate
            /// into Time.timeScale every frame.
            /// </summary>
            Idle,
            Delay,
            Slow,
        };
        /// <summary>
        /// Slow-motion timing in seconds, set by Slow; m_slowFadeOutStartTime is the elapsed time
        /// at which the rate starts easing back to 1.
        /// </summary>
        private SlowState m_slowState;
        private float m_slowDelay;
        private float m_slowTargetRate = 1.0f;
        private float m_slowTime;
        private float m_slowFadeOutStartTime;
        private float m_slowFadeOutTime;
        private float m_slowDelayElapsedTime;
        private float m_slowElapsedTime;
        private float m_slowRate = 1.0f;
        /// <summary>
        /// Effect components on Camera.main. Awake looks them up and disables them; any of them may
        /// be null, so each use checks first.
        /// </summary>
        private MotionBlur m_motionBlurScript;
        private FatalInjuryScreenScript m_fatalInjuryScript;
        private PoisoningScreenScript m_poisoningScreenScript;
        private FlashScreenEffectScript m_flashScreenScript;
        private ColorOverlayScript m_colorOverlayScript;
        /// <summary>
        /// Filled on first read of AnimationScript.
        /// </summary>
        private CameraAnimationScript m_animationScript;

        /// <summary>
        /// m_targetFollowTime below zero follows the target with no time limit, above zero counts
        /// down and then freezes, and at exactly zero freezes the target position at its last
        /// value.
        /// </summary>
        private float m_targetInterpolationTime;
        private float m_targetInterpolationElapsedTime;
        private float m_targetFollowTime;

        /// <summary>
        /// Two listeners, one on the camera object and one on a child object kept at the spring
        /// target; CurrentAudioListenerType decides which is enabled.
        /// </summary>
        private GameObject m_targetListenerGO;
        private AudioListener m_targetAudioListener;
        private AudioListener m_cameraAudioListener;
        private AudioListenerType m_audioListenerType;

        /// <summary>
        /// m_fpsZOffset is the extra pull-back distance in the FPS framing, held between 0 and 7.
        /// </summary>
        private CameraQuaker m_quaker;
        private float m_fpsZOffset;
        #endregion

        #region public property

        /// <summary>
        /// Spring-smoothed Y rotation of the target; RefreshCurrentValuesFromInspectorValues adds
        /// it into CurrentLongitude so the orbit can turn with the target.
        /// </summary>
        public float LongitudeForFollowTarget { get; private set; }
        public float CurrentDistance { get; set; }
        public float CurrentFov { get; set; }
        public float CurrentLatitude { get; set; }
        public float CurrentLongitude { get; set; }
        public float CurrentHeightOffset { get; set; }
        public float CurrentRightShift { get; set; }
        /// <summary>
        /// While Halt is true, FollowTarget leaves the quake offset out of the camera position.
        /// </summary>
        public UserControlHalt StopQuake { get; set; }
        /// <summary>
        /// When true, the next FollowTarget snaps the spring to the target instead of easing, then
        /// clears the flag; Awake and a warping SetTarget set it.
        /// </summary>
        public bool HasToResetPosition { get; set; }

        public AudioListenerType CurrentAudioListenerType
        {
            get
            {
                return m_audioListenerType;
            }
            set
            {
                // The early return skips reassigning when nothing changed; otherwise each
                // listener's enabled flag is set from its own comparison, so at most one is on.
                if (m_audioListenerType == value)
                {
                    return;
                }

                m_audioListenerType = value;
                m_cameraAudioListener.enabled = (m_audioListenerType == AudioListenerType.Camera);
                m_targetAudioListener.enabled = (m_audioListenerType == AudioListenerType.Target);
            }
        }

        /// <summary>
        /// Any type other than Camera resolves to the target listener.
        /// </summary>
        public AudioListener CurrentAudioListener
        {
            get
            {
                if (m_audioListenerType == AudioListenerType.Camera)
                {
                    return m_cameraAudioListener;
                }
                return m_targetAudioListener;
            }
        }

        /// <summary>
        /// Returns the raw inspector longitude, without the offset and follow rotation that
        /// CurrentLongitude includes.
        /// </summary>
        public float Logitude
        {
            get { return m_longitude; }
        }

        public Vector3 SpringTargetPosition
        {
            get { return m_previousSpringTargetPosition; }
        }

        #endregion

        #region Enable
        /// <summary>
        /// Disabling the component stops LateUpdate, so ProcessSlow no longer writes
        /// Time.timeScale; resetting it to 1 here keeps the game from staying in slow motion.
        /// </summary>
        public void Enable(bool isEnable)
        {
            this.enabled = isEnable;
            if (isEnable == false)
            {
                Time.timeScale = 1.0f;
            }
        }

        public bool IsEnable
        {
            get
            {
                return this.enabled;
            }
        }
        #endregion

        #region Monosingleton

        /// <summary>
        /// Effect components are disabled until gameplay turns them on. The current values are
        /// filled from the inspector so the first frame has a valid orbit, and the quaker is
        /// created last because it takes this camera.
        /// </summary>
        void Awake()
        {
            ZoomIn = false;
            RideZoom = false;
            CreateAudioListener();
            StopQuake = new UserControlHalt();
            
            m_motionBlurScript= Camera.main.GetComponent<MotionBlur>();
            if (m_motionBlurScript != null)
            {
                m_motionBlurScript.enabled = false;
            }

            m_fatalInjuryScript = Camera.main.GetComponent<FatalInjuryScreenScript>();
            if (m_fatalInjuryScript != null)
            {
                m_fatalInjuryScript.enabled = false;
            }

            m_poisoningScreenScript = Camera.main.GetComponent<PoisoningScreenScript>();
            if (m_poisoningScreenScript != null)
            {
                m_poisoningScreenScript.enabled = false;
            }

            m_flashScreenScript = Camera.main.GetComponent<FlashScreenEffectScript>();
            if (m_flashScreenScript != null)
            {
                m_flashScreenScript.enabled = false;
            }

            m_colorOverlayScript = Camera.main.GetComponent<ColorOverlayScript>();
            if (m_colorOverlayScript != null)
            {
                m_colorOverlayScript.enabled = false;
            }

            HasToResetPosition = true;
            RefreshCurrentValuesFromInspectorValues();
            m_quaker = new CameraQuaker(this);
        }

        /// <summary>
        /// The camera's own AudioListener must already exist on this object. It is switched off,
        /// and a listener on a new child object takes over; the type field is set directly because
        /// the new listener starts enabled.
        /// </summary>
        private void CreateAudioListener()
        {
            m_cameraAudioListener = gameObject.GetComponent<AudioListener>();
            m_cameraAudioListener.enabled = false;

            m_targetListenerGO = new GameObject("target_audio_listener");
            m_targetListenerGO.transform.parent = transform;
            m_targetAudioListener = m_targetListenerGO.AddComponent<AudioListener>();
            m_audioListenerType = AudioListenerType.Target;
        }

        /// <summary>
        /// Prefers a CameraAnimationScript on Camera.main and adds one to this object only when
        /// none is there.
        /// </summary>
        private CameraAnimationScript AnimationScript
        {
            get
            {
                if (m_animationScript == null)
                {
                    m_animationScript = Camera.main.GetComponent<CameraAnimationScript>();
                    if (m_animationScript == null)
                    {
                        m_animationScript = gameObject.AddComponent<CameraAnimationScript>();
                    }
                }
                return m_animationScript;
            }
        }

        #endregion

        #region Process

        /// <summary>
        /// LateUpdate runs after every Update, so the target has already moved this frame when the
        /// camera follows it.
        /// </summary>
        void LateUpdate()
        {
            Process(Engine.Instance.DeltaTime, Engine.Instance.UnscaledDeltaTime);
        }

        /// <summary>
        /// Runs a full pass with zero time, so the zoom factors, the quake and the rotation spring
        /// do not advance, while the position and FOV are recomputed.
        /// </summary>
        public void ForceUpdate()
        {
            Process(0, 0);
        }

        /// <summary>
        /// Placement runs first, so ProcessFov applies the CurrentFov of this pass, and the
        /// listener is moved last so it uses the spring position that was just computed.
        /// </summary>
        private void Process(float deltaTime, float unscaledDeltaTime)
        {
            LateUpdateForGame(deltaTime, unscaledDeltaTime);
            ProcessFov();
            ProcessZoomFactor(deltaTime);
            ProcessRideZoomFactor(deltaTime);
            UpdateAudioListener();            
        }

        /// <summary>
        /// Moves the factor toward 1 or 0 at m_zoomSpeed per second; with a speed of 5 and steps of
        /// 0.05 s it moves 0.25 per frame and goes from 0 to 1 in four frames. The clamps produce
        /// exactly 1 or 0, so the equality checks stop further work.
        /// </summary>
        private void ProcessZoomFactor(float deltaTime)
        {
            if (ZoomIn == true)
            {
                if (m_zoomFactor == 1.0f) return;
                m_zoomFactor = Mathf.Min(m_zoomFactor + (m_zoomSpeed * deltaTime), 1.0f);
            }
            else
            {
                if (m_zoomFactor == 0.0f) return;
                m_zoomFactor = Mathf.Max(m_zoomFactor - (m_zoomSpeed * deltaTime), 0.0f);
            }
        }

        private void ProcessRideZoomFactor(float deltaTime)
        {
            if (RideZoom == true)
            {
                if (m_rideZoomFactor == 1.0f) return;
                m_rideZoomFactor = Mathf.Min(m_rideZoomFactor + (m_rideZoomSpeed * deltaTime), 1.0f);
            }
            else
            {
                if (m_rideZoomFactor == 0.0f) return;
                m_rideZoomFactor = Mathf.Max(m_rideZoomFactor - (m_rideZoomSpeed * deltaTime), 0.0f);
            }
        }
        /// <summary>
        /// Only yaw and roll are copied, so the listener stays level while the camera tilts down
        /// toward the target.
        /// </summary>
        private void UpdateAudioListener()
        {
            m_targetListenerGO.transform.position = m_previousSpringTargetPosition;
            Vector3 euler = this.transform.rotation.eulerAngles;
            m_targetListenerGO.transform.rotation = Quaternion.Euler(0, euler.y, euler.z);
        }

        /// <summary>
        /// In the editor this places the camera on each gizmo draw, so the scene preview uses the
        /// inspector values.
        /// </summary>
        void OnDrawGizmos()
        {
            if (Util.IsEditMode)
            {
                LateUpdateForEditMode();
                ProcessFov();
            }
        }

        private void ProcessFov()
        {
            Camera camera = GetComponent<Camera>();
            camera.fieldOfView = CurrentFov;
        }

        private void LateUpdateForEditMode()
        {
            RefreshCurrentValuesFromInspectorValues();
            FollowTargetForEditMode();
        }

        /// <summary>
        /// Example: m_distance 8 with DistanceTracingOffset -2 gives CurrentDistance 6.
        /// </summary>
        private void RefreshCurrentValuesFromInspectorValues()
        {
            CurrentDistance = m_distance + DistanceTracingOffset;
            CurrentFov = m_fov + FovTracingOffset;
            CurrentLatitude = m_latitude;
            CurrentLongitude = m_longitude + m_longitudeOffset + LongitudeForFollowTarget;
            CurrentHeightOffset = m_heightOffset;
            CurrentRightShift = m_rightShift;
        }

        /// <summary>
        /// Rotation is set before the position is computed, so m_rightDir is already current when
        /// the spawn-point position adds the right shift.
        /// </summary>
        private void FollowTargetForEditMode()
        {
            this.Rotation = Quaternion.LookRotation(-this.Offset);

            Vector3 position;
            float rotationY;
            GetTargetPositionAndRotationForEditMode(out position, out rotationY);

            Position = position + Offset;
            LongitudeForFollowTarget = rotationY;
        }
        /// <summary>
        /// RespawnTaget을 찾는다.<br/>
        /// 찾는 우선 순위는: "Respawn", "RespawnA", "RespawnB", "PvpSpawnA", "PvpSpawnB" <br/> 
        /// </summary>
        static GameObject GetRespawnTarget()
        {
            // Unity throws when FindGameObjectWithTag is given a tag that is not defined, so every
            // tag in this list must exist in the project.
            GameObject go; 

            go = GameObject.FindGameObjectWithTag("Respawn");
            if (go != null)
                return go;

            go = GameObject.FindGameObjectWithTag("RespawnA");
            if (go != null)
                return go;

            go = GameObject.FindGameObjectWithTag("RespawnB");
            if (go != null)
                return go;

            go = GameObject.FindGameObjectWithTag("PvpSpawnA");
            if (go != null)
                return go;

            go = GameObject.FindGameObjectWithTag("PvpSpawnB");
            if (go != null)
                return go;

            return null;
        }
        /// <summary>
        /// respawnTarget의 자식챠일드가 있으면 자식챠일드의 Bip001노드를 리턴한다.<br/>
        /// 없으면, respawnTarget자체의 Position을 리턴한다.
        /// </summary>
        Vector3 GetRespawnTargetPosition(GameObject respawnTarget)
        {
            // Only the first child is searched, and Bip001 must be a direct child of it; otherwise
            // the spawn object's own position is used.
            if (respawnTarget.transform.childCount == 0)
            {
                return respawnTarget.transform.position;
            }
            var t = respawnTarget.transform.GetChild(0).FindChild("Bip001");
            if (t == null)
            {
                return respawnTarget.transform.position;
            }
            return t.position;
        }

        /// <summary>
        /// In edit mode the camera follows the scene's spawn point, with the same height offset
        /// and right shift as a game target; with no spawn point it looks at the origin.
        /// </summary>
        private void GetTargetPositionAndRotationForEditMode(out Vector3 position, out float rotationY)
        {
            position = Vector3.zero;
            rotationY = 0.0f;

            GameObject respawnTarget = GetRespawnTarget();
            if (respawnTarget == null)
            {
                return;
            }

            // Same aim-point adjustments as GetTargetPositionAndRotationY applies in play mode.
            position = GetRespawnTargetPosition(respawnTarget) + Vector3.up * CurrentHeightOffset + m_rightDir * CurrentRightShift;
            rotationY = respawnTarget.transform.eulerAngles.y;
        }


        /// <summary>
        /// While paused, the slow timers, the camera placement and the quake all stay unchanged.
        /// Slow motion is updated before following, so the time scale is set before this frame's
        /// placement.
        /// </summary>
        private void LateUpdateForGame(float deltaTime, float unscaledDeltaTime)
        {
            if (Engine.Instance.IsPaused == true)
            {
                return;
            }

            UpdateSlow();
            ProcessSlow();

            if (Engine.Instance.IsFps == true)
            {
                FollowTargetFps(deltaTime);
            }
            else
            {
                FollowTarget(deltaTime);
            }

            m_quaker.Process(unscaledDeltaTime);
            ProcessFatalInjury();
            ProcessPoisoning();
        }

        /// <summary>
        /// Writing Time.timeScale every frame while in Slow overrides any other write made during
        /// the effect.
        /// </summary>
        private void ProcessSlow()
        {
            if (m_slowState == SlowState.Slow)
            {
                Time.timeScale = m_slowRate;
            }
        }

        #endregion

        #region Util
        private Vector3 Offset
        {
            get
            {
                return GetOffset(CurrentLatitude, CurrentLongitude, CurrentDistance);
            }
        }

        /// <summary>
        /// Spherical-to-Cartesian offset from the target to the camera. Example: latitude 45,
        /// longitude 0 and distance 8 give (0, 5.66, 5.66), behind and above along +Z; longitude 90
        /// moves the camera to +X. Callers aim the camera along -offset.
        /// </summary>
        public static Vector3 GetOffset(float latitude, float longitude, float distance)
        {
            latitude = Mathf.Deg2Rad * latitude;
            longitude = Mathf.Deg2Rad * longitude;

            float latODistance = Mathf.Sin(latitude);
            float latNDistance = Mathf.Cos(latitude);
            float lonODistance = Mathf.Sin(longitude);
            float lonNDistance = Mathf.Cos(longitude);

            float xs = distance * lonODistance * latNDistance;
            float ys = distance * latODistance;
            float zs = distance * lonNDistance * latNDistance;
            return new Vector3(xs, ys, zs);
        }

        public void SetEnemy(ICameraTarget enemy)
        {
            m_enemy = enemy;
        }
        #endregion

        #region FPS

        //FPS모드로 들어가서 전투중일때 동작 일반 전투중일때와 위치가 많이 달라진다.
        private void FollowTargetFps(float deltaTime)
        {
            // Duel framing applies only when the followed target is the player's own character and
            // an enemy is set; otherwise the normal orbit follow runs.
            if ((CameraTarget.IsNull(m_target) == false)
            && (m_target.IsMySelf)
            && (CameraTarget.IsNull(m_enemy) == false))
            {
                // Approach speed of the camera in units per second. When either character skips
                // the FPS camera it drops to 5, and the camera pulls back further.
                float springPower = 13.0f;

                ICameraTarget target = m_target;
                ICameraTarget enemy = m_enemy;

                if (target.SkipFpsCamera || enemy.SkipFpsCamera)
                {
                    springPower = 5.0f;
                    // The pull-back grows by 5 per second up to 7 and shrinks by 5 per second
                    // otherwise. It can dip slightly below 0 for one frame, and the next frame's
                    // else branch snaps it to 0.
                    m_fpsZOffset += deltaTime * 5.0f;
                    if (m_fpsZOffset > 7.0f)
                    {
                        m_fpsZOffset = 7.0f;
                    }
                }
                else if (m_fpsZOffset > 0.0f)
                {
                    m_fpsZOffset -= deltaTime * 5.0f;
                }
                else
                {
                    m_fpsZOffset = 0;
                }

                // The local offset (0, 4, -(10 + pull-back)) is rotated about Y by this angle and
                // then added to the midpoint between the two characters.
                float rotationY = CameraTarget.GetRotationY(m_target, m_enemy) + 90.0f;

                Quaternion theQuaternion = Quaternion.Euler(0.0f, rotationY, 0.0f);
                Vector3 theDirection = new Vector3(0.0f, 4.0f, -(10 + m_fpsZOffset));
                theDirection = theQuaternion * theDirection;

                // The raw player position becomes the spring point, so SpringTargetPosition and
                // the audio listener follow the player exactly in this mode.
                m_previousSpringTargetPosition = m_target.Position;

                Vector3 enemyPosition = m_enemy.Position;
                Vector3 mid = (enemyPosition + m_previousSpringTargetPosition) * 0.5f;

                Vector3 springPos = mid + theDirection;
                Vector3 dif = springPos - this.Position;

                // The camera moves straight toward springPos at springPower units per second. If
                // the step would overshoot, the dot product of the old and new gaps turns negative
                // and the camera snaps; for example, a gap of 0.1 with 13 × 0.016 = 0.208 per step
                // snaps.
                if (dif.magnitude > float.Epsilon)
                {
                    Vector3 newCameraPos = this.Position + dif.normalized * deltaTime * springPower;
                    Vector3 nextDif = springPos - newCameraPos;

                    if (Vector3.Dot(dif, nextDif) < 0.0f)
                    {
                        this.Position = springPos;
                    }
                    else
                    {
                        this.Position = newCameraPos;
                    }
                }
                else
                {
                    this.Position = springPos;
                }
                // Looks at a point 2 units above the midpoint, so both characters stay framed.
                Vector3 lookAtDir = mid - this.Position + new Vector3(0, 2.0f, 0.0f);

                this.Rotation = Quaternion.LookRotation(lookAtDir, Vector3.up);
                // Clears the rotation spring, so the normal follow eases from zero yaw when it
                // takes over again.
                m_previousSpringTargetRotY = 0.0f;
            }
            else
            {
                FollowTarget(deltaTime);
            }
        }
        #endregion

        /// <summary>
        /// Rotation is set from the orbit offset first; this also refreshes m_rightDir, which the
        /// target aim point uses. With no usable target the method returns and leaves the position
        /// unchanged.
        /// </summary>
        private void FollowTarget(float deltaTime)
        {
            this.Rotation = Quaternion.LookRotation(-this.Offset);

            Vector3 position;
            float rotationY;
            if (GetTargetPositionAndRotationY(out position, out rotationY) == false)
            {
                return;
            }

            // A reset puts the spring, the position and the follow rotation directly on the target
            // with no easing, for this one frame only.
            if (HasToResetPosition)
            {
                m_previousSpringTargetPosition = position;
                Position = m_previousSpringTargetPosition + Offset;
                m_previousSpringTargetRotY = rotationY;
                LongitudeForFollowTarget = rotationY;
                HasToResetPosition = false;
                return;
            }

            Position = GetTargetPosWithSpring(position) + Offset;

            // The quake offset is in camera space, so rotating it by the camera rotation shakes
            // the view relative to where it looks.
            if (StopQuake.Halt == false)
            {
                Position += this.Rotation * m_quaker.Offset;
            }

            LongitudeForFollowTarget = GetTargetRotYWithSpring(rotationY, deltaTime);
        }

        /// <summary>
        /// A SpringFactor of zero or less turns smoothing off, and the target yaw is used directly.
        /// </summary>
        private float GetTargetRotYWithSpring(float targetRotationY, float deltaTime)
        {
            if (AnimationScript.SpringFactor <= 0)
            {
                m_previousSpringTargetRotY = targetRotationY;
                return m_previousSpringTargetRotY;
            }

            // DeltaAngle gives the shortest signed gap in -180..180, so the rotation eases the
            // short way round. Example: a 30 degree gap with deltaTime 0.1 moves 3 degrees this
            // frame.
            float residualDif = Mathf.DeltaAngle(m_previousSpringTargetRotY, targetRotationY);
            // The step is proportional to the size of the remaining gap with a floor of 0.1
            // degrees per second, and is taken in the direction of the gap.
            float vel = Mathf.Max((Mathf.Abs(residualDif) * 1.0f), 0.1f);
            vel *= deltaTime;

            // A step at least as large as the gap lands exactly on the target yaw instead of
            // overshooting it.
            if (vel >= Mathf.Abs(residualDif))
            {
                m_previousSpringTargetRotY = targetRotationY;
            }
            else
            {
                m_previousSpringTargetRotY += Mathf.Sign(residualDif) * vel;
            }

            return m_previousSpringTargetRotY;
        }

        /// <summary>
        /// The lagging point chases the target at 10 times the remaining distance per second, with
        /// a floor of 1 unit per second, timed by Engine.Instance.DeltaTime. Example: a gap of 2
        /// with a step of 0.02 s moves 0.4. The result blends the raw target and the lagging point
        /// by SpringFactor, where 0 gives the raw target and 1 the fully lagged point.
        /// </summary>
        private Vector3 GetTargetPosWithSpring(Vector3 targetPosition)
        {
            if (AnimationScript.SpringFactor <= 0)
            {
                m_previousSpringTargetPosition = targetPosition;
                return m_previousSpringTargetPosition;
            }

            Vector3 dif = targetPosition - m_previousSpringTargetPosition;
            float len = dif.magnitude;
            // Tiny gaps snap, which also keeps the later division by len away from near-zero
            // values.
            if (len < 0.001f)
            {
                m_previousSpringTargetPosition = targetPosition;
            }
            else
            {
                float vel = Mathf.Max((len * 10.0f), 1.0f);
                vel *= Engine.Instance.DeltaTime;

                dif /= len;

                if (vel >= len)
                {
                    m_previousSpringTargetPosition = targetPosition;
                }
                else
                {
                    m_previousSpringTargetPosition += dif * vel;
                }
            }

            Vector3 pos = Vector3.Lerp(targetPosition, m_previousSpringTargetPosition, AnimationScript.SpringFactor);
            return pos;
        }

        /// <summary>
        /// With no target, or while the player's own character is falling, this returns false and
        /// FollowTarget keeps the camera where it is. Otherwise the aim point is raised by
        /// CurrentHeightOffset and shifted along the camera's right by CurrentRightShift.
        /// </summary>
        private bool GetTargetPositionAndRotationY(out Vector3 targetPosition, out float targetRotationY)
        {
            targetPosition = Vector3.zero;
            targetRotationY = 0.0f;

            if (m_target == null)
            {
                return false;
            }

            if ((m_target.IsMySelf)
            && (m_target.IsFalling))
            {
                return false;
            }
            Vector3 position;
            float rotationY;
            GetInterpolatedTargetPositionAndRotationY(out position, out rotationY);
            targetPosition = position + Vector3.up * CurrentHeightOffset + m_rightDir * CurrentRightShift;
            targetRotationY = rotationY;

            return true;
        }

        /// <summary>
        /// A follow time of exactly zero returns the stored position, and a positive one reaches
        /// zero by counting down, after which the camera stops tracking. During a blend the stored
        /// values are the start; example: an interpolation time of 0.5 with 0.25 elapsed gives a
        /// factor of 0.5, halfway between the old point and the new target.
        /// </summary>
        private void GetInterpolatedTargetPositionAndRotationY(out Vector3 position, out float rotationY)
        {
            if (m_targetFollowTime == 0.0f)
            {
                position = m_previousTargetPosition;
                rotationY = m_previousTargetRotY;
                return;
            }

            if (m_targetFollowTime > 0.0f)
            {
                m_targetFollowTime = Mathf.Max(0.0f, m_targetFollowTime - Engine.Instance.DeltaTime);
            }
            
            position = GetTargetPosition(m_target);
            if (m_followTargetRotation == true)
            {
                rotationY = GetTargetRotationY(m_target);
            }
            else
            {
                rotationY = 0.0f;
            }

            // After a warp both times are 0, so this counts as over and the division below is
            // never reached with a zero interpolation time.
            if (TargetInterpolationIsOver() == false)
            {
                m_targetInterpolationElapsedTime += Engine.Instance.DeltaTime;
                m_targetInterpolationElapsedTime = Mathf.Min(m_targetInterpolationElapsedTime, m_targetInterpolationTime);
                float factor = m_targetInterpolationElapsedTime / m_targetInterpolationTime;

                position = Vector3.Lerp(m_previousTargetPosition, position, factor);
                rotationY = Mathf.LerpAngle(m_previousTargetRotY, rotationY, factor);
            }

            // Storing the blended result makes it the start point if SetTarget begins another
            // blend.
            m_previousTargetPosition = position;
            m_previousTargetRotY = rotationY;
        }

        private bool TargetInterpolationIsOver()
        {
            return (m_targetInterpolationElapsedTime >= m_targetInterpolationTime);
        }

        /// <summary>
        /// A null target yields the origin or a zero rotation instead of failing.
        /// </summary>
        private static Vector3 GetTargetPosition(ICameraTarget target)
        {
            if (CameraTarget.IsNull(target) == true)
            {
                return Vector3.zero;
            }

            return target.CameraTargetPosition;
        }

        private static float GetTargetRotationY(ICameraTarget target)
        {
            if (CameraTarget.IsNull(target) == true)
            {
                return 0.0f;
            }

            return target.RotationY;
        }

        #region TEST
        /// <summary>
        /// Re-evaluated every frame: the effect is on only while the player is alive and below 10%
        /// HP.
        /// </summary>
        private void ProcessFatalInjury()
        {
            if ((m_fatalInjuryScript != null)
            && (Engine.Instance.Player != null))
            {
                m_fatalInjuryScript.enabled = (Engine.Instance.Player.IsDead == false) && (Engine.Instance.Player.HpRate < 0.1f);
            }
        }

        /// <summary>
        /// Re-evaluated every frame: the effect is on only while the player is alive and poisoned.
        /// </summary>
        private void ProcessPoisoning()
        {
            if ((m_poisoningScreenScript != null)
            && (Engine.Instance.Player != null))
            {
                m_poisoningScreenScript.enabled = (Engine.Instance.Player.IsDead == false) && (Engine.Instance.Player.BuffManager.IsPoisoning == true);
            }
        }
        #endregion

        #region Property
        public float OriginalRotationY
        {
            get
            {
                return AnimationScript.OriginalRotationY;
            }
        }
        public Vector3 Position
        {
            get { return this.gameObject.transform.position; }
            set { this.gameObject.transform.position = value; }
        }

        /// <summary>
        /// Every rotation change has to go through this setter, so that m_rightDir and the right
        /// shift stay aligned with the view.
        /// </summary>
        public Quaternion Rotation
        {
            get { return this.gameObject.transform.rotation; }
            set
            { 
                this.gameObject.transform.rotation = value;
                m_rightDir = this.gameObject.transform.rotation * Vector3.right;
            }
        }
        #endregion

        #region Zoom
        /// <summary>
        /// Values take effect gradually, as ProcessZoomFactor ramps m_zoomFactor toward whatever
        /// ZoomIn asks for.
        /// </summary>
        public void SetZoom(float distOffset, float fovOffset, float zoomSpeed)
        {
            m_zoomDistOffset = distOffset;
            m_zoomFovOffset = fovOffset;
            m_zoomSpeed = zoomSpeed;
        }
        /// <summary>
        /// Linear in the factor; example: a factor of 0.5 with an offset of -10 gives -5. At 0 and
        /// 1 the stored values are returned exactly.
        /// </summary>
        public float ZoomFovOffset
        { 
            get
            {
                if (m_zoomFactor == 0.0f) return 0.0f;
                else if (m_zoomFactor == 1.0f) return m_zoomFovOffset;
                else return m_zoomFactor * m_zoomFovOffset;
            } 
        }
        public float ZoomDistanceOffset
        { 
            get
            {
                if (m_zoomFactor == 0.0f) return 0.0f;
                else if (m_zoomFactor == 1.0f) return m_zoomDistOffset;
                else return m_zoomFactor * m_zoomDistOffset;
            } 
        }


        /// <summary>
        /// Ride-zoom counterpart of SetZoom, ramped by ProcessRideZoomFactor and RideZoom.
        /// </summary>
        public void SetRideZoom(float distOffset, float fovOffset, float zoomSpeed)
        {
            m_rideZoomDistOffset = distOffset;
            m_rideZoomFovOffset = fovOffset;
            m_rideZoomSpeed = zoomSpeed;
        }
        /// <summary>
        /// Writing m_fov too means a later refresh from the inspector values keeps this FOV.
        /// CurrentFov leaves out FovTracingOffset until that refresh runs.
        /// </summary>
        public void SetCurrentFov(float fieldOfView)
        {
            CurrentFov = fieldOfView;
            m_fov = fieldOfView;
        }
        public float RideZoomFovOffset
        {
            get
            {
                if (m_rideZoomFactor == 0.0f) return 0.0f;
                else if (m_rideZoomFactor == 1.0f) return m_rideZoomFovOffset;
                else return m_rideZoomFactor * m_rideZoomFovOffset;
            }
        }

        public float RideZoomDistanceOffset
        {
            get
            {
                if (m_rideZoomFactor == 0.0f) return 0.0f;
                else if (m_rideZoomFactor == 1.0f) return m_rideZoomDistOffset;
                else return m_rideZoomFactor * m_rideZoomDistOffset;
            }
        }

        public float Fov
        {
            get { return m_fov; }
        }
        /// <summary>
        /// Added to m_fov by RefreshCurrentValuesFromInspectorValues.
        /// </summary>
        public float FovTracingOffset { get; set; }

        public float Distance
        {
            get { return m_distance; }
        }
        /// <summary>
        /// Added to m_distance by RefreshCurrentValuesFromInspectorValues, and the base value that
        /// ReverseCalculateDistanceOffset adjusts.
        /// </summary>
        public float DistanceTracingOffset { get; set; }
        #endregion

        #region Angle
        public void GetCurrentDistanceAndFov(out float distance, out float fov)
        {
            distance = CurrentDistance;
            fov = CurrentFov;
        }
        #endregion

        #region TargetTracing
        /// <summary>
        /// 카메라 뷰포트 좌표를 구한다.<br/>
        /// z = float.Epsilon (거의 0에 수렴)이면 카메라 정면에 있다.<br/>
        /// z=음수이면 뒤에 있다.<br/>
        /// z=양수이면 앞에 있다. <br/>
        /// z = 카메라로부터 몇 유닛 만큼 떨어져 있는지를 나타낸다.<br/>
        /// ( x, y, z )
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // MultiplyPoint divides by w, so on-screen points get x and y in normalized device
            // coordinates (-1..1), unlike the 0..1 range of Camera.WorldToViewportPoint.
            return (Camera.main.projectionMatrix * Camera.main.worldToCameraMatrix).MultiplyPoint(position);
        }

        /// <summary>
        /// 월드좌표 worldPos 가 현재 카메라에 들어오면 true, 그렇지 않다면 false를 반환한다. <br/>
        /// worldToViewportPoint 에서 반환하는 Z 값이 음수는 카메라 뒷편에 있음을 의미한다. <br/>
        /// </summary>
        public bool IsInScreen(Vector3 worldPos)
        {
            // Always false unless the animation script reports an idle target. After that, Unity's
            // viewport test applies: z below zero is behind the camera, and x and y must lie
            // within 0..1.
            if (AnimationScript.IsIdleTarget == false)
            {
                return false;
            }

            Vector3 screenPos = Camera.main.WorldToViewportPoint(worldPos);
            if (screenPos.z < 0)
            {
                return false;
            }

            return (0.0f <= screenPos.x && screenPos.x <= 1.0f) && (0.0f <= screenPos.y && screenPos.y <= 1.0f);
        }

        /// <summary>
        /// http://stackoverflow.com/questions/839854/how-can-i-determine-the-horizontal-and-vertical-size-of-the-viewport-at-a-given 에서 참조
        /// </summary>
        public float ReverseCalculateFov(Vector3 worldPos)
        {
            // Returns the half-angle in degrees that would place the point at 0.4 of the
            // normalized half-extent along its dominant axis. Example: camera-space (2, 0, -10)
            // with aspect 1 gives w 10, screenX 4 and atan(2/4) = 26.6 degrees, a full vertical
            // FOV of 53.1. A negative clip-space z returns 89.9 at once.
            Matrix4x4 worldToCamera = Camera.main.worldToCameraMatrix;
            Matrix4x4 cameraToScreen = Camera.main.projectionMatrix;

            // world to camera
            Vector4 rawCam = worldToCamera * new Vector4(worldPos.x, worldPos.y, worldPos.z, 1.0f);

            // camera to screen
            Vector4 rawScreen = cameraToScreen * rawCam;

            if (rawScreen.z < 0)
            {
                return 89.9f;
            }

            float normalizedX = rawScreen.x / rawScreen.w;
            float normalizedY = rawScreen.y / rawScreen.w;

            // to hord-neck
            bool isXGreater = Mathf.Abs(normalizedX) > Mathf.Abs(normalizedY);
            if (isXGreater)
            {
                float screenX = 0.4f * rawScreen.w * Mathf.Sign(normalizedX);

                // 시야각을 구하려면 horizonFov를 더블해 줘야한다. 
                return Mathf.Rad2Deg * Mathf.Atan(rawCam.x / (screenX * Camera.main.aspect));
            }
            else
            {
                float screenY = 0.4f * rawScreen.w * Mathf.Sign(normalizedY);

                // 시야각을 구하려면 verticalFov를 더블해 줘야 한다.
                return Mathf.Rad2Deg * Mathf.Atan(rawCam.y / screenY);
            }
        }

        /// <summary>
        /// Works like ReverseCalculateFov but with ExpectTraceScreenRate. It takes the camera-space
        /// extent that reaches 0.8 NDC at the point's depth (0.8·w divided by the projection scale
        /// m00 or m11) and scales it by the point's z-to-x or z-to-y ratio. It then returns
        /// DistanceTracingOffset minus the point's z minus that length; a negative clip-space z
        /// returns 1000.
        /// </summary>
        public float ReverseCalculateDistanceOffset(Vector3 worldPos)
        {
            Matrix4x4 worldToCamera = Camera.main.worldToCameraMatrix;
            Matrix4x4 cameraToScreen = Camera.main.projectionMatrix;

            // world to camera
            Vector4 rawCam = worldToCamera * new Vector4(worldPos.x, worldPos.y, worldPos.z, 1.0f);

            // camera to screen
            Vector4 rawScreen = cameraToScreen * rawCam;

            if (rawScreen.z < 0)
            {
                return 1000.0f;
            }

            float normalizedX = rawScreen.x / rawScreen.w;
            float normalizedY = rawScreen.y / rawScreen.w;

            // to hord-neck
            float zLen;

            bool isXGreater = Mathf.Abs(normalizedX) > Mathf.Abs(normalizedY);
            if (isXGreater)
            {
                // Example: camera-space (2, 0, -10) with m00 1 gives w 10 and screenX 8, so zLen =
                // 8 × (-10 / 2) = -40, dist = 30, and the result is DistanceTracingOffset - 30.
                float screenX = ExpectTraceScreenRate * rawScreen.w * Mathf.Sign(normalizedX);
                float horizonFovRad = screenX / cameraToScreen.m00;
                zLen = horizonFovRad * (rawCam.z / rawCam.x);
            }
            else
            {
                float screenY = ExpectTraceScreenRate * rawScreen.w * Mathf.Sign(normalizedY);
                float verticalFovRad = screenY / cameraToScreen.m11;
                zLen = verticalFovRad * (rawCam.z / rawCam.y);
            }

            float dist = rawCam.z - zLen;

            return DistanceTracingOffset - dist;
        }
        #endregion

        /// <summary>
        /// A null target or an interpolation time of zero warps, and the next follow snaps.
        /// Otherwise the camera blends from the last target point over interpolationTime seconds.
        /// The elapsed time restarts on every call, and the default follow time of -1 tracks with
        /// no time limit.
        /// </summary>
        public void SetTarget(
            ICameraTarget target,
            bool strongCameraTarget = false,
            string targetBone = "",
            float interpolationTime = 0,
            float targetFollowTime = -1
        )
        {
            if ((CameraTarget.IsNull(target) == true)
            || (interpolationTime == 0.0f))
            {
                // to warp
                m_targetInterpolationTime = 0.0f;
                HasToResetPosition = true;
            }
            else
            {
                // blend
                m_targetInterpolationTime = interpolationTime;
            }
            m_targetFollowTime = targetFollowTime;
            m_targetInterpolationElapsedTime = 0.0f;
            m_target = target;
            m_targetBoneName = targetBone;

            // A strong camera target passes int.MaxValue as the last argument, and a normal one
            // passes 0.
            int iswSetCameraTarget = (strongCameraTarget == true) ? int.MaxValue : 0;
            // Only a target that is not null is told its camera bone.
            if (CameraTarget.IsNull(m_target) == false)
            {
                m_target.SetCameraTargetBone(targetBone, 0.0f, 0.0f, int.MaxValue, iswSetCameraTarget);
            }
        }

        public ICameraTarget GetCurrentTarget()
        {
            return m_target;
        }

        public string GetCurrentTargetBoneName()
        {
            return m_targetBoneName;
        }

        /// <summary>
        /// World yaw of the camera in degrees, as Unity reports it (0..360).
        /// </summary>
        public float GetRotationY()
        {
            return this.Rotation.eulerAngles.y;
        }

        public void Quake(CreatureType creatureType)
        {
            m_quaker.Quake(creatureType);
        }

        public void Quake(AttackTable.CameraQuake cameraQuake)
        {
            m_quaker.Quake(cameraQuake);
        }

        /// <summary>
        /// Does nothing when there is no flash effect. Otherwise it starts the flash, asks the
        /// engine for slow motion using the flash script's speed, time and fade-out, and quakes for
        /// the flash time at its quake power.
        /// </summary>
        public void QuakeAndFlashForKill()
        {
            if (m_flashScreenScript != null)
            {
                m_flashScreenScript.Play();

                Engine.Instance.Slow(0.0f, m_flashScreenScript.m_flashSlowSpeed, m_flashScreenScript.m_flashTime, m_flashScreenScript.m_flashSlowFadeoutTime, false);
                m_quaker.Quake(m_flashScreenScript.m_flashTime, m_flashScreenScript.m_quakePower);
            }
        }

        /// <summary>
        /// The colour is updated only when enabling; disabling leaves the last colour on the
        /// component.
        /// </summary>
        public void ColorOverlay(UnityEngine.Color color, bool enable)
        {
            if (m_colorOverlayScript != null)
            {
                m_colorOverlayScript.enabled = enable;

                if(enable == true)
                {
                    m_colorOverlayScript.UpdateColor(color);
                }
            }
        }

        /// <summary>
        /// A call during an active slow ends it first, restoring time scale 1 and turning off
        /// motion blur; a call during the delay simply restarts the timers. Example: time 2 with a
        /// fade-out of 0.5 starts easing back at 1.5 s, and a fade-out longer than time makes
        /// easing begin at once.
        /// </summary>
        public void Slow(float delay, float rate, float time, float fadeOutTime)
        {
            if(m_slowState == SlowState.Slow)
            {
                EndSlow();
            }


            m_slowState = SlowState.Delay;
            m_slowDelay = delay;
            m_slowTargetRate = rate;
            m_slowTime = time;
            m_slowFadeOutStartTime = time - fadeOutTime;
            m_slowFadeOutTime = fadeOutTime;
            m_slowDelayElapsedTime = 0.0f;
            m_slowElapsedTime = 0.0f;
        }

        /// <summary>
        /// Returns every slow value to normal speed and turns off motion blur, so it can be called
        /// in any state.
        /// </summary>
        public void EndSlow()
        {
            m_slowState = SlowState.Idle;
            m_slowTargetRate = 1.0f;
            m_slowRate = 1.0f;
            Time.timeScale = 1.0f;

            if (m_motionBlurScript != null)
            {
                m_motionBlurScript.enabled = false;
            }
        }

        /// <summary>
        /// The delay is counted with Engine.Instance.DeltaTime and the slow phase with
        /// Engine.Instance.UnscaledDeltaTime. When the delay ends, control falls through to the
        /// Slow block in the same frame, so a zero delay starts slowing at once.
        /// </summary>
        private void UpdateSlow()
        {
            if (m_slowState == SlowState.Idle)
            {
                return;
            }

            if (m_slowState == SlowState.Delay)
            {
                m_slowDelayElapsedTime += Engine.Instance.DeltaTime;
                if (m_slowDelayElapsedTime >= m_slowDelay)
                {
                    m_slowState = SlowState.Slow;

                    if (m_motionBlurScript != null)
                    {
                        m_motionBlurScript.enabled = true;
                    }
                }
            }

            if (m_slowState == SlowState.Slow)
            {
                m_slowElapsedTime += Engine.Instance.UnscaledDeltaTime;
                if (m_slowElapsedTime >= m_slowTime)
                {
                    EndSlow();
                    return;
                }

                if (m_slowElapsedTime > m_slowFadeOutStartTime)
                {
                    float fadeOutElapsedTime = m_slowElapsedTime - m_slowFadeOutStartTime;
                    // Example: rate 0.2, time 2 and fade-out 0.5 at 1.75 s elapsed give a factor
                    // of 0.5 and a rate of 0.6. A zero fade-out uses factor 1 instead of dividing
                    // by zero.
                    float fadeOutFactor = (m_slowFadeOutTime > 0) ? fadeOutElapsedTime / m_slowFadeOutTime : 1.0f;
                    m_slowRate = Mathf.Lerp(m_slowTargetRate, 1.0f, fadeOutFactor);
                }
                else
                {
                    m_slowRate = m_slowTargetRate;
                }
            }
        }

        /// <summary>
        /// Direction flags for ProcessZoomFactor and ProcessRideZoomFactor; changing them starts
        /// the ramp toward 1 or 0 on the next frame.
        /// </summary>
        public bool ZoomIn { get; set; }
        public bool RideZoom { get; set; }

        /// <summary>
        /// Idle framing is passed to the animation script, which is created on first use if needed.
        /// </summary>
        public void InitIdle(float distance, float fov, float latitude, float longitude, float heightOffset, float widthOffset, bool followTargetRotation)
        {
            AnimationScript.InitIdle(distance, fov, latitude, longitude, heightOffset, widthOffset, followTargetRotation);
        }

        public void SetIdle(float distance, float fov, float latitude, float longitude, float heightOffset, float widthOffset, bool followTargetRotation, float changeTime = 0)
        {
            AnimationScript.SetIdle(distance, fov, latitude, longitude, heightOffset, widthOffset, followTargetRotation, changeTime);
        }

        /// <summary>
        /// Captures the inspector base values, not the Current* values with offsets and follow
        /// rotation applied.
        /// </summary>
        public CameraSnapshot Snap()
        {
            return new CameraSnapshot(m_distance, m_fov, m_latitude, m_longitude, m_heightOffset, m_rightShift, m_followTargetRotation);
        }

        public Handle SetCameraAnimation(AnimationClip clip, float fadeInTime, float fadeOutTime, CameraAnimationPriority priority, bool enableCameraLight = false, float cameraLightIntensity = 1, bool applyCameraLightToBg = false)
        {
            return AnimationScript.SetCameraAnimation(clip, fadeInTime, fadeOutTime, priority, enableCameraLight, cameraLightIntensity, applyCameraLightToBg);
        }

        public Handle SetCameraAnimation(ICameraTarget animationTarget, string targetBoneName, AnimationClip clip,
                                         float targetFollowTime, float fadeInTime, float fadeOutTime,
                                         CameraAnimationPriority priority, bool stopUserControl = false, bool stopBattle = false, bool noDamage = false,
                                         bool stopQuake = false, bool enabledCharacterMark = false, bool enableCharacterSpeechBubble = false, bool eternalEffectEnable = false,
                                         bool changeFog = false, float fogStart = 0, float fogEnd = 0, bool hideWeatherEffect = false, CameraAnimationCasting casting = CameraAnimationCasting.All, 
                                         bool enableCameraLight = false, float cameraLightIntensity = 1, bool applyCameraLightToBg = false)
        {
            Handle handle = AnimationScript.SetCameraAnimation(animationTarget, targetBoneName, clip, 
                                                               targetFollowTime, fadeInTime, fadeOutTime, 
                                                               priority, stopUserControl, stopBattle, noDamage, 
                                                               stopQuake, enabledCharacterMark, enableCharacterSpeechBubble, eternalEffectEnable,
                                                               changeFog, fogStart, fogEnd, hideWeatherEffect, casting, 
                                                               enableCameraLight, cameraLightIntensity, applyCameraLightToBg);
            // A non-null handle triggers one zero-time pass, so the camera takes on the new
            // animation's placement at once instead of on the next LateUpdate.
            if(handle != null)
            {
                Process(0, 0);
            }

            return handle;
        }

        public void StopCameraAnimation(Handle handle)
        {
            AnimationScript.StopCameraAnimation(handle);
        }

        /// <summary>
        /// Stops the animation script's camera animation without a handle;
        /// StopCameraAnimation(handle) passes the given handle instead.
        /// </summary>
        public void StopCameraAnimation()
        {
            AnimationScript.StopCameraAnimation();
        }
    }
}
