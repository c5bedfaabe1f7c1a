/*
 * Runs a multiplayer waiting-room dialog. setData refreshes the room: the local player goes in
 * slot 0 and other members in later slots, the code records which slots are filled, and it picks
 * labels for the current combat type. The start button goes through checks for that combat type
 * and then calls NowReady or GuildBattleNowReady followed by OnReady. After that, Update repaints
 * the waiting indicators every frame until MultiBattleMatchingFail clears the ready state and
 * turns the buttons back on. CountDownStart arms a five-second countdown that Update ticks down.
 * Chat input goes either to OnSendChat or, when it holds " @ ", to OnWhisperSend as a whisper.
 */
using UnityEngine;
using System;
using System.Collections;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class MultiPlayDialog : DialogComponent
{
    /// <summary>
    /// NGUI colour tag put in front of the local player's own chat lines; the "[-]" added in
    /// appendChatList closes it.
    /// </summary>
    public const string MY_CHAT_COLOR = "[E7C43A]";
    /// <summary>
    /// Separator that splits whisper target from message. The spaces are part of the match, so
    /// "Bob@hi" goes out as normal chat.
    /// </summary>
    const string m_whisperFillter = " @ ";

    /// <summary>
    /// Cache for MapInfo. Once a lookup succeeds it is kept for the dialog's lifetime, so a later
    /// MapID change is not seen; a null result is looked up again on the next access.
    /// </summary>
    MapTable.MapInfo m_mapInfo = null;
    private MapTable.MapInfo MapInfo
    {
        get
        {
            if (m_mapInfo == null)
            {
                m_mapInfo = MapTable.Get(Engine.Instance.MapID);
            }
            return m_mapInfo;
        }
    }

    /// <summary>
    /// Slot 0 is always the local player and slots 1 and up hold other members in order. The length
    /// sets the room's slot count and the size of m_playerWaitingStates.
    /// </summary>
    [SerializeField]
    MultiPlayRenderer[] m_renderers;

    public GameObject m_isAutoMatching;
    public GameObject m_waitingDialog;
    public CountDownComponent m_countDownComponent;
    public string m_countDownSound = "start_count";
    public UILabel m_gameTypeLabel;
    public UILabel _timeLabel;
    public UILabel _startButtonLabel;
    public UILabel m_rewardGoldLabel;
    public UILabel m_inviteMemberLabel;
    public UIInput m_chatInputField;
    public UITextList m_chatTextList;
    public UIButton m_helloButton;
    public UIButton m_clappingButton;
    public UIButton m_smileButton;
    public UIButton _startButton;
    public UIButton _inviteFriendsButton;
    public UIButton _exitButton;
    public UIButton m_questionButton;
    public UIButton m_chatEventbutton;
    public GameObject m_coRewardGameObject;
    public UILabel m_noticeLabel;

    public CreatureScript m_myPlayer;
    /// <summary>
    /// Receives the whisper target name and the message text, both taken from chatOnSubmit.
    /// </summary>
    public Action<string, string> OnWhisperSend;
    public Action<string> OnSendChat;
    /// <summary>
    /// OnReady and OnExit are invoked directly from OnButtonClick, so they must be assigned before
    /// the start or exit button is clicked.
    /// </summary>
    public Action OnReady;
    public Action OnExit;

    string m_myPlayerName;

    /// <summary>
    /// Set by NowReady and GuildBattleNowReady and cleared by MultiBattleMatchingFail. It turns on
    /// UpdateCreatureInfos and keeps start and invite disabled when setData refreshes the room.
    /// </summary>
    bool isReady = false;
    /// <summary>
    /// One flag per renderer slot, true when a player fills it. setData builds it again on every
    /// call, and IsAllPlayerWaiting reads it.
    /// </summary>
    bool[] m_playerWaitingStates;
    /// <summary>
    /// Last seen count of other members. It starts at 0, so a first setData with no others skips
    /// OtherPlayerCountCheck; renderer Awake has already closed every slot.
    /// </summary>
    int m_memberCount;

    /// <summary>
    /// Member names for the guild modes, handed to the guild invite dialog; empty strings mark open
    /// places.
    /// </summary>
    string[] m_joinMember;

    protected override void Awake()
    {
    }

    protected override void Start()
    {
        m_inviteMemberLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InviteMemberButtonLabel);
    }

    /// <summary>
    /// otherMemebers must not be null. Members beyond the renderer count are ignored. In the guild
    /// modes otherMemebers.Length + 1 must not exceed 4 (battle) or 5 (warfare), or filling
    /// m_joinMember runs past its end.
    /// </summary>
    public void setData(CreatureScript pcInfo, CreatureScript[] otherMemebers, string _time, string _startButtonStr, bool _startButtonEnabled)
    {
        // Both are hidden first so each refresh starts from a known state; the mode checks below
        // turn the reward back on where it applies.
        m_coRewardGameObject.SetActive(false);
        m_waitingDialog.SetActive(false);

        // Every mode except Defence shows the co-op reward and the raid notice; the GuildBattle
        // and GuildWarFare branches below then replace the notice text.
        if (Engine.Instance.CombatType != CombatType.Defence)
        {
            m_coRewardGameObject.SetActive(true);
            m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RaidMatchingNotice);
        }

        if (Engine.Instance.CombatType == CombatType.Coop)
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Raid);
        else if (Engine.Instance.CombatType == CombatType.EliteRaid)
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaid);
        else if (Engine.Instance.CombatType == CombatType.Defence)
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeon);
        else if (Engine.Instance.CombatType == CombatType.GuildBattle)
        {
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleLabel);
            m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RelativeSearchingNotice);
        }
        else if (Engine.Instance.CombatType == CombatType.Exploration)
        {
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationName);
        }
        else if (Engine.Instance.CombatType == CombatType.GuildWarFare)
        {
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarFare);
            m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarFareRule);
        }

        m_myPlayer = pcInfo;

        // Closed-slot states are recomputed only when the count changes. Example: going from 0 to
        // 2 others with 4 renderers leaves slots 1 and 2 open and slot 3 closed.
        if (m_memberCount != otherMemebers.Length)
        {
            m_memberCount = otherMemebers.Length;
            OtherPlayerCountCheck(m_memberCount);
        }

        // Slot 0 always holds the local player and is never shown as closed.
        m_renderers[0].SetData(pcInfo);
        m_renderers[0].SetCloseRoomState(false);

        // setting data
        for (int i = 1; i < m_renderers.Length; ++i)
        {
            // Example with 2 others and 4 renderers: slots 1 and 2 get members 0 and 1, and slot 3
            // is released, which also marks it closed.
            if (i <= otherMemebers.Length)
            {
                m_renderers[i].SetData(otherMemebers[i-1]);
                // This runs in every combat type, but only slots 1 to 3 are stored.
                SetBackupGuildBattleMember(i, otherMemebers[i - 1].Name);

            }
            else
                m_renderers[i].Release();
        }

        // Rebuilt on each call, so the flags only reflect the latest roster: slot 0 plus one slot
        // per other member.
        m_playerWaitingStates = new bool[m_renderers.Length];
        m_playerWaitingStates[0] = true;
        for (int i = 1; i < m_playerWaitingStates.Length; ++i)
            m_playerWaitingStates[i] = i <= otherMemebers.Length ? true : false;

        // waiting label
        SetTimeLabel(_time);

        if(Engine.Instance.CombatType == CombatType.GuildBattle || Engine.Instance.CombatType == CombatType.GuildWarFare)
        {
            UILabel startButtonLabel = _startButton.transform.FindChild("Label").GetComponent<UILabel>();
            if(startButtonLabel != null)
            {
                startButtonLabel.text = Engine.Instance.CombatType == CombatType.GuildBattle ? UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleSeaching) : UIStringDatas.GetStringData(UIStringDatas.StringData.SearchGuildWarFare);
            }

            // Guild battle holds 4 players and guild warfare holds 5. The array is created again
            // whenever its size does not match the current mode.
            int maxPlayerUserCount = Engine.Instance.CombatType == CombatType.GuildBattle ? 4 : 5;
            // Guild modes blank the time label, overriding the text SetTimeLabel set above.
            _timeLabel.text = string.Empty;
            if (m_joinMember == null || m_joinMember.Length != maxPlayerUserCount)
                m_joinMember = new string[maxPlayerUserCount];
            // Every entry is cleared first so members who left do not linger. With two others in a
            // guild battle the array becomes [me, a, b, ""].
            for (int i = 0; i < m_joinMember.Length; ++i)
                m_joinMember[i] = string.Empty;
            m_joinMember[0] = pcInfo.Name;
            for (int i = 1; i < otherMemebers.Length + 1; ++i)
                m_joinMember[i] = otherMemebers[i - 1].Name;
        }
        else
            _startButtonLabel.text = _startButtonStr;

        // button enabled
        bool isButtonEnabled = (Engine.Instance.IsWaitingRoomHost || !Engine.Instance.IsRegularStart);
        // Start and invite open for the host, or when the room is not a regular start, and only
        // while not yet ready.
        _startButton.isEnabled = isButtonEnabled && !isReady;
        _inviteFriendsButton.isEnabled = isButtonEnabled && !isReady;
        _exitButton.isEnabled = true;

        // Called for every combat type, not only guild modes.
        SetGuildBattleButton();
    }

    void SetTimeLabel(string time)
    {
        // With no map entry the label shows a search-target text. For an Exploration map it shows
        // the map description, and otherwise the time string passed in.
        if (MapInfo == null)
        {
            _timeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllWaitDialogSearchTarget);
        }
        else
        {
            if (MapInfo.CombatType == CombatType.Exploration)
            {
                _timeLabel.text = MapInfo.MapDesc;
            }
            else
            {
                _timeLabel.text = time;
            }
        }
    }

    /// <summary>
    /// Indexes 1 to 3 map to three stored name fields and anything else is ignored. Each stored
    /// name triggers its own SaveData, so one setData can save up to three times.
    /// </summary>
    void SetBackupGuildBattleMember(int index, string creatureName)
    {
        switch(index)
        {
            case 1:
                LocalDataContainer.BackupGuildBattleMemberData1 = creatureName;
                LocalDataContainer.SaveData();
                break;
            case 2:
                LocalDataContainer.BackupGuildBattleMemberData2 = creatureName;
                LocalDataContainer.SaveData();
                break;
            case 3:
                LocalDataContainer.BackupGuildBattleMemberData3 = creatureName;
                LocalDataContainer.SaveData();
                break;
        }
    }

    void OtherPlayerCountCheck(int length)
    {
        // Slot i is closed when i is past the member count; slot 0 is left alone.
        for (int i = 1; i < m_renderers.Length; ++i)
            m_renderers[i].SetCloseRoomState(i > length ? true : false);
    }
    
    /// <summary>
    /// Called every frame from Update, but only after the player is ready.
    /// </summary>
    void UpdateCreatureInfos()
    {
        if (!isReady)
            return;
        
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            // A slot that is not filled counts as still waiting, so empty slots show the progress
            // bar and the matching text while filled slots are cleared.
            bool isWaiting = !m_playerWaitingStates[i];
            string waitingLabel = string.Empty;
            if(isWaiting)
                waitingLabel = UIStringDatas.GetStringData(UIStringDatas.StringData.MultiPlayDialogMatchingWaiting);

            m_renderers[i].SetWaitingProgressBar(isWaiting);
            m_renderers[i].SetWaitingLabel(waitingLabel);
        }
    }
    
    /// <summary>
    /// Seconds left in the countdown; 0 means no countdown is running. m_countSec holds the last
    /// whole second shown.
    /// </summary>
    float m_countDown = 0f;
    int m_countSec = 0;
    
    void Update()
    {
        UpdateCreatureInfos();
        
        // The exact zero test holds because the decrement below clamps the value to 0.
        if (m_countDown == 0f)
            return;

        // Trace from 5: ceil(5) differs from the old value, so 5 is shown. At 4.7 the ceiling is
        // still 5 and nothing happens. At 3.98 it shows 4, and so on down to 1. Once the value
        // reaches 0 the early return stops it, so 0 is never shown.
        if (Math.Ceiling(m_countDown) != m_countSec)
        {
            m_countSec = (int)Math.Ceiling(m_countDown);
            CountDownShow(m_countSec);
        }
        
        // Unscaled time keeps the countdown running even if the game's time scale is changed.
        m_countDown -= Engine.Instance.UnscaledDeltaTime;
        if (m_countDown <= 0f)
            m_countDown = 0f;
    }
    
    public void OnMultiBattleMatchingEnd()
    {
        _exitButton.isEnabled = true;
    }
    
    /// <summary>
    /// Empty input is ignored. Plain messages are echoed locally in the player's colour before
    /// OnSendChat; whispers are not echoed.
    /// </summary>
    public void chatOnSubmit()
    {
        var text = m_chatInputField.value;
        if (text == string.Empty)
            return;
        
        m_chatInputField.value = string.Empty;

        int index = text.IndexOf(m_whisperFillter);
        if (index == -1)
        {
            appendChatList(MY_CHAT_COLOR, m_myPlayerName, text);
            
            if (OnSendChat != null)
                OnSendChat(text);
        }
        else
        {
            // Example "Alice @ hello": index 5 gives target "Alice", the text starts at 8, and the
            // length is 13 - 5 - 3 = 5, giving "hello". Only the first separator splits, so "A @ b
            // @ c" whispers "b @ c" to "A".
            string whisperTargetName = text.Substring(0, index);
            int whisperTextStartIndex = index + m_whisperFillter.Length;
            int ChatTextLength = text.Length - index - m_whisperFillter.Length;
            string whisperText = text.Substring(whisperTextStartIndex, ChatTextLength);
            
            if (OnWhisperSend != null)
            {
                OnWhisperSend(whisperTargetName, whisperText);
            }
        }
    }

    /// <summary>
    /// Locks start and exit only; the invite, emote and chat buttons keep their current state.
    /// </summary>
    public void AllButtonLock()
    {
        _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Waiting);
        _startButton.isEnabled = false;
        _exitButton.isEnabled = false;
    }

    /// <summary>
    /// Unlike AllButtonLock, exit stays usable while the emote and chat buttons are locked.
    /// </summary>
    public void GuildButtonLock()
    {
        _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Waiting);
        _startButton.isEnabled = false;
        _exitButton.isEnabled = true;
        m_helloButton.isEnabled = false;
        m_clappingButton.isEnabled = false;
        m_smileButton.isEnabled = false;
        m_questionButton.isEnabled = false;
        m_chatEventbutton.isEnabled = false;

        // The waiting dialog is opened only once. Its Modal child's BoxCollider, which NGUI uses
        // for hit testing, is switched off so that layer does not catch clicks.
        if (m_waitingDialog.activeSelf == false)
        {
            MatchingWaitingDialogStart(UIStringDatas.GetStringData(UIStringDatas.StringData.SearchGuildBattle));
            m_waitingDialog.transform.FindChild("Modal").GetComponent<BoxCollider>().enabled = false;
        }
    }
    
    /// <summary>
    /// The coloured overload wraps the sender and text in the colour tag and closes it with "[-]";
    /// the second overload adds no colour.
    /// </summary>
    public void appendChatList(string colorStr, string sender, string value)
    {
        m_chatTextList.Add(string.Format("{0}[{1}] {2}[-]", colorStr, sender, value));
    }

    public void appendChatList(string sender, string value)
    {       
        m_chatTextList.Add(string.Format("[{0}] {1}", sender, value));
    }

    /// <summary>
    /// Clears the waiting text on other members' slots and spawns a new countdown element under
    /// this dialog for each shown second.
    /// </summary>
    public void CountDownShow(int _value)
    {
        for(int i = 1; i < m_renderers.Length; ++i)
             m_renderers[i].SetWaitingLabel(string.Empty);
        
        CountDownComponent component = Instantiate(m_countDownComponent) as CountDownComponent;
        component.transform.parent = transform;
        component.transform.localScale = Vector3.one;
        component.transform.localPosition = new Vector3(0, -70f, 0);
        component.setData(_value);
        if(string.IsNullOrEmpty(m_countDownSound) == false)
            AudioController.Play(m_countDownSound);
    }

    /// <summary>
    /// The start check is a separate if, followed by one else-if chain for the other buttons.
    /// </summary>
    public void OnButtonClick(GameObject _target)
    {
        if (_target == _startButton.gameObject)
        {
            if (Engine.Instance.CombatType == CombatType.EliteRaid)
            {
                // Elite raid can start before EliteRaidEndTime or while the special-boss event
                // runs. Otherwise a notice appears only when GetTimeCheckNotify is true, and if it
                // is false the player is readied anyway.
                if (DateTime.Now < Engine.Instance.EliteRaidEndTime || Engine.Instance.EventInfoManager.IsServerEventType(ServerEventType.EliteRaid_SpecialBoss))
                {
                    AudioController.Play("UI_enter");
                    NowReady();
                    OnReady();
                }
                else
                {
                    if(Engine.Instance.DataManager.GetTimeCheckNotify())
                        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaidNoMathingNotice));
                    else
                    {
                        AudioController.Play("UI_enter");
                        NowReady();
                        OnReady();
                    }
                }
            }
            else if (Engine.Instance.CombatType == CombatType.GuildBattle || Engine.Instance.CombatType == CombatType.GuildWarFare)
            {
                // Guild modes need a full room before readying; otherwise a notice specific to the
                // mode is shown.
                if (IsAllPlayerWaiting())
                {
                    AudioController.Play("UI_enter");
                    GuildBattleNowReady();
                    OnReady();
                }
                else
                {
                    string title = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);
                    string button = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
                    string message = Engine.Instance.CombatType == CombatType.GuildBattle ? UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleMemberCountFail) : UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarFareRuleNotice);
                    Engine.Instance.UIContainer.CreateNoticeDialog(0, title, button, message);
                }
            }
            else
            {
                AudioController.Play("UI_enter");
                NowReady();
                OnReady();
            }
        }

        if (_target == _inviteFriendsButton.gameObject)
        {
            if (Engine.Instance.CombatType == CombatType.EliteRaid)
            {
                // Elite raid invites use the same time-or-event check as starting; every other
                // mode refreshes the invite list.
                if (DateTime.Now < Engine.Instance.EliteRaidEndTime || Engine.Instance.EventInfoManager.IsServerEventType(ServerEventType.EliteRaid_SpecialBoss))
                    RequestFriendsStateRefresh();
                else
                    Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaidNoMathingNotice));
            }
            else if (Engine.Instance.CombatType == CombatType.GuildBattle)
            {
                RequestFriendsStateRefresh();
            }
            else
            {
                RequestFriendsStateRefresh();
            }
        }

        else if (_target == m_helloButton.gameObject)
            m_myPlayer.Activicon(ActiviconState.nonbattle_hello);

        else if (_target == m_clappingButton.gameObject)
            m_myPlayer.Activicon(ActiviconState.nonbattle_applause);

        else if (_target == m_smileButton.gameObject)
            m_myPlayer.Activicon(ActiviconState.nonbattle_smile);

        else if (_target == _exitButton.gameObject)
        {
            // Guild modes reserve a dialog to reopen in the village before OnExit; warfare also
            // passes the registered territory id.
            switch(Engine.Instance.CombatType)
            {
                case CombatType.GuildBattle:
                    Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.GuildVersusDialog);
                    break;
                case CombatType.GuildWarFare:
                    Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.GuildWarFareDialog, Engine.Instance.GuildManager.GetRegistTerritoryId());
                    break;
            }

            OnExit();
        }

        else if (_target == m_questionButton.gameObject)
        {
            CreateQuestionDialog();
        }
    }

    /// <summary>
    /// Starts from the challenge help pair, so combat types not listed in the switch show
    /// Help_challenge_2.
    /// </summary>
    private void CreateQuestionDialog()
    {
        HelpType helpType = HelpType.Help_challenge;
        SubHelpType subHelpType = SubHelpType.Help_challenge_2;

        switch(Engine.Instance.CombatType)
        {
            case CombatType.Coop:
                subHelpType = SubHelpType.Help_challenge_2;
            break;
            case CombatType.Defence:
                subHelpType = SubHelpType.Help_challenge_3;
            break;
            case CombatType.EliteRaid:
                subHelpType = SubHelpType.Help_challenge_2;
            break;
            case CombatType.GuildBattle:
                helpType = HelpType.Help_Guild;
                subHelpType = SubHelpType.Help_Guild_5;
                break;
            case CombatType.GuildWarFare:
                helpType = HelpType.Help_GuildWarFare;
                subHelpType = SubHelpType.Help_GuildWarFare_1;
                break;
            case CombatType.Exploration:
                helpType = HelpType.Help_exploredungeon;
                subHelpType = SubHelpType.Help_exploredungeon_1;

                break;
        }

        Engine.Instance.UIContainer.CreateHelpDialog(helpType, subHelpType, transform);


    }

    /// <summary>
    /// Does the same as NowReady and also sets the start label and opens the waiting dialog with
    /// the guild search title.
    /// </summary>
    public void GuildBattleNowReady()
    {
        m_isAutoMatching.SetActive(true);
        _inviteFriendsButton.isEnabled = false;
        isReady = true;
        _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.WaitCondition);
        MatchingWaitingDialogStart(UIStringDatas.GetStringData(UIStringDatas.StringData.SearchGuildBattle));
    }

    public void NowReady()
    {
        m_isAutoMatching.SetActive(true);
        _inviteFriendsButton.isEnabled = false;
        isReady = true;
    }

    /// <summary>
    /// Arms a five-second countdown; Update then shows 5 down to 1 and counts with unscaled time.
    /// </summary>
    public void CountDownStart()
    {                               
        m_isAutoMatching.SetActive(true);
        m_countDown = 5f;
        _exitButton.isEnabled = false;
    }

    public void MatchingWaitingDialogStart(string desc)
    {

        m_waitingDialog.SetActive(true);
        // The title is written only when a child named TitleLabel exists.
        UILabel TitleLabel = m_waitingDialog.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        if(TitleLabel != null)
        {
            TitleLabel.text = desc;
        }
    }

    public void MatchingWaitingDialogEnd()
    {
        StartCoroutine(DelayMatchingWaitingDialogEnd());
    }
    /// <summary>
    /// WaitForSeconds counts scaled game time, so the waiting dialog hides five seconds after
    /// MatchingWaitingDialogEnd is called.
    /// </summary>
    IEnumerator DelayMatchingWaitingDialogEnd()
    {
        yield return new WaitForSeconds(5f);

        m_waitingDialog.SetActive(false);
    }

    /// <summary>
    /// When the room is full, enables the start button component and its glow child if present; it
    /// never turns them off.
    /// </summary>
    public void SetGuildBattleButton()
    {
        if(IsAllPlayerWaiting())
        {
            _startButton.enabled = true;
            if(_startButton.transform.FindChild("fx_ui-glow_hit") != null)
                _startButton.transform.FindChild("fx_ui-glow_hit").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Puts the dialog back to its state before ready: a start label for the mode, buttons on under
    /// the same host rule as setData, the overlays hidden, and every slot's waiting indicators
    /// cleared.
    /// </summary>
    public void MultiBattleMatchingFail()
    {
        bool isButtonEnabled = (Engine.Instance.IsWaitingRoomHost || !Engine.Instance.IsRegularStart);

        if (Engine.Instance.CombatType == CombatType.GuildBattle)
            _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleSeaching);
        else if (Engine.Instance.CombatType == CombatType.GuildWarFare)
            _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SearchGuildWarFare);
        else
            _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AutoMatching);

        _startButton.isEnabled = isButtonEnabled && true;
        _exitButton.isEnabled = true;
        _inviteFriendsButton.isEnabled = isButtonEnabled && true;
        m_helloButton.isEnabled = true;
        m_clappingButton.isEnabled = true;
        m_smileButton.isEnabled = true;
        m_questionButton.isEnabled = true;
        m_chatEventbutton.isEnabled = true;

        
        m_isAutoMatching.SetActive(false);
        m_waitingDialog.SetActive(false);
        isReady = false;

        for(int i =0; i < m_renderers.Length; ++i)
        {
            m_renderers[i].SetWaitingProgressBar(false);
            m_renderers[i].SetWaitingLabel(string.Empty);
        }

    }

    /// <summary>
    /// Counts filled slots. Guild warfare compares them with GuildManager.MaxPlayUserCount; other
    /// modes need every renderer slot filled. Example: 4 slots with 3 filled gives 3 &gt;= 4,
    /// false. setData must have run first so the array exists.
    /// </summary>
    bool IsAllPlayerWaiting()
    {
        int activePlayerCount = 0;
        int maxPlayerCount = Engine.Instance.CombatType == CombatType.GuildWarFare ? Engine.Instance.GuildManager.MaxPlayUserCount : m_playerWaitingStates.Length;

        for(int i = 0; i < m_playerWaitingStates.Length; ++i)
        {
            if(m_playerWaitingStates[i] == true)
                activePlayerCount++;
        }

        return activePlayerCount >= maxPlayerCount;
    }

    void RequestFriendsStateRefresh()
    {
        // The invite dialog opens only once PartyManager calls back with the list.
        Engine.Instance.PartyManager.ReqInviteList(OnReceiveMemberListComplete);
    }

    void OnReceiveMemberListComplete()
    {
        bool isJoinedGuild = Engine.Instance.GuildManager.HasJoinedGuild();

        // Guild modes get the current member names; other modes get whether the player has joined
        // a guild.
        if(Engine.Instance.CombatType == CombatType.GuildBattle || Engine.Instance.CombatType == CombatType.GuildWarFare)
        {
            Engine.Instance.UIContainer.CreateInviteGuildMemberDialog(m_joinMember);
        }
        else
        {
            Engine.Instance.UIContainer.CreateInviteMemberDialog(isJoinedGuild);
        }
    }
}
