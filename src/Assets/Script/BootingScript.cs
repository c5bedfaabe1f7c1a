/*
 * Runs the boot scene as a chain of IBootingState objects that Update ticks once per frame. A
 * state stays active while its Update returns true; on false the driver calls End, then
 * GetNextState, then Start on the new state, all in the same frame. The normal path loads local
 * data, waits for the logo, checks permission, runs the UDW handshake, loads the asset bundle
 * manifest, checks for and downloads patches, logs in, handles terms, and finally loads the
 * SceneStart bundle and scene. Failures in the UDW, manifest and patch steps lead to
 * MessageAndRestart, which reloads SceneBooting and parks the machine in LoopState. States share
 * data through the owner's m_ui, the static Options, Config, LocalDataContainer and Engine
 * members, and the static WaitPermissionState.innerState that OnResponsePermission writes.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using Assets.Script.Engine;
using Assets.Script.Service;
using ServerLibrary.Packets;


using Assets.Script;
using System.Collections.Generic;

namespace Assets.Script
{
    /// <summary>
    /// Unity component that hosts the boot state machine; its public fields are set in the
    /// inspector, and Escape opens a quit prompt on top of whichever state is active.
    /// </summary>
    public class BootingScript : MonoBehaviour
    {
        /// <summary>
        /// Found under m_uiRoot in Start; each state draws its dialogs, progress text, webview
        /// frame and login buttons through it.
        /// </summary>
        BootingSceneUI m_ui;
        public GameObject m_uiRoot;

        /// <summary>
        /// Current state; null until Start creates EntryState, and Update does nothing while it is
        /// null.
        /// </summary>
        IBootingState m_state = null;

        /// <summary>
        /// Read once by SystemMessage.Load in Start and then dropped, so it is null for the rest of
        /// the component's life.
        /// </summary>
        public TextAsset m_systemMessageTable;

        /// <summary>
        /// Static, so it survives a reload of SceneBooting: after MessageAndRestart or RestartState
        /// the movie is not played again in the same process.
        /// </summary>
        static bool m_googleLogoPlayed = false;

        /// <summary>
        /// Only the most recent quit prompt is tracked; a second Escape that opens another prompt
        /// overwrites this reference.
        /// </summary>
        NormalDialog m_quitDialog;

        void Start()
        {
            // Must come first, because every state and dialog later fetches its text through
            // SystemMessage.Get.
            SystemMessage.Load(m_systemMessageTable);
            m_systemMessageTable = null;
            // Destroys leftover AudioObjects, flushes cached assets and recreates the Engine, so a
            // reload of this scene starts from a fresh engine.
            ClearForStart();
            name = "BootingScript";

            AnalyticsSingleton.TryCreate();

            // 유저 설치했음 이벤트 보내기
            WebEvent.SendCrossPromotionComplete(StaticMonoBehaviour.Instance, 0L, WebEvent.CrossPromotionMissionId.Install);

            AndroidKeyboardManager.Install();
            AndroidKeyboard.AdditionalOptions.fullScreen = false;
            AndroidKeyboard.AdditionalOptions.noSuggestions = false;

            // Looked up before any state starts, since the states dereference m_ui in Start or
            // Update without null checks.
            m_ui = m_uiRoot.GetComponentInChildren<BootingSceneUI>();
            // Keeps the screen awake for the whole boot, including long patch downloads.
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

            // Guarded by the static flag so the movie plays at most once per process.
            if (m_googleLogoPlayed == false)
            {
                // The returned value is not used; boot continues regardless of how playback went.
                var resultPlayFullScreenMovie = Handheld.PlayFullScreenMovie(
                                                                                "google.mp4"
                                                                                , Color.black
                                                                                , FullScreenMovieControlMode.Hidden
                                                                                , FullScreenMovieScalingMode.AspectFill
                                                                            );
                m_googleLogoPlayed = true;
            }
            WebEvent.CheckInfoNotiBoard(this, false);


            // EntryState has no wait of its own, so the first Update already moves on to
            // WaitLogoState.
            m_state = new EntryState();
            m_state.Start(this);
        }

        void OnApplicationQuit()
        {
            // Cleanup can destroy the engine and set Instance to null, so the check avoids calling
            // into a missing engine.
            if (Engine.Engine.Instance != null)
            {
                Engine.Engine.Instance.ApplicationQuit();
            }
        }

        /// <summary>
        /// Formats a byte count for progress text with "F" (two decimals under most cultures).
        /// Example: 1536 is above 1024 but not above 1048576, giving 1.5 and "1.50KB"; 1024 itself
        /// is not above 1024 and gives "1024Bytes".
        /// </summary>
        public static string GetBytesString(long byteCount)
        {
            // Strictly greater than, so exactly 1048576 bytes falls to the KB branch and prints
            // "1024.00KB".
            if (byteCount > 1024 * 1024) return (byteCount / (1024d * 1024.0)).ToString("F") + "MB";
            if (byteCount > 1024) return (byteCount / 1024d).ToString("F") + "KB";
            return byteCount + "Bytes";
        }

        /// <summary>
        /// Resets scene-wide leftovers before the state machine starts: audio objects first, then
        /// the asset heap, then a new Engine.
        /// </summary>
        static void ClearForStart()
        {
            // FindObjectsOfType returns only active objects, so inactive AudioObjects are left in
            // place.
            var list = FindObjectsOfType<AudioObject>();
            for (int i = 0; i < list.Length; ++i)
            {
                Destroy(list[i].gameObject);
            }


            AssetBundleUtil.FlushAssetsHeap();

            Engine.Engine.ReCreate();
        }

        /// <summary>
        /// Heavier reset used by DownloadPatchState before patching: clears initializer data,
        /// destroys and nulls the Engine, flushes assets and clears the AssetBundleManager core.
        /// </summary>
        static void Cleanup()
        {
            EngineInitializerScript.ClearAll();
            if (Engine.Engine.Instance != null)
            {
                Engine.Engine.Instance.Destroy();
                // Setting Instance to null here is what makes the null checks in OnApplicationQuit
                // and elsewhere meaningful.
                Engine.Engine.Instance = null;
            }
            AssetBundleUtil.FlushAssetsHeap();

            AssetBundleManager.ClearCore();
        }

        /// <summary>
        /// Drives the state machine each frame, then handles the Escape key against whatever state
        /// is current after any transition.
        /// </summary>
        void Update()
        {
            if (m_state == null)
            {
                return;
            }

            // End runs before GetNextState, so a state can change its own fields in End and steer
            // the next state (InitUdwState relies on this). The new state's Update first runs on
            // the next frame.
            if (false == m_state.Update(this))
            {
                m_state.End(this);
                // Every GetNextState shown returns a new object, so m_state is never set back to
                // null here.
                m_state = m_state.GetNextState();
                m_state.Start(this);
            }

            // Checked after the transition, so OnQuitDialogDisplayed goes to the state that is now
            // active.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The quit prompt is built only when DialogManager.PopList returns true; otherwise
                // the key press ends here.
                bool t_popDialogSuccess = DialogManager.PopList();
                if (t_popDialogSuccess)
                {
                    // Confirm is wired to OnQuitConfirmByBackButton, which closes the prompt and
                    // quits.
                    m_quitDialog = m_ui.CreateDialog(
                        0,      // t_nGoods
                        SystemMessage.Get(SystemMessage.Key.Notice),    // t_sTitleMessage
                        SystemMessage.Get(SystemMessage.Key.Quit),      // t_ButtonMessage
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_QuitDialogMessage),   // t_sMessage
                        OnQuitConfirmByBackButton   // t_evt
                        );

                    // Disposal is treated as cancel, so closing the prompt without confirming ends
                    // in OnQuitCancelByBackButton and the state is told it closed.
                    m_quitDialog.OnDispose += OnQuitCancelByBackButton;
                    // The dialog built by CreateDialog has its cancel button switched on here so
                    // the player can back out.
                    m_quitDialog.CancelButton.gameObject.SetActive(true);

                    // TermAgreeState uses this to close its webviews while the prompt is up; the
                    // other states ignore it.
                    m_state.OnQuitDialogDisplayed();
                }
            }
        }

        /// <summary>
        /// Safe to call twice: the null check and reset make a second call a no-op.
        /// </summary>
        private void CloseQuitDialog()
        {
            if (m_quitDialog != null)
            {
                Destroy(m_quitDialog.gameObject);
                m_quitDialog = null;
            }
        }

        /// <summary>
        /// Cancel path: close the prompt, then let the state restore anything it hid in
        /// OnQuitDialogDisplayed.
        /// </summary>
        private void OnQuitCancelByBackButton()
        {
            CloseQuitDialog();
            m_state.OnQuitDialogClosed();
        }

        private void OnQuitConfirmByBackButton()
        {
            CloseQuitDialog();
            UnityEngine.Application.Quit();
        }

        /// <summary>
        /// Receives the result of a permission request as text. bool.Parse accepts "true" or
        /// "false" in any case with surrounding spaces and throws FormatException on anything else.
        /// False sets None, which makes WaitPermissionState show its dialog again on the next
        /// frame.
        /// </summary>
        public void OnResponsePermission(string msg)
        {
            bool result = bool.Parse(msg);
            WaitPermissionState.innerState = result ? WaitPermissionState.InnerState.Granted : WaitPermissionState.InnerState.None;
        }

        /// <summary>
        /// Shows the login buttons and waits for either a platform sign-in result or the guest
        /// choice; it also runs again whenever LoginMobileState finds no authenticated user.
        /// </summary>
        class AuthenticateState : IBootingState
        {
            BootingScript m_owner;

            enum Progress
            {
                WaitTouch,
                WaitAuthenticate,
                AuthenticateSuccess,
                AuthenticateFail,
                GuestMode

            }

            /// <summary>
            /// Starts as WaitTouch in Start; Update keeps the state alive only in WaitTouch and
            /// WaitAuthenticate.
            /// </summary>
            Progress m_progress;

            /// <summary>
            /// PC is only the default; each platform button overwrites it before Authenticate runs.
            /// </summary>
            ServerLibrary.Packets.PlatformID m_loginPlatform = ServerLibrary.Packets.PlatformID.PC;

            public AuthenticateState()
            {
            }

            public void Start(BootingScript owner)
            {
                m_progress = Progress.WaitTouch;

                m_owner = owner;
                m_owner.m_ui.ChangeState(BootingSceneUI.State.LoginGoogle);
                // The guest button is hidden, but its click handler is still wired below.
                m_owner.m_ui.m_guestLoginButton.gameObject.SetActive(false);

                // All four handlers are attached together and each handler clears all four, so
                // only the first click is acted on.
                m_owner.m_ui.OnGoogleButtonClickEvent = OnGoogleButtonClick;
                m_owner.m_ui.OnGamecenterButtonClickEvent = OnGamecenterButtonClick;
                m_owner.m_ui.OnFaceBookButtonClickEvent = OnFacebookButtonClick;
                m_owner.m_ui.OnGuestLoginButtonClickEvent = OnGuestLoginButtonClick;
            }

            void OnGoogleButtonClick()
            {
                // Unhooking every button before authenticating stops a second tap from starting a
                // second sign-in.
                m_owner.m_ui.OnGoogleButtonClickEvent = null;
                m_owner.m_ui.OnGamecenterButtonClickEvent = null;
                m_owner.m_ui.OnFaceBookButtonClickEvent = null;
                m_owner.m_ui.OnGuestLoginButtonClickEvent = null;

                // Chosen before Authenticate, which passes this value to the social platform.
                m_loginPlatform = ServerLibrary.Packets.PlatformID.GOOGLE;
                Authenticate();
            }

            void OnGamecenterButtonClick()
            {
                m_owner.m_ui.OnGoogleButtonClickEvent = null;
                m_owner.m_ui.OnGamecenterButtonClickEvent = null;
                m_owner.m_ui.OnFaceBookButtonClickEvent = null;
                m_owner.m_ui.OnGuestLoginButtonClickEvent = null;

                m_loginPlatform = ServerLibrary.Packets.PlatformID.GAMECENTER_IOS;
                Authenticate();
            }

            void OnFacebookButtonClick()
            {
                m_owner.m_ui.OnGoogleButtonClickEvent = null;
                m_owner.m_ui.OnGamecenterButtonClickEvent = null;
                m_owner.m_ui.OnFaceBookButtonClickEvent = null;
                m_owner.m_ui.OnGuestLoginButtonClickEvent = null;

                m_loginPlatform = ServerLibrary.Packets.PlatformID.FACEBOOK;
                Authenticate();
            }

            /// <summary>
            /// The guest path skips Authenticate entirely; setting GuestMode ends Update and
            /// GetNextState sends it to CheckTermState.
            /// </summary>
            void OnGuestLoginButtonClick()
            {
                // Global flag read by other parts of the game; this state does not store a guest
                // token.
                Engine.Engine.GuestLoginMode = true;
                m_progress = Progress.GuestMode;

                m_owner.m_ui.OnGoogleButtonClickEvent = null;
                m_owner.m_ui.OnGamecenterButtonClickEvent = null;
                m_owner.m_ui.OnFaceBookButtonClickEvent = null;
                m_owner.m_ui.OnGuestLoginButtonClickEvent = null;
            }

            /// <summary>
            /// Progress is set before calling Authenticate, so a callback that fires inside that
            /// call is not overwritten with WaitAuthenticate afterwards.
            /// </summary>
            void Authenticate()
            {
                m_progress = Progress.WaitAuthenticate;
                SocialPlatform.SocialPlatform.Instance.Authenticate(m_loginPlatform, this.OnAuthenticateResult);
                // Clears the login buttons from the screen while the platform sign-in runs.
                m_owner.m_ui.ChangeState(BootingSceneUI.State.Empty);
            }
            /// <summary>
            /// Either outcome ends Update on the next frame; both go on to LoginMobileState.
            /// </summary>
            void OnAuthenticateResult(bool success)
            {
                m_progress = success ? Progress.AuthenticateSuccess : Progress.AuthenticateFail;
            }

            public void End(BootingScript owner)
            {
            }

            /// <summary>
            /// True while waiting for a tap or for the sign-in callback; any other progress value
            /// ends the state.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                return m_progress == Progress.WaitTouch || m_progress == Progress.WaitAuthenticate;
            }

            /// <summary>
            /// Success and failure both go to LoginMobileState; on failure that state finds no
            /// authenticated user and sends control back here.
            /// </summary>
            public IBootingState GetNextState()
            {
                if (m_progress == Progress.GuestMode)
                {
                    return new CheckTermState();
                }

                return new LoginMobileState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Asks the AssetBundleManager which bundles need downloading, then either skips to login,
        /// asks the player to confirm a download, or ends in an error message.
        /// </summary>
        class CheckDownloadState : IBootingState
        {
            /// <summary>
            /// May be null if PatchCheckOperation returns null; UpdateWaitCheck turns that into
            /// NoResponse before any member is read.
            /// </summary>
            AssetBundlePatchCheckOperation m_patchCheckOperation;

            enum State
            {
                WaitCheck,
                WaitDownloadConfirm,
                Error,
                NoResponse,
                Done,
                Restart

            }

            /// <summary>
            /// Not set in Start, so it starts as WaitCheck, the first enum value.
            /// </summary>
            State m_state;

            DownloadWwwQuery m_query;

            public CheckDownloadState()
            {
            }

            public void Start(BootingScript owner)
            {
                // The title and message callbacks word retry dialogs for patch-check errors; the
                // cancel action quits.
                m_query = new DownloadWwwQuery(owner.m_ui, GetErrorRetryTitle, GetErrorRetryMessage, QuitOrRestart);
                // Set before the query is handed to PatchCheckOperation.
                m_query.AllowCarrierData = true;
                m_patchCheckOperation = AssetBundleManager.PatchCheckOperation(m_query);
            }

            string GetErrorRetryMessage(BootingDownloadQuery query, string assetBundleName)
            {
                return SystemMessage.Get(SystemMessage.Key.BootingDialog_PatchCheckErrorRetry);
            }

            string GetErrorRetryTitle(BootingDownloadQuery query)
            {
                return SystemMessage.Get(SystemMessage.Key.BootingDialog_Title);
            }

            public void End(BootingScript owner)
            {
            }

            /// <summary>
            /// Returns true while checking or waiting for the player to confirm the download;
            /// Error, NoResponse, Done and Restart end the state, and GetNextState maps each one.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                switch (m_state)
                {
                    case State.WaitCheck:
                        UpdateWaitCheck(owner);
                        break;

                    case State.WaitDownloadConfirm:
                        // Shown every frame until OnConfirmPatch moves the state to Done; the
                        // cancel button quits instead.
                        owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_NoRequirePatch), 1.0f);
                        break;

                    case State.Error:
                        owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchCheckError), 1.0f);

                        // The progress line is written once on the way out; GetNextState then
                        // shows the matching error dialog.
                        return false;

                    case State.NoResponse:
                        owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchCheckNoResponse), 1.0f);
                        return false;

                    case State.Done:
                        return false;

                    case State.Restart:
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Checks in a fixed order: a null operation, then an error string, then completion;
            /// the error check comes before IsDone so a failed check is never treated as finished.
            /// </summary>
            void UpdateWaitCheck(BootingScript owner)
            {
                if (m_patchCheckOperation == null)
                {
                    Debug.LogError("m_patchCheckOperation == null");
                    m_state = State.NoResponse;
                    return;
                }

                if (!string.IsNullOrEmpty(m_patchCheckOperation.Error))
                {
                    m_state = State.Error;
                    return;
                }

                if (m_patchCheckOperation.IsDone())
                {
                    // Nothing to download: the state ends at once and GetNextState goes straight
                    // to LoginState.
                    if (m_patchCheckOperation.NeedDownloadCounts == 0)
                    {
                        owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_RequirePatch), 1.0f);
                        m_state = State.Done;
                    }
                    else
                    {
                        string format = SystemMessage.Get(SystemMessage.Key.BootingDialog_RequirePatch);
                        // The byte total is put into the format's {0}. Example: 5242880 bytes is
                        // 5242880 / 1048576 = 5, shown as "5.00MB".
                        string message = string.Format(format, GetBytesString(m_patchCheckOperation.NeedDownloadBytes));

                        // Confirm sets Done and leads to DownloadPatchState; cancel runs
                        // QuitOrRestart, which quits.
                        owner.m_ui.CreateCancelableDialog(
                            0,      // t_nGoods
                            SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),   // t_sTitleMessage 
                            SystemMessage.Get(SystemMessage.Key.Progress),  // t_sMessageTop
                            message,    // t_sMessageMiddle
                            OnConfirmPatch,
                            QuitOrRestart
                        );

                        // Set after the dialog is created, so the next Update shows the waiting
                        // line instead of creating a second dialog.
                        m_state = State.WaitDownloadConfirm;
                    }
                }
                else
                {
                    // Float division; for example 3 of 4 checks done gives 0.75. A TotalCount of
                    // zero does not throw here.
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchCheckWait), (float)m_patchCheckOperation.CompleteCount / (float)m_patchCheckOperation.TotalCount);
                }
            }

            private void OnConfirmPatch()
            {
                m_state = State.Done;
            }

            /// <summary>
            /// Used both as the dialog cancel action and as the query's cancel action; in both
            /// cases the application quits.
            /// </summary>
            void QuitOrRestart()
            {
                UnityEngine.Application.Quit();
            }

            /// <summary>
            /// Error outcomes are checked first; by the last checks the state is Done, which is
            /// only set after a non-null operation finished, so m_patchCheckOperation can be read.
            /// </summary>
            public IBootingState GetNextState()
            {
                if (m_state == State.Restart)
                {
                    return new RestartState();
                }

                if (m_state == State.NoResponse)
                {
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_PatchCheckNoResponse));
                }

                if (m_state == State.Error)
                {
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_PatchCheckError));
                }

                // Same test as in UpdateWaitCheck: no bundles to fetch means go to login;
                // otherwise download what the check listed.
                if (m_patchCheckOperation.NeedDownloadCounts == 0)
                {
                    return new LoginState();
                }

                // The bundle list and byte total come from the finished check, so the download
                // state does not ask for them again.
                return new DownloadPatchState(m_patchCheckOperation.NeedDownloadAssetBundles, m_patchCheckOperation.NeedDownloadBytes);
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Decides at once, with no waiting: Update returns false immediately and the choice is
        /// made in GetNextState.
        /// </summary>
        class CheckTermState : IBootingState
        {
            public CheckTermState()
            {
            }

            public void Start(BootingScript owner)
            {
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                return false;
            }

            public IBootingState GetNextState()
            {
                // Both agreements must already be stored in Options; if either is missing the
                // player sees the terms again.
                if (Options.AgreeTerm
                    && Options.ServiceTransferAgreeTerm // 서비스 센터 이전 약관 동의
                    )
                {
                    return new LoadStartSceneAssetState();
                }

                // The Terms object is built here without calling Connect, unlike in WaitTermState,
                // and TermAgreeState reads its result directly.
                return new TermAgreeState(new Terms());
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Downloads the bundles chosen by CheckDownloadState, shows byte progress and then
        /// extraction progress, and goes to LoginState on success or to MessageAndRestart on
        /// failure.
        /// </summary>
        class DownloadPatchState : IBootingState
        {
            /// <summary>
            /// Handed over from CheckDownloadState together with the byte total; neither is changed
            /// here.
            /// </summary>
            private readonly string[] m_downloadAssetBundles;
            private readonly long m_needDownloadBytes;

            AssetBundlePatchOperation m_patchOperation;

            DownloadWwwQuery m_query;

            /// <summary>
            /// When true, Update, End and GetNextState all skip their checks and the next state is
            /// RestartState.
            /// </summary>
            bool m_requireRestart;

            public DownloadPatchState(string[] downloadAssetBundles, long needDownloadBytes)
            {
                m_downloadAssetBundles = downloadAssetBundles;
                m_needDownloadBytes = needDownloadBytes;
            }

            public void Start(BootingScript owner)
            {
                // Tears down the Engine and AssetBundleManager core before PatchAssetBundles
                // starts, so the patch runs without a live engine.
                Cleanup();

                // Dialog wording comes from the shared BootingDialogTitles and
                // BootingDialogMessages helpers; cancel quits.
                m_query = new DownloadWwwQuery(
                    owner.m_ui,
                    BootingDialogTitles.GetDownloadQueryString,
                    GetDownloadQueryMessage,
                    QuitOrRestart);

                m_patchOperation = AssetBundleManager.PatchAssetBundles(m_downloadAssetBundles, m_needDownloadBytes, m_query);
            }

            string GetDownloadQueryMessage(BootingDownloadQuery query, string assetBundleName)
            {
                return BootingDialogMessages.GetDownloadQueryString(query, assetBundleName);
            }

            void QuitOrRestart()
            {
                UnityEngine.Application.Quit();
            }

            /// <summary>
            /// Writes the final progress line using the same checks, in the same order, as
            /// GetNextState: null operation, error, success.
            /// </summary>
            public void End(BootingScript owner)
            {
                if (m_requireRestart)
                {
                    return;
                }

                if (m_patchOperation == null)
                {
                    Debug.LogError("m_patchOperation == null");
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchNoResponse), 1.0f);
                }

                else if (!string.IsNullOrEmpty(m_patchOperation.Error))
                {
                    // The message is built from the error code and the name of the bundle being
                    // processed when it failed.
                    var message = BootingProgressMessages.GetPatchError(m_patchOperation.ErrorCode, m_patchOperation.CurrentName);
                    owner.m_ui.ProgressUpdate(message, 1.0f);
                }
                else
                {
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchDone), 1.0f);
                }
            }

            /// <summary>
            /// Ends the state on a restart request, a null operation, an error, or when the
            /// operation reports done; otherwise it refreshes the progress text.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                if (m_requireRestart)
                {
                    return false;
                }

                if (m_patchOperation == null)
                {
                    return false;
                }

                if (!string.IsNullOrEmpty(m_patchOperation.Error))
                {
                    return false;
                }


                // When every file is downloaded the text switches to extraction. Example:
                // TotalCount 10 and CompleteExtractCount 4 gives 6 in the message, and the bar
                // stays at 1.0.
                if (m_patchOperation.TotalCount == m_patchOperation.CompleteDownloadCount)
                {
                    var extractCompleteCount = m_patchOperation.TotalCount - m_patchOperation.CompleteExtractCount;
                    var message = string.Format(SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchExtract), extractCompleteCount);
                    owner.m_ui.ProgressUpdate(message, 1.0f);
                }
                else
                {
                    // Download phase: both byte counts go through GetBytesString, for example
                    // "1.50MB" of "5.00MB", with the bar taken from the operation's Progress.
                    var message = string.Format(SystemMessage.Get(SystemMessage.Key.BootingProgress_PatchDownload)
                                                , GetBytesString(m_patchOperation.DownloadedBytes)
                                                , GetBytesString(m_patchOperation.NeedDownloadBytes));
                    owner.m_ui.ProgressUpdate(message, m_patchOperation.Progress);
                }

                // Errors are checked above before IsDone, so an operation that both failed and
                // finished is handled as an error.
                return !m_patchOperation.IsDone();
            }

            /// <summary>
            /// Error outcomes restart the boot scene through MessageAndRestart after the player
            /// confirms; a clean finish goes to LoginState.
            /// </summary>
            public IBootingState GetNextState()
            {
                if (m_requireRestart)
                {
                    return new RestartState();
                }

                if (m_patchOperation == null)
                {
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_PatchCheckNoResponse));
                }

                if (!string.IsNullOrEmpty(m_patchOperation.Error))
                {
                    // Same message as End wrote to the progress bar, now shown in a dialog.
                    var msg = BootingProgressMessages.GetPatchError(m_patchOperation.ErrorCode, m_patchOperation.CurrentName);
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        msg);
                }

                return new LoginState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Turns the asset bundle manager's retry and carrier-data questions into cancelable
        /// dialogs. Each owner supplies callbacks for the dialog title, the message and the cancel
        /// action.
        /// </summary>
        class DownloadWwwQuery : WWWQuery
        {
            readonly BootingSceneUI m_ui;
            readonly Func<BootingDownloadQuery, string> m_getQueryTitle;
            readonly Func<BootingDownloadQuery, string, string> m_getQueryMessage;
            readonly Action m_onCancel;

            public DownloadWwwQuery(BootingSceneUI ui,
                Func<BootingDownloadQuery, string> getQueryTitle,
                Func<BootingDownloadQuery, string, string> getQueryMessage,
                Action onCancel)
            {
                this.m_ui = ui;
                this.m_getQueryTitle = getQueryTitle;
                this.m_getQueryMessage = getQueryMessage;
                this.m_onCancel = onCancel;
            }

            /// <summary>
            /// At most one dialog is kept open; each new query closes the previous one first.
            /// </summary>
            NormalDialog m_dialog;

            /// <summary>
            /// Guards against handling the same dialog twice: set when a dialog opens and cleared
            /// on the first button press or on Close.
            /// </summary>
            bool m_permitButtonEvent;

            /// <summary>
            /// Shows a retry dialog for a failed bundle; onConfirmRetry runs only if the confirm
            /// click passes the guard.
            /// </summary>
            public override void QueryRetry(string assetBundleName, DownloadErrorType errorType, Action onConfirmRetry)
            {
                // Close clears the guard, so the guard must be set after it; the reverse order
                // would leave the new dialog's buttons ignored.
                Close();
                m_permitButtonEvent = true;

                // Maps the download error type to a BootingDownloadQuery value, which the title
                // and message callbacks use to pick their text.
                var query = BootingPatchErrorMessage.ErrorCodeToQuery(errorType);

                m_dialog = m_ui.CreateCancelableDialog(
                    0, // t_nGoods
                    m_getQueryTitle(query), // t_sTitleMessage
                    SystemMessage.Get(SystemMessage.Key.Retry),   // t_sMessageTop
                    m_getQueryMessage(query, assetBundleName),  // t_sMessageMiddle
                    () =>
                    {
                        // RetryButtonClick both checks the guard and closes the dialog, so a
                        // second tap on a stale button does nothing.
                        if (RetryButtonClick())
                        {
                            if (onConfirmRetry != null)
                            {
                                onConfirmRetry();
                            }
                        }
                    }   // t_delegateConfirm
                    , Cancel
                    );
            }

            /// <summary>
            /// Asks whether to continue over mobile data; on confirm, the inherited
            /// AllowCarrierData flag is set before onAllowCarrierData runs.
            /// </summary>
            public override void QueryAllowCarrierData(string assetBundleName, Action onAllowCarrierData)
            {
                Close();
                m_permitButtonEvent = true;

                m_dialog = m_ui.CreateCancelableDialog(
                    0, // t_nGoods
                    m_getQueryTitle(BootingDownloadQuery.AllowCarrierData), // t_sTitleMessage
                    SystemMessage.Get(SystemMessage.Key.Progress),   // t_sMessageTop
                    m_getQueryMessage(BootingDownloadQuery.AllowCarrierData, assetBundleName),  // t_sMessageMiddle
                    () =>
                    {
                        if (AllowCarrierDataButtonClick())
                        {
                            if (onAllowCarrierData != null)
                            {
                                onAllowCarrierData();
                            }
                        }
                    }   // t_delegateConfirm
                    , Cancel
                    );
            }

            /// <summary>
            /// Returns true only for the first press after the dialog opened; it clears the guard
            /// and closes the dialog before the caller runs the retry.
            /// </summary>
            bool RetryButtonClick()
            {
                if (!m_permitButtonEvent)
                {
                    return false;
                }

                m_permitButtonEvent = false;
                Close();

                return true;
            }

            /// <summary>
            /// Like RetryButtonClick, but also records the player's consent in AllowCarrierData
            /// before closing.
            /// </summary>
            bool AllowCarrierDataButtonClick()
            {
                if (!m_permitButtonEvent)
                {
                    return false;
                }

                m_permitButtonEvent = false;
                AllowCarrierData = true;
                Close();

                return true;
            }

            /// <summary>
            /// m_onCancel is called without a null check, so the constructor needs a non-null
            /// action; both states here pass QuitOrRestart.
            /// </summary>
            void Cancel()
            {
                m_onCancel();

                m_permitButtonEvent = false;
                Close();
            }

            /// <summary>
            /// Clears the guard even when no dialog is open, so any pending button callback is
            /// ignored from then on.
            /// </summary>
            public override void Close()
            {
                m_permitButtonEvent = false;
                if (m_dialog != null)
                {
                    m_dialog.Close();
                    m_dialog = null;
                }
            }
        }

        /// <summary>
        /// First state: loads the saved Options, Config and local data that later states read, then
        /// moves on at once.
        /// </summary>
        class EntryState : IBootingState
        {
            public EntryState()
            {
            }

            /// <summary>
            /// These loads run before anything reads Options, Config or LocalDataContainer, such as
            /// CheckTermState and LoginMobileState.
            /// </summary>
            public void Start(BootingScript owner)
            {
                Options.LoadFromData();
                Config.LoadFromData();
                LocalDataContainer.LoadFormData();
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                return false;
            }

            public IBootingState GetNextState()
            {
                return new WaitLogoState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Shown when the UDW result code is "2": a dialog with the server's message whose OK opens
        /// the server-given URL; the state never ends.
        /// </summary>
        class GotoMarketState : IBootingState
        {
            readonly UDW.Result m_udwResult;

            public GotoMarketState(UDW.Result udwResult)
            {
                this.m_udwResult = udwResult;
            }

            public void Start(BootingScript owner)
            {
                ShowDialog(owner);
            }

            /// <summary>
            /// True while the dialog is on screen; Update calls ShowDialog every frame, and this
            /// flag stops it from stacking copies.
            /// </summary>
            bool m_showDialog;

            void ShowDialog(BootingScript owner)
            {
                if (m_showDialog)
                {
                    return;
                }

                m_showDialog = true;

                owner.m_ui.CreateDialog(
                    0,
                    SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                    SystemMessage.Get(SystemMessage.Key.Confirm),
                    m_udwResult.Msg,
                    OnOK);
            }
            /// <summary>
            /// Clearing the flag after opening the URL makes the next Update show the dialog again,
            /// so the player keeps getting the prompt.
            /// </summary>
            void OnOK()
            {
                Application.OpenURL(m_udwResult.Url);
                m_showDialog = false;
            }


            public void End(BootingScript owner)
            {
            }

            /// <summary>
            /// Always true, so GetNextState is never reached and the boot does not go past this
            /// state.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                ShowDialog(owner);
                return true;
            }

            public IBootingState GetNextState()
            {
                return new LoopState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Runs the UDW connect coroutine by hand, one step per frame, with a time limit, and picks
        /// the next state from the result code.
        /// </summary>
        class InitUdwState : IBootingState
        {
            /// <summary>
            /// Seconds of frame time, summed from Time.deltaTime; at 60 fps that is about 1200
            /// frames.
            /// </summary>
            const float WaitTime = 20.0f;

            IEnumerator m_udwIterator;

            UDW m_udw;
            float m_elapsedTime;
            bool m_timeOut;

            public InitUdwState()
            {
            }

            public void Start(BootingScript owner)
            {
                m_udw = new UDW();
                // Connect returns an IEnumerator that is not started as a Unity coroutine; Update
                // advances it one MoveNext per frame.
                m_udwIterator = m_udw.Connect(Config.UdwState, Config.ServerURL, Config.PatchServerURL, ExecuteVersion.GetVersionString());
                m_elapsedTime = 0.0f;
            }

            /// <summary>
            /// Runs before GetNextState, so setting m_timeOut here on code "-1" sends GetNextState
            /// to its timeout branch.
            /// </summary>
            public void End(BootingScript owner)
            {
                if (m_timeOut)
                {
                    Debug.LogError("udw timeout");
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_UdwTimeOut), 1.0f);
                }
                else if (!string.IsNullOrEmpty(m_udw.GetError()))
                {
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_UdwError), 1.0f);
                }
                else
                {
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_UdwDone), 1.0f);
                    var result = m_udw.GetResult();
                    // "0" stores the result in Config for later steps; "-1" is treated like a
                    // timeout; other codes are left to GetNextState.
                    switch (result.Code)
                    {
                        case "0":
                            Config.SetUdwResult(result);
                            break;
                        case "-1":
                            m_timeOut = true;
                            Debug.LogError("udw timeout");
                            owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_UdwTimeOut), 1.0f);
                            break;
                    }
                }
            }

            /// <summary>
            /// The time limit is checked before MoveNext, so once 20 seconds have passed the
            /// iterator is not advanced again.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                // The bar stays at 0.0 during the wait; only the text shows that work is going on.
                owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_UdwWait), 0.0f);

                m_elapsedTime += UnityEngine.Time.deltaTime;
                if (m_elapsedTime > WaitTime)
                {
                    m_timeOut = true;
                    return false;
                }
                return m_udwIterator.MoveNext();
            }

            /// <summary>
            /// Checks timeout, then error, then the result code: "0" loads the manifest, "1" shows
            /// the server message, "2" sends the player to the URL, and "-1" or any other code ends
            /// in a restart dialog.
            /// </summary>
            public IBootingState GetNextState()
            {
                if (m_timeOut)
                {
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_UdwTimeOut));
                }
                else if (!string.IsNullOrEmpty(m_udw.GetError()))
                {
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_UdwError));

                }
                else
                {
                    var result = m_udw.GetResult();
                    switch (result.Code)
                    {
                        case "0":
                            return new LoadManifestState();

                        case "1":
                            return new ServerSurvayState(result);

                        case "2":
                            return new GotoMarketState(result);

                        case "-1":
                            return new MessageAndRestart(
                                SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                                SystemMessage.Get(SystemMessage.Key.BootingDialog_UdwTimeOut));


                        default:
                            // An unknown code puts the code and message into the dialog text
                            // through the format's placeholders.
                            var message = string.Format(SystemMessage.Get(SystemMessage.Key.BootingDialog_UdwInvalidCode)
                                , result.Code, result.Msg);
                            return new MessageAndRestart(
                                SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                                message);
                    }
                }
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Builds the AssetBundleManager core, which loads the manifest, and waits for it; success
        /// leads to CheckDownloadState.
        /// </summary>
        class LoadManifestState : IBootingState
        {
            AssetBundleLoadOperation m_manifestOperation;

            public LoadManifestState()
            {
            }

            public void Start(BootingScript owner)
            {
                // May return null; Update and GetNextState both check for null before reading the
                // operation.
                m_manifestOperation = AssetBundleManagerCoreCreator.CreateCore();
            }

            public void End(BootingScript owner)
            {
                owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_ManifestDone), 1.0f);
            }

            /// <summary>
            /// Error text is written on the frame the problem is seen, and GetNextState turns the
            /// same condition into a restart dialog.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                if (m_manifestOperation == null)
                {
                    Debug.LogError("m_manifestOperation == null");
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_ManifestNoResponse), 1.0f);
                    return false;
                }

                if (!string.IsNullOrEmpty(m_manifestOperation.Error))
                {
                    owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_ManifestError), 1.0f);
                    return false;
                }


                // The bar stays at 0.0 while waiting, as in InitUdwState.
                owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.BootingProgress_ManifestWait), 0.0f);
                return !m_manifestOperation.IsDone();
            }

            public IBootingState GetNextState()
            {
                if (m_manifestOperation == null)
                {
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_ManifestNoResponse));
                }

                if (!string.IsNullOrEmpty(m_manifestOperation.Error))
                {
                    return new MessageAndRestart(
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                        SystemMessage.Get(SystemMessage.Key.BootingDialog_ManifestError));
                }

                return new CheckDownloadState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Loads the asset bundle that holds SceneStart, so LoadStartSceneState can then load the
        /// scene by name.
        /// </summary>
        class LoadStartSceneAssetState : IBootingState
        {
            AssetBundleLoadLevelOperation m_operation;

            public LoadStartSceneAssetState()
            {
            }

            public void Start(BootingScript owner)
            {
                m_operation = AssetBundleUtil.LoadLevelAssetBundle("SceneStart", null);
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                // A null operation ends the state at once, and the scene load is still tried in
                // the next state.
                if (m_operation == null)
                {
                    return false;
                }

                return !m_operation.IsDone();
            }

            public IBootingState GetNextState()
            {
                return new LoadStartSceneState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Loads SceneStart asynchronously and shows its progress; once it is done the machine
        /// parks in LoopState.
        /// </summary>
        class LoadStartSceneState : IBootingState
        {
            AsyncOperation m_startSceneAync;

            public LoadStartSceneState()
            {
            }

            public void Start(BootingScript owner)
            {
                owner.m_ui.ChangeState(BootingSceneUI.State.ProgressBar);
                // LoadSceneAsync uses single mode by default, so this boot scene is unloaded when
                // SceneStart finishes loading.
                m_startSceneAync = SceneManager.LoadSceneAsync("SceneStart");
            }

            public void End(BootingScript owner)
            {
                owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.StartScene_LoadComplete), 1.0f);
            }

            public bool Update(BootingScript owner)
            {
                if (m_startSceneAync == null)
                {
                    return false;
                }

                owner.m_ui.ProgressUpdate(SystemMessage.Get(SystemMessage.Key.StartScene_Loading), m_startSceneAync.progress);
                // AsyncOperation.progress feeds the bar directly; isDone ends the state.
                return !m_startSceneAync.isDone;
            }

            public IBootingState GetNextState()
            {
                return new LoopState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Settles on a login token: a stored guest token, a silently obtained platform token, or,
        /// failing both, a return to AuthenticateState.
        /// </summary>
        class LoginMobileState : IBootingState
        {
            enum TokenState
            {
                Invalid,
                Valid,
                Guest
            }

            TokenState m_tokenState;

            public LoginMobileState()
            {
            }
            
            public void Start(BootingScript owner)
            {
                owner.m_ui.ChangeState(BootingSceneUI.State.OnlyBackGround);
                // A stored guest login skips the social platform: its token becomes the engine
                // access token and Update ends at once.
                if(LocalDataContainer.IsGuestLoggedIn)
                {
                    m_tokenState = TokenState.Guest;

                    Engine.Engine.AccessToken = LocalDataContainer.GuestLoginTokenValue;
                    Engine.Engine.GuestLoginMode = true;
                }
                else
                {
                    m_tokenState = TokenState.Invalid;

                    // The non-guest path only starts silent sign-in here; Update watches the
                    // platform's flags for the outcome.
                    SocialPlatform.SocialPlatform.Instance.SilentAuthenticate();
                }

                // Set on both paths, before any token is known.
                Engine.Engine.PushToken = GoogleHandler.GetPushToken();
            }

            public void End(BootingScript owner)
            {
            }

            /// <summary>
            /// Waits while the platform is still authenticating, gives up to Invalid if it is not
            /// authenticated, and keeps waiting while an authenticated user has no token yet.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                if(m_tokenState == TokenState.Guest)
                {
                    return false;
                }

                if (SocialPlatform.SocialPlatform.Instance.Authenticating)
                {
                    return true;
                }

                if (!SocialPlatform.SocialPlatform.Instance.Authenticated)
                {
                    m_tokenState = TokenState.Invalid;
                    return false;
                }

                var check = SocialPlatform.SocialPlatform.Instance.AccessToken;
                // An empty token keeps the state alive with no timeout, so this loop lasts until
                // the platform reports one.
                if (string.IsNullOrEmpty(check))
                {
                    return true;
                }

                Engine.Engine.AccessToken = check;
                m_tokenState = TokenState.Valid;

                return false;
            }

            public IBootingState GetNextState()
            {
                // Only Invalid goes back to the login buttons; both Valid and Guest continue to
                // the terms check.
                if (m_tokenState == TokenState.Invalid)
                {
                    return new AuthenticateState();
                }

                return new CheckTermState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Login for builds that are not mobile: waits for the PC login button and uses the typed
        /// name as the access token.
        /// </summary>
        class LoginPcState : IBootingState
        {
            private bool m_loginClick;
            public LoginPcState()
            {

            }
            public void Start(BootingScript owner)
            {
                owner.m_ui.ChangeState(BootingSceneUI.State.LoginPc);

                // Assigning this handler is what ends the state; Update returns true until it
                // runs.
                owner.m_ui.OnPcVersionLoginButtonClickEvent = this.PcVersionLoginButtonClick;
            }

            private void PcVersionLoginButtonClick(string loginName)
            {
                m_loginClick = true;
                // The entered name becomes the engine's access token; no platform sign-in takes
                // place.
                Engine.Engine.AccessToken = loginName;
                Engine.Engine.PushToken = "watcom";
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                return !m_loginClick;
            }

            public IBootingState GetNextState()
            {
                // Goes straight to loading SceneStart, so the PC path does not pass through
                // CheckTermState.
                return new LoadStartSceneAssetState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Reloads local data after patching and picks the mobile or PC login flow.
        /// </summary>
        class LoginState : IBootingState
        {
            public LoginState()
            {
            }

            public void Start(BootingScript owner)
            {
                // Loaded again here, after patching, even though EntryState already loaded it.
                LocalDataContainer.LoadFormData();
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                return false;
            }

            public IBootingState GetNextState()
            {
                // Mobile login needs both Config.LoginState == 2 and an iOS or Android player; for
                // example the editor with LoginState 2 still gets LoginPcState.
                bool isMobileLogin = Config.LoginState == 2
                    && (Application.platform == RuntimePlatform.IPhonePlayer
                        || Application.platform == RuntimePlatform.Android);

                if (isMobileLogin)
                {
                    return new LoginMobileState();
                }
                else
                {
                    return new LoginPcState();
                }
            }
            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Terminal state: Update always returns true, so GetNextState is never called and the
        /// machine idles until the scene is replaced.
        /// </summary>
        class LoopState : IBootingState
        {
            public LoopState()
            {
            }

            public void Start(BootingScript owner)
            {
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                return true;
            }

            public IBootingState GetNextState()
            {
                return new LoopState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Shows a message and, after the player confirms, reloads SceneBooting so the boot starts
        /// over.
        /// </summary>
        class MessageAndRestart : IBootingState
        {
            readonly string m_title;
            readonly string m_msg;

            bool m_confirm;

            public MessageAndRestart(string title, string msg)
            {
                m_title = title;
                m_msg = msg;
            }

            public void Start(BootingScript owner)
            {
                // The same confirm button is the only way forward; Update keeps the state alive
                // until OnConfirm runs.
                owner.m_ui.CreateDialog(
                    0, // t_nGoods
                    m_title, // t_sTitleMessage
                    SystemMessage.Get(SystemMessage.Key.Confirm),   // t_sMessageTop
                    m_msg,  // t_sMessageMiddle
                    OnConfirm
                    );
            }

            void OnConfirm()
            {
                m_confirm = true;
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                return !m_confirm;
            }

            public IBootingState GetNextState()
            {
                // LoadScene does not complete at once; the current frame finishes first, and
                // LoopState keeps the old machine idle until the reload replaces it.
                SceneManager.LoadScene("SceneBooting");
                return new LoopState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Reloads SceneBooting on its first Update, with no message to the player.
        /// </summary>
        class RestartState : IBootingState
        {
            public RestartState()
            {
            }

            public void Start(BootingScript owner)
            {
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                return false;
            }

            public IBootingState GetNextState()
            {
                SceneManager.LoadScene("SceneBooting");
                return new LoopState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }


        /// <summary>
        /// Used for UDW result code "1": shows the server's message, and its OK quits the
        /// application.
        /// </summary>
        class ServerSurvayState : IBootingState
        {
            readonly UDW.Result m_udwResult;

            public ServerSurvayState(UDW.Result udwResult)
            {
                this.m_udwResult = udwResult;
            }

            public void Start(BootingScript owner)
            {
                owner.m_ui.CreateDialog(
                    0,
                    SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                    SystemMessage.Get(SystemMessage.Key.Confirm),
                    m_udwResult.Msg,
                    OnOK);
            }
            void OnOK()
            {
                Application.Quit();
            }


            public void End(BootingScript owner)
            {
            }

            /// <summary>
            /// Always true, so this state never hands over; the only way out is the dialog's OK,
            /// which quits.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                return true;
            }

            public IBootingState GetNextState()
            {
                return new LoopState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }






        /// <summary>
        /// Shows the terms and privacy pages in two webviews with an agree button, then saves the
        /// agreement and the push/SMS settings before SceneStart is loaded.
        /// </summary>
        class TermAgreeState : IBootingState
        {
            enum Progress
            {
                Wait,
                GoBack,
                Done
            }

            readonly Terms m_terms;

            /// <summary>
            /// Kept from Start because ToggleWebview and the button handlers need the owner's UI
            /// after Start returns.
            /// </summary>
            BootingScript m_owner;
            Webview m_webView1;
            Webview m_webView2;

            /// <summary>
            /// Starts as Wait; Done is set either by OnAgreeButtonClick or directly for iOS with
            /// push enabled.
            /// </summary>
            Progress m_progress;

            public TermAgreeState(Terms terms)
            {
                this.m_terms = terms;
            }

            public void Start(BootingScript owner)
            {
                m_owner = owner;
                ToggleWebview(true);
            }

            /// <summary>
            /// On builds both webviews and the agree UI, reading both URLs from the Terms result;
            /// off closes them and clears the handler. The quit prompt hooks call both ways, so
            /// every reopen builds new webviews.
            /// </summary>
            void ToggleWebview(bool isOn)
            {
                if (isOn)
                {
                    // The two panels are 544 by 446 UI units side by side: the first spans x -559
                    // to -15 and the second x 7 to 551, both y -192 to 254.
                    m_webView1 = CreateWebview(
                        m_owner,
                        new Vector3 { x = -559.0f, y = -192.0f },
                        new Vector3 { x = 544.0f, y = 446.0f },
                        m_terms.GetResult().Terms);

                    m_webView2 = CreateWebview(
                        m_owner,
                        new Vector3 { x = 7.0f, y = -192.0f },
                        new Vector3 { x = 544.0f, y = 446.0f },
                        m_terms.GetResult().Privacy);

                    m_owner.m_ui.ChangeState(BootingSceneUI.State.Agree);
                    m_owner.m_ui.OnAgreeButonClickEvent = CreatePushAgreeNoticeDialog;
                }
                else
                {
                    m_webView1.Close();
                    m_webView2.Close();
                    m_owner.m_ui.ChangeState(BootingSceneUI.State.OnlyBackGround);
                    m_owner.m_ui.OnAgreeButonClickEvent = null;
                }
            }

            /// <summary>
            /// Converts the UI rectangle's start and end corners into webview margins through
            /// Util.GetUIToWebviewMargin; the bool picks which corner is being converted, and the
            /// margins are cut to int.
            /// </summary>
            Webview CreateWebview(BootingScript owner, Vector3 uiStart, Vector3 uiSize, string url)
            {
                var margin1 = Util.GetUIToWebviewMargin(owner.m_uiRoot, uiStart, true);
                var margin2 = Util.GetUIToWebviewMargin(owner.m_uiRoot, uiStart + uiSize, false);
                var view = new Webview();
                view.Open(
                    url,
                    (int)margin1.x, (int)margin1.y,
                    (int)margin2.x, (int)margin2.y,
                    null);

                return view;
            }

            /// <summary>
            /// Runs when the agree button is pressed: it closes the webviews, picks the SMS/push
            /// setting, decides how the state ends, and saves Options.
            /// </summary>
            void CreatePushAgreeNoticeDialog()
            {
                if (m_webView1 != null)
                {
                    m_webView1.Close();
                }

                if (m_webView1 != null)
                {
                    m_webView2.Close();
                }

                m_owner.m_ui.ChangeState(BootingSceneUI.State.OnlyBackGround);

                byte smsPushState;

                // The setting is 3 for non-iOS players and for iOS with push notifications
                // enabled, and 0 only for iOS with push disabled.
                if (Application.platform != RuntimePlatform.IPhonePlayer
                    || (Application.platform == RuntimePlatform.IPhonePlayer
                        && SingletonMonoBehaviour<AnalyticsSingleton>.Instance.IsEnableIosPushNotification()))
                {
                    smsPushState = 3;

                    // iOS with push enabled finishes at once with no extra dialog; other platforms
                    // must confirm the SMS push notice first.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        m_progress = Progress.Done;
                    }
                    else
                    {
                        m_owner.m_ui.CreateDialog(
                            0,      // t_nGoods
                            SystemMessage.Get(SystemMessage.Key.Notice),    // t_sTitleMessage
                            SystemMessage.Get(SystemMessage.Key.Confirm),   // t_sMessageTop
                            SystemMessage.Get(SystemMessage.Key.AllowSmsPush), // t_sMessageMiddle
                            OnAgreeButtonClick  // t_delegateConfirm
                        );
                    }
                }
                else
                {
                    smsPushState = 0;
                    // Ends the state without any dialog, since the push setting is off.
                    OnAgreeButtonClick();
                }

                // Written on every path, before the state ends on a later frame, so the saved
                // values are in place first.
                Options.SmsAlarm = smsPushState;
                Options.PushAlarm = smsPushState;

                // Both flags are set together, which is what CheckTermState needs in order to skip
                // this screen on later boots.
                Options.AgreeTerm = true;
                Options.ServiceTransferAgreeTerm = true;
                Options.SaveData();
            }

            /// <summary>
            /// Closes the webviews while the quit prompt is up; OnQuitDialogClosed builds them
            /// again.
            /// </summary>
            public void OnQuitDialogDisplayed()
            {
                ToggleWebview(false);
            }

            public void OnQuitDialogClosed()
            {
                ToggleWebview(true);
            }

            /// <summary>
            /// Clears the agree handler so a second press cannot run CreatePushAgreeNoticeDialog
            /// again.
            /// </summary>
            private void OnAgreeButtonClick()
            {
                m_owner.m_ui.OnAgreeButonClickEvent = null;
                m_progress = Progress.Done;
            }


            public void End(BootingScript owner)
            {
            }

            /// <summary>
            /// Waits for Done; GoBack is not set anywhere in this class, so Wait and GoBack both
            /// keep the state alive.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                if (m_progress == Progress.Done)
                {
                    return false;
                }

                return true;
            }

            public IBootingState GetNextState()
            {
                return new LoadStartSceneAssetState();
            }
        }

        /// <summary>
        /// Waits for the logo sequence to end, may play the intro movie, then pauses briefly before
        /// the permission step.
        /// </summary>
        class WaitLogoState : IBootingState
        {
            BootingScript m_owner;
            bool m_toNextState;

            /// <summary>
            /// Seconds left before moving on, counted down by Time.deltaTime only after the logo
            /// ends.
            /// </summary>
            float m_waitNextStateTime;

            public WaitLogoState()
            {
            }

            public void Start(BootingScript owner)
            {
                m_owner = owner;
                // Subscribed here and removed in End, so a reloaded scene does not keep a handler
                // pointing at an old state.
                owner.m_ui.m_logoScene.OnEnd += OnLogoEnd;
            }

            /// <summary>
            /// The delay is 0.5 seconds after the intro movie and none otherwise.
            /// </summary>
            void OnLogoEnd()
            {
                m_toNextState = true;

                // The movie is marked as played right after it starts, so later boots skip it
                // until NeedPlayLatestIntroMovie says otherwise.
                if (LocalDataContainer.NeedPlayLatestIntroMovie())
                {
                    Util.PlayIntroMovie();
                    LocalDataContainer.LatestIntroMovieWasPlayed();
                    m_waitNextStateTime = 0.5f;
                }
                else
                {
                    m_waitNextStateTime = 0.0f;
                }
            }

            /// <summary>
            /// Also switches the UI to the progress bar that the following states write to.
            /// </summary>
            public void End(BootingScript owner)
            {
                m_owner.m_ui.m_logoScene.OnEnd -= OnLogoEnd;
                owner.m_ui.ChangeState(BootingSceneUI.State.ProgressBar);
            }

            public bool Update(BootingScript owner)
            {
                if (!m_toNextState)
                {
                    return true;
                }

                // A zero delay ends the state on the first frame after the logo, without
                // subtracting any time.
                if (m_waitNextStateTime <= 0.0f)
                {
                    return false;
                }

                // Example: 0.5 seconds at about 0.0167 seconds per frame takes around 30 frames to
                // reach zero.
                m_waitNextStateTime -= Time.deltaTime;
                return m_waitNextStateTime > 0.0f;
            }

            public IBootingState GetNextState()
            {
                return new WaitPermissionState();
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Gate before the UDW step: when Google services are usable, waits for innerState to read
        /// Granted, showing a dialog whenever it reads None.
        /// </summary>
        class WaitPermissionState : IBootingState
        {
            public enum InnerState { None, WaitEvent, Granted }
            public WaitPermissionState()
            {
            }
            /// <summary>
            /// Static so that OnResponsePermission on the owner can set it; it outlives scene
            /// reloads, and Start overwrites it each time.
            /// </summary>
            public static InnerState innerState = InnerState.None;

            public void Start(BootingScript owner)
            {
                // Start marks permission as granted, so the first Update ends the state unless
                // OnResponsePermission has set None in between.
                innerState = InnerState.Granted;
            }

            public void End(BootingScript owner)
            {
            }

            public bool Update(BootingScript owner)
            {
                // Without Google services the permission step is skipped entirely.
                if (!GoogleHandler.CanUseGoogle)
                    return false;

                switch(innerState)
                {
                    case InnerState.None:
                        {
                            // Set to WaitEvent before the dialog is created, so the next frames do
                            // not open another copy.
                            innerState = InnerState.WaitEvent;
                            owner.m_ui.CreateCancelableDialog(
                                0,
                                SystemMessage.Get(SystemMessage.Key.BootingDialog_Title),
                                SystemMessage.Get(SystemMessage.Key.Confirm),
                                SystemMessage.Get(SystemMessage.Key.BootingDialog_PermissionError),
                                () =>
                                {
                                    // Confirm quits the application.
                                    innerState = InnerState.None;
                                    Application.Quit();
                                },
                                () =>
                                {
                                    // Cancel asks for permission again; the answer comes back
                                    // through OnResponsePermission.
                                    GoogleHandler.GetPermission();
                                });
                        }
                        // WaitEvent reaches the final return true, so the state waits without
                        // showing anything new.
                        return true;
                    case InnerState.Granted:
                        return false;
                    
                }
                return true;
            }

            public IBootingState GetNextState()
            {
                return new InitUdwState();
            }

            /// <summary>
            /// Not part of IBootingState and not read anywhere in this class.
            /// </summary>
            public bool CanExit
            {
                get
                {
                    return true;
                    
                }
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }


        /// <summary>
        /// Fetches the terms with a 5-second limit; on success it hands the loaded Terms to
        /// TermAgreeState, and on error or timeout it skips straight to loading SceneStart.
        /// </summary>
        class WaitTermState : IBootingState
        {
            /// <summary>
            /// Seconds of frame time; the field starts at 0 by default because Start does not reset
            /// it.
            /// </summary>
            const float WaitTermTime = 5.0f;

            Terms m_terms;

            IEnumerator m_termsIterator;
            float m_waitTermElapsedTime;
            bool m_error;

            public WaitTermState()
            {
            }

            public void Start(BootingScript owner)
            {
                m_terms = new Terms();
                // The bool passed to Connect is true only when Config.UdwState is 0.
                m_termsIterator = m_terms.Connect(Config.UdwState == 0);
            }

            public void End(BootingScript owner)
            {
            }

            /// <summary>
            /// The timeout is checked before each MoveNext, so the fetch is left unfinished once 5
            /// seconds have passed.
            /// </summary>
            public bool Update(BootingScript owner)
            {
                m_waitTermElapsedTime += Time.deltaTime;
                if (m_waitTermElapsedTime > WaitTermTime)
                {
                    Debug.LogError("term timeout");
                    m_error = true;
                    return false;
                }

                if (m_termsIterator.MoveNext())
                {
                    return true;
                }

                // Checked only after the iterator finishes; an error string marks failure,
                // otherwise the terms are ready.
                if (!string.IsNullOrEmpty(m_terms.GetError()))
                {
                    Debug.LogError(m_terms.GetError());
                    m_error = true;
                }

                return false;
            }

            public IBootingState GetNextState()
            {
                // Failure does not block boot; the terms screen is skipped.
                if (m_error)
                {
                    return new LoadStartSceneAssetState();
                }

                return new TermAgreeState(m_terms);
            }

            public void OnQuitDialogDisplayed()
            {
            }

            public void OnQuitDialogClosed()
            {
            }
        }

        /// <summary>
        /// Contract for boot states. Start is called once on entry, Update once per frame until it
        /// returns false, then End and GetNextState in that order. The two quit hooks are called
        /// when the Escape prompt opens and when it is cancelled.
        /// </summary>
        interface IBootingState
        {
            void Start(BootingScript owner);

            void End(BootingScript owner);

            bool Update(BootingScript owner);

            IBootingState GetNextState();

            void OnQuitDialogDisplayed();

            void OnQuitDialogClosed();
        }
    }
}
