using UnityEngine;

namespace Assets.Script.Engine
{
    /// <summary>
    /// Camera contract covering position, targeting, quake, zoom, idle framing, slow motion and
    /// animation playback.
    /// </summary>
    public interface ICameraScript
    {
        /// <summary>
        /// 카메라의 월드좌표.
        /// </summary>
        Vector3 Position { get; set; }
        /// <summary>
        /// 카메라의 월드좌표.
        /// </summary>
        Quaternion Rotation { get; set; }
        /// <summary>
        /// 카메라의 위치를 다시 계산 해야 하는지 확인하여, 다시 계산한다 (현재 바로 위치 계산하지는 않음)
        /// </summary>
        bool HasToResetPosition { get; set; }
        UserControlHalt StopQuake { get; }

        /// <summary>
        /// 퀘이크 해준다.
        /// </summary>
        void Quake(CreatureType creatureType);
        /// <summary>
        /// Quake can be driven by creature type or by an attack table entry; QuakeAndFlashForKill
        /// takes no arguments.
        /// </summary>
        void Quake(AttackTable.CameraQuake cameraQuake);
        void QuakeAndFlashForKill();

        /// <summary>
        /// 메인 뷰 포트 위에, 주어진 색을 ALPHA BLEND 하여 보여준다.
        /// </summary>
        /// <param name="color">색</param>
        void ColorOverlay(Color color, bool enable);

        /// <summary>
        /// By default the bone name is empty, interpolation time is 0 and follow time is -1.
        /// </summary>
        void SetTarget(ICameraTarget target, bool strongCameraTarget, string targetBone = "", float interpolationTime = 0, float targetFollowTime = -1);
        ICameraTarget GetCurrentTarget();
        string GetCurrentTargetBoneName();

        /// <summary>
        /// 월드좌표에 대한 ViewPort, 이 좌표 지점에 대한 Viewport (0,0)에서(1,1)의 상대좌표.
        /// </summary>
        Vector3 WorldToViewportPoint(Vector3 position);
        bool IsInScreen(Vector3 worldPos);
        /// <summary>
        /// Both reverse calculations take a world point and return a float.
        /// </summary>
        float ReverseCalculateFov(Vector3 worldPos);
        float ReverseCalculateDistanceOffset(Vector3 worldPos);

        void Enable(bool isEnable);
        bool IsEnable { get; }

        /// <summary>
        /// 스프링 연산이 돌고 도달 했을 위치.
        /// </summary>
        Vector3 SpringTargetPosition { get; }

        AudioListenerType CurrentAudioListenerType { get; set; }
        AudioListener CurrentAudioListener { get; }
        /// <summary>
        /// Logitude is read-only here; longitude is set through SetIdle or InitIdle.
        /// </summary>
        float Logitude { get; }
        /// <summary>
        /// Slow takes a delay, a rate, a duration and a fade-out time; EndSlow takes no arguments.
        /// </summary>
        void Slow(float delay, float rate, float time, float fadeOutTime);
        void EndSlow();

        /// <summary>
        /// OriginalRotationY is separate from GetRotationY, which returns the value stored for the
        /// update step.
        /// </summary>
        float OriginalRotationY { get; }
        /// <summary>
        /// camera 스프링및 오차보정 기능이 많아서
        /// camera update에서 사용될 값인 position, rotation을 사용하면
        /// 오차가 발생해서 따로 보관해둔 값을 직접 사용 하도록 했습니다.
        /// <seealso cref="GameCameraScript.roundedY" />
        /// 정확한 사용처 - character Script handleOutOfCurve(), tryMovementCullByCameraAngle()
        /// </summary>
        float GetRotationY();

        /// <summary>
        /// Each of Fov and Distance has a settable tracing offset and a read-only zoom offset.
        /// </summary>
        float Fov { get; }
        float FovTracingOffset { get; set; }
        float ZoomFovOffset { get; }
        float Distance { get; }
        float DistanceTracingOffset { get; set; }
        float ZoomDistanceOffset { get; }
        /// <summary>
        /// SetZoom and SetRideZoom take the same three arguments but are toggled by separate flags,
        /// ZoomIn and RideZoom.
        /// </summary>
        void SetZoom(float distOffset, float fovOffset, float zoomSpeed);
        bool ZoomIn { get; set; }
        /// <summary>
        /// Ride 중을 위한 Zoom 처리
        /// </summary>
        /// <param name="distOffset">거리</param>
        /// <param name="fovOffset">FOV</param>
        /// <param name="zoomSpeed">ZOOM IN 스피드</param>
        void SetRideZoom(float distOffset, float fovOffset, float zoomSpeed);
        bool RideZoom { get; set; }

        /// <summary>
        /// UI Camara에서 FOV 설정이 필요할 경우 GameCameraScript의 UpdateFov를 호출 해야 하므로
        /// CurrentFOV를 설정하는 용도로만 사용해 주기 바람.
        /// 패치 서버에서 카메라 조작이 필요하여 개발 하였으며
        /// UI Camara FOV를 설정 하기 위하여 해당 함수가 아닌 UpdateFOV를 호출 하다 보니 UI Camera FOV 설정 후
        /// GameCameraScipt의 Update 함수에서 덮어씌어 지는 문제점이 발생하여 수정.
        /// </summary>
        /// <param name="fieldOfView">fov</param>
        void SetCurrentFov(float fieldOfView);
        /// <summary>
        /// Both values are out parameters, so both are always assigned when the call returns.
        /// </summary>
        void GetCurrentDistanceAndFov(out float distance, out float fov);
        CameraSnapshot Snap();

        /// <summary>
        /// SetIdle has a change time that defaults to 0; InitIdle has none.
        /// </summary>
        void SetIdle(float distance, float fov, float latitude, float longitude, float heightOffset, float widthOffset, bool followTargetRotation, float changeTime = 0);
        void InitIdle(float distance, float fov, float latitude, float longitude, float heightOffset, float widthOffset, bool followTargetRotation);

        void StopCameraAnimation();
        /// <summary>
        /// Stops only the animation that belongs to the given handle; the overload without a handle
        /// takes no argument.
        /// </summary>
        void StopCameraAnimation(Handle handle);
        /// <summary>
        /// Every optional flag defaults to false, the fog range defaults to 0 to 0, and light
        /// intensity defaults to 1.
        /// </summary>
        Handle SetCameraAnimation(ICameraTarget animationTarget, string targetBoneName, AnimationClip clip, float targetFollowTime, float fadeInTime, float fadeOutTime, CameraAnimationPriority priority, bool stopUserControl = false, bool stopBattle = false, bool noDamage = false, bool stopQuake = false, bool enabledCharacterMark = false, bool enableCharacterSpeechBubble = false, bool eternalEffectEnable = false, bool changeFog = false, float fogStart = 0, float fogEnd = 0, bool hideWeatherEffect = false, CameraAnimationCasting casting = CameraAnimationCasting.Default, bool enableCameraLight = false, float cameraLightIntensity = 1, bool applyCameraLightToBg = false);
        /// <summary>
        /// This overload takes no target or bone, only the clip, fades, priority and light options.
        /// </summary>
        Handle SetCameraAnimation(AnimationClip clip, float fadeInTime, float fadeOutTime, CameraAnimationPriority priority, bool enableCameraLight = false, float cameraLightIntensity = 1, bool applyCameraLightToBg = false);

        void ForceUpdate();

        void SetEnemy(ICameraTarget target);
    }
}
