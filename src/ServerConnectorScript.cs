/*
 * Logs in to the login server, then authorizes on the game server it names, and keeps that game
 * link alive each frame, reconnecting when it drops. Connect runs ConnectToLoginServer and then
 * ConnectToGameServer in one coroutine, and the second step runs only if the first stored a
 * LoginConfirmPacket and did not set Fail. The stored confirm packet is reused by
 * ReconnectToGameServer, and m_reconnectLock makes later reconnect requests wait for the one
 * already running. Update drains system packets, counts down keepalive timers and flushes sends
 * for the game and village links. CloseNetwork drops all three links and resets ConnectState.
 */
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.SocialPlatform;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using System;
using System.Collections;
using UnityEngine;
using Assets.Script.Common;
using PlatformID = ServerLibrary.Packets.PlatformID;
using Version = ServerLibrary.Packets.Version;
using Assets.Script.Common;

/// <summary>
/// 게임의 서버 모듈.
/// - 로그인 서버와 게임 서버에 연결해 접속과 데이터 전송을 수행하는 컴포넌트이다.
/// - 패킷의 실질적 처리는 모두 패킷보내기-받기 부메랑에서 수행하게 되고, 응답 후처리는 각 모듈에서 처리하게 된다.
/// - 게임의 메인에서 스태틱으로 오브젝트를 생성 후 관리하게 되며, 인스턴스에 직접 접근하긴 하지만 가끔 중요한 기능은 인스턴스에 접근할 기회를 주지 않기도 한다.
/// </summary>
public class ServerConnectorScript : MonoBehaviour
{
    /// <summary>
    /// Countdown start value for all three keepalive timers; each timer is reduced by
    /// Engine.Instance.DeltaTime every time it is processed and sends an IamAlivePacket when it
    /// reaches zero.
    /// </summary>
    private const float DefaultAlivePacketInterval = 100f;
    /// <summary>
    /// Must carry a DataVersion component; Awake reads its Version, and the login request sends it
    /// as the client data version.
    /// </summary>
    public GameObject m_dataVersionObject;
    private int m_dataVersion;
    /// <summary>
    /// Both connectors are added in Awake to this same GameObject, so they share its
    /// DontDestroyOnLoad lifetime.
    /// </summary>
    public VillageServerConnectorScript VillageServerConnector { get; private set; }
    public GuildAgitServerConnectorScript GuildAgitServerConnector { get; private set; }

    /// <summary>
    /// Set by Init; an empty URL makes ConnectToLoginServer fail at once and makes
    /// KnightageNameCheck do nothing.
    /// </summary>
    private string m_serverURL;
    private int m_serverPort;

    // 로그인 컨펌을 보관하여 게임 서버에 재접속 시 사용.
    private LoginConfirmPacket m_loginConfirmPacket;

    /// <summary>
    /// True while ReconnectToGameServer runs; ReconnectGameServer sends any other request to
    /// WaitReconnect instead of starting a second reconnect.
    /// </summary>
    private bool m_reconnectLock;
    /// <summary>
    /// Last progress value from the reconnect, which WaitReconnect passes to callers that waited on
    /// the lock.
    /// </summary>
    private ProgressResult m_reconnectResult;

    // 다음 보내기까지 남은 시간을 추적.
    private float m_alivePacketTime;

    /// <summary>
    /// Starts at zero, so the first MultiBattlePingPacket goes out on the first processed frame of
    /// network play.
    /// </summary>
    private float m_multiBattlePacketTime;
    /// <summary>
    /// Also starts at zero, so a keepalive is sent on the first frame the village link is alive.
    /// </summary>
    private float m_villageAlivePacketTime;
    /// <summary>
    /// 길드거점
    /// </summary>
    private float m_guildagitAlivePacketTime;

    /// <summary>
    /// 로그인 서버 접속 상태.
    /// </summary>
    public enum LoginServerConnectState
    {
        /// <summary>
        /// NotConnected is set by Awake and CloseNetwork, Processing by Connect, Fail by any failed
        /// login or game-server step, and Connected only after the game server authorizes.
        /// </summary>
        NotConnected,
        Processing,
        Fail,
        Connected
    }

    /// <summary>
    /// 로그인 서버 접속 상태를 반환.
    /// </summary>
    public LoginServerConnectState ConnectState { get; private set; }

    /// <summary>
    /// Runs before Init or Connect can be called; m_dataVersionObject must be assigned, or reading
    /// its DataVersion throws.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject); // 로딩 신들에서 파괴하지 않음.
        m_dataVersion = m_dataVersionObject.GetComponent<DataVersion>().Version;
        ConnectState = LoginServerConnectState.NotConnected;
        VillageServerConnector = gameObject.AddComponent<VillageServerConnectorScript>();
        GuildAgitServerConnector = gameObject.AddComponent<GuildAgitServerConnectorScript>();
    }

    /// <summary>
    /// Closes the game, village and guild links if this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        CloseNetwork();
    }

    /// <summary>
    /// 로그인 서버 주소를 설정한다.
    /// </summary>
    /// <param name="serverURL">로그인 서버 URL.</param>
    /// <param name="serverPort">로그인 서버 포트.</param>
    public void Init(string serverURL, int serverPort)
    {
        // Must be called before Connect or KnightageNameCheck, because both connect to this
        // address.
        m_serverURL = serverURL;
        m_serverPort = serverPort;
    }

    /// <summary>
    /// 게임 서버에 연결.
    /// </summary>
    /// <param name="onConnected">접속 성공.</param>
    /// <param name="onLoginConfirm">로그인 컨펌 응답 .</param>
    public void Connect(Action onConnected, Action<LoginConfirmPacket.ResultType> onLoginConfirm)
    {
        // A second Connect call during a login is ignored, and its callbacks are never invoked.
        if (ConnectState == LoginServerConnectState.Processing)
        {
            return;
        }

        ConnectState = LoginServerConnectState.Processing;
        // Clears the previous confirm packet, so the game-server step cannot reuse an old login if
        // this one delivers no packet.
        m_loginConfirmPacket = null;
        StartCoroutine(ConnectCoroutine(onConnected, onLoginConfirm));
    }

    /// <summary>
    /// Opens its own short-lived login-server connection to check a name and passes the server's
    /// MessageIndex to onResult. It never changes ConnectState or Engine.Instance.Network, and it
    /// has no failure callback for the exchange.
    /// </summary>
    public IEnumerator KnightageNameCheck(string name, Action<int> onResult)
    {
        if (m_serverURL == string.Empty)
        {
            yield break;
        }

        // Uses a separate ClientNetwork, not the shared game link, so the name check can run
        // without a session.
        ClientNetwork network = new ClientNetwork(Engine.Instance.PacketPopLocker);
        try
        {
            network.Connect(m_serverURL, (ushort)m_serverPort);
        }
        catch
        {
            Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("");
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.DoNotConnectNetworkPleaseCheckNetworkState),
                        delegate () { ForceDisconnectNoDelay(); }, -1);
            yield break;
        }

        // The request is sent only after the socket's cipher reports ready, or after
        // WaitCipherReady has reported a timeout.
        yield return StartCoroutine(WaitCipherReady(network));

        NewUserNameCheckRequestPacket packet = new NewUserNameCheckRequestPacket(name);

        PacketBoomerangForSocket<NewUserNameCheckRequestPacket, NewUserNameCheckConfirmPacket> boomerang =
            new PacketBoomerangForSocket<NewUserNameCheckRequestPacket, NewUserNameCheckConfirmPacket>(network, packet,
                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorLoginServerConnection),
                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorLoginServerConfirm),
                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorLoginServerAuthorize));
        yield return StartCoroutine(boomerang.Go(
            (NewUserNameCheckConfirmPacket p) => 
            {
                onResult(p.MessageIndex);
            }, true, null));
    }

    private IEnumerator ConnectCoroutine(Action onConnected, Action<LoginConfirmPacket.ResultType> onLoginConfirm)
    {
        // The game-server step always starts after the login step ends, and it checks ConnectState
        // itself to stop after a failure.
        yield return StartCoroutine(ConnectToLoginServer(onLoginConfirm));
        yield return StartCoroutine(ConnectToGameServer(onConnected));
    }

    /// <summary>
    /// Polls the cipher up to ten times at 0.5-second intervals, so it waits about five seconds
    /// before reporting CipherCheckError and setting Fail.
    /// </summary>
    private IEnumerator WaitCipherReady(ClientNetwork network)
    {
        if(network.Cipher.IsReady())
        {
            yield break;
        }
        // Example: if the cipher becomes ready after 1.2 seconds, the third poll, at 1.5 seconds,
        // finds it ready and the wait ends.
        for(int i=0; i<10; ++i)
        {
            yield return new WaitForSeconds(0.5f);
            if(network.Cipher.IsReady())
            {
                yield break;
            }
        }

        string errorMsg = UIStringDatas.GetStringData(UIStringDatas.StringData.CipherCheckError);
        ConnectState = LoginServerConnectState.Fail;
        StartCoroutine(QueryAndGotoBootingScene(errorMsg));
    }

    /// <summary>
    /// Any platform other than Android or iPhone, the editor included, is reported as Windows.
    /// </summary>
    private OSID GetOsID()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return OSID.ANDROID;
            case RuntimePlatform.IPhonePlayer:
                return OSID.IOS;
            default:
                return OSID.WINDOWS;
        }
    }
    /// <summary>
    /// Store is chosen by platform alone; every non-mobile build reports APP_FREE.
    /// </summary>
    private MarketID GetMarketID()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return MarketID.GOOGLE_STORE;
            case RuntimePlatform.IPhonePlayer:
                return MarketID.APPLE_STORE;
            default:
                return MarketID.APP_FREE;
        }
    }

    /// <summary>
    /// Guest mode takes priority over a social login, and PC is used only when the social platform
    /// returns INVALID.
    /// </summary>
    private PlatformID GetPlatformID()
    {
        if (Engine.GuestLoginMode)
            return PlatformID.GUEST;
        else if(SocialPlatform.Instance.GetPlatformId() != PlatformID.INVALID)
            return SocialPlatform.Instance.GetPlatformId();
        else
            return PlatformID.PC;
    }

    private IEnumerator ConnectToLoginServer(Action<LoginConfirmPacket.ResultType> onLoginConfirm)
    {
        // Marks Fail, so the chained ConnectToGameServer stops without trying to connect.
        if (m_serverURL == string.Empty)
        {
            ConnectState = LoginServerConnectState.Fail;
            yield break;
        }

        // A connect exception shows a network notice whose confirm button calls
        // ForceDisconnectNoDelay and returns to the booting scene.
        ClientNetwork network = new ClientNetwork(Engine.Instance.PacketPopLocker);
        try
        {
            network.Connect(m_serverURL, (ushort)m_serverPort);
        }
        catch
        {
            Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("");
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.DoNotConnectNetworkPleaseCheckNetworkState),
                        delegate () { ForceDisconnectNoDelay(); }, -1);
            ConnectState = LoginServerConnectState.Fail;
            yield break;
        }

        yield return StartCoroutine(WaitCipherReady(network));

        // Read once, so the choice of token and the saving of the guest token after login use the
        // same mode.
        bool IsGuestMode = Engine.GuestLoginMode;
        OSID osID = GetOsID();
        MarketID marketID = GetMarketID();

        // Guests send the stored guest token and other users send Engine.AccessToken; the OS id is
        // passed in two places, and country and language are fixed to Kor.
        LoginRequestPacket sendPacket = new LoginRequestPacket(Engine.Instance.UserName,
                IsGuestMode ? LocalDataContainer.GuestLoginTokenValue : Engine.AccessToken,
                new AccountInfo(GetPlatformID(), AccountType.User_Normal, InviteType.JoinNormal, UIStringDatas.GetStringData(UIStringDatas.StringData.InviteUserNone), 
                    (AlarmInfo)Options.SmsAlarm, (AlarmInfo)Options.PushAlarm, osID, 
                    Engine.PushToken, Assets.Script.Service.DeviceInfos.GetPhoneNumber(), osID, marketID, CountryID.Kor, LanguageID.Kor, 
                    SystemInfo.deviceModel, SystemInfo.operatingSystem, 
                    SingletonMonoBehaviour<AnalyticsSingleton>.Instance.GetAdvertisingId(),
                    Assets.Script.Service.WebEvent.GetSystemCountryIsoCode()),
             new Version(m_dataVersion)
             );

        PacketBoomerangForSocket<LoginRequestPacket, LoginConfirmPacket> boomerang =
            new PacketBoomerangForSocket<LoginRequestPacket, LoginConfirmPacket>(network, sendPacket,
                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorLoginServerConnection),
                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorLoginServerConfirm),
                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorLoginServerAuthorize));
        // The success delegate runs for any LoginConfirmPacket received, including ones whose
        // Result is not Success, and only the error delegate handles a failed exchange.
        yield return StartCoroutine(boomerang.Go(
            (LoginConfirmPacket p) =>
            {
                // A non-success result sets Fail, which stops ConnectToGameServer, but the packet
                // is still stored and reported below.
                if (p.Result != LoginConfirmPacket.ResultType.Success)
                {
                    ConnectState = LoginServerConnectState.Fail;
                }
                else
                {
                    Assets.Script.Service.WebEvent.SendCrossPromotionComplete(StaticMonoBehaviour.Instance, p.UserID.RawValue, Assets.Script.Service.WebEvent.CrossPromotionMissionId.Nick);
                }

                // Stored for ConnectToGameServer and for every later reconnect, which reuse its
                // server address, user id and instance key.
                m_loginConfirmPacket = p;
                Engine.Instance.UserID = p.UserID;
                Engine.Instance.UserName = p.UserName;
                Engine.LoginedAccount = p.PlatformTypeList;

                // In iOS review mode the server type from the packet is ignored, and
                // Engine.ServerType keeps its current value.
                if (Config.IOSReviewSetting == false)
                {
                    Engine.ServerType = p.ServerType; //리뷰 모드일 때는 로컬서버에서 진행한다
                }
                // 게스트 로그인시 
                if (IsGuestMode && p.Result == LoginConfirmPacket.ResultType.Success)
                {
                    // Saves the server's PlatformUserID as the guest token sent on the next guest
                    // login.
                    LocalDataContainer.IsGuestLoggedIn = true;
                    LocalDataContainer.GuestLoginTokenValue = p.PlatformUserID;
                    LocalDataContainer.SaveData();
                }

                // The callback receives the result even when it is a failure, so callers can tell
                // the cases apart.
                if (onLoginConfirm != null)
                {
                    onLoginConfirm(m_loginConfirmPacket.Result);
                }
         }, true, delegate (PacketBoomerangResult r, string errorMsg)
            {
                // A transport or authorize error sets Fail and shows the message, and confirming
                // the dialog returns to booting.
                ConnectState = LoginServerConnectState.Fail;
                StartCoroutine(QueryAndGotoBootingScene(errorMsg));
            }));
    }

    private IEnumerator ConnectToGameServer(Action onConnected)
    {
        // A failed or aborted login leaves nothing to connect to.
        if (ConnectState == LoginServerConnectState.Fail)
        {
            yield break;
        }

        // A login that ended without a confirm packet is treated as a failure.
        if (m_loginConfirmPacket == null)
        {
            ConnectState = LoginServerConnectState.Fail;
            yield break;
        }

        ClientNetwork network = new ClientNetwork(Engine.Instance.PacketPopLocker);
        try
        {
            // The game server address and port come from the login reply, not from Init.
            network.Connect(m_loginConfirmPacket.GameServerIP, m_loginConfirmPacket.GameServerPort);
        }
        catch
        {
            Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("");
            Engine.Instance.UIContainer.CreateNoticeDialog(0, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.DoNotConnectNetworkPleaseCheckNetworkState),
                delegate () { ForceDisconnectNoDelay(); }, -1);
            ConnectState = LoginServerConnectState.Fail;
            yield break;
        }

        yield return StartCoroutine(WaitCipherReady(network));

        // The instance key from the login reply proves the login, and the cookie is built from the
        // seed in that reply.
        AuthorizeRequestPacket sendPacket = new AuthorizeRequestPacket()
        {
            UserID = m_loginConfirmPacket.UserID,
            InstanceKey = m_loginConfirmPacket.InstantKey,
            XignCodeCookie = GetXignCodeCookie(m_loginConfirmPacket.XignCodeSeed)
        };

        PacketBoomerangForSocket<AuthorizeRequestPacket, AuthorizeConfirmPacket> boomerang =
            new PacketBoomerangForSocket<AuthorizeRequestPacket, AuthorizeConfirmPacket>(network, sendPacket,
                UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorGameServerConnection),
                UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorGameServerConfirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.ErrorGameServerAuthorize));
        yield return StartCoroutine(boomerang.Go(
            (AuthorizeConfirmPacket p ) =>  {
                // Player data is loaded into the managers before the network is published, so
                // Update starts processing only with that data in place.
                OnAuthrizeReceived(p);
                ConnectState = LoginServerConnectState.Connected;
                // From here on, ProcessNetwork in Update drains packets and sends keepalives on
                // this link.
                Engine.Instance.Network = network;
                // Resets the countdown, so the first keepalive goes out one full interval after
                // the connection is made.
                m_alivePacketTime = DefaultAlivePacketInterval;

                if (onConnected != null)
                {
                    onConnected();
                }
                
            }, true, delegate (PacketBoomerangResult r, string errorMsg)
            {
                ConnectState = LoginServerConnectState.Fail;
                StartCoroutine(QueryAndGotoBootingScene(errorMsg));
            }));
    }

    /// <summary>
    /// On Android, gets the client's singleton through the Java class named below and returns its
    /// cookie for the seed; every other platform returns an empty string.
    /// </summary>
    private string GetXignCodeCookie(string seed)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass clientClass = new AndroidJavaClass("com.wellbia.xigncode.XigncodeClient"))
            {
                using (AndroidJavaObject instance = clientClass.CallStatic<AndroidJavaObject>("getInstance"))
                {
                    return instance.Call<string>("getCookie3", seed);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Holds the lock for the whole reconnect. CloseNetwork also drops the village and guild links
    /// and resets ConnectState before the stored login is reused.
    /// </summary>
    private IEnumerator ReconnectToGameServer(Action<ProgressResult> resultCallback)
    {
        m_reconnectLock = true;

        CloseNetwork();

        // Without a stored login there is nothing to reconnect with, so the result is Abort and
        // the game returns to the booting scene.
        if (m_loginConfirmPacket == null)
        {
            if (resultCallback != null)
            {
                m_reconnectResult = ProgressResult.Abort;
                resultCallback(ProgressResult.Abort);
            }

            // 강제 접속 종료 처리.
            this.ForceDisconnectNoDelay();
        }
        else
        {
            // Runs a chain of reconnect states that starts at CreateNetworkState; each state
            // reports progress through the callback, and the loop ends when GetNextState returns
            // null.
            IReconnectState state = new CreateNetworkState(this, m_loginConfirmPacket);
            while (true)
            {
                yield return StartCoroutine(state.Process((ProgressResult p) =>
                {
                    m_reconnectResult = p;
                    if (resultCallback != null)
                    {
                        resultCallback(p);
                    }
                }));
                state = state.GetNextState();

                if (state == null)
                {
                    break;
                }
            }
        }

        // Releasing the lock lets waiting WaitReconnect coroutines report m_reconnectResult.
        m_reconnectLock = false;
    }

    /// <summary>
    /// Checks the lock once per frame, then reports whatever result the finished reconnect left.
    /// </summary>
    private IEnumerator WaitReconnect(Action<ProgressResult> resultCallback)
    {
        while (m_reconnectLock)
        {
            yield return null;
        }

        if (resultCallback != null)
        {
            resultCallback(m_reconnectResult);
        }
    }

    /// <summary>
    /// Copies the authorize reply into the engine's managers and fields; list-based managers are
    /// cleared first because this also runs after a re-login.
    /// </summary>
    private void OnAuthrizeReceived(AuthorizeConfirmPacket receivedPacket)
    {
        Engine.Instance.SetPlayerInfos(receivedPacket.CreatureInfos);
        Engine.Instance.PCClassID = receivedPacket.ClassID;
        Engine.Instance.BattleTagSubClassId = LocalDataContainer.GetSubClassID(receivedPacket.ClassID);
        //  골드, 젬, 명예는 PC 캐릭터 클래스로 보유하지 않습니다.
        Engine.Instance.InventoryManager.CurrentGold = receivedPacket.Gold;
        Engine.Instance.InventoryManager.CurrentGem = receivedPacket.Gem;
        Engine.Instance.InventoryManager.CurrentHonor = receivedPacket.HonorPoint;
        // 길드
        Engine.Instance.GuildManager.SetMyGuildId(receivedPacket.GuildID);

        // 길드가 없고 탈퇴 대기 시간이 남아 있으면 길드 가입금지 시간을 설정한다.
        if (receivedPacket.GuildID == GuildID.Invalid && receivedPacket.GuildLeaveRemainSec != 0)
        {
            Engine.Instance.GuildManager.SetReleaseTimeForJoiningGuild(receivedPacket.GuildLeaveRemainSec);
        }

        CreatureInfo[] pcInfos = receivedPacket.CreatureInfos;
        // Time options are taken from the first creature entry only, and an empty list leaves them
        // unchanged.
        if (pcInfos.Length > 0)
        {
            Engine.Instance.TimeOptionManager.ReplaceAll(pcInfos[0].TimeOptionInfos);
        }

        Engine.Instance.EventInfoManager.ReplaceAll(receivedPacket.EventInfos);
        // 우편.
        // 재로그인할 수 있으므로 갱신하기 전에 비워준다.
        Engine.Instance.MailBoxManager.Clear();
        Engine.Instance.MailBoxManager.Refresh(receivedPacket.MailBoxInfos);

        // 친구
        // 재로그인할 수 있으므로 갱신하기 전에 비워준다.
        Engine.Instance.FriendsManager.ClearFriendInfos();
        Engine.Instance.FriendsManager.AddList(FriendListType.FriendList, receivedPacket.ToFriendInfos);
        Engine.Instance.FriendsManager.AddList(FriendListType.RequestFriendList, receivedPacket.RequestFriendInfos);
        Engine.Instance.FriendsManager.AddList(FriendListType.InvitedFriendList, receivedPacket.InvitedFriendInfos);

        Engine.Instance.KnightAgeName = receivedPacket.UserName;

        Engine.Instance.EventAttendInfos = receivedPacket.AttendInfos;
        Engine.Instance.PurchaseAttendInfos = receivedPacket.PurchaseAttendInfos;

        Engine.Instance.AttendRewardID = receivedPacket.AttendRewardID;
        Engine.Instance.AttendCount = receivedPacket.AttendCount;
        Engine.Instance.AttendReward = receivedPacket.AttendReward;

        Engine.Instance.TicketManager.Set(receivedPacket.UserTicketInfos);

        //enable player rebirth guide
        Engine.Instance.RebornGuideDialog[0] = false;
        // All three rebirth guide flags are reset to false on every authorize.
        Engine.Instance.RebornGuideDialog[1] = false;
        Engine.Instance.RebornGuideDialog[2] = false;

        // The server time and accrued time from the reply become the base for the client's time
        // calculations.
        Util.SetServerTime(receivedPacket.ServerTime);
        Util.SetAccrueTime(receivedPacket.AccrueInfo._AccrueSec);

        //누적 시간 보상 초기화
        Engine.Instance.AccrueTimeRewardStep = receivedPacket.AccrueInfo._MaxReceivedReward;

        // The dispatch manager reads whatever it needs from the same reply.
        Engine.Instance.DispatchManager.ConfirmAuthorize(receivedPacket);

        Engine.Instance.SurveyManager.Set(receivedPacket.SurveyID);
    }

    /// <summary>
    /// Game link first, then village. The guild link is not handled here; ProcessGuildAgitNetwork
    /// is public and called separately.
    /// </summary>
    private void Update()
    {
        ProcessNetwork();
        ProcessVillageNetwork();
    }

    /// <summary>
    /// Does nothing until ConnectToGameServer publishes a network; CloseNetwork sets it to null
    /// again, so frames during a reconnect also return here.
    /// </summary>
    private void ProcessNetwork()
    {
        if(Engine.Instance.Network == null)
        {
            return;
        }

        // 시스템 패킷을 얻는다.
        IPacket o = Engine.Instance.Network.PopSystemPacket();

        // Drains every queued system packet; packets other than ForceDisconnect are discarded
        // here.
        while (o != null)
        {
            // 서버가 강제 종료를 알리면 접속을 끊는다.
            if (o.ID == PacketID.ForceDisconnect)
            {
                ForceDisconnectPacket forceDisconnectPacket = (ForceDisconnectPacket)o;

                // A duplicate login shows the same-ID message first, and any other reason returns
                // to booting at once.
                if (forceDisconnectPacket.DisconnectReason == ForceDisconnectPacket.Reason.DuplicateConnection)
                {
                    ForceDisconnectServerWithMessage(UIStringDatas.GetStringData(UIStringDatas.StringData.SameIDConnectedRestart), -1);
                }
                else
                {
                    ForceDisconnectNoDelay();
                }
                // Returns before the keepalive or reconnect logic, because CloseNetwork has
                // already cleared the link.
                return;
            }

            o = Engine.Instance.Network.PopSystemPacket();
        }

        // A dead link starts a reconnect; because the reconnect nulls the network, this branch
        // does not run again on the next frames.
        if (Engine.Instance.Network.Alive)
        {
            // 다음 보내기까지 남은 시간을 갱신.
            m_alivePacketTime -= Engine.Instance.DeltaTime;

            // Example: at a 0.016 DeltaTime each frame, a 100 countdown reaches zero after about
            // 6,250 frames.
            if (m_alivePacketTime <= 0.0f)
            {
                // 접속이 살아 있음을 알리는 패킷을 생성, 원격지로 보낸다.
                Engine.Instance.Network.Send(new IamAlivePacket(), true);
                // 정의된 값으로 초기화.
                m_alivePacketTime = DefaultAlivePacketInterval;
            }

            if (CombatTypeHelper.IsNetworkPlay(Engine.Instance.CombatType))
            {
                m_multiBattlePacketTime -= Engine.Instance.DeltaTime;

                if(m_multiBattlePacketTime <= 0.0f)
                {
                    Engine.Instance.Network.Send(new MultiBattlePingPacket(), false);
                    // Clamps the ping interval from data to at least 0.2, so a configured 0.05
                    // becomes 0.2 and a configured 1.0 stays 1.0.
                    m_multiBattlePacketTime = Mathf.Max(0.2f, Engine.Instance.DataManager.m_multiBattlePingInterval);
                }
            }

            // Everything queued this frame, keepalives included, is flushed once here.
            Engine.Instance.Network.FlushSend();
        }
        else
        {
            ProcessReconnect();
        }
    }

    /// <summary>
    /// Returns true for the four combat types listed and false for every other type.
    /// </summary>
    private bool IsMultiBattle()
    {
        switch (Engine.Instance.CombatType)
        {
            case CombatType.PvPLeague:
            case CombatType.EliteRaid:
            case CombatType.Coop:
            case CombatType.Defence:
                return true;

            default:
                return false;
        }
    }

    private void ProcessVillageNetwork()
    {
        // The village keepalive uses its own countdown, so its timing does not depend on the game
        // link.
        if (Engine.Instance.VillageNetworkIsAlive)
        {
            m_villageAlivePacketTime -= Engine.Instance.DeltaTime;
            if (m_villageAlivePacketTime <= 0.0f)
            {
                Engine.Instance.VillageNetwork.Send(new IamAlivePacket(), true);
                m_villageAlivePacketTime = DefaultAlivePacketInterval;
            }
            Engine.Instance.VillageNetwork.FlushSend();
        }
        else
        {
            // Called on every frame the village link is not alive, and the connector decides
            // whether to start an attempt.
            VillageServerConnector.TryConnectToVillageServer(true);
        }
    }

    /// <summary>
    /// Returns true after servicing a live guild link, or false after handing a dead one to the
    /// connector's reconnect with the given callbacks.
    /// </summary>
    public bool ProcessGuildAgitNetwork(Action<AuthorizeVillageConfirmPacket> onReconnectSuccess, Action onReconnectFail)
    {
        if (Engine.Instance.GuildAgitNetworkIsAlive)
        {
            m_guildagitAlivePacketTime -= Engine.Instance.DeltaTime;
            if (m_guildagitAlivePacketTime <= 0.0f)
            {
                Engine.Instance.GuildAgitNetwork.Send(new IamAlivePacket(), true);
                m_guildagitAlivePacketTime = DefaultAlivePacketInterval;
            }
            Engine.Instance.GuildAgitNetwork.FlushSend();
            return true;
        }
        else
        {
            GuildAgitServerConnector.TryReconnect(onReconnectSuccess, onReconnectFail);
            return false;
        }
    }

    private void ProcessReconnect()
    {
        // The automatic reconnect from Update passes no callback, so only WaitReconnect callers
        // see its result.
        this.ReconnectGameServer(null);
    }

    /// <summary>
    /// 강제 접속 종료 및 로그인 씬으로 전이하되 딜레이를 주지 않는다.
    /// </summary>
    public void ForceDisconnectNoDelay()
    {
        // 네트워크 연결 종료.
        CloseNetwork();

        // 첫 씬으로 전이시키기.
        LoadSceneBooting();
    }

    /// <summary>
    /// Closes only the links that are alive but always sets all three to null, and resetting
    /// ConnectState lets Connect run again.
    /// </summary>
    private void CloseNetwork()
    {
        if (Engine.Instance.NetworkIsAlive) 
        {
            Engine.Instance.Network.Close();
        }
        Engine.Instance.Network = null;

        if (Engine.Instance.VillageNetworkIsAlive)
        {
            Engine.Instance.VillageNetwork.Close();
        }
        Engine.Instance.VillageNetwork = null;

        if (Engine.Instance.GuildAgitNetworkIsAlive)
        {
            Engine.Instance.GuildAgitNetwork.Close();
        }
        Engine.Instance.GuildAgitNetwork = null;
        // 마지막 로그인 신청을 결과를 리셋.
        ConnectState = LoginServerConnectState.NotConnected;
    }

    /// <summary>
    /// 강제 접속 종료 및 로그인 씬으로 전이.
    /// </summary>
    /// <param name="message">강제 접속 종료 사유.</param>
    /// <param name="delay">딜레이 시간 - 음수이면 dialog 클릭시.</param>
    public void ForceDisconnectServerWithMessage(string message, float delay = -1)
    {
        // Closes the auction UI before the network goes away.
        Engine.Instance.UIContainer.ForceDestroyAuction();

        // 네트워크 연결 종료.
        CloseNetwork();
        
        // 띄우던 메시지 다 종료.
        Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("");

        // The confirm button calls LoadSceneBooting, so the scene changes only when the player
        // dismisses the notice.
        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            message, LoadSceneBooting, -1);
    }

    /// <summary>
    /// 강제 종료 및 게임 재 시작 안내.
    /// 팝업이 화면에 나오면 터치시 게임 로그인씬으로 돌아간다.
    /// </summary>
    /// <param name="errorMsg">팝업에 보여줄 메시지</param>
    /// <returns></returns>
    private IEnumerator QueryAndGotoBootingScene(string errorMsg)
    {
        // Shows the notice, then yields forever; the coroutine ends when LoadSceneBooting calls
        // StopAllCoroutines.
        ForceDisconnectServerWithMessage(errorMsg, -1);
        while (true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// 만일의 오류를 대비에 로딩 씬으로 넘어가 주는 루틴.
    /// </summary>
    /// <param name="delay"></param>
    /// <returns></returns>
    private IEnumerator WaitAndGotoBootingSceneCoroutine(float delay)
    {
        // WaitForSeconds uses scaled time, so a paused time scale also delays the scene load.
        yield return new WaitForSeconds(delay);

        LoadSceneBooting();
    }

    /// <summary>
    /// <para>부팅 신으로 전이시킨다.</para>
    /// 
    /// 부팅씬에서는 기존에 인스턴스들이 있기 때문에 Destroy 시킨다.
    /// </summary>
    private void LoadSceneBooting()
    {
        // Stops every coroutine on this component, including pending connect, reconnect and wait
        // coroutines, before the scene change.
        StopAllCoroutines();

        /* 강제종료시 구글 플러그인 로그아웃 처리 */
        SocialPlatform.Instance.OnlyPluginLogout(LoginType.GOOGLE);

        // 첫 씬으로 전이시키기.
        AssetBundleUtil.LoadBootingScene();
    }

    /// <summary>
    /// 서버와의 유실 및 연결 종료시 확인하며, 이를 처리.
    /// </summary>
    public void ReconnectGameServer(Action<ProgressResult> resultCallback)
    {
        // A reconnect already running is not restarted; the caller instead receives that
        // reconnect's result when it finishes.
        if (m_reconnectLock)
        {
            StartCoroutine(WaitReconnect(resultCallback));
            return;
        }

        StartCoroutine(ReconnectToGameServer(resultCallback));
    }
}
