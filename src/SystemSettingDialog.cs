/*
 * Drives a three-tab settings dialog (game, notices, information). Its on/off rows and its
 * high/middle/low rows are indexed by Options.LotionSwitch values. Start draws the rows from the
 * stored Options, and each click writes back into Options, then saves and re-applies them. Day and
 * night push choices are folded into one AlarmInfo value for push and one for SMS. These are sent
 * to the game server and stored only after it confirms; on failure the rows are redrawn from the
 * old stored value. On iPhone, the push state is re-read through AnalyticsSingleton at start and
 * when the app resumes, and any change is reported to the server. The dialog also links extra
 * login accounts, logs out, runs account deletion, and opens coupon, help, credit and
 * customer-service screens.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Engine;
using Assets.Script;
using Assets.Script.SocialPlatform;
using ServerLibrary.Packets;
using Assets.Script.Common;
public class SystemSettingDialog : DialogComponent
{
    [SerializeField]
    private UILabel m_mainTitleLabel;
    [SerializeField]
    private UILabel m_bgmTitleLabel;
    [SerializeField]
    private UILabel m_fxTitleLabel;
    [SerializeField]
    private UILabel m_pushNoticeTitleLabel;
    [SerializeField]
    private UILabel m_noticeVibratorTitleLabel;	
    [SerializeField]
    private UILabel m_graphicQualityTitleLabel;
    [SerializeField]
    private UILabel m_frameTitleLabel;
    [SerializeField]
    private UILabel m_kakaoPhotoTitleLabel;
    [SerializeField]
    private UILabel m_battleVibratorTitleLabel;
    [SerializeField]
    private UILabel m_customerCenterButtonLabel;
    [SerializeField]
    private UILabel m_logOutButtonLabel;
    [SerializeField]
    private UILabel m_breakUpButtonLabel;
    [SerializeField]
    private UILabel m_kakaoMemberNumberTitleLabel;
    [SerializeField]
    private UILabel m_gameVersionTitleLabel;
    [SerializeField]
    private UILabel m_gameVersionDataLabel;
    [SerializeField]
    private UILabel m_memberNumberCopyLabel;
    [SerializeField]
    private UIButton m_memberNumberCopyButton;

    [SerializeField]
    private UIButton m_customerCenterButton;

    [SerializeField]
    private UIButton m_logOutButton;

    [SerializeField]
    private UIButton m_breakUpButton;

    [SerializeField]
    private UIButton m_creditButton;

    [SerializeField]
    private UIButton m_couponInputButton;

    [SerializeField]
    private UIButton m_questionButton;

    [SerializeField]
    private UIButton m_playIntroMoveButton;

    [SerializeField]
    private UIButton m_gachaInfoButton;

    [Header("Push Option")]
    [SerializeField]
    private UILabel m_restPushTitleLabel;
    [SerializeField]
    private UILabel m_ticketPushTitleLabel;
    [SerializeField]
    private UILabel m_radePushTitleLabel;
    [SerializeField]
    private UILabel m_leaguePushTitleLabel;
    [SerializeField]
    private UILabel m_freeForAllPushTitleLabel;
    [SerializeField]
    private UILabel m_abyssPushTitleLabel;
    [SerializeField]
    private UILabel m_guildTicketPushTitleLabel;
    [SerializeField]
    private UILabel m_treasureChestPushTitleLabel;
    [SerializeField]
    private UILabel m_dispatchPushTitleLabel;

    /// <summary>
    /// Parallel to m_onToggles and m_offToggles and indexed by Options.LotionSwitch. Start loops
    /// over m_onLabels.Length and uses the same index in the other three arrays, so none of them
    /// may be shorter.
    /// </summary>
    [SerializeField]
    private UILabel[] m_onLabels;
    [SerializeField]
    private UILabel[] m_offLabels;
    
    /// <summary>
    /// Start labels and wires only entries 0 to 2 of these rows and of the matching toggle arrays.
    /// </summary>
    [SerializeField]
    private UILabel[] m_highLabels;
    [SerializeField]
    private UILabel[] m_middleLabels;
    [SerializeField]
    private UILabel[] m_lowLabels;
    #region CheckBoxs

    /// <summary>
    /// Indexed by Options.LotionSwitch. Entries from DispatchPush to the end are local-push rows,
    /// and each maps to a LocalPushType bit by its offset from DispatchPush.
    /// </summary>
    [SerializeField]
    private ToggleButtonRenderer[] m_onToggles;
    [SerializeField]
    private ToggleButtonRenderer[] m_offToggles;
    [SerializeField]
    private ToggleButtonRenderer[] m_highToggles;
    [SerializeField]
    private ToggleButtonRenderer[] m_middleToggles;
    [SerializeField]
    private ToggleButtonRenderer[] m_lowToggles;

    #endregion
    #region Tabs

    /// <summary>
    /// The selected tab index picks the single entry of m_tabObjects that OnChangeTab leaves
    /// active.
    /// </summary>
    [SerializeField]
    private TabContainer tabContainer;
    [SerializeField]
    private GameObject[] m_tabObjects;

    #endregion

    /// <summary>
    /// Position matters: entry 0 links PlatformID.GOOGLE and entry 1 links PlatformID.FACEBOOK,
    /// both here and in OnAndroidAccountButtonClick.
    /// </summary>
    [SerializeField]
    private UIButton[] m_androidButtons;

    /// <summary>
    /// Position matters: entry 0 links PlatformID.FACEBOOK and entry 1 links
    /// PlatformID.GAMECENTER_IOS, both here and in OnAppleAccountButtonClick.
    /// </summary>
    [SerializeField]
    private UIButton[] m_iosButtons;

    /// <summary>
    /// Start activates only one of m_aosMode and m_iosMode, chosen by the runtime platform.
    /// </summary>
    [SerializeField]
    private GameObject m_aosMode;

    [SerializeField]
    private GameObject m_iosMode;

    [SerializeField]
    private CouponInputDialog m_couponInputDialogPrefab;

    /// <summary>
    /// Start assigns at most one of these three, from whichever scene object it finds first. The
    /// credit button then calls LoadCreditScene on the one that is set.
    /// </summary>
    private VillageLogicScript m_villageLogic;
    private CampFireLogicScript m_campFireLogic;
    private GuildAgitLogicScript m_guildAgitLogic;
    
    /// <summary>
    /// Keeps CouponInputDialog from creating a second instance while this reference is still live.
    /// Unity's equality makes a destroyed object compare equal to null, so the dialog can be opened
    /// again after the old one is gone.
    /// </summary>
    private CouponInputDialog m_couponInputDialog;

    /// <summary>
    /// Set by an account-link button to the refresh method for its platform.
    /// OnAddLoginAccountRecieve runs it once and then clears it.
    /// </summary>
    private System.Action AddLoginAccountCallback;

    /// <summary>
    /// Localized prefixes for the Android link buttons. They are read by field initializers, so
    /// once per component instance.
    /// </summary>
    private string m_androidGooglePlus = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingGooglePlus);
    private string m_androidFaceBook = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingFaceBook);

    /// <summary>
    /// Status texts added to each link button, chosen by whether that platform appears in
    /// Engine.LoginedAccount.
    /// </summary>
    private string m_isConnected = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingConnected);
    private string m_isNotConnected = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingConnect);

    /// <summary>
    /// Snapshot taken in Start. NotifySomeOptionsApplyToRestart compares the graphic quality
    /// against the current Options when the dialog closes.
    /// </summary>
    private GraphicQualityOption m_snapGraphicQuality;
    private ResolutionOption m_snapResolution;

    /// <summary>
    /// Runs only on iPhone. It compares Options.PushAlarm before and after
    /// AnalyticsSingleton.UpdateIsPushNotification. Only if that call changed the value does it
    /// redraw the push rows and send the current push and SMS alarms to the server. Options is not
    /// written here, because the new value is already stored there. Transport failures are ignored.
    /// </summary>
    private void UpdateIosPushNotificationState(bool isSuccessDialog = false)
    {
        if(Application.platform != RuntimePlatform.IPhonePlayer){
            return;
        }

        // Captured before the update so a change made by UpdateIsPushNotification can be detected.
        byte prevPushAlarm = Options.PushAlarm;
        AnalyticsSingleton.Instance.UpdateIsPushNotification();

        AlarmInfo smsAlarm = (AlarmInfo)Options.SmsAlarm;
        AlarmInfo pushAlarm = (AlarmInfo)Options.PushAlarm;

        // With no change, for example on resume when the permission is untouched, no packet is
        // sent and no notice is shown.
        if(prevPushAlarm != Options.PushAlarm){

            AlarmSettingRequestPacket requestPacket = new AlarmSettingRequestPacket();
            requestPacket.PushAlarmInfo = pushAlarm;
            requestPacket.SmsAlarmInfo = smsAlarm;

            // The rows are redrawn right away, before the server reply arrives.
            PushTogglesStateSetting(pushAlarm);

            PacketBoomerangForGameServer<AlarmSettingRequestPacket, AlarmSettingConfirmPacket> boomerang =
                new PacketBoomerangForGameServer<AlarmSettingRequestPacket, AlarmSettingConfirmPacket>(requestPacket);

            Engine.Instance.UIContainer.StartCoroutine(
                boomerang.Go(Engine.Instance.UIContainer, (p) =>
                {
                    string platformName = Application.platform == RuntimePlatform.IPhonePlayer ?
                        UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingPushReceive) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingPushAndSMS);

                    string pushAlarmString = (pushAlarm == AlarmInfo.Always_Reception ||
                                              pushAlarm == AlarmInfo.DayTime_Reception) ? UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingAgree) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingDenine);

                    // Year, month and day are joined with dots and no zero padding, so the ninth
                    // month prints as 9, not 09.
                    string today = string.Format("{0}.{1}.{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                    string resultText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingReceiveComplete), platformName, pushAlarmString, today);

                    // Only OnApplicationPause passes true. The check from Start runs silently even
                    // when it sends a packet.
                    if(isSuccessDialog){
                        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                            resultText, null);
                    }

                    // Local notifications are rescheduled after the server accepts the new alarm
                    // state.
                    LocalPushManager.Instance.UpdateLocalPush();
                }, false, (r) => {}, false)
            );
        }
    }

    /// <summary>
    /// Unity calls this when the app is paused or resumed. Only a resume on iPhone acts: it
    /// rechecks the push state with a confirmation notice and then enables or greys out the push
    /// rows.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {

        if(Application.platform != RuntimePlatform.IPhonePlayer){
            return;
        }

        if(pauseStatus){
            //게임이 백그라운드로 슬립
        }else{
            //게임이 백그라운드에서 호출됨
            UpdateIosPushNotificationState(true);
            PushTogglesSetting(AnalyticsSingleton.Instance.IsEnableIosPushNotification());

        }
    }

    /// <summary>
    /// Has an effect only in an iPhone player build that is not the editor. It enables or disables
    /// both the on and off toggles of the day and night push rows to match state.
    /// </summary>
    private void PushTogglesSetting(bool state){
        if(Application.platform == RuntimePlatform.IPhonePlayer){
            if(!Application.isEditor){
                m_onToggles[(int)Options.LotionSwitch.PushAlarm].IsEnabled(state);
                m_onToggles[(int)Options.LotionSwitch.NightPushAlarm].IsEnabled(state);
                m_offToggles[(int)Options.LotionSwitch.PushAlarm].IsEnabled(state);
                m_offToggles[(int)Options.LotionSwitch.NightPushAlarm].IsEnabled(state);
            }
        }
    }

    /// <summary>
    /// Maps one AlarmInfo onto the two push rows. The day row is on for DayTime_Reception or
    /// Always_Reception, and the night row is on only for Always_Reception. For example,
    /// Always_Reception turns both rows on, and DayTime_Reception turns day on and night off.
    /// </summary>
    private void PushTogglesStateSetting(AlarmInfo nowState)
    {
        bool dayAlarm = nowState == AlarmInfo.DayTime_Reception || nowState == AlarmInfo.Always_Reception;
        bool nightAlarm = nowState == AlarmInfo.Always_Reception;
        m_onToggles[(int)Options.LotionSwitch.PushAlarm].SetData(dayAlarm);
        m_offToggles[(int)Options.LotionSwitch.PushAlarm].SetData(!dayAlarm);

        m_onToggles[(int)Options.LotionSwitch.NightPushAlarm].SetData(nightAlarm);
        m_offToggles[(int)Options.LotionSwitch.NightPushAlarm].SetData(!nightAlarm);

        // The night row and, through UpdateLocalPushAlarmUI, every local-push row can be used only
        // while the day row is on.
        m_onToggles[(int)Options.LotionSwitch.NightPushAlarm].IsEnabled(dayAlarm);
        m_offToggles[(int)Options.LotionSwitch.NightPushAlarm].IsEnabled(dayAlarm);

        UpdateLocalPushAlarmUI(dayAlarm);
    }

    /// <summary>
    /// Order of setup: iOS push check, base dialog start, tab texts, scene lookup for the credit
    /// button, platform-specific layout, label texts, toggle wiring, and finally drawing the stored
    /// Options with SetData.
    /// </summary>
    protected override void Start()
    {
        UpdateIosPushNotificationState();
        PushTogglesSetting(AnalyticsSingleton.Instance.IsEnableIosPushNotification());

        base.Start();
        tabContainer.SetTabbuttonText(new string[]{
            UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingGame),
            UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingNotice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingInformation)				
        }, false, true);

        tabContainer.OnTabSelected += OnChangeTab;
        // Tab 0, the game tab, starts selected.
        tabContainer.selectedTabbuttonIndex = 0;

        // Objects are looked up by name. The first one found in the order village, camp fire,
        // guild agit decides which logic script handles the credit button. The button is enabled
        // only if that object carries the expected component.
        GameObject villageGameObject = GameObject.Find("VillageGameObject");
        GameObject campFireGameObject = GameObject.Find("GameLogic");
        GameObject guildAgitGameObject = GameObject.Find("GuildAgitGameObject");

        bool creditButtonActive = false;

        if (villageGameObject != null)
        {
            m_villageLogic = villageGameObject.GetComponent<VillageLogicScript>();
            creditButtonActive = m_villageLogic != null;
        }
        else if(campFireGameObject != null)
        {
            m_campFireLogic = campFireGameObject.GetComponent<CampFireLogicScript>();
            creditButtonActive = m_campFireLogic != null;
        }
        else
        {
            m_guildAgitLogic = guildAgitGameObject.GetComponent<GuildAgitLogicScript>();
            creditButtonActive = m_guildAgitLogic != null;
        }

        m_creditButton.isEnabled = creditButtonActive;

        m_mainTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameSetting);
        m_bgmTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BGM);
        m_fxTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FXSound);

        string pushString = string.Empty;
        // On iPhone the iOS link buttons are shown and the coupon button is hidden. On every other
        // platform the Android link buttons and the coupon button are shown.
        if(Application.platform == RuntimePlatform.IPhonePlayer){
            pushString = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingPushReceive); 
            m_iosMode.SetActive(true);
            m_aosMode.SetActive(false);
            SetIosConnectedData();
            m_couponInputButton.gameObject.SetActive(false);
        }else{
            pushString = UIStringDatas.GetStringData(UIStringDatas.StringData.PushNotice);
            m_aosMode.SetActive(true);
            m_iosMode.SetActive(false);
            SetAndroidConnectedData();
            m_couponInputButton.gameObject.SetActive(true);
        }

        m_pushNoticeTitleLabel.text = pushString;
        m_noticeVibratorTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingNightPushNotice);
        m_graphicQualityTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GraphicQuality);
        m_frameTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Frame);
        m_kakaoPhotoTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KaKaoPhoto);
        m_battleVibratorTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BattleVibrator);

        m_customerCenterButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CustomerCenter);
        m_logOutButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Logout);
        m_breakUpButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BreakUp);
        m_gameVersionTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameVersion);
        m_gameVersionDataLabel.text = ExecuteVersion.GetVersionString();

        // A table value of 0 hides this row's title label. Any other value gives it the
        // dispatch-finished push text.
        if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_DispatchButton).Value == 0)
        {
            m_restPushTitleLabel.gameObject.SetActive(false);
        }
        else
        {
            m_restPushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinishedPush);
        }
        m_ticketPushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PushforConquestTicketCheck);
        m_radePushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PushforRaidTicketCheck);
        m_leaguePushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PushforReagueTicketCheck);
        m_freeForAllPushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PushforFreeforallTicketCheck);
        m_abyssPushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PushforDefenceTicketCheck);
        m_guildTicketPushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleTicketPushTxt);
        m_treasureChestPushTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxPushTxt);

        // Wires each on/off row to OnRadioButtonClick. The Bloom row uses apply/don't-apply texts
        // instead of on/off.
        for (int i = 0; i < m_onLabels.Length; ++i)
        {
            m_onLabels[i].text = (i == (int)Options.LotionSwitch.Bloom) ? UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingApply) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingOn);
            m_offLabels[i].text = (i == (int)Options.LotionSwitch.Bloom) ? UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingNoApply) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingOff);
            m_onToggles[i].OnClickEvent += OnRadioButtonClick;
            m_offToggles[i].OnClickEvent += OnRadioButtonClick;

            // Only rows 0 to 2 have high/middle/low entries, so later rows skip the three-way
            // wiring.
            if(i >= 3)
                continue;

            m_highLabels[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.High);
            m_middleLabels[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.Middle);
            m_lowLabels[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.Low);
            m_highToggles[i].OnClickEvent += OnMultiRadioButtonClick;
            m_middleToggles[i].OnClickEvent += OnMultiRadioButtonClick;
            m_lowToggles[i].OnClickEvent += OnMultiRadioButtonClick;
        }

        // Same rule as PushTogglesStateSetting: day is on for DayTime or Always reception, night
        // only for Always.
        bool dayAlarm = Options.PushAlarm == (int)AlarmInfo.DayTime_Reception || Options.PushAlarm == (int)AlarmInfo.Always_Reception;
        bool nightAlarm = Options.PushAlarm == (int)AlarmInfo.Always_Reception;

        PushTogglesStateSetting((AlarmInfo)Options.PushAlarm);
        UpdateLocalPushAlarmUI(dayAlarm);

        // Snapshot used by NotifySomeOptionsApplyToRestart when the dialog closes.
        m_snapGraphicQuality = Options.GraphicQuality;
        m_snapResolution = Options.Resolution;

        // A volume above 0 counts as on. Enum options are passed as ints, where 0, 1 and 2 select
        // the high, middle and low toggles.
        SetData(Options.BgmVolume > 0f, Options.SfxVolume > 0f, dayAlarm, nightAlarm, (int)Options.GraphicQuality, (int)Options.Resolution, (int)Options.FrameRate, Options.EnableBloom, Options.EnableVibrate);

        // On the IosReview server type the gacha info button is hidden.
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            m_gachaInfoButton.gameObject.SetActive(false);
        }
    }

    #region Connected Flags

    /// <summary>
    /// Scans Engine.LoginedAccount, comparing values as sbyte. A linked platform's button is
    /// disabled and labelled prefix + connected text. An unlinked one stays clickable with the
    /// connect text. A null list leaves both buttons unlinked.
    /// </summary>
    private void SetAndroidConnectedData()
    {
        bool google = false;
        bool facebook = false;

        PlatformID[] connectedList = Engine.LoginedAccount;

        if (connectedList != null)
        {
            for (int i = 0; i < connectedList.Length; ++i)
            {
                if ((sbyte)connectedList[i] == (sbyte)PlatformID.GOOGLE)
                {
                    google = true;
                }
                else if ((sbyte)connectedList[i] == (sbyte)PlatformID.FACEBOOK)
                {
                    facebook = true;
                }
            }
        }

        m_androidButtons[0].isEnabled = !google;
        m_androidButtons[1].isEnabled = !facebook;

        UILabel googleButtonLabel = m_androidButtons[0].GetComponentInChildren<UILabel>();
        UILabel facebookButtonLabel = m_androidButtons[1].GetComponentInChildren<UILabel>();

        googleButtonLabel.text = m_androidGooglePlus + " " + (google ? m_isConnected : m_isNotConnected);
        facebookButtonLabel.text = m_androidFaceBook + " " + (facebook ? m_isConnected : m_isNotConnected);
    }

    /// <summary>
    /// Same scan as the Android version, for PlatformID.FACEBOOK and PlatformID.GAMECENTER_IOS.
    /// These labels show only the status text, with no platform prefix.
    /// </summary>
    private void SetIosConnectedData()
    {
        bool apple = false;
        bool facebook = false;

        PlatformID[] connectedList = Engine.LoginedAccount;

        if (connectedList != null)
        {
            for (int i = 0; i < connectedList.Length; ++i)
            {
                if ((sbyte)connectedList[i] == (sbyte)PlatformID.FACEBOOK)
                {
                    facebook = true;
                }
                else if ((sbyte)connectedList[i] == (sbyte)PlatformID.GAMECENTER_IOS)
                {
                    apple = true;
                }
            }
        }

        m_iosButtons[0].isEnabled = !facebook;
        m_iosButtons[1].isEnabled = !apple;

        UILabel facebookButtonLabel = m_iosButtons[0].GetComponentInChildren<UILabel>();
        UILabel appleButtonLabel = m_iosButtons[1].GetComponentInChildren<UILabel>();

        facebookButtonLabel.text = facebook ? m_isConnected : m_isNotConnected;
        appleButtonLabel.text = apple ? m_isConnected : m_isNotConnected;
    }

    #endregion Connected Flags

    /// <summary>
    /// Activates only the tab object whose position equals index. An index outside the array hides
    /// all of them.
    /// </summary>
    private void OnChangeTab(int index)
    {
        for (int i = 0; i < m_tabObjects.Length; ++i)
        {
            m_tabObjects[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// Redraws every row from the given values without touching Options. graphicQuality, resolution
    /// and frame use 0 for high, 1 for middle and 2 for low.
    /// </summary>
    public void SetData(bool music, bool sfx, bool pushNotice, bool nightPush, int graphicQuality, int resolution, int frame, bool kakaoPhoto, bool battleVibration)
    {
        ToggleSettingChanger((int)Options.LotionSwitch.BackGroundSound,music);
        ToggleSettingChanger((int)Options.LotionSwitch.EffectSound, sfx);
        ToggleSettingChanger((int)Options.LotionSwitch.PushAlarm, pushNotice);
        ToggleSettingChanger((int)Options.LotionSwitch.NightPushAlarm, nightPush);
        ToggleSettingChanger((int)Options.LotionSwitch.Bloom, kakaoPhoto);
        ToggleSettingChanger((int)Options.LotionSwitch.BattleVibration, battleVibration);

        MultipleToggleSettingChanger((int)Options.LotionSwitch.GraphicQuality, graphicQuality);
        MultipleToggleSettingChanger((int)Options.LotionSwitch.Resolution, resolution);
        MultipleToggleSettingChanger((int)Options.LotionSwitch.FrameRate, frame);
    }

    /// <summary>
    /// index is -1 when a click matched no toggle, and then nothing is drawn. Otherwise exactly one
    /// of the on and off toggles of that row is selected. For example, index 2 with state true
    /// selects on[2] and clears off[2].
    /// </summary>
    private void ToggleSettingChanger(int index, bool state)
    {
        if (index == -1)
            return;

        if (state)
        {
            m_onToggles[index].SetData(true);
            m_offToggles[index].SetData(false);
        }
        else
        {
            m_onToggles[index].SetData(false);
            m_offToggles[index].SetData(true);
        }
    }

    /// <summary>
    /// -1 in either argument means "no match" and is ignored. A state outside 0 to 2 also leaves
    /// the row unchanged.
    /// </summary>
    private void MultipleToggleSettingChanger(int index, int state)
    {
        if (index == -1 || state == -1)
            return;

        if (state == 0)
        {
            m_highToggles[index].SetData(true);
            m_middleToggles[index].SetData(false);
            m_lowToggles[index].SetData(false);
        }
        else if(state == 1)
        {
            m_highToggles[index].SetData(false);
            m_middleToggles[index].SetData(true);
            m_lowToggles[index].SetData(false);
        }
        else if(state == 2)
        {
            m_highToggles[index].SetData(false);
            m_middleToggles[index].SetData(false);
            m_lowToggles[index].SetData(true);
        }
            
    }

    /// <summary>
    /// Finds the clicked row by scanning both arrays. The off scan runs second, so a match there
    /// overrides an on match. The row is redrawn first, then Options is updated for that row. Day
    /// and night push are handed to the server flow and are not stored here. Every click ends by
    /// saving and re-applying Options.
    /// </summary>
    private void OnRadioButtonClick(GameObject target)
    {
        int index = -1;
        bool state = false;
        for (int i = 0; i < m_onToggles.Length; ++i)
        {
            if (target == m_onToggles[i].gameObject)
            {
                index = i;
                state = true;
            }
        }

        for (int i = 0; i < m_offToggles.Length; ++i)
        {
            if (target == m_offToggles[i].gameObject)
            {
                index = i;
                state = false;
            }
        }

        ToggleSettingChanger(index, state);
        switch((Options.LotionSwitch)index)
        {
            case Options.LotionSwitch.BackGroundSound:
                if (state)
                {
                    // Volume is set to full (1) or mute (0), which matches the "above 0 means on"
                    // test in Start.
                    Options.BgmVolume = 1;
                }
                else
                {
                    Options.BgmVolume = 0;
                }
                break;
            case Options.LotionSwitch.EffectSound:
                if (state)
                {
                    Options.SfxVolume = 1;
                }
                else
                {
                    Options.SfxVolume = 0;
                }
                break;
            // The toggle is already drawn in its new state, but Options.PushAlarm changes only
            // when the server confirms. A failure redraws the row from the stored value.
            case Options.LotionSwitch.PushAlarm:
                ChangeDayAlarm(state);
                break;
            case Options.LotionSwitch.NightPushAlarm:
                ChangeNightAlaram(state);
                break;
            case Options.LotionSwitch.Bloom:
                Options.EnableBloom = state;
                break;
            case Options.LotionSwitch.BattleVibration:
                Options.EnableVibrate = state;
                break;
            // Each local-push row becomes a LocalPushManager option through ChangeLocalPushAlarm.
            case Options.LotionSwitch.DispatchPush:
            case Options.LotionSwitch.ConquestPush:
            case Options.LotionSwitch.RadePush:
            case Options.LotionSwitch.LeaguePush:
            case Options.LotionSwitch.FFAPush:
            case Options.LotionSwitch.AbyssPush:
            case Options.LotionSwitch.GuildPush:
            case Options.LotionSwitch.TreasurePush:
                ChangeLocalPushAlarm(index, state);
                break;
        }
        
        // Runs for every click, including push rows whose server request may still be pending.
        Options.SaveData();
        Engine.Instance.UIContainer.StartCoroutine(Options.ApplyCoroutine());
    }

    /// <summary>
    /// For each row from DispatchPush on, the row is enabled only while day push is on. It shows on
    /// only when day push is on and LocalPushManager has that type enabled. Row i maps to bit 1
    /// &lt;&lt; (i - DispatchPush): the first local row gives 1, the second 2, the fourth 8. Rows
    /// whose bit equals None, Setting or TreasureBoxes keep their current drawn state.
    /// </summary>
    private void UpdateLocalPushAlarmUI(bool dayAlarm)
    {
        for (int i = (int)Options.LotionSwitch.DispatchPush; i < m_onToggles.Length; ++i)
        {
            m_onToggles[i].IsEnabled(dayAlarm);
            m_offToggles[i].IsEnabled(dayAlarm);

            LocalPushType pushType = ((LocalPushType)(1 << (i - (int)Options.LotionSwitch.DispatchPush)));

            if(pushType == LocalPushType.None || pushType == LocalPushType.Setting || pushType == LocalPushType.TreasureBoxes)
                continue;

            ToggleSettingChanger(i, dayAlarm && LocalPushManager.Instance.IsEnableLocalPushOption(pushType));
        }
    }

    /// <summary>
    /// Converts the row to its bit in the same way as UpdateLocalPushAlarmUI. If the bit lies
    /// inside the TreasureBoxes mask, so that masking returns it unchanged, TreasureBox01 to
    /// TreasureBox03 are all set together. Otherwise only that single type is set.
    /// </summary>
    private void ChangeLocalPushAlarm(int rendererType, bool result)
    {
        LocalPushType push = ((LocalPushType)(1 << (rendererType - (int)Options.LotionSwitch.DispatchPush)));

        if((push & LocalPushType.TreasureBoxes) == push)
        {
            LocalPushManager.Instance.SetLocalPushOption(LocalPushType.TreasureBox01, result);
            LocalPushManager.Instance.SetLocalPushOption(LocalPushType.TreasureBox02, result);
            LocalPushManager.Instance.SetLocalPushOption(LocalPushType.TreasureBox03, result);
        }
        else
        {
            LocalPushManager.Instance.SetLocalPushOption(push, result);
        }
    }

    /// <summary>
    /// Computes new push and SMS values for the day choice and stops if neither changes, for
    /// example turning day on when both are already DayTime_Reception. Otherwise it sends both
    /// values to the server. Confirmation stores, saves, redraws and reports the result. Failure
    /// shows an error and redraws from the unchanged stored value, which reverts the clicked
    /// toggle.
    /// </summary>
    private void ChangeDayAlarm(bool dayAlarm)
    {
        AlarmInfo smsAlarm = (AlarmInfo)Options.SmsAlarm;
        AlarmInfo pushAlarm = (AlarmInfo)Options.PushAlarm;

        if (!IsChangeDayAlarmInfo(dayAlarm, ref smsAlarm, ref pushAlarm))
            return;

        AlarmSettingRequestPacket requestPacket = new AlarmSettingRequestPacket();

        requestPacket.PushAlarmInfo = pushAlarm;
        requestPacket.SmsAlarmInfo = smsAlarm;

        PacketBoomerangForGameServer<AlarmSettingRequestPacket, AlarmSettingConfirmPacket> boomerang =
            new PacketBoomerangForGameServer<AlarmSettingRequestPacket, AlarmSettingConfirmPacket>(requestPacket);

        Engine.Instance.UIContainer.StartCoroutine(
            boomerang.Go(Engine.Instance.UIContainer, (p) =>
            {
                // Options is written only here, after the server accepted the change.
                Options.PushAlarm = (byte)pushAlarm;
                Options.SmsAlarm = (byte)smsAlarm;
                Options.SaveData();

                string platformName = Application.platform == RuntimePlatform.IPhonePlayer ?
                    UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingPushReceive) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingPushAndSMS);

                string pushAlarmString = (pushAlarm == AlarmInfo.Always_Reception ||
                                          pushAlarm == AlarmInfo.DayTime_Reception) ? UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingAgree) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingDenine);

                string today = string.Format("{0}.{1}.{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                string resultText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingReceiveComplete), platformName, pushAlarmString, today);

                PushTogglesStateSetting(pushAlarm);

                Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    resultText, null);

                }, false, (r) => {
                    Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingAlarmChangeFailMsg), null);

                    PushTogglesStateSetting((AlarmInfo)Options.PushAlarm);
                }, false)
            );
    }

    /// <summary>
    /// Same flow as ChangeDayAlarm for the night choice. The notice reports agreement when the new
    /// push value is Always_Reception or Night_Reception.
    /// </summary>
    private void ChangeNightAlaram(bool result)
    {
        AlarmInfo smsAlarm = (AlarmInfo)Options.SmsAlarm;
        AlarmInfo pushAlarm = (AlarmInfo)Options.PushAlarm;

        if (!IsChangeNightAlarmInfo(result, ref smsAlarm, ref pushAlarm))
            return;

        AlarmSettingRequestPacket requestPacket = new AlarmSettingRequestPacket();

        requestPacket.PushAlarmInfo = pushAlarm;
        requestPacket.SmsAlarmInfo = smsAlarm;

        PacketBoomerangForGameServer<AlarmSettingRequestPacket, AlarmSettingConfirmPacket> boomerang =
            new PacketBoomerangForGameServer<AlarmSettingRequestPacket, AlarmSettingConfirmPacket>(requestPacket);

        Engine.Instance.UIContainer.StartCoroutine(
            boomerang.Go(Engine.Instance.UIContainer, (p) =>
            {
                Options.PushAlarm = (byte)pushAlarm;
                Options.SmsAlarm = (byte)smsAlarm;
                Options.SaveData();

                string platformName = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingNightPushNotice);

                string pushAlarmString = (pushAlarm == AlarmInfo.Always_Reception ||
                                          pushAlarm == AlarmInfo.Night_Reception) ? UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingAgree) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingDenine);

                string today = string.Format("{0}.{1}.{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                string resultText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingReceiveComplete), platformName, pushAlarmString, today);

                PushTogglesStateSetting(pushAlarm);
                Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    resultText, null);

                }, false, (r) => {
                    Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingAlarmChangeFailMsg), null);

                    PushTogglesStateSetting((AlarmInfo)Options.PushAlarm);
                }, false)
            );
    }


    /// <summary>
    /// Applies GetDayAlarmInfo to both values and writes the results back through ref even when
    /// unchanged. It returns true if either value differs.
    /// </summary>
    private bool IsChangeDayAlarmInfo(bool dayAlarm, ref AlarmInfo smsAlarm, ref AlarmInfo pushAlarm)
    {
        AlarmInfo newSmsAlarm = GetDayAlarmInfo(dayAlarm, smsAlarm);
        AlarmInfo newPushAlarm = GetDayAlarmInfo(dayAlarm, pushAlarm);

        bool isChanged = newSmsAlarm != smsAlarm || newPushAlarm != pushAlarm;

        smsAlarm = newSmsAlarm;
        pushAlarm = newPushAlarm;

        return isChanged;
    }

    /// <summary>
    /// Night counterpart of IsChangeDayAlarmInfo: both values are rewritten through ref, and it
    /// returns true if either changed.
    /// </summary>
    private bool IsChangeNightAlarmInfo(bool night, ref AlarmInfo smsAlarm, ref AlarmInfo pushAlarm)
    {
        AlarmInfo newSmsAlarm = GetNightAlarmInfo(night, smsAlarm);
        AlarmInfo newPushAlarm = GetNightAlarmInfo(night, pushAlarm);

        bool isChanged = newSmsAlarm != smsAlarm || newPushAlarm != pushAlarm;

        smsAlarm = newSmsAlarm;
        pushAlarm = newPushAlarm;

        return isChanged;
    }


    /// <summary>
    /// Treats the enum as a day flag plus a night flag. Switching day on keeps night:
    /// Night_Reception becomes Always_Reception, and None or Alway_Deny becomes DayTime_Reception.
    /// Switching it off removes day: Always_Reception becomes Night_Reception, DayTime_Reception
    /// becomes Alway_Deny, and None stays None. Values not listed return None.
    /// </summary>
    private AlarmInfo GetDayAlarmInfo(bool dayAlarm, AlarmInfo current)
    {
        if (dayAlarm)
        {
            switch (current)
            {    
                case AlarmInfo.None: return AlarmInfo.DayTime_Reception;
                case AlarmInfo.Alway_Deny: return AlarmInfo.DayTime_Reception;
                case AlarmInfo.DayTime_Reception: return AlarmInfo.DayTime_Reception;
                case AlarmInfo.Night_Reception: return AlarmInfo.Always_Reception;
                case AlarmInfo.Always_Reception: return AlarmInfo.Always_Reception;
            }
        }
        else
        {
            switch (current)
            {
                case AlarmInfo.None: return AlarmInfo.None;
                case AlarmInfo.Alway_Deny: return AlarmInfo.Alway_Deny;
                case AlarmInfo.Night_Reception: return AlarmInfo.Night_Reception;
                case AlarmInfo.DayTime_Reception: return AlarmInfo.Alway_Deny;
                case AlarmInfo.Always_Reception: return AlarmInfo.Night_Reception;
            }
        }

        return AlarmInfo.None;
    }

    /// <summary>
    /// Switching night on: None and Alway_Deny become Night_Reception, and DayTime_Reception
    /// becomes Always_Reception. Switching it off: Night_Reception becomes Alway_Deny and
    /// Always_Reception becomes DayTime_Reception. Values not listed return None.
    /// </summary>
    private AlarmInfo GetNightAlarmInfo(bool nightAlarm, AlarmInfo current)
    {
        if (nightAlarm)
        {
            switch (current)
            {
                case AlarmInfo.None: return AlarmInfo.Night_Reception;
                case AlarmInfo.Alway_Deny: return AlarmInfo.Night_Reception;
                case AlarmInfo.Night_Reception: return AlarmInfo.Night_Reception;
                case AlarmInfo.DayTime_Reception: return AlarmInfo.Always_Reception;
                case AlarmInfo.Always_Reception: return AlarmInfo.Always_Reception;
            }
        }
        else
        {
            switch (current)
            {
                case AlarmInfo.None: return AlarmInfo.None;
                case AlarmInfo.Alway_Deny: return AlarmInfo.Alway_Deny;
                case AlarmInfo.Night_Reception: return AlarmInfo.Alway_Deny;
                case AlarmInfo.DayTime_Reception: return AlarmInfo.DayTime_Reception;
                case AlarmInfo.Always_Reception: return AlarmInfo.DayTime_Reception;
            }
        }

        return AlarmInfo.None;
    }

    /// <summary>
    /// Finds the clicked row in the high, middle and low arrays, giving states 0, 1 and 2. A later
    /// array overrides an earlier match. The state is cast straight into the option enum, so an
    /// option's numeric value is its column, the same mapping SetData uses to draw.
    /// </summary>
    private void OnMultiRadioButtonClick(GameObject target)
    {
        int state = -1;
        int index = -1;
        for (int i = 0; i < m_highToggles.Length; ++i)
        {
            if (target == m_highToggles[i].gameObject)
            {
                index = i;
                state = 0;
            }
        }

        for (int i = 0; i < m_middleToggles.Length; ++i)
        {
            if (target == m_middleToggles[i].gameObject)
            {
                index = i;
                state = 1;
            }
        }

        for (int i = 0; i < m_lowToggles.Length; ++i)
        {
            if (target == m_lowToggles[i].gameObject)
            {
                index = i;
                state = 2;
            }
        }

        MultipleToggleSettingChanger(index, state);

        switch((Options.LotionSwitch)index)
        {
            case Options.LotionSwitch.GraphicQuality:
                Options.GraphicQuality = (GraphicQualityOption)state;
                break;
            case Options.LotionSwitch.Resolution:
                Options.Resolution = (ResolutionOption)state;
                break;
            case Options.LotionSwitch.FrameRate:
                Options.FrameRate = (FramerateOption)state;
                break;
        }
        // Saves and applies after every choice, so quality, resolution and frame changes take
        // effect while the dialog is open.
        Options.SaveData();
        Engine.Instance.UIContainer.StartCoroutine(Options.ApplyCoroutine());
    }

    /// <summary>
    /// Relabels the log-out button as account linking and hides the delete button.
    /// </summary>
    public void IsGuestState()
    {
        m_logOutButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingAccountLink);
        m_breakUpButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Asks for confirmation first. On confirm, a LogoutPacket is sent and the connection closed if
    /// the network is alive. The social session is logged out, and both terms flags and
    /// LastPollCheckDay are reset and saved. Then the booting scene loads.
    /// </summary>
    private void LogOut()
    {
        UIContainer uiContainer = Engine.Instance.UIContainer;
        string messageText = Engine.GuestLoginMode ? UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingLogoutNoticeGuest) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingLogoutNotice);
        uiContainer.CreateNoticeDialog(
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            messageText,
            () => {
                if (Engine.Instance.NetworkIsAlive)
                {
                    Engine.Instance.Network.Send(new LogoutPacket(), true);
                    Engine.Instance.Network.Close();
                }

                SocialPlatform.Instance.LogOut();

                Options.AgreeTerm = false;
                Options.ServiceTransferAgreeTerm = false;
                Options.SaveData();

                LocalDataContainer.LastPollCheckDay = -1;
                LocalDataContainer.SaveData();

                AssetBundleUtil.LoadBootingScene();
            });
    }

    /// <summary>
    /// Shared click handler. Customer center, log out, delete, coupon, credit and help return early
    /// and keep the dialog open; the copy button also returns early, doing nothing. Every other
    /// target, including the intro movie and gacha info buttons, falls through. It shows the
    /// restart notice if quality changed, applies Options and fades the dialog out.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_memberNumberCopyButton.gameObject)
        {
            return;
        }
        if (target == m_customerCenterButton.gameObject)
        {
            // On iPhone a notice with the contact text is shown. Elsewhere the inquiry dialog
            // opens.
            if(Application.platform == RuntimePlatform.IPhonePlayer){
                Engine.Instance.UIContainer.CreateNoticeDialog(0,UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.CSUIMailAddress),null);
            }else{
                Engine.Instance.UIContainer.CreateCustomerInquiryDialog();
            }
            return;
        }
        else if (target == m_logOutButton.gameObject)
        {
            LogOut();
            return;
        }
        else if (target == m_breakUpButton.gameObject)
        {
            CheckGuest();
            return;
        }
        else if (target == m_couponInputButton.gameObject)
        {
            CouponInputDialog();
            return;
        }
        else if (target == m_playIntroMoveButton.gameObject)
        {
            Util.PlayIntroMovie();
        }
        else if (target == m_creditButton.gameObject)
        {
            if(m_villageLogic != null)
            {
                m_villageLogic.LoadCreditScene();
            }
            else if(m_campFireLogic != null)
            {
                m_campFireLogic.LoadCreditScene();
            }
            else if(m_guildAgitLogic != null)
            {
                m_guildAgitLogic.LoadCreditScene();
            }
            return;
        }
        else if(target == m_questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Setting, SubHelpType.None, null, true);
            return;
        }

        // A graphic quality that differs from the snapshot in Start produces a HUD notice.
        if (NotifySomeOptionsApplyToRestart())
        {
            string failMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.TextureQualityChangeMsg);
            Engine.Instance.UIContainer.HudScene.setNoticeLabel(0, failMessage);
        }

        if (target == m_gachaInfoButton.gameObject)
        {
            Engine.Instance.UIContainer.ShowGachaInfoWebView();
        }


        Options.Apply();
        fadeOutEffect(0);
    }

    private bool NotifySomeOptionsApplyToRestart()
    {
        if(m_snapGraphicQuality != Options.GraphicQuality)
        {

            return true;
        }
        return false;
    }

    /// <summary>
    /// Guests first see a warning, and BreakUpFlow runs as its confirm callback. Other users go
    /// straight to BreakUpFlow.
    /// </summary>
    private void CheckGuest()
    {
        if(Engine.GuestLoginMode)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingWarning), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuestLoginStateLogoutNotice),
                BreakUpFlow);
        }
        else
        {
            BreakUpFlow();
        }
    }

    /// <summary>
    /// Guests send the deletion request at once, since they already confirmed in CheckGuest.
    /// Members of a guild get only a notice, and no request is sent. Everyone else sees a delete
    /// alert whose confirm sends the request.
    /// </summary>
    private void BreakUpFlow()
    {
        if(Engine.GuestLoginMode) // 게스트 로그인 상태이면
        {
            ProcessLogOutPacket();
        }
        else
        {
            if(Engine.Instance.GuildManager.myGuildInfo.GuildID != GuildID.Invalid) // 길드 소속중
            {
                Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingWarning), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.BreakUpNoticeGuild), null);
            }
            else
            {
                Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingWarning), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.AccountDeleteAlertMessage), ProcessLogOutPacket);
            }
        }
    }

    /// <summary>
    /// Sends a SecessionRequestPacket on a coroutine owned by this dialog. On SUCCESS it closes the
    /// network, breaks up the social account, resets the same stored flags as LogOut and returns to
    /// the booting scene. Any other result or transport failure shows ShowSecessionFailDialog.
    /// </summary>
    private void ProcessLogOutPacket()
    {
        SecessionRequestPacket packet = new SecessionRequestPacket();

        PacketBoomerangForGameServer<SecessionRequestPacket, SecessionConfirmPacket> boomerang = new PacketBoomerangForGameServer<SecessionRequestPacket, SecessionConfirmPacket>(packet);

        System.Action<SecessionConfirmPacket> recieveCallBack = (p) =>
        {
            if (p.Result == SecessionConfirmPacket.RESULT.SUCCESS)
            {
                if (Engine.Instance.NetworkIsAlive)
                {
                    Engine.Instance.Network.Close();
                }

                SocialPlatform.Instance.BreakUp();

                Options.AgreeTerm = false;
                Options.ServiceTransferAgreeTerm = false;
                Options.SaveData();

                LocalDataContainer.LastPollCheckDay = -1;
                LocalDataContainer.SaveData();
                Debug.LogError("Unlink Needed");
                AssetBundleUtil.LoadBootingScene();
            }
            else
            {
                ShowSecessionFailDialog();
            }
        };

        System.Action<PacketBoomerangResult> failCallBack = (r) =>
        {
            ShowSecessionFailDialog();
        };
        StartCoroutine(boomerang.Go(this, recieveCallBack, false, failCallBack, false));
    }

    /// <summary>
    /// Creates the coupon dialog as a child of this dialog. Local scale and position are reset so
    /// it sits at the dialog's origin at unit scale.
    /// </summary>
    private void CouponInputDialog()
    {
        if (m_couponInputDialog != null) return;

        m_couponInputDialog = Instantiate(m_couponInputDialogPrefab);
        m_couponInputDialog.transform.parent = transform;
        m_couponInputDialog.transform.localScale = Vector3.one;
        m_couponInputDialog.transform.localPosition = Vector3.zero;

        m_couponInputDialog.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),UIStringDatas.GetStringData(UIStringDatas.StringData.CouponReceiveInfoStr),UIStringDatas.GetStringData(UIStringDatas.StringData.CouponReceive));
    }

    private void ShowSecessionFailDialog()
    {
        Engine.Instance.UIContainer.CreateNoticeDialog(
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetStringData(UIStringDatas.StringData.SystemSettingBreakUpStr),
            null);
    }

    /// <summary>
    /// Shows msg in a notice dialog with a confirm button.
    /// </summary>
    private void ShowBuyFailDialog(string msg)
    {
        Engine.Instance.UIContainer.CreateNoticeDialog(
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            msg, null);
    }

    /// <summary>
    /// Runs the pending refresh once and clears it, so later calls do nothing until another link
    /// button sets it again.
    /// </summary>
    private void OnAddLoginAccountRecieve()
    {
        if (AddLoginAccountCallback != null)
        {
            AddLoginAccountCallback();
            AddLoginAccountCallback = null;
        }
    }

    /// <summary>
    /// Waits frame by frame for as long as the platform's access token is empty, then sends it as
    /// the new token on Engine.AccessToken. On success it logs out PlatformID.LOST_ID and replaces
    /// Engine.LoginedAccount with the server's list. On transport failure it logs out of that
    /// platform and restores the previous token. The button refresh runs in both cases.
    /// </summary>
    private IEnumerator AddLoginAccountRequest(PlatformID platformId)
    {
        while (string.IsNullOrEmpty(SocialPlatform.Instance.GetAccessTokenWithLoginType(platformId)))
        {
            yield return null;
        }

        // Kept so the failure path can put the game's own token back.
        string prevAccessToken = Engine.AccessToken;
        Engine.AccessToken = SocialPlatform.Instance.GetAccessTokenWithLoginType(platformId);

        PacketBoomerangForGameServer<AddLoginAccountRequestPacket, AddLoginAccountConfirmPacket> boomerang =
            new PacketBoomerangForGameServer<AddLoginAccountRequestPacket, AddLoginAccountConfirmPacket>(
                new AddLoginAccountRequestPacket()
                {
                    NewAccessToken = Engine.AccessToken,
                    Platform_ID = platformId
                });

        StartCoroutine(
            boomerang.Go(
                this,
                (AddLoginAccountConfirmPacket confirm) =>
                {
                    if (confirm.IsSuccess)
                    {
                        SocialPlatform.Instance.LogOut(PlatformID.LOST_ID);
                        Engine.LoginedAccount = confirm.PlatformTypeList;
                    }

                    OnAddLoginAccountRecieve();
                },
                false,
                (PacketBoomerangResult fail) =>
                {
                    SocialPlatform.Instance.LogOut(platformId);
                    OnAddLoginAccountRecieve();

                    Engine.AccessToken = prevAccessToken;
                },
                true));
    }

    /// <summary>
    /// Maps the button position to a platform: 0 is GOOGLE and 1 is FACEBOOK. An unmatched target
    /// leaves INVALID_PLATFORM_ID. The refresh callback is set before authentication so it is ready
    /// on both the success and failure paths.
    /// </summary>
    public void OnAndroidAccountButtonClick(GameObject target)
    {
        PlatformID platformID = PlatformID.INVALID_PLATFORM_ID;

        for (int i = 0; i < m_androidButtons.Length; ++i)
        {
            if (target == m_androidButtons[i].gameObject)
            {
                if (i == 0)
                {
                    platformID = PlatformID.GOOGLE;
                }
                else if (i == 1)
                {
                    platformID = PlatformID.FACEBOOK;
                }
            }
        }

        AddLoginAccountCallback = SetAndroidConnectedData;

        SocialPlatform.Instance.Authenticate(platformID, (success) =>
        {
            OnAuthenticate(success, platformID);
        });
    }

    /// <summary>
    /// Maps the button position to a platform: 0 is FACEBOOK and 1 is GAMECENTER_IOS. The iOS
    /// refresh is set before authentication.
    /// </summary>
    public void OnAppleAccountButtonClick(GameObject target)
    {
        PlatformID platformID = PlatformID.INVALID_PLATFORM_ID;

        for (int i = 0; i < m_iosButtons.Length; ++i)
        {
            if (target == m_iosButtons[i].gameObject)
            {
                if (i == 0)
                {
                    platformID = PlatformID.FACEBOOK;
                }
                else if (i == 1)
                {
                    platformID = PlatformID.GAMECENTER_IOS;
                }
            }
        }
        
        AddLoginAccountCallback = SetIosConnectedData;

        SocialPlatform.Instance.Authenticate(platformID, (success) =>
        {
            OnAuthenticate(success, platformID);
        });
    }

    /// <summary>
    /// A successful authentication starts the link request. A failed one only runs the pending
    /// button refresh.
    /// </summary>
    private void OnAuthenticate(bool success, PlatformID platformID)
    {
        if (success)
        {
            StartCoroutine(AddLoginAccountRequest(platformID));
        }
        else
        {
            OnAddLoginAccountRecieve();
        }
    }


}
