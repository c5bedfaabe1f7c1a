using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

using System.IO;
using System;
using GooglePlayGames;
using System.Runtime.InteropServices;

using Facebook.Unity;
using System.Linq;
using Assets.Script.SocialPlatform;
using com.adjust.sdk;

using GooglePlayGames.BasicApi;
using Assets.Script.Common;


using Assets.Script.Common;

namespace Assets.Script
{
    public class AnalyticsSingleton : SingletonMonoBehaviour<AnalyticsSingleton>
    {
        public AnalyticsSingleton()
        {
        }

        static IGLink m_iGLink = null;

        private UnityEngine.AndroidJavaClass m_ajcUnityPlayer;
        private UnityEngine.AndroidJavaObject m_ajoCurrentActivity;

        //-------------------------------------------
        // Adjust
        //
        private void InitAdjust()
        {
            const string appToken = "snxbpbs4mk8w";
            bool isLiveServer = Config.UdwState == 0;

            AdjustEnvironment environment = isLiveServer ? AdjustEnvironment.Production : AdjustEnvironment.Sandbox;
            AdjustLogLevel adjustloglevel = isLiveServer ? AdjustLogLevel.Suppress : AdjustLogLevel.Verbose;

            AdjustConfig adjustConfig = new AdjustConfig(appToken, environment, true);
            adjustConfig.setLogLevel(adjustloglevel);
            adjustConfig.setLogDelegate(this.AdjustDebugLog);

            Adjust.start(adjustConfig);
        }

        private void SendAdjustLogEvent(string _eventType, string _value)
        {
            string token = "";
            bool exist = AdjustEventInfoTable.TryGetToken(_eventType, _value, out token);

            if(exist)
            {
                AdjustEvent adjustEvent = new AdjustEvent(token);
                Adjust.trackEvent(adjustEvent);
            }

        }

        private void SendAdjustLogEventPurchase(decimal _localizedPrice, string _isoCurrencyCode, int _shopTableId, string _transactionId)
        {
            string eventType = "Purchase";
            string token = "";
            bool exist = AdjustEventInfoTable.TryGetToken(eventType, _shopTableId.ToString(), out token);

            if (exist)
            {
                AdjustEvent adjustEvent = new AdjustEvent(token);
                adjustEvent.setRevenue(Convert.ToDouble(_localizedPrice), _isoCurrencyCode);
                if (!Util.IsNullOrEmpty(_transactionId))
                {
                    adjustEvent.setTransactionId(_transactionId);
                }
                
                Adjust.trackEvent(adjustEvent);
            }
        }

        private void AdjustDebugLog(string _msg)
        {
        }

        //-------------------------------------------
        // Facebook
        //-------------------------------------------

        private System.Action<bool> m_facebookLoginCallback;

        public string facebookId { get; private set; }

        private bool IsFacebookLogedIn()
        {
            if (LocalDataContainer.IsFacebookLogedin && Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
            {
                return true;
            }

            return false;
        }

        private void InitFacebook()
        {
            if (Facebook.Unity.FB.IsInitialized)
            {
                InitFacebookCallback();
            }
            else
            {
                FB.Init(InitFacebookCallback);
            }
        }

        private void InitFacebookCallback()
        {
            FB.ActivateApp();

            if ( !Facebook.Unity.FB.IsLoggedIn && LocalDataContainer.IsFacebookLogedin)
            {
                LoginFacebookCallBack();
            }
        }

        private void OnFacebookPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                return;
            }

            if (Facebook.Unity.FB.IsInitialized)
            {
                Facebook.Unity.FB.ActivateApp();
            }
            else
            {
                FB.Init(Facebook.Unity.FB.ActivateApp);
            }
        }

        private void LoginFacebook(System.Action<bool> _callback = null)
        {
            if (LocalDataContainer.IsFacebookLogedin && Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
            {
                _callback(true);
                return;
            }

            if (!Facebook.Unity.FB.IsInitialized)
            {
                Facebook.Unity.FB.Init(InitFacebookCallback);
            }

            if (Facebook.Unity.FB.IsLoggedIn)
            {
                AccessToken accessToken = AccessToken.CurrentAccessToken;
                facebookId = accessToken.UserId;
                LocalDataContainer.IsFacebookLogedin = true;
                LocalDataContainer.SaveData();
                _callback(true);
            }
            else
            {
                m_facebookLoginCallback = _callback;
                LoginFacebookCallBack();
            }
        }

        private void LoginFacebookCallBack()
        {
            Facebook.Unity.FB.LogInWithReadPermissions(
                new List<string>()
                {
                "public_profile", "email", "user_friends"
                },
                FacebookHandleResult);
        }

        private void LogoutFacebook()
        {
            if (IsFacebookLogedIn())
            {
                Facebook.Unity.FB.LogOut();
            }

            LocalDataContainer.IsFacebookLogedin = false;
            LocalDataContainer.SaveData();
        }

        private void InstantLogoutFacebook()
        {
            Facebook.Unity.FB.LogOut();
        }

        private string GetFacebookAccessTokenString()
        {
            return AccessToken.CurrentAccessToken.TokenString;
        }

        private void FacebookHandleResult(IResult result)
        {
            if ( Facebook.Unity.FB.IsLoggedIn )
            {
                AccessToken accessToken = AccessToken.CurrentAccessToken;
                facebookId = accessToken.UserId;
                LocalDataContainer.IsFacebookLogedin = true;
                LocalDataContainer.SaveData();
            }
            else if (result == null)
            {
                Debug.LogError("Facebook Login Error - Null Response");
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogErrorFormat("Facebook Login Error - Check log for details : {0}", result.Error);
            }
            else if (result.Cancelled)
            {
                Debug.LogWarningFormat("Facebook Login Error - Cancelled - Check log for details : {0}", result.RawResult);
            }
            else
            {
                Debug.LogError("Facebook Login Error - Known");
            }

            if (m_facebookLoginCallback != null)
            {
                m_facebookLoginCallback(Facebook.Unity.FB.IsLoggedIn);
            }
        }

        private void SendFacebookAppPurchase(decimal _localizedPrice,string _isoCurrencyCode, string _adRefId)
        {

            if (!UnityEngine.Application.isEditor)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param["ProduceID"] = _adRefId;
                Facebook.Unity.FB.LogPurchase((float)_localizedPrice, _isoCurrencyCode, param);
            }
        }

        //-------------------------------------------
        // Google
        //-------------------------------------------

        public string googleId { get; private set; }

        public string googleServerAuthCode { get; private set; }

        private System.Action<bool> m_googleLoginCallback;

        private bool m_isDirty;
        public bool isDirty
        {
            get
            {
                return m_isDirty;
            }
            private set
            {
                if( m_isDirty == false )
                {
                    if (value == true)
                        m_isDirty = value;
                }
            }
        }

        private bool IsGoogleLogedIn()
        {
            if (!UnityEngine.Application.isEditor && LocalDataContainer.IsGoogleLogedin &&
                        GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() &&
                        !Util.IsNullOrEmpty(googleServerAuthCode) && 0 < googleServerAuthCode.Length)
            {
                return true;
            }

            return false;
        }

        private void InitGoogle()
        {
            if (!UnityEngine.Application.isEditor)
            {
                GooglePlayGames.PlayGamesPlatform.Activate();

                if (LocalDataContainer.IsGoogleLogedin && false == GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(GoogleHandleResult, true);
                }
            }
        }

        private void InitGoogleWithoutActivate()
        {
            if (!UnityEngine.Application.isEditor)
            {
                if (LocalDataContainer.IsGoogleLogedin && false == GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(GoogleHandleResult, false);
                }
            }
        }

        private void LoginGoogle(System.Action<bool> _callback, bool _isSilent)
        {
            if (!UnityEngine.Application.isEditor)
            {
                if (IsGoogleLogedIn())
                {
                    googleId = GooglePlayGames.PlayGamesPlatform.Instance.GetUserId();
                    _callback(true);
                }
                else
                {
                    m_googleLoginCallback = _callback;
                    GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(GoogleHandleResult, _isSilent);
                }
            }
        }

        private void LogoutGoogle()
        {
            if (!UnityEngine.Application.isEditor)
            {
                googleServerAuthCode = string.Empty;
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();

                LocalDataContainer.IsGoogleLogedin = false;
                LocalDataContainer.SaveData();
            }
        }

        private void InstantLogoutGoogle()
        {
            if (!UnityEngine.Application.isEditor)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            }
        }

        private void GoogleHandleResult(bool _isSuccess)
        {
            if (!UnityEngine.Application.isEditor)
            {
                if (_isSuccess)
                {
                    googleId = GooglePlayGames.PlayGamesPlatform.Instance.GetUserId();

                    GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode((_status, _token) =>
                    {
                        if (_status == CommonStatusCodes.Success || _status == CommonStatusCodes.SuccessCached)
                        {
                            if (!Util.IsNullOrEmpty(_token) && 0 < _token.Length)
                            {
                                googleServerAuthCode = _token;

                                LocalDataContainer.IsGoogleLogedin = true;
                                LocalDataContainer.SaveData();

                                SetLoginCallback(true);
                            }
                            else
                            {
                                googleServerAuthCode = string.Empty;
                                isDirty = true;

                                SetLoginCallback(false);
                            }
                        }
                        else
                        {
                            googleServerAuthCode = string.Empty;
                            isDirty = true;

                            SetLoginCallback(false);
                        }
                    });
                }
            }

            if (!_isSuccess)
            {
                SetLoginCallback(false);
            }
        }

        private string GetGoogleServerAuthCodeString()
        {
            if (!UnityEngine.Application.isEditor)
            {
                if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    return googleServerAuthCode;
                }
            }

            return string.Empty;
        }

        private void SetLoginCallback(bool _isSuccess)
        {
            if (!_isSuccess)
            {
                LogoutGoogle();
            }

            if (m_googleLoginCallback != null)
            {
                m_googleLoginCallback(_isSuccess);
                m_googleLoginCallback = null;
            }
        }

        //-------------------------------------------
        // IOS
        //-------------------------------------------

        public string iosGameCenterId { get; private set; }

        public string iosPushToken { get; private set; }

        public string iosAccessToken { get; private set; }

        private System.Action<bool> m_iosLoginCallback;

        private void OnIosPause(bool _pauseStatus)
        {
            if (_pauseStatus)
            {
                return;
            }

            ClearIosNotifications();
            LoginIosOnResume();
        }
        private bool IsIosLogin()
        {
            return false;
        }

        private void InitIos()
        {
        }

        private void LoginIos(System.Action<bool> _callback)
        {

        }

        private void LoginIosGameCenter()
        {

        }

        private void LoginIosOnResume()
        {
            if (!m_isCustomGamecenterLogin)
            {
                return;
            }
            m_isCustomGamecenterLogin = false;
        }

        private void ClearIosNotifications()
        {

        }

        private void LogoutIos()
        {

        }

        public void LogoutIosGamecenterCancel()
        {

        }

        private string GetIosAccessTokenString()
        {
            return string.Empty;
        }

        private IEnumerator WaitGetPushToken()
        {
            yield return null;
        }

        private bool m_isGamecenterLoginCancel = false;
        private bool m_isCustomGamecenterLogin = false;

        private void AuthenticateCallback(bool _isSuccess)
        {

        }

        private void LoadAchievementsCallback(IAchievement[] _achievements)
        {
            foreach (IAchievement _a in _achievements)
            {
            }
        }

        public void InitIosAccessTokenString()
        {
            iosAccessToken = string.Empty;
        }

        // Call from TM_GameCenterPlugin.mm
        public void SetIosAccessTokenFromPlugin(string _accessToken)
        {
            bool isSetAccessTokenSuccess = false;

            if (m_iosLoginCallback != null)
            {
                m_iosLoginCallback(isSetAccessTokenSuccess);
                m_iosLoginCallback = null;
            }
        }

        // WAIT PUSH CODE

        private bool m_isTokenSent;
        private bool m_isSystemPushEnable;

        public bool IsEnableIosPushNotification()
        {
            return false;
        }

        public void UpdateIsPushNotification()
        {
        }

        //-------------------------------------------
        // NC
        //-------------------------------------------
        private bool InitNcSdk()
        {
            bool isLiveServer = Config.UdwState == 0;

            if (m_iGLink != null)
            {
                m_iGLink.syncGameUserId(Engine.Engine.Instance.UserName);
                return true;
            }

            string cafeIdString;
            if (isLiveServer)
            {
                cafeIdString = LocalFormulaTable.Get(LocalFormulaDataTitle.NaverCafeIdLive).Described;
            }
            else
            {
                cafeIdString = LocalFormulaTable.Get(LocalFormulaDataTitle.NaverCafeIdQA).Described;
            }

            bool isValid = Int32.TryParse(cafeIdString, out GLinkConfig.CafeId);
            if (isValid)
            {
                GLinkConfig.NaverLoginClientId = LocalFormulaTable.Get(LocalFormulaDataTitle.NaverCafeClientKey).Described;
                GLinkConfig.NaverLoginClientSecret = LocalFormulaTable.Get(LocalFormulaDataTitle.NaverCafeSecretNo).Described;
                m_iGLink = GLink.sharedInstance();
                m_iGLink.syncGameUserId(Engine.Engine.Instance.UserName);
                m_iGLink.setUseWidgetScreenShot(false);
                m_iGLink.setUseWidgetVideoRecord(false);
                m_iGLink.setShowWidgetWhenUnloadSDK(false);
                return true;
            }

            m_iGLink = null;
            return false;
        }

        public void StartNcSdkWidget()
        {
            if(!InitNcSdk())
                return;
            
            m_iGLink.startWidget();
        }

        public void ExecuteNcSdkHome()
        {
            if(!InitNcSdk())
                return;
            
            m_iGLink.executeHome();
        }

        public void UploadScreenShotNcSdk(int _x, int _y, int _width, int _height)
        {
            if(!InitNcSdk())
                return;

            StartCoroutine(TakeScreenShot(_x, _y, _width, _height));
        }

        public void UploadScreenShotWidgetNcSdk()
        {
            m_enableScreenShot = true;
        }

        private void UpdateNcSdk()
        {
            if (m_enableScreenShot)
            {
                StartCoroutine(TakeScreenShot(0, 0, Screen.width, Screen.height));
                m_enableScreenShot = false;
            }
        }

        private bool m_enableScreenShot = false;
        private IEnumerator TakeScreenShot(int _x, int _y, int _width, int _height)
        {
            yield return new WaitForEndOfFrame();

            string filePath = UnityEngine.Application.persistentDataPath + "/GLShareImage.png";

            Texture2D texture = new Texture2D(_width, _height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(_x, _y, _width, _height), 0, 0);

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();
            File.WriteAllBytes(filePath, bytes);

            UnityEngine.Object.DestroyObject(texture);

            m_iGLink.executeArticlePostWithImage(filePath);
        }

        //-------------------------------------------
        // INTERFACE
        //-------------------------------------------

        public bool IsGoogleFirstLogin
        {
            get
            {
                if (string.IsNullOrEmpty(googleId))
                {
                    return true;
                }

                return false;
            }
        }

        #region _INTERFACE
        public void LogIn(LoginType _loginType, System.Action<bool> _callback, bool _isSilent)
        {
            switch (_loginType)
            {
                case LoginType.FACEBOOK:
                    LoginFacebook(_callback);
                    break;

                case LoginType.GAMECENTER_IOS:
                    LoginIos(_callback);
                    break;

                case LoginType.GOOGLE:
                    LoginGoogle(_callback, _isSilent);
                    break;
            }
        }

        public void LogOut(LoginType _loginType)
        {
            switch (_loginType)
            {
                case LoginType.FACEBOOK:
                    LogoutFacebook();
                    break;

                case LoginType.GAMECENTER_IOS:
                    LogoutIos();
                    break;

                case LoginType.GOOGLE:
                    LogoutGoogle();
                    break;
            }
        }

        public void InstantLogOut(LoginType _loginType)
        {
            switch (_loginType)
            {
                case LoginType.FACEBOOK:
                    InstantLogoutFacebook();
                    break;

                case LoginType.GAMECENTER_IOS:
                    // Nothing.
                    break;

                case LoginType.GOOGLE:
                    InstantLogoutGoogle();
                    break;
            }
        }

        public string GetAccessToken(LoginType _loginType)
        {
            switch (_loginType)
            {
                case LoginType.FACEBOOK:
                    return GetFacebookAccessTokenString();

                case LoginType.GAMECENTER_IOS:
                    return GetIosAccessTokenString();

                case LoginType.GOOGLE:
                    return GetGoogleServerAuthCodeString();
            }

            UnityEngine.Debug.LogErrorFormat("AccessToken is not exist : {0}", _loginType.ToString());
            return null;
        }

        public bool IsLogedIn(LoginType _loginType)
        {
            switch (_loginType)
            {
                case LoginType.FACEBOOK:
                    return IsFacebookLogedIn();

                case LoginType.GAMECENTER_IOS:
                    return IsIosLogin();

                case LoginType.GOOGLE:
                    return IsGoogleLogedIn();
            }
            return false;
        }
        #endregion

        //-------------------------------------------
        // LOG EVENT
        //-------------------------------------------

        [Obsolete("SendLogEventWithType is deprecated, please use SendLogEvent instead.", true)]
        public void SendLogEventWithType(LogEventType _logEventType)
        {
            switch (_logEventType)
            {
                case LogEventType.install:
                    if (LocalDataContainer.IsSentInstallEvent)
                        return;
                    LocalDataContainer.IsSentInstallEvent = true;
                    LocalDataContainer.SaveData();
                    break;

                case LogEventType.tutorial_start:
                    if (LocalDataContainer.IsSentTutorialStartEvent)
                        return;
                    LocalDataContainer.IsSentTutorialStartEvent = true;
                    LocalDataContainer.SaveData();
                    break;

                case LogEventType.tutorial_complete:
                    if (LocalDataContainer.IsSentTutorialCompleteEvent)
                        return;
                    LocalDataContainer.IsSentTutorialCompleteEvent = true;
                    LocalDataContainer.SaveData();
                    break;
            }
        }

        public void SendLogEvent(string _eventType, string _eventValue = "")
        {
            SendAdjustLogEvent(_eventType, _eventValue);
        }

        private int m_shopTableID = -1;

        public void InitLogEventPurchaseWith(int _shopTableID)
        {
            m_shopTableID = _shopTableID;
        }

        public void SendLogEventPurchase(decimal _localizedPrice, string _isoCurrencyCode, string _localizedPriceString, string _transactionId)
        {
            if (m_shopTableID == -1)
            {
                m_shopTableID = -1;
                return;
            }

            WrapShopItemInfo itemInfo = Engine.Engine.Instance.ShopDataManager.GetShopItem(m_shopTableID);
            if (itemInfo == null || itemInfo.Info.PurchaseType != PurchaseType.Cash)
            {
                UnityEngine.Debug.LogErrorFormat("shopitem({0}) is not exist", m_shopTableID);
                m_shopTableID = -1;
                return;
            }

            string key = string.Format("{0}_{1}", itemInfo.Info.ProductType.ToString(), itemInfo.Info.PackageItemID);

            // Facebook Event Token
            SendFacebookAppPurchase(_localizedPrice, _isoCurrencyCode, itemInfo.Info.AOSMarketProductID);

            SendLogEvent("PurchaseType", "First");
            string TodayString = System.DateTime.Now.ToString("dd-MM-yyyy");

            string FirstShopDate = "01-01-2017";
            if (Util.IsNullOrEmpty(LocalDataContainer.AdjustPurchasedDay) == false)
                FirstShopDate = LocalDataContainer.AdjustPurchasedDay;

            if (FirstShopDate.Equals(TodayString) == false)
            {
                try
                {
                    IFormatProvider culture = null;

                    System.DateTime TodayTime = DateTime.ParseExact(TodayString, "dd-MM-yyyy", culture);
                    System.DateTime svTime = DateTime.ParseExact(FirstShopDate, "dd-MM-yyyy", culture);

                    if (svTime < TodayTime)
                    {
                        SendLogEvent("PurchaseType", "FirstDay");
                    }
                }
                catch (Exception)
                {
                }

                LocalDataContainer.AdjustPurchasedDay = TodayString;
                LocalDataContainer.SaveData();
            }
                        

            SendAdjustLogEventPurchase(_localizedPrice, _isoCurrencyCode, m_shopTableID, _transactionId);

            m_shopTableID = -1;
        }

        //-------------------------------------------
        // COMMON
        //-------------------------------------------

        private void AwakeSingleton()
        {
            DontDestroyOnLoad(gameObject);

            Init();
        }

        private void Init()
        {
            LocalDataContainer.LoadFormData();

            InitIos();
            InitFacebook();
            InitGoogle();
            InitAdjust();

            CheckLogEventUpdate();
        }

        public static void TryCreate()
        {
            if (AnalyticsSingleton.DoesInstanceExist() == null)
            {
                new GameObject(
                    "AnalyticsSingleton"
                    , typeof(AnalyticsSingleton));
            }
            else
            {
                Instance.SendMessage("InitGoogleWithoutActivate", SendMessageOptions.DontRequireReceiver);
            }
        }

        public static AnalyticsSingleton ConcreteInstance
        {
            get
            {
                return AnalyticsSingleton.Instance;
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
            UpdateNcSdk();
        }

        private bool m_isPause = false;

        private void OnApplicationPause(bool _pauseStatus)
        {
            m_isPause = _pauseStatus;

            OnFacebookPause(_pauseStatus);
            OnIosPause(_pauseStatus);
        }

        private void OnApplicationQuit()
        {

        }

        private void CheckLogEventUpdate()
        {
            bool isValueupdate = false;

            string temp = string.Empty;

            // AnalyticsInfoVersion
            temp = UnityEngine.Application.version;
            if (LocalDataContainer.AnalyticsInfoVersion.Equals(temp) == false)
            {
                if (0 < LocalDataContainer.AnalyticsInfoVersion.Length)
                    isValueupdate = true;

                LocalDataContainer.AnalyticsInfoVersion = temp;
            }

            // AnalyticsInfoUnityVersion
            temp = UnityEngine.Application.unityVersion;
            if (LocalDataContainer.AnalyticsInfoUnityVersion.Equals(temp) == false)
            {
                if (0 < LocalDataContainer.AnalyticsInfoUnityVersion.Length)
                    isValueupdate = true;

                LocalDataContainer.AnalyticsInfoUnityVersion = temp;
            }

            // AnalyticsInfoOsVersion
            temp = UnityEngine.SystemInfo.operatingSystem;
            if (LocalDataContainer.AnalyticsInfoOsVersion.Equals(temp) == false)
            {
                if (0 < LocalDataContainer.AnalyticsInfoOsVersion.Length)
                    isValueupdate = true;

                LocalDataContainer.AnalyticsInfoOsVersion = temp;
            }

            if (LocalDataContainer.AnalyticsInfoExecuteVersion < 16061401)
            {
                // Local Push Default Value Set
                if (false == LocalPushManager.Instance.IsEnableLocalPushOption(LocalPushType.TreasureBox01) &&
                    false == LocalPushManager.Instance.IsEnableLocalPushOption(LocalPushType.TreasureBox02) &&
                    false == LocalPushManager.Instance.IsEnableLocalPushOption(LocalPushType.TreasureBox03))
                {
                    LocalPushManager.Instance.SetLocalPushOption(LocalPushType.TreasureBox01, true);
                    LocalPushManager.Instance.SetLocalPushOption(LocalPushType.TreasureBox02, true);
                    LocalPushManager.Instance.SetLocalPushOption(LocalPushType.TreasureBox03, true);
                }

                if (false == LocalPushManager.Instance.IsEnableLocalPushOption(LocalPushType.GuildBattleTicket))
                {
                    LocalPushManager.Instance.SetLocalPushOption(LocalPushType.GuildBattleTicket, true);
                }
            }

            if (LocalDataContainer.AnalyticsInfoExecuteVersion != 18061500)
            {
                LocalDataContainer.AnalyticsInfoExecuteVersion = 18061500;
            }

            LocalDataContainer.SaveData();
        }

        public string GetAdvertisingId()
        {
            string adid = string.Empty;
#if UNITY_ANDROID
            if (!UnityEngine.Application.isEditor)
            {
                adid = GoogleHandler.GetAdvertisingId();
            }
#endif
            return adid;
        }
    }
}
