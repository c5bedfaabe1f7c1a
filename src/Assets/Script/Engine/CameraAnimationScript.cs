/*
 * Plays one camera animation clip at a time and blends the camera's current distance, field of
 * view, angles and offsets between the animated values and an idle pose. SetCameraAnimation loads
 * the clip and sets its priority and fade times; the longer overload can also take engine locks,
 * swap the camera target, filter casting and override fog. Each unpaused LateUpdate runs
 * UpdateFunc, which advances the idle updater, detects the end of the clip and lerps the current
 * values by FadeFactor. When the clip ends or StopCameraAnimation is called, ToIdle restores the
 * saved target, fog, casting and light through ReturnTarget and starts the fade-out. The
 * user-control, battle and no-damage locks are released later, after a tenth of the fade-out time,
 * counted down in UpdateUndoHalt.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Assets.Script.Engine
{
	/// <summary>
	/// Needs a CameraScript on the same GameObject, because Awake reads it with GetComponent and
	/// does not check the result.
	/// </summary>
	public class CameraAnimationScript : MonoBehaviour
	{
		//fade用変数
		private float m_fadeTime;
		/// <summary>
		/// Length of the fade now running. It is fadeInTime while a clip plays and m_fadeOutTime
		/// after ToIdle, and m_fadeTime is clamped to it.
		/// </summary>
		private float m_fadeTimeLimit;
		/// <summary>
		/// Kept from the last SetCameraAnimation call. It sets the target blend time and the
		/// lock-release delay in ReturnTarget, and the fade length in ToIdle.
		/// </summary>
		private float m_fadeOutTime;
		
		/// <summary>
		/// A request with a lower priority than this is rejected, and an equal priority replaces
		/// the clip. ToIdle resets it to None.
		/// </summary>
		private CameraAnimationPriority m_currentPriority;

		private CameraScript m_cameraScript;
		
		private CameraIdleUpdater m_idleUpdater;

		//再生やステート
		private Animation m_animationComponent;
		
		//カメラアニメ中に各種操作を受け付けなくするハンドル類
		private bool m_reserveUndoHalt; //解除予約
		/// <summary>
		/// Seconds left before UndoHalt runs. It only counts down while m_reserveUndoHalt is set.
		/// </summary>
		private float m_undoHaltRemainTime; //解除までの残り

		private ICameraTarget m_animationTarget;
		private CameraAnimationCasting m_casting;

		/// <summary>
		/// The first three handles are released by UndoHalt after the delay; the rest are released
		/// at once in ReturnTarget.
		/// </summary>
		private Handle m_userControlHaltHandle;
		private Handle m_battleHaltHandle;
		private Handle m_noDamageHandle;
		private Handle m_hideCharacterMarkHandle;
		private Handle m_hideCharacterSpeechBubbleHandle;
		private Handle m_stopQuakeHandle;
		private Handle m_indicatorHideHandle;

		//戻り先ターゲット
		private ICameraTarget m_returnTarget;
		/// <summary>
		/// Bone passed back to SetTarget with m_returnTarget when the camera returns to it.
		/// </summary>
		private string m_returnTargetBoneName;
		
		//フォグをカメラアニメで変えるか
		private bool m_changeFog;
		/// <summary>
		/// Overwritten on every call of the longer overload, but written back to RenderSettings
		/// only when m_changeFog is set.
		/// </summary>
		private float m_fogStartBackup;
		private float m_fogEndBackup;
		
		//カメラアニメ時の照明
		private Light m_cameraLight;

		//カメラアニメ用
		private string m_clipName;
		
		//アニメハンドル
		private Handle m_cameraAnimationHandle;

		/// <summary>
		/// True after Awake and ToIdle; false from the moment a clip starts playing.
		/// </summary>
		public bool NowPlayingIdle { get; private set; }
		
		//Animationの値と、Idle用のCurrent値の内分比を返す(0に近いほどIdle優先。1に近いほどAnimation優先)
		public float SpringFactor
		{
			// Example: with a fade length of 2 and a fade time of 0.5, FadeFactor is 0.25, so this
			// returns 0.25 in idle and 0.75 while animating.
			get
			{
				if (NowPlayingIdle)
				{
					return this.FadeFactor;
				}
				else
				{
					return 1 - this.FadeFactor;
				}
			}
		}

		public float OriginalRotationY	// ICameraInputDirector.OriginalRotationYの返却用
		{
			get
			{
				// Reads the longitude of the idle updater's current pose, not the camera's blended
				// longitude.
				return m_idleUpdater.Current.Longitude;
			}
		}


		void Awake()
		{
			// The idle updater keeps this CameraScript and drives its values in UpdateFunc.
			m_cameraScript = GetComponent<CameraScript>();
			m_idleUpdater = new CameraIdleUpdater(m_cameraScript);

			//アニメーションコンポーネント
			m_animationComponent = GetComponent<Animation>();
            if (m_animationComponent == null)
            {
                // An Animation component is added when none exists, so m_animationComponent is
                // never null after Awake.
                m_animationComponent = this.gameObject.AddComponent<Animation>();
            }
			// Stopping and clearing here means no clip on the prefab starts playing before
			// SetCameraAnimation is called.
			m_animationComponent.Stop();

			this.ClearClips();
			
			//変数の初期化
			NowPlayingIdle = true;
		}

		//クリップ配列をクリアする
		private void ClearClips()
		{
			// The default clip is cleared first so that it does not point at a clip that is
			// removed below.
			m_animationComponent.clip = null;
			// Names are collected first and removed in a second loop, so the states being
			// enumerated are not changed during the enumeration.
			List<string> clipNameList = new List<string>();
			foreach (AnimationState state in m_animationComponent)
			{
				clipNameList.Add( state.clip.name );
			}
			foreach (string clipName in clipNameList)
			{
				m_animationComponent.RemoveClip(clipName);
			}
		}
		
		/// <summary>
		/// Returns null when the clip is null or has lower priority. Otherwise it drops the
		/// previous clip, restores any saved target, releases pending locks at once, restarts the
		/// fade-in from zero, plays the clip and returns a new handle.
		/// </summary>
		public Handle SetCameraAnimation(AnimationClip originalClip, float fadeInTime, float fadeOutTime, CameraAnimationPriority priority, bool enableCameraLight, float cameraLightIntensity, bool applyCameraLightToBg)
		{
			if ( originalClip == null)
			{
				return null;
			}
			if ( m_currentPriority > priority)
			{
				return null;
			}
			
			//以前のカメラアニメがあったら削除
			if (m_clipName != null)
			{
				// The old clip is removed by name before the new one is added, so at most one clip
				// stays registered.
				m_animationComponent.RemoveClip( m_clipName );
			}

			m_clipName = originalClip.name;
			
			//戻り先ターゲットが登録されていたら削除
			ReturnTarget();
			
			m_animationComponent.AddClip(originalClip, m_clipName);
			
			//Undoハンドルの解除処理をキャンセル
			ResetUndoHalt();
			
			//fade関連
			m_fadeTimeLimit = fadeInTime;
			m_fadeOutTime = fadeOutTime;
			// With a fadeInTime of 0, FadeFactor is already 1, so the camera jumps straight to the
			// animated values.
			m_fadeTime = 0;
			m_currentPriority = priority;
			
			//再生
			m_animationComponent.Play(m_clipName);

			// From here the fade factor blends toward the animated values instead of the idle
			// pose.
			NowPlayingIdle = false;
			
			
			//カメラライトの設定
			Util.CreateCameraLight( enableCameraLight, cameraLightIntensity, applyCameraLightToBg, ref m_cameraLight, m_cameraScript.transform );
		
			//アニメハンドル
			m_cameraAnimationHandle = new Handle();
			
			// A new handle each call means a handle from an earlier clip no longer matches in
			// StopCameraAnimation(Handle).
			return m_cameraAnimationHandle;
		}
		
		/// <summary>
		/// Runs the shorter overload first; if that rejects the clip, nothing below changes any
		/// state.
		/// </summary>
		public Handle SetCameraAnimation(ICameraTarget animationTarget, string targetBoneName, AnimationClip originalClip, float targetFollowTime, float fadeInTime, float fadeOutTime, CameraAnimationPriority priority, bool stopUserControl, bool stopBattle, bool noDamage, bool stopQuake, bool enabledCharacterMark, bool enableCharacterSpeechBubble, bool eternalEffectEnable, bool changeFog, float fogStart, float fogEnd, bool hideWeather, CameraAnimationCasting casting, bool enableCameraLight, float cameraLightIntensity, bool applyCameraLightToBg)
		{
			// The base call has already run ReturnTarget and ResetUndoHalt, so the earlier target
			// and locks are released before new ones are taken.
			Handle handle = SetCameraAnimation(originalClip, fadeInTime, fadeOutTime, priority, enableCameraLight, cameraLightIntensity, applyCameraLightToBg);
			if (handle == null)
			{
				return null;
			}
			
			//対象格納
			m_animationTarget = animationTarget;
			m_casting = casting;
			
			//各種処理停止Handle
			//セットしたカメラアニメが終わったら解除処理を始める
			m_userControlHaltHandle = null;
			m_battleHaltHandle = null;
			m_noDamageHandle = null;
			m_hideCharacterMarkHandle = null;
			m_hideCharacterSpeechBubbleHandle = null;
			m_stopQuakeHandle = null;
			m_indicatorHideHandle = null;
			if (stopUserControl)
			{
				m_userControlHaltHandle = Engine.Instance.UserControlHalt.LockHalt();
			}
			if (stopBattle)
			{
				m_battleHaltHandle = Engine.Instance.BattleHalt.LockHalt();
			}
			if (noDamage)
			{
				m_noDamageHandle = Engine.Instance.NoDamage.LockHalt();
			}
			// The mark and bubble flags are inverted: a false "enabled" value takes a hide lock.
			if (!enabledCharacterMark)
			{
				m_hideCharacterMarkHandle = Engine.Instance.HideCharacterMark.LockHalt();
			}
			if (!enableCharacterSpeechBubble)
			{
				m_hideCharacterSpeechBubbleHandle = Engine.Instance.HideCharacterSpeechBubble.LockHalt();
			}
			if (stopQuake)
			{
				m_stopQuakeHandle = m_cameraScript.StopQuake.LockHalt();
			}
			// The move indicator is hidden whenever a combat HUD scene exists, whatever the flags
			// say.
			if (Engine.Instance.UIContainer.CombatHUDScene != null)
			{
				m_indicatorHideHandle = Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.LockHide();
			}
			
			//もとのターゲットを格納
			m_returnTarget = m_cameraScript.GetCurrentTarget();
			m_returnTargetBoneName = m_cameraScript.GetCurrentTargetBoneName();
			
			//カメラ入力ディレクタターゲット変更
			m_cameraScript.SetTarget(m_animationTarget, true, targetBoneName, fadeInTime, targetFollowTime);
			
			//キャスティング設定
			Engine.Instance.CreatureRepository.FilterCasting(casting, eternalEffectEnable, m_animationTarget.GetTarget());
			if (casting == CameraAnimationCasting.OnlyLeadingActor)
			{
				if (!CameraTarget.IsNull(m_animationTarget))
				{
					// This is paired with the OnePixelLight reset in ReturnTarget.
					m_animationTarget.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.ManyPixelLight);
				}
			}
			
			//フォグをターゲットに合わせて変更するかどうか
			m_changeFog = changeFog;
			//初期フォグのバックアップ
			m_fogStartBackup = RenderSettings.fogStartDistance;
			m_fogEndBackup = RenderSettings.fogEndDistance;
			if (m_changeFog)
			{
				//フォグの入れ替え
				RenderSettings.fogStartDistance = fogStart;
				RenderSettings.fogEndDistance = fogEnd;
			}
			
			Engine.Instance.HideWeatherEffect = hideWeather;
			
			// Applies the first blend at once without advancing the fade: with a fadeInTime above
			// 0, FadeFactor is 0 and the current values stay put.
			UpdateFunc(0);
			
			return handle;
		}
		
		//==================================================================================================
		/*! @brief		戻り先ターゲットを戻すメソッド
		 *  @return		None
		 *  @parameter		None
		 */
		//==================================================================================================
		private void ReturnTarget()
		{
			// Nothing is restored when no target was saved, as happens after a call to the shorter
			// overload only.
			if (m_returnTarget == null)
			{
				return;
			}
			
			//カメラ入力ディレクタターゲット変更
			Engine.Instance.Camera.SetTarget(m_returnTarget, false, m_returnTargetBoneName, m_fadeOutTime, -1);
			
			// Cleared early so that a second call during the same return does nothing.
			m_returnTarget = null;
			
			//Undoハンドルの解除フレーム取得
			ReserveUndoHalt(m_fadeOutTime * 0.1f);
			if (m_undoHaltRemainTime == 0)
			{
				//Undoハンドルの解除
				ResetUndoHalt();
			}
			
			//Indicator
			if (m_indicatorHideHandle != null)
			{
				Engine.Instance.UIContainer.CombatHUDScene.MoveIndicatorInstance.UnlockHide(m_indicatorHideHandle);
				m_indicatorHideHandle = null;
			}
			
			//ハンドル類が格納されていれば解除 (解除タイミングはカメラアニメが終了するタイミングで行われる)
			if (m_stopQuakeHandle != null)
			{
				m_cameraScript.StopQuake.UnlockHalt(m_stopQuakeHandle);
			}
			if (m_hideCharacterMarkHandle != null)
			{
				Engine.Instance.HideCharacterMark.UnlockHalt(m_hideCharacterMarkHandle);
			}
			if (m_hideCharacterSpeechBubbleHandle != null)
			{
				Engine.Instance.HideCharacterSpeechBubble.UnlockHalt(m_hideCharacterSpeechBubbleHandle);
			}
			
			//キャスティング設定戻し
			Engine.Instance.CreatureRepository.FilterCasting(CameraAnimationCasting.All, true, null);
			
			if (m_casting == CameraAnimationCasting.OnlyLeadingActor)
			{
				if (!CameraTarget.IsNull(m_animationTarget))
				{
					m_animationTarget.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.OnePixelLight);
				}
			}
			
			//ハンドルの初期化
			m_stopQuakeHandle = null;
			m_hideCharacterMarkHandle = null;
			m_hideCharacterSpeechBubbleHandle = null;
			
			//フォグの戻し
			if (m_changeFog)
			{
				RenderSettings.fogStartDistance = m_fogStartBackup;
				RenderSettings.fogEndDistance = m_fogEndBackup;
			}
			// Weather effects are shown again even if this animation never hid them.
			Engine.Instance.HideWeatherEffect = false;
		
			//カメラライトの破棄
			Util.DestroyCameraLight( ref m_cameraLight );
		}

		//==================================================================================================
		/*! @brief		Undoハンドル解除予約メソッド
		 *  @return		None
		 *  @parameter		解除までの時間
		 */
		//==================================================================================================
		private void ReserveUndoHalt(float delay)
		{
			m_reserveUndoHalt = true;
			m_undoHaltRemainTime = delay;
		}
		
		//==================================================================================================
		/*! @brief		Undoハンドル解除予約初期化メソッド
		 *  @return		None
		 *  @parameter		None
		 */
		//==================================================================================================
		private void ResetUndoHalt()
		{
			// The locks are released before the reservation flags are cleared.
			UndoHalt();
			
			m_reserveUndoHalt = false;
			m_undoHaltRemainTime = 0;
		}
		
		//==================================================================================================
		/*! @brief		Undoハンドル解除タイミング計算メソッド
		 *  @return		None
		 *  @parameter		None
		 */
		//==================================================================================================
		private void UpdateUndoHalt()
		{
			if (!m_reserveUndoHalt)
			{
				return;
			}
			
			// Example: 0.15 remaining with a delta of 0.1 leaves 0.05; the next frame goes below 0
			// and releases the locks.
			m_undoHaltRemainTime -= Engine.Instance.DeltaTime;
			if (m_undoHaltRemainTime <= 0)
			{
				ResetUndoHalt();
			}
		}
		
		//==================================================================================================
		/*! @brief		Undoハンドル解除メソッド
		 *  @return		None
		 *  @parameter		None
		 */
		//==================================================================================================
		private void UndoHalt()
		{
			//ハンドル類が格納されていれば解除
			if (m_userControlHaltHandle != null)
			{
				Engine.Instance.UserControlHalt.UnlockHalt(m_userControlHaltHandle);
			}
			if (m_battleHaltHandle != null)
			{
				Engine.Instance.BattleHalt.UnlockHalt(m_battleHaltHandle);
			}
			if (m_noDamageHandle != null)
			{
				Engine.Instance.NoDamage.UnlockHalt(m_noDamageHandle);
			}
			
			//ハンドルの初期化
			m_userControlHaltHandle = null;
			m_battleHaltHandle = null;
			m_noDamageHandle = null;
		}
		
		//==================================================================================================
		/*! @brief		カメラアニメ停止メソッド
		 *  @return		None
		 *  @parameter		アニメの再生が終わったかの判定に使うアニメハンドル
		 */
		//==================================================================================================
		public void StopCameraAnimation(Handle handle)
		{
			//アニメハンドルが一致しなければ処理を抜ける
			if (m_cameraAnimationHandle != handle)
			{
				// A handle from a replaced clip is ignored, so a stale caller cannot stop a newer
				// animation.
				return;
			}
			
			//アニメデータが格納されていないなら処理を抜ける
			if (string.IsNullOrEmpty(m_clipName))
			{
				return;
			}
			
			//設定しているカメラアニメを消失させ、Idle状態に遷移させる
			if (m_animationComponent.GetClip(m_clipName) == null)
			{
				// When the clip is no longer registered, ToIdle is skipped.
				return;
			}
			
			if (m_animationComponent.IsPlaying(m_clipName))
			{
				// Stop() without a name stops every state of the component, not only this clip.
				this.m_animationComponent.Stop();
			}
			m_animationComponent.RemoveClip(m_clipName);
			m_clipName = null;
			this.ToIdle();
		}
		
		//==================================================================================================
		/*! @brief		カメラアニメ停止メソッド
		 *  @return		None
		 *  @parameter		None
		 */
		//==================================================================================================
		public void StopCameraAnimation()
		{
			//アニメデータが格納されていないなら処理を抜ける
			if (string.IsNullOrEmpty(m_clipName))
			{
				return;
			}
			
			//設定しているカメラアニメを消失させ、Idle状態に遷移させる
			if (m_animationComponent.GetClip(m_clipName) == null)
			{
				return;
			}
			
			// Same steps as the handle version, but without the handle check, so it stops any
			// current clip.
			if (m_animationComponent.IsPlaying(m_clipName))
			{
				m_animationComponent.Stop();
			}
			m_animationComponent.RemoveClip(m_clipName);
			m_clipName = null;
			ToIdle();
		}

		/// <summary>
		/// Idle状態を初期化を行います
		/// Idle状態の目標ごと変更するときなどに使う
		/// </summary>
		public void InitIdle(float distance, float fov, float latitude, float longitude, float heightOffset, float widthOffset, bool followTargetRotation)
		{
			// Resets the idle pose outright, while SetIdle below targets a new pose over
			// interplolateTime.
			m_idleUpdater.InitIdle(distance, fov, latitude, longitude, heightOffset, widthOffset, followTargetRotation);
		}

		public void SetIdle(float distance, float fov, float latitude, float longitude, float heightOffset, float widthOffset, bool followTargetRotation, float interplolateTime = 0)
		{
			m_idleUpdater.SetTargetIdle(distance, fov, latitude, longitude, heightOffset, widthOffset, followTargetRotation, interplolateTime);
		}
		
		//==================================================================================================
		/*! @brief		Idle状態に戻すメソッド
		 *  @return		None
		 *  @parameter		None
		 */
		//==================================================================================================
		private void ToIdle()
		{
			//戻り先ターゲットが格納されていたら戻す
			ReturnTarget();

			//fade関連を初期化
			m_fadeTimeLimit = m_fadeOutTime;
			// The fade restarts from zero with the fade-out length, so FadeFactor rises from 0
			// back toward 1.
			m_fadeTime = 0;
			
			//オフセット値をリセット(時間で遷移させるにはまず初期化)
			m_cameraScript.DistanceTracingOffset = 0;
			// The offsets are zeroed first so that idle blending starts from a known base.
			m_cameraScript.FovTracingOffset = 0;
			m_cameraScript.m_longitudeOffset = 0;
			
			// Lets the idle updater apply its current pose before the idle flag is set.
			m_idleUpdater.ApplyCurrentIdle();

			//再生に使っていたものをすべてリセット
			NowPlayingIdle = true;
			
			//Priority初期化
			m_currentPriority = CameraAnimationPriority.None;
		}
		
		private void LateUpdate()
		{
			// Runs in LateUpdate, so the Animation component has already written this frame's
			// animated values.
			UpdateFunc (Engine.Instance.DeltaTime);
		}

		private void UpdateFunc( float deltaTime )
		{
			//ポーズ中は更新しない
			if (Engine.Instance.IsPaused)
			{
				// While paused, the fade time, lock countdown and end check all freeze.
				return;
			}
			
			// The end check runs before the fade time advances, so a clip ending this frame resets
			// the fade and this frame's delta counts toward the fade-out.
			UpdateUndoHalt();

			m_idleUpdater.Update(NowPlayingIdle);
			
			//アニメーションが終わっているかどうかをチェック
			CheckAnimationEnd();

			//フェードタイムを更新し、limitまでクランプする
			m_fadeTime = Mathf.Clamp(m_fadeTime + deltaTime, 0, m_fadeTimeLimit);

			//fadeを使って現在のcurrent値を更新
			float distance = m_cameraScript.Distance;
			float fov = m_cameraScript.Fov;
			if (NowPlayingIdle)
			{
				// Zoom and tracing offsets are added only in idle, so the animation's own distance
				// and fov are used unchanged.
				distance += m_cameraScript.DistanceTracingOffset +  m_cameraScript.ZoomDistanceOffset + m_cameraScript.RideZoomDistanceOffset;
				fov += m_cameraScript.FovTracingOffset + m_cameraScript.ZoomFovOffset + m_cameraScript.RideZoomFovOffset;
			}
			// Each frame lerps from the current value toward the target by FadeFactor. With a 1 s
			// fade, after 0.25 s the value moves a quarter of the remaining gap, and it reaches
			// the target once the factor is 1.
			m_cameraScript.CurrentDistance = Fade(m_cameraScript.CurrentDistance, distance);
			m_cameraScript.CurrentFov = Fade(m_cameraScript.CurrentFov, fov);
			// LerpAngle takes the shorter way around 360 degrees; for example, 350 to 10 passes
			// through 0.
			m_cameraScript.CurrentLatitude = FadeAngle (m_cameraScript.CurrentLatitude, m_cameraScript.m_latitude);
			float longitude = m_cameraScript.m_longitude + m_cameraScript.m_longitudeOffset + m_cameraScript.LongitudeForFollowTarget;
			m_cameraScript.CurrentLongitude = FadeAngle (m_cameraScript.CurrentLongitude, longitude);
			m_cameraScript.CurrentHeightOffset = Fade (m_cameraScript.CurrentHeightOffset, m_cameraScript.m_heightOffset);
			m_cameraScript.CurrentRightShift = Fade (m_cameraScript.CurrentRightShift, m_cameraScript.m_rightShift);
			
		}
		
		private float Fade(float currentValue, float targetValue)
		{
			return Mathf.Lerp(currentValue, targetValue, this.FadeFactor);
		}
		
		private float FadeAngle(float currentAngle, float targetAngle)
		{
			return Mathf.LerpAngle(currentAngle, targetAngle, this.FadeFactor);
		}
		
		private float FadeFactor
		{
			get
			{
				// Example: a limit of 2 and a time of 0.5 gives 0.25. A limit of 0 gives 1,
				// because the clamp keeps the time at 0, which is already at least the limit.
				if (m_fadeTime >= m_fadeTimeLimit)
				{
					return 1;
				}
				else if (m_fadeTimeLimit == 0)
				{
					return 1;
				}
				else if (m_fadeTime == 0)
				{
					return 0;
				}
				else
				{
					return m_fadeTime / m_fadeTimeLimit;
				}
			}
		}
		
		/// <summary>
		/// True only when idle and fully faded in, so the camera sits exactly on the idle pose.
		/// </summary>
		public bool IsIdleTarget
		{
			get
			{
				//Idle状態で、完全にそちらに寄った場合
				if (NowPlayingIdle && FadeFactor == 1)
				{
					return true;
				}
				
				return false;
			}
		}
		
		//アニメーションが終わっているかどうかをチェックして、Idle状態に変更
		private void CheckAnimationEnd()
		{
			//クリップが再生されているかどうか
			if (m_animationComponent.GetClip(m_clipName) != null && !m_animationComponent.IsPlaying(m_clipName))
			{
				// A clip that is still registered but no longer playing has finished; it is
				// removed and ToIdle starts the return.
				m_animationComponent.RemoveClip(m_clipName);
				m_clipName = null;
				ToIdle();
			}
		}
	}
}
