/*
 * Runs the start scene as a chain of states, one active at a time. EntryState initializes the
 * engine. Unless configuration skips them, the next states fetch a notice and show events, notices
 * and a notice board in web views. The chain then waits for a screen touch that logs in, and ends
 * by loading the booting scene, character select or a peace level. Awake collects components under
 * the UI root and makes sure an AudioController exists. Each frame, Update pumps the asset manager
 * and steps the current state; the Escape key can open a quit dialog in any state.
 */
using Assets.Script.Common;
namespace Assets.Script
{
    using System.Collections;
    using Assets.Script.Engine;
    using Assets.Script.Service;
    using Assets.Script.SocialPlatform;
    using ServerLibrary.Packets;
    using UnityEngine;

    /// <summary>
    /// Implements IVillageServerObserver so NextSceneState can pass this object as the first
    /// argument of VillageServerConnector.ChangeLogic.
    /// </summary>
    public class StartSceneScript : MonoBehaviour, IVillageServerObserver
    {
        public string m_logoAudioID;
        /// <summary>
        /// Music started by EntryState; when empty, no music plays and the shared intro music
        /// handle is set to null.
        /// </summary>
        public string m_loginAudioID;
        /// <summary>
        /// Must carry an EngineInitializerScript, which Awake reads once.
        /// </summary>
        public GameObject m_engineInitializer;
        /// <summary>
        /// Must carry a DataVersion component, whose Version is shown on the touch screen.
        /// </summary>
        public GameObject m_dataVersion;
        /// <summary>
        /// Instantiated only when no AudioController is found in the scene.
        /// </summary>
        public AudioController m_audioControllerPrefab;
        /// <summary>
        /// Found by name in Awake. The component lookups, the web views and Engine.UIRoot all
        /// depend on it.
        /// </summary>
        private GameObject m_uiRoot;
        private AttachComponent m_attachComponent;
        private EngineInitializerScript m_engineInitializerScript;
        private AudioController m_audioController;
        private UIContainerStartScene m_uiContainer;
        /// <summary>
        /// Set in Start, which Unity runs before the first Update that dereferences it.
        /// </summary>
        private IStartState m_state;
        /// <summary>
        /// Kept so the confirm and cancel callbacks can destroy the dialog they belong to.
        /// </summary>
        private AOSGameEndDialog m_quitDialog;

        /// <summary>
        /// Set when login fails with a name error; NextSceneState then routes to character select
        /// instead of the camp.
        /// </summary>
        public bool KnightageCreate { get; set; }

        /// <summary>
        /// Observer callback; nothing happens here when village entry is confirmed in this scene.
        /// </summary>
        public void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice)
        {
        }

        /// <summary>
        /// Precondition: the scene must contain an object named exactly "UI Root_Start" with an
        /// AttachComponent and a UIContainerStartScene among its children. The chained calls
        /// dereference each result without a check.
        /// </summary>
        private void Awake()
        {
            this.m_uiRoot = GameObject.Find("UI Root_Start");
            this.m_attachComponent = this.m_uiRoot.GetComponentInChildren<AttachComponent>();
            this.m_engineInitializerScript = this.m_engineInitializer.GetComponent<EngineInitializerScript>();
            this.m_uiContainer = this.m_uiRoot.GetComponentInChildren<UIContainerStartScene>();
            // Done in Awake so audio exists before EntryState.Start plays the login music.
            this.CreateAudioController();
        }

        private void OnApplicationQuit()
        {
            // The engine may not exist yet if the app quits during initialization, so the forward
            // is guarded.
            if (Engine.Engine.Instance != null)
            {
                Engine.Engine.Instance.ApplicationQuit();
            }
        }

        public void CreateAudioController()
        {
            // Reuses any AudioController already present, so at most one is created here.
            this.m_audioController = FindObjectOfType<AudioController>();

            if (this.m_audioController == null)
            {
                this.m_audioController = Instantiate(this.m_audioControllerPrefab);
                // Volumes are applied only to a freshly made instance; an existing controller
                // keeps its current settings.
                Util.SetBgmSoundVolume(this.m_audioController, Options.BgmSoundVolume);
                Util.SetEtcSoundVolume(this.m_audioController, Options.BgmSoundVolume);
                Util.SetSfxSoundVolume(this.m_audioController, Options.SfxSoundVolume);
            }
        }

        private Webview OpenUrl(string url, int topYMargin)
        {
            // topYMargin is the second of the four numeric arguments to Open; the others are zero.
            Webview view = new Webview();
            view.Open(url, 0, topYMargin, 0, 0, null);
            return view;
        }

        private void Start()
        {
            // Every run begins with engine initialization.
            this.m_state = new EntryState();
            this.m_state.Start(this);
        }

        private void Update()
        {
            if (Engine.Engine.Instance != null)
            {
                // The asset manager is pumped before the state step, and only once the engine
                // exists.
                Engine.Engine.Instance.AssetManager.Update(false);
            }

            // A state signals completion by returning false. In the same frame it is ended, its
            // successor is chosen and started, and the successor's Update first runs on the next
            // frame.
            if (!this.m_state.Update(this))
            {
                this.m_state.End(this);
                this.m_state = this.m_state.GetNextState();
                this.m_state.Start(this);
            }

            // Back-button handling runs every frame after the state step, whatever state is
            // active.
            if (!this.IsPressBackButton())
            {
                return;
            }

            // The quit dialog is created only when DialogManager.PopList returns true.
            bool topPopup = DialogManager.PopList();

            if (topPopup)
            {
                this.m_quitDialog = Engine.Engine.Instance.UIContainer.CreateAosGameEndDialog();
                // If the container returns no dialog, the key press is ignored.
                if (this.m_quitDialog == null)
                {
                    return;
                }

                this.m_quitDialog.SetData(OnQuitConfirmByBackButton, OnQuitCancelByBackButton);
            }
        }

        /// <summary>
        /// Unity reports the Android back button as KeyCode.Escape, so this covers both the key and
        /// the button.
        /// </summary>
        protected bool IsPressBackButton()
        {
            return Input.GetKeyDown(KeyCode.Escape);
        }

        /// <summary>
        /// Does nothing when no dialog is open; otherwise it destroys the dialog and clears the
        /// reference so a later press can open a new one.
        /// </summary>
        private void CloseQuitDialog()
        {
            if (this.m_quitDialog != null)
            {
                Destroy(this.m_quitDialog.gameObject);
                this.m_quitDialog = null;
            }
        }

        private void OnQuitCancelByBackButton()
        {
            this.CloseQuitDialog();
        }

        private void OnQuitConfirmByBackButton()
        {
            this.CloseQuitDialog();
            // The dialog is closed before Application.Quit is called.
            Application.Quit();
        }

        /// <summary>
        /// Steps the engine initialization enumerator by hand with MoveNext instead of
        /// StartCoroutine, so the state ends on the exact frame the enumerator is exhausted.
        /// Yielded values are not interpreted, so each yield lasts one frame.
        /// </summary>
        private class EntryState : IStartState
        {
            private IEnumerator m_engineInitIterator;

            public void Start(StartSceneScript owner)
            {
                if (string.IsNullOrEmpty(owner.m_loginAudioID))
                {
                    // The music handle lives in a static field of NewSelectPCSceneScript so it can
                    // be reached after this scene.
                    NewSelectPCSceneScript.g_introMusicObject = null;
                }
                else
                {
                    NewSelectPCSceneScript.g_introMusicObject = AudioController.PlayMusic(owner.m_loginAudioID);
                }

                // The loading view is shown before initialization starts feeding it progress
                // through the container.
                owner.m_uiContainer.SceneChange(UIContainer.SceneType.SceneResourceLoading);
                this.m_engineInitIterator = owner.m_engineInitializerScript.InitEngineCoroutine(
                    owner.m_uiContainer);
            }

            public void End(StartSceneScript owner)
            {
                // Dereferences Engine.Instance, so initialization must have produced the engine by
                // the time the enumerator ends.
                Engine.Engine.Instance.IsRegularStart = true;
            }

            public bool Update(StartSceneScript owner)
            {
                return this.m_engineInitIterator.MoveNext();
            }

            public IStartState GetNextState()
            {
                // When UdwState is 2 or the version status is Review, the notice, event and board
                // states are skipped and the touch screen comes next.
                if (Config.UdwState == 2 || (Config.UdwData.versionStatus == global::UDW.Result.UdwData.VersionStatus.Review))
                {
                    return new WaitScreenTouchState();
                }

                return new WaitNoticeState();
            }
        }

        /// <summary>
        /// Fetches the notice data, giving up after five seconds of frame time.
        /// </summary>
        private class WaitNoticeState : IStartState
        {
            private const float WaitTime = 5f;

            private Notice m_notice;
            private IEnumerator m_noticeIterator;
            private float m_elapsedTime;
            private bool m_timeOut;

            public void Start(StartSceneScript owner)
            {
                this.m_notice = new Notice();
                // The flag passed is whether UdwState is 0.
                this.m_noticeIterator = this.m_notice.Connect(Config.UdwState == 0);
                this.m_elapsedTime = 0f;
            }

            public void End(StartSceneScript owner)
            {
            }

            public bool Update(StartSceneScript owner)
            {
                // Time.deltaTime accumulates per frame; at 0.016 s per frame the 5 s cap is
                // exceeded on frame 313, since 312 × 0.016 = 4.992.
                this.m_elapsedTime += Time.deltaTime;
                // The timeout is checked before MoveNext, so the connection is not advanced on the
                // frame that times out.
                if (this.m_elapsedTime > WaitTime)
                {
                    this.m_timeOut = true;
                    return false;
                }

                // Completion is the enumerator running out; whether it succeeded is judged in
                // GetNextState from GetError.
                return this.m_noticeIterator.MoveNext();
            }

            public IStartState GetNextState()
            {
                // A timeout and a reported error both lead straight to the touch screen; only an
                // error-free result goes on to the event popups.
                if (this.m_timeOut == true)
                {
                    Debug.LogError("No response notice");
                    return new WaitScreenTouchState();
                }
                else if (string.IsNullOrEmpty(this.m_notice.GetError()) == false)
                {
                    return new WaitScreenTouchState();
                }
                else
                {
                    return new ShowEventPopupState(this.m_notice);
                }
            }
        }

        /// <summary>
        /// Shows each event from the notice result in turn, one web view at a time. Events whose
        /// URL the player chose not to see again are skipped, and new choices are saved when the
        /// state ends.
        /// </summary>
        private class ShowEventPopupState : IStartState
        {
            private readonly Notice m_notice;
            private int m_eventIndex;
            private bool m_isDone;
            private readonly Notice.InfoList m_eventList;
            private readonly DontShowEventHistory m_eventHistory;
            private StartSceneScript m_owner;
            private Webview m_webView;

            public ShowEventPopupState(Notice notice)
            {
                this.m_notice = notice;
                this.m_eventList = this.m_notice.GetResult().Event;
                this.m_eventHistory = new DontShowEventHistory();
                // The history is loaded when WaitNoticeState constructs this state, before Start.
                this.m_eventHistory.LoadFromData(DontShowEventHistory.ShowEventHistoryDataPath);
            }

            public void Start(StartSceneScript owner)
            {
                this.m_owner = owner;
                this.OpenEvent();
            }

            /// <summary>
            /// With no link, null is passed to the popup instead of a click handler.
            /// </summary>
            private System.Action GetClickLink()
            {
                if (string.IsNullOrEmpty(CurNotice.Link))
                {
                    return null;
                }
                else
                {
                    return this.OnClickLink;
                }
            }
            private Notice.Info CurNotice
            {
                get
                {
                    // Indexes the list without a bounds check. It is read only after OpenEvent has
                    // confirmed the index is below Count, and by handlers of the popup opened for
                    // that index.
                    return this.m_eventList.List[this.m_eventIndex];
                }
            }

            private void OnClickLink()
            {
                Application.OpenURL(CurNotice.Link);
            }

            /// <summary>
            /// Moves the index forward past hidden events and stops at the first showable one or at
            /// Count. Example: with URLs A, B, C, B hidden and index 1, the index ends at 2.
            /// </summary>
            private void ReviseValidIndex()
            {
                while (this.m_eventIndex < this.m_eventList.Count)
                {
                    if (this.m_eventHistory.IsDoNotShow(CurNotice.URL) == false)
                    {
                        break;
                    }

                    this.m_eventIndex++;
                }
            }

            /// <summary>
            /// The current URL is recorded before the index moves, because CurNotice reads the
            /// index.
            /// </summary>
            private void OnClickCloseButton(bool doNotShow)
            {
                if (doNotShow)
                {
                    this.m_eventHistory.DoNotShow(CurNotice.URL);
                }

                ++this.m_eventIndex;
                this.OpenEvent();
            }

            private void OpenEvent()
            {
                this.ReviseValidIndex();

                // Past the end, only the done flag is set, and Update reports completion on the
                // next frame.
                if (this.m_eventIndex >= this.m_eventList.Count)
                {
                    this.m_isDone = true;
                }
                else
                {
                    // The previous web view is closed first, so only one is open per state.
                    this.CloseWebView();

                    // The 96 in the second vector matches the 96 passed to CreateEventPopUp just
                    // below.
                    this.m_webView = Util.CreateWebView(this.m_owner.m_uiRoot, CurNotice.URL, Vector2.zero, new Vector2(0, 96));
                    this.m_owner.m_attachComponent.CreateEventPopUp(
                        this.GetClickLink(),
                        96,
                        this.OnClickCloseButton,
                        false,
                        string.Empty);
                }
            }

            private void CloseWebView()
            {
                if (this.m_webView == null)
                {
                    return;
                }

                this.m_webView.Close();
                this.m_webView = null;
            }

            public void End(StartSceneScript owner)
            {
                this.CloseWebView();
                this.m_owner.m_attachComponent.CloseEventPopUp();
                // Do-not-show choices reach storage only here, when the state finishes.
                this.m_eventHistory.SaveData(DontShowEventHistory.ShowEventHistoryDataPath);
            }

            public bool Update(StartSceneScript owner)
            {
                return this.m_isDone == false;
            }

            public IStartState GetNextState()
            {
                // Notices always follow, even when there were no events to show.
                return new ShowNoticeState(this.m_notice);
            }
        }

        /// <summary>
        /// Walks the notice list from the notice result, one web view per entry. There is no
        /// do-not-show history, and the popup's back button navigates inside the web view.
        /// </summary>
        private class ShowNoticeState : IStartState
        {
            private readonly Notice m_notice;
            private int m_noticeIndex;
            private bool m_isDone;
            private readonly Notice.InfoList m_noticeList;
            private Webview m_webView;
            private StartSceneScript m_owner;

            public ShowNoticeState(Notice notice)
            {
                this.m_notice = notice;
                this.m_noticeList = this.m_notice.GetResult().Notice;
            }

            public void Start(StartSceneScript owner)
            {
                this.m_owner = owner;
                this.OpenNotice();
            }

            private System.Action GetClickLink()
            {
                if (string.IsNullOrEmpty(CurNotice.Link))
                {
                    return null;
                }
                else
                {
                    return this.OnClickLink;
                }
            }

            private Notice.Info CurNotice
            {
                get
                {
                    return this.m_noticeList.List[this.m_noticeIndex];
                }
            }

            private void OnClickLink()
            {
                Application.OpenURL(CurNotice.Link);
            }

            private void OnClickCloseButton()
            {
                ++this.m_noticeIndex;
                this.OpenNotice();
            }

            private void OpenNotice()
            {
                // Without a skip step, an empty list finishes at once and no popup appears.
                if (this.m_noticeIndex >= this.m_noticeList.Count)
                {
                    this.m_isDone = true;
                }
                else
                {
                    this.CloseWebView();

                    // The offset here is in the first vector, unlike the event popup, which uses
                    // the second.
                    this.m_webView = Util.CreateWebView(this.m_owner.m_uiRoot, CurNotice.URL, new Vector2(0, 90), Vector2.zero);
                    this.m_owner.m_attachComponent.CreateEventNoticePopUp(
                        UIStringDatas.GetStringData(UIStringDatas.StringData.MainNotice),
                        this.GetClickLink(),
                        this.OnClickCloseButton,
                        this.OnClickBackButton);
                }
            }

            /// <summary>
            /// Back goes to the previous page in the web view, not to the previous notice.
            /// </summary>
            private void OnClickBackButton()
            {
                if (this.m_webView == null)
                {
                    return;
                }

                this.m_webView.Back();
            }

            private void CloseWebView()
            {
                if (this.m_webView == null)
                {
                    return;
                }

                this.m_webView.Close();
                this.m_webView = null;
            }

            public void End(StartSceneScript owner)
            {
                this.CloseWebView();
                this.m_owner.m_attachComponent.CloseEventNoticePopUp();
            }

            public bool Update(StartSceneScript owner)
            {
                return this.m_isDone == false;
            }

            public IStartState GetNextState()
            {
                return new ShowNoticeBoardState();
            }
        }

        /// <summary>
        /// Shows the notice board page if WebEvent provides a URL and finishes when the popup is
        /// closed. The back button is enabled only when the page reports it can go back.
        /// </summary>
        private class ShowNoticeBoardState : IStartState
        {
            private Webview m_webView;
            private StartSceneScript m_owner;
            private bool m_isDone;
            private EventNoticeDialog m_eventNoticeDialog;


            public void Start(StartSceneScript owner)
            {
                this.m_owner = owner;
                string urlBoard = WebEvent.GetNotiBoardUrl();
                // With an empty board URL no view is created, and End is called immediately to
                // mark the state done.
                if (urlBoard != string.Empty)
                {
                    // OnPageLoadFinished is called by the web view after each load, with whether
                    // it can go back.
                    this.m_webView = Util.CreateWebView(this.m_owner.m_uiRoot, urlBoard, new Vector2(0, 90), Vector2.zero, this.OnPageLoadFinished);
                    this.m_eventNoticeDialog = this.m_owner.m_attachComponent.CreateEventNoticePopUp(
                        UIStringDatas.GetStringData(UIStringDatas.StringData.MainNotice),
                        () => { },
                        this.OnClickCloseButton,
                        this.OnClickBackButton);
                }
                else
                {
                    // End sets m_isDone, so the owner moves on at the next Update.
                    End(this.m_owner);
                }
            }

            private void OnPageLoadFinished(bool canGoBack)
            {
                // The dialog reference can still be null if a load finishes before
                // CreateEventNoticePopUp returns.
                if(this.m_eventNoticeDialog != null)
                {
                    this.m_eventNoticeDialog.ToggleBackButton(canGoBack);
                }
            }

            private void CloseWebView()
            {
                if (this.m_webView == null)
                {
                    return;
                }

                this.m_webView.Close();
                this.m_webView = null;
            }

            /// <summary>
            /// Closing the popup ends the state directly; the owner then runs the normal transition
            /// on its next Update.
            /// </summary>
            private void OnClickCloseButton()
            {
                this.CloseWebView();
                this.End(this.m_owner);
            }

            private void OnClickBackButton()
            {
                if (this.m_webView == null)
                {
                    return;
                }

                this.m_webView.Back();
            }


            /// <summary>
            /// Reached from the close button or an empty board URL, and again from the owner's
            /// transition.
            /// </summary>
            public void End(StartSceneScript owner)
            {
                this.CloseWebView();
                this.m_owner.m_attachComponent.CloseEventNoticePopUp();
                this.m_isDone = true;
            }

            public bool Update(StartSceneScript owner)
            {
                return this.m_isDone == false;
            }

            public IStartState GetNextState()
            {
                return new WaitScreenTouchState();
            }
        }

        /// <summary>
        /// Shows the start screen and waits for the player to touch it, or to enter a name after a
        /// name error. Either path connects to the game server. The callbacks move m_progressType
        /// away from Wait, which ends the state and chooses what follows.
        /// </summary>
        private class WaitScreenTouchState : IStartState
        {
            /// <summary>
            /// Wait is the default value, so a new state starts out waiting.
            /// </summary>
            private enum ProgressType
            {
                Wait,
                LoginConfirmed,
                Restart,
            }

            private StartSceneScript m_owner;
            private StartScene m_startScene;
            private string m_restartMsg;
            private ProgressType m_progressType;

            public void Start(StartSceneScript owner)
            {
                SingletonMonoBehaviour<AnalyticsSingleton>.Instance.UpdateIsPushNotification();

                this.m_owner = owner;
                owner.m_uiContainer.SceneChange(UIContainer.SceneType.SceneStart);
                this.m_startScene = owner.m_uiContainer.GetComponentInChildren<StartScene>();
                // A touch connects with an empty user name.
                this.m_startScene.OnTouchScreen += this.TouchScreen;
                // Plain assignment, so this replaces any earlier handler.
                this.m_startScene.OnPushCreateKnightageConfirmButton = this.PushCreateKnightageConfirmButton;

                DataVersion dataVersion = owner.m_dataVersion.GetComponent<DataVersion>();
                this.m_startScene.SetVersionLabel(dataVersion.Version);
                this.m_startScene.ShowTouch();
            }

            /// <summary>
            /// Same connection as TouchScreen, but with the name entered in the creation dialog.
            /// </summary>
            private void PushCreateKnightageConfirmButton(string knightageName)
            {
                Engine.Engine.Instance.UIRoot = this.m_owner.m_uiRoot;
                Engine.Engine.Instance.UserName = knightageName;
                Engine.Engine.Instance.SetConnectServerType(true);
                Engine.Engine.Instance.ConnectToGameServer(
                    this.OnConnectToGameServerWithNewUserNameConfirmed,
                    this.OnLoginConfirm);
            }

            private void TouchScreen()
            {
                Engine.Engine.Instance.UIRoot = this.m_owner.m_uiRoot;
                Engine.Engine.Instance.UserName = string.Empty;
                Engine.Engine.Instance.SetConnectServerType(true);
                Engine.Engine.Instance.ConnectToGameServer(
                    this.OnConnectToGameServerConfirmed,
                    this.OnLoginConfirm);
            }

            /// <summary>
            /// Both success paths lead to LoginConfirmed.
            /// </summary>
            private void OnConnectToGameServerWithNewUserNameConfirmed()
            {
                this.OnConnectToGameServerConfirmed();
            }

            private void OnConnectToGameServerConfirmed()
            {
                this.m_progressType = ProgressType.LoginConfirmed;
            }

            /// <summary>
            /// Success does nothing here; progress comes from the connect-confirmed callback. Name
            /// errors keep the state at Wait and open the creation dialog. PlatformUnauthorized and
            /// UnregisteredUser log out of the platform before restarting, and any other result
            /// restarts with an error message.
            /// </summary>
            private void OnLoginConfirm(LoginConfirmPacket.ResultType result)
            {
                switch (result)
                {
                    case LoginConfirmPacket.ResultType.Success:
                        break;
                    case LoginConfirmPacket.ResultType.NameDuplicated:
                    case LoginConfirmPacket.ResultType.NameTooShort:
                    case LoginConfirmPacket.ResultType.unusableName:
                    case LoginConfirmPacket.ResultType.NameTooLong:
                    case LoginConfirmPacket.ResultType.NameHasInvalidRune:
                        this.m_owner.KnightageCreate = true;
                        this.m_startScene.CreateKnightageCreateDialog();
                        break;
                    case LoginConfirmPacket.ResultType.PlatformUnauthorized:
                    case LoginConfirmPacket.ResultType.UnregisteredUser:
                        {
                            SocialPlatform.SocialPlatform platform = SocialPlatform.SocialPlatform.Instance;
                            platform.LogOut(platform.GetPlatformId());
                            this.SetMessageAndRestart(result);
                        }
                        break;
                    default:
                        this.SetMessageAndRestart(result);
                        break;
                }
            }

            private void SetMessageAndRestart(LoginConfirmPacket.ResultType result)
            {
                this.m_progressType = ProgressType.Restart;
                // The message is looked up by the result's numeric value converted to byte.
                this.m_restartMsg = ErrorTable.Get((byte)result);
            }

            public void End(StartSceneScript owner)
            {
            }

            public bool Update(StartSceneScript owner)
            {
                // Only non-Wait values end the state, so the default branch below is never reached
                // from the owner's loop.
                return this.m_progressType == ProgressType.Wait;
            }

            public IStartState GetNextState()
            {
                switch (this.m_progressType)
                {
                    case ProgressType.LoginConfirmed:
                        return new NextSceneState(this.m_owner);
                    case ProgressType.Restart:
                        // The title is the system error text and the body is the table message
                        // stored at login.
                        return new MessageAndRestart(SystemMessage.Get(SystemMessage.Key.Error), this.m_restartMsg);
                    default:
                        Debug.LogError("Can not reach here.");
                        return new WaitScreenTouchState();
                }
            }
        }

        /// <summary>
        /// Shows a single-button notice. After it is confirmed, the booting scene is loaded and the
        /// state machine parks in LoopState.
        /// </summary>
        private class MessageAndRestart : IStartState
        {
            private readonly string m_title;
            private readonly string m_msg;
            private bool m_confirm;

            public MessageAndRestart(string title, string msg)
            {
                this.m_title = title;
                this.m_msg = msg;
            }

            public void Start(StartSceneScript owner)
            {
                owner.m_attachComponent.CreateNoticeDialog(
                    0,
                    this.m_title,
                    SystemMessage.Get(SystemMessage.Key.Confirm),
                    this.m_msg,
                    this.OnConfirm, -1f);
            }

            private void OnConfirm()
            {
                this.m_confirm = true;
            }

            public void End(StartSceneScript owner)
            {
            }

            public bool Update(StartSceneScript owner)
            {
                return this.m_confirm == false;
            }

            public IStartState GetNextState()
            {
                // The scene load starts during the transition, inside GetNextState.
                AssetBundleUtil.LoadBootingScene();
                return new LoopState();
            }
        }

        private class NextSceneState : IStartState
        {
            private readonly StartSceneScript m_owner;

            public NextSceneState(StartSceneScript owner)
            {
                this.m_owner = owner;
            }

            public void Start(StartSceneScript owner)
            {
                Engine.Engine engine = (Engine.Engine)Engine.Engine.Instance;

                // KnightageCreate is true after a name error, which also routes to character
                // select.
                if (owner.KnightageCreate == true || engine.PlayerInfo == null)
                {
                    // 캐릭터가 한 명도 없으면 캐릭터 선택 화면으로 이동한다.
                    engine.LoadLevelAfterLoading("Character_Select_Stage");
                }
                else
                {
                    // 1. 캠프상태로 전환한다.
                    Engine.Engine.Instance.VillageServerConnector.ChangeLogic(owner, VillageUserState.CAMP);

                    // 2. 선택된 영웅을 캠프에 배치한다.
                    PacketBoomerangForGameServer<SelectCreatureRequestPacket, SelectCreatureConfirmPacket> boomerang = new PacketBoomerangForGameServer<SelectCreatureRequestPacket, SelectCreatureConfirmPacket>(new SelectCreatureRequestPacket(new ServerLibrary.Packets.ClassID(engine.PlayerInfo.ClassID)), UIStringDatas.GetStringData(UIStringDatas.StringData.GameServerConnectingFailed), UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterServerNotResponse), UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterSelectDenine));
                    // The request coroutine runs on the owner, so it depends on the owner staying
                    // active until the reply arrives.
                    owner.StartCoroutine(boomerang.Go(owner, this.OnSelectCreatureReceived, true));
                }
            }

            /// <summary>
            /// Once per calendar day, as stored locally, sends the highest character level to
            /// analytics, then loads the village or camp scene.
            /// </summary>
            private void OnSelectCreatureReceived(SelectCreatureConfirmPacket packet)
            {
                if (packet.IsSuccess == true)
                {
                    // 오늘 날짜를 구합니다.(dd-MM-yyyy)
                    string today = System.DateTime.Now.ToString("dd-MM-yyyy");
                    // Fallback compared against when no login day has been stored yet.
                    string latestDay = "01-01-2017";

                    // 저장된 마지막 로그인 날짜를 구합니다.
                    if (!Util.IsNullOrEmpty(LocalDataContainer.AdjustLoginDay))
                    {
                        latestDay = LocalDataContainer.AdjustLoginDay;
                    }

                    // 오늘 날짜가 저장된 마지막 로그인 날짜와 다를 경우
                    if (!latestDay.Equals(today))
                    {
                        // A stored day that fails to parse is ignored, and it is still overwritten
                        // with today below.
                        try
                        {
                            System.DateTime temp_newDT = System.DateTime.ParseExact(today, "dd-MM-yyyy", null);
                            System.DateTime temp_latestDT = System.DateTime.ParseExact(latestDay, "dd-MM-yyyy", null);

                            // The event is sent only when the stored day is earlier than today; a
                            // later stored day sends nothing but is replaced all the same.
                            if (temp_latestDT < temp_newDT)
                            {
                                CreatureInfo creature_Max = Engine.Engine.Instance.GetMaxLevelCharacter();
                                if (creature_Max != null)
                                {
                                    SingletonMonoBehaviour<AnalyticsSingleton>
                                        .Instance
                                        .SendLogEvent(
                                        "Lv",
                                        creature_Max
                                        .Level
                                        .GuardianValue
                                        .ToString());
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                        // Saved whenever the day string differs, whether or not the event was
                        // sent.
                        LocalDataContainer.AdjustLoginDay = today;
                        LocalDataContainer.SaveData();
                    }
                }

                // The engine receives the packet whether or not IsSuccess is set.
                Engine.Engine.Instance.OnSelectCreatureReceived(packet);
                // A locally stored flag chooses between the village and campfire scenes.
                if (LocalDataContainer.IsVillageState)
                {
                    Engine.Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
                }
                else
                {
                    Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
                }
            }

            public void End(StartSceneScript owner)
            {
            }

            public bool Update(StartSceneScript owner)
            {
                // Stays active permanently; leaving is done by the level load started in Start.
                return true;
            }

            public IStartState GetNextState()
            {
                return new LoopState();
            }
        }

        /// <summary>
        /// Terminal idle state; Update never reports completion, so nothing runs after it.
        /// </summary>
        private class LoopState : IStartState
        {
            public void Start(StartSceneScript owner)
            {
            }

            public void End(StartSceneScript owner)
            {
            }

            public bool Update(StartSceneScript owner)
            {
                return true;
            }

            public IStartState GetNextState()
            {
                return new LoopState();
            }
        }

        /// <summary>
        /// Contract driven by the owner's Update: Start is called once on entry, Update every frame
        /// until it returns false, then End, then GetNextState.
        /// </summary>
        private interface IStartState
        {
            void Start(StartSceneScript owner);

            void End(StartSceneScript owner);

            bool Update(StartSceneScript owner);

            IStartState GetNextState();
        }
    }
}
