/*
 * Shows a chat panel that slides in and out, lists stored chat filtered by the selected tab, and
 * sends typed text to ChatAction on the current input channel. Initialize must run before any tab,
 * submit or refresh call, because it fills m_tabList and m_inputList, which those calls index.
 * m_bWindowActivate gates every rebuild of the list, m_InputType decides where a submit goes, and
 * m_lastWhisperName is both the fallback whisper target and the whisper display filter. Input type
 * changes through slash commands, the dropdown or tab selection, and each path goes through
 * ChangeInputTypeMenu or OnSelectTypeList. While the object is enabled, each chat added to
 * ChatManager triggers a full rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;

public class ChatDialog : DialogComponent
{
	public const string MY_CHAT_COLOR = "[E7C43A]";

	/// <summary>
	/// Compared with the first space-separated token of the submitted text, and the match must be
	/// exact: "/g hi" matches, but "/G hi" and "/ghi" do not.
	/// </summary>
	private const string COMMAND_ALL = "/n";
	private const string COMMAND_WHISPER = "/w";
	private const string COMMAND_GUILD = "/g";
	private const string COMMAND_VILLAGE = "/s";
	private const string COMMAND_ADVENTURE = "/a";
	private const string COMMAND_COMBAT = "/c";

	[SerializeField] private GameObject m_anchor;
	[SerializeField] private TabContainer m_chatTabContainer;
	[SerializeField] private UIButton m_chatManageBlockButton;
	[SerializeField] private UIButton m_CloseButton;
	[SerializeField] private UITextList m_chatTextList;
	[SerializeField] private UIInput m_chatInputField;
	[SerializeField] private Collider m_modalCollider;
	[SerializeField] private SimpleDropDownMenu m_CmdSelectMenu;
	[SerializeField] private UISprite m_backGround;

	[SerializeField] private Vector3 m_showPosition = new Vector3();
	/// <summary>
	/// Only the serialized value is used in Awake; AdjustSizeFromScreenSize later replaces its y.
	/// </summary>
	[SerializeField] private Vector3 m_hidePosition = new Vector3(0.0f, -800.0f);

	/// <summary>
	/// Kept in the same order as the tab buttons, so the tab container's selected index and
	/// tabbuttons[i] both index this array.
	/// </summary>
	private ChatType[] m_tabList;
	/// <summary>
	/// The tabs other than All that carry an Input bit, in tab order; dropdown item i maps to entry
	/// i.
	/// </summary>
	private ChatType[] m_inputList;
	/// <summary>
	/// Channel used by the next submit.
	/// </summary>
	private ChatType m_InputType;

	/// <summary>
	/// Logical open state. It changes at once, before the tweens finish, and SetVisibleMode does
	/// not change it.
	/// </summary>
	private bool m_bWindowActivate;
	
	/// <summary>
	/// Holds the handle from LockHalt until it is passed back to UnlockHalt.
	/// </summary>
	private Handle m_chatLockHandle;
	/// <summary>
	/// Set only by ChangeChatTab when a name is given.
	/// </summary>
	private string m_lastWhisperName;

	public bool WindowActivate { get { return m_bWindowActivate; } }

	protected override void Awake()
	{
		IgnoreLockEvent = true;
		// Starts hidden: anchor at the hide position, alpha almost zero, and the modal collider
		// off.
		m_anchor.transform.localPosition = m_hidePosition;
		GameObjectSetting(false);
		OnEnableModelCollider(false);

		// NULL. 日本語を確認したいため。
		if (Util.IsEditor)
		{
			// In NGUI's UIInput a limit of 0 means no length limit.
			m_chatInputField.characterLimit = 0;
		}
	}

	protected override void OnEnable()
	{
		// Paired with the removal in OnDisable, so the list is rebuilt only while the object is
		// active. Closing the window deactivates it, which stops those updates.
		Engine.Instance.ChatManager.OnAddedChat += OnAddedChatDelegate;
	}

	protected override void OnDisable()
	{
		Engine.Instance.ChatManager.OnAddedChat -= OnAddedChatDelegate;
	}

	private void OnDestroy()
	{
	}

	private void GameObjectSetting(bool state)
	{
		// A zero-length tween sets the alpha at once; the hidden value is 0.02, not 0.
		TweenAlpha.Begin(this.gameObject, 0f, state ? 1f : 0.02f);
	}
	
	public bool NowChatWindowState
	{
		get { return m_bWindowActivate;}
		// Goes through ChatWindowState, so the tweens and refreshes run, and setting the current
		// value does nothing.
		set { ChatWindowState(value);}
	}

	private void AdjustSizeFromScreenSize()
	{
		// For a UIHeight of 720, the text label becomes 570 high, the background 920, and the hide
		// y 920.
		int height = Engine.Instance.UIHeight;
		m_chatTextList.textLabel.height = height - 150;
		m_backGround.height = height + 200;
		m_hidePosition.y = height + 200.0f;
	}

	public void Initialize(ChatType[] tabList)
	{
		// Runs first so the hide position is recomputed before the anchor is placed there at the
		// end.
		AdjustSizeFromScreenSize();

		InitTabMenu(tabList);
		// Must come after InitTabMenu, because it reads m_tabList.
		InitCommandSelectMenu();

		// Tab button invalidate
		InvalidateChatTabButton();

		m_anchor.transform.localPosition = GetTargetPosition(false);
	}

	private void InitTabMenu(ChatType[] tabList)
	{
		m_tabList = tabList;

		string[] nameArray = new string[m_tabList.Length];
		for(int i = 0; i < m_tabList.Length; ++i)
		{
			nameArray[i] = GetTabName(m_tabList[i]);
		}

		m_chatTabContainer.SetTabbuttonText(nameArray, false, true);
		m_chatTabContainer.OnTabSelected += OnChatTabSelected;
		// The first entry of tabList is the tab selected at start.
		m_chatTabContainer.initSelectIndex = 0;
	}

	private void InitCommandSelectMenu()
	{
		List<ChatType> inputList = new List<ChatType>();

		for(int i = 0; i < m_tabList.Length; ++i)
		{
			ChatType tabType = m_tabList[i];
			// ChatType is tested as bit flags. All is left out even when it carries Input bits.
			if(tabType != ChatType.All && (tabType & ChatType.Input) != 0)
			{ 
				inputList.Add(tabType);
			}
		}

		m_inputList = inputList.ToArray();

		List<string> nameList = new List<string>();
		for(int i=0; i<m_inputList.Length; ++i)
		{
			nameList.Add(GetDropDownName(m_inputList[i]));
		}

		m_CmdSelectMenu.SetData(nameList.ToArray());
		m_CmdSelectMenu.OnSelect += OnSelectTypeList;

		// Set default type : if sel type does not exist, sel others 
		ChatType selType = inputList[0];
		// The default is the first input type. The loop replaces it with the first entry that
		// carries a Party, Adventure or Combat bit, tested in that order within each entry. For
		// [Village, Adventure, Party] the result is Adventure, because the scan stops at the first
		// entry that matches. With no input-capable tabs, inputList[0] above throws.
		for(int i=0;i<inputList.Count;++i)
		{
			// My Party
			if((inputList[i] & ChatType.Party) == ChatType.Party)
			{
				selType = ChatType.Party;
				break;
			}
			// Adventure
			if((inputList[i] & ChatType.Adventure) == ChatType.Adventure)
			{
				selType = ChatType.Adventure;
				break;
			}
			// Combat
			if((inputList[i] & ChatType.Combat) == ChatType.Combat)
			{
				selType = ChatType.Combat;
				break;
			}
		}
		// If selType is not itself an entry of m_inputList, the dropdown and m_InputType keep
		// their values and only the placeholder text is refreshed.
		ChangeInputTypeMenu(selType);
	}

	public void OnButtonClick(GameObject target)
	{
		if(m_chatManageBlockButton.gameObject == target)
		{
			// The block-user dialog opens only when a scene logic is set; otherwise a notice
			// closes itself after 1.5 seconds.
			if(Engine.Instance.SceneLogicType != SceneLogicType.None)
			{
				Engine.Instance.UIContainer.CreateBlockUserDialog();
			}
			else
			{
				Engine.Instance.UIContainer.CreateNotice(true, 
					UIStringDatas.GetStringData(UIStringDatas.StringData.ChatMenuFailed),
					null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
			}

		}
		else if(m_CloseButton.gameObject == target)
		{
			// Toggles rather than only closing, and the modal collider follows the new state.
			ChatWindowState(!WindowActivate);
			OnEnableModelCollider(WindowActivate);
		}
	}

	public void OnCloseDialog()
	{
		// Same toggle as the close button.
		ChatWindowState(!WindowActivate);
		OnEnableModelCollider(WindowActivate);
	}

	public void OnSubmitChatInput()
	{
		string msg = m_chatInputField.value;
		if(string.IsNullOrEmpty(msg))
		{
			return;
		}

		// Check Command 
		ChatType chatType = ChatType.All;
		string whisperTarget = string.Empty;
		string removedCommand = string.Empty;
		// A command changes the input type for later submits too. For "/g hi", m_InputType becomes
		// Guild, the dropdown follows, and the message sent is "hi".
		if(GetCommandType(msg, out chatType, out whisperTarget, out removedCommand))
		{
			m_InputType = chatType;
			ChangeInputTypeMenu(m_InputType);
			msg = removedCommand;
		}

		// For Whisper to single people without command.
		else if(m_InputType == ChatType.Whisper)
		{
			// With no command, the first word is the target: "bob hello" sends "hello" to "bob".
			// Text with no space becomes the target, and the message is empty.
			whisperTarget = OnExtractNameToStream(msg, out msg);
		}

		if((m_InputType & ChatType.Whisper) == ChatType.Whisper)
		{
			OnSubmitWhisper(whisperTarget, msg);
		}
		else
		{
			OnSubmitNormal(msg);
		}

		// A scroll value of 0 shows the newest lines after sending.
		m_chatTextList.scrollValue = 0.0f;
	}

	private void OnSubmitWhisper(string whisperTarget, string chat)
	{
		// An empty target falls back to the last whisper name. If that is empty too, a notice
		// opens and the input text is kept.
		string targetName = string.IsNullOrEmpty(whisperTarget) ? m_lastWhisperName : whisperTarget;
		if(string.IsNullOrEmpty(targetName))
		{
			Engine.Instance.UIContainer.CreateDialog(0,
				UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
				UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetStringData(UIStringDatas.StringData.ChatInsertWhisperName));
			return;
		}

		ChatAction actionEngine = Engine.Instance.ContentsLogicManager.Get<ChatAction>();
		actionEngine.OnWhisperSend(targetName, chat);
		// The input is refilled with the target and a space, so the next line goes to the same
		// name through the first-word extraction. m_lastWhisperName is not updated here.
		m_chatInputField.value = targetName + " ";
	}

	private void OnSubmitNormal(string chat)
	{
		ChatAction actionEngine = Engine.Instance.ContentsLogicManager.Get<ChatAction>();
		// The first matching flag wins, in the order Village, Guild, Party, Adventure, Combat,
		// GuildAgit. Each branch calls SubmitPublicChat with its channel and then that channel's
		// send method, and Adventure and Combat share OnSendBattleChat. If no flag matches,
		// nothing is sent, but the input is still cleared.
		if((m_InputType & ChatType.Village) == ChatType.Village)
		{
			actionEngine.SubmitPublicChat(ChatType.Village, chat);
			actionEngine.OnVillageSendChat(chat);
		}
		else if((m_InputType & ChatType.Guild) == ChatType.Guild)
		{
			actionEngine.SubmitPublicChat(ChatType.Guild, chat);
			actionEngine.OnSendGuildChat(chat);
		}
		else if((m_InputType & ChatType.Party) == ChatType.Party)
		{
			actionEngine.SubmitPublicChat(ChatType.Party, chat);
			actionEngine.OnSendPartyChat(chat);
		}
		else if((m_InputType & ChatType.Adventure) == ChatType.Adventure)
		{
			actionEngine.SubmitPublicChat(ChatType.Adventure, chat);
			actionEngine.OnSendBattleChat(chat);
		}
		else if((m_InputType & ChatType.Combat) == ChatType.Combat)
		{
			actionEngine.SubmitPublicChat(ChatType.Combat, chat);
			actionEngine.OnSendBattleChat(chat);
		}
		else if((m_InputType &ChatType.GuildAgit) == ChatType.GuildAgit)
		{
			actionEngine.SubmitPublicChat(ChatType.GuildAgit, chat);
			actionEngine.OnGuildAgitSendChat(chat);
		}
		m_chatInputField.value = string.Empty;
	}

	private void OnChatTabSelected(int tabIndex)
	{
		ChatType chatType = m_tabList[tabIndex];
		
		// Only the Whisper tab prefills the last whisper name; every other tab clears the input.
		if(chatType == ChatType.Whisper && !string.IsNullOrEmpty(m_lastWhisperName))
		{
			m_chatInputField.value = m_lastWhisperName + " ";
		}
		else
		{
			m_chatInputField.value = string.Empty;
		}

		// The input type follows the tab only when the tab is also in m_inputList.
		ChangeInputTypeMenu(chatType);
		InvalidateChat();
	}

	private string GetTabName(ChatType chatType)
	{
		// Matches exact values only, so combined flags or unlisted types get an empty label.
		string retValue = string.Empty;
		if(chatType == ChatType.All)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetAll);
		}
		else if(chatType == ChatType.Guild)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetGuild);
		}
		else if(chatType == ChatType.Party)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatMenuPartyTab);
		}
		else if(chatType == ChatType.Village)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetVillage);
		}
		else if(chatType == ChatType.Whisper)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetWhisper);
		}
		else if(chatType == ChatType.Adventure)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetAdventure);
		}
		else if(chatType == ChatType.Combat)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetBattle);
		}
		else if(chatType == ChatType.GuildAgit)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.VillageGuildAgit);
		}

		return retValue;
	}

	private string GetDropDownName(ChatType chatType)
	{
		// All has no entry here, since m_inputList never contains it.
		string retValue = string.Empty;
	
		if(chatType == ChatType.Village)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatDropDownMenuVillage);
		}
		else if(chatType == ChatType.Whisper)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatDropDownMenuWhisper);
		}
		else if(chatType == ChatType.Guild)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatDropDownMenuGuild);
		}
		else if(chatType == ChatType.Party)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatDropDownMenuParty);
		}
		else if(chatType == ChatType.Adventure)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatDropDownMenuAdventure);
		}
		else if(chatType == ChatType.Combat)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatDropDownMenuBattle);
		}
		else if(chatType == ChatType.GuildAgit)
		{
			retValue = UIStringDatas.GetStringData(UIStringDatas.StringData.VillageGuildAgit);
		}

		return retValue;
	}

	private void InvalidateChatTabButton()
	{
		ChatManager chatManager = Engine.Instance.ChatManager;

		bool bHasAnyNewChatWithoutActiveTabButton = false;
		// Assumes the tab buttons line up with m_tabList by index. The global alarm is raised if
		// any tab has new chat, including the selected tab.
		for(int i = 0; i < m_tabList.Length; ++i)
		{
			bool bNewChat = chatManager.HasNewChat(m_tabList[i]);
			GameObject tabNewBadgeObject = m_chatTabContainer.tabbuttons[i].newBadgeIcon;
			if(tabNewBadgeObject != null)
			{
				tabNewBadgeObject.SetActive(bNewChat);
			}

			if(bNewChat)
			{
				bHasAnyNewChatWithoutActiveTabButton = true;
			}
		}

		Engine.Instance.ChatManager.SetNewAlarm(bHasAnyNewChatWithoutActiveTabButton);
	}

	private void ChangeChatTab(ChatType chatType, string whisperName = null)
	{
		// Assigning the tab's index to the selected index is what this path uses to refresh the
		// view; if that tab is already selected the list is rebuilt directly.
		for(int i=0;i<m_tabList.Length;++i)
		{
			// Only the first matching tab is used. If chatType is not among the tabs, nothing
			// happens and the whisper name is not stored.
			if(m_tabList[i] == chatType)
			{
				if(!string.IsNullOrEmpty(whisperName))
				{
					m_lastWhisperName = whisperName;
					m_chatInputField.value = whisperName + " ";
				}

				if(m_chatTabContainer.selectedTabbuttonIndex == i)
				{
					
					InvalidateChat();
				}
				else
				{
					m_chatTabContainer.selectedTabbuttonIndex = i;
					
				}
				break;
			}
		}
	}

	private void SetEnableTab(ChatType chatType, bool bEnabled)
	{
		// Only the first matching tab is changed; a type that is not among the tabs is ignored.
		for(int i=0;i<m_tabList.Length;++i)
		{
			if(m_tabList[i] == chatType)
			{
				m_chatTabContainer.tabbuttons[i].button.isEnabled = bEnabled;
				break;
			}
		}
	}

	public void ChatWindowState(bool state)
	{
		// A repeated call returns early, so the tweens do not restart.
		if(m_bWindowActivate == state)
		{
			return;
		}
		m_bWindowActivate = state;
		
		Vector2 targetPosition = GetTargetPosition(state);
		float targetAlpha = state ? 1.0f : 0.01f;

		// Position and alpha tweens both last 0.1 seconds.
		TweenPosition twPos = TweenPosition.Begin(m_anchor, 0.1f, targetPosition);
		twPos.method = UITweener.Method.EaseOut;
		
		TweenAlpha twAlpha = TweenAlpha.Begin(m_anchor, 0.1f, targetAlpha);
		twAlpha.method = UITweener.Method.EaseOut;

		// Close Dropdown 
		m_CmdSelectMenu.SetEnable(false);
		
		// Opening rebuilds the list, which works because m_bWindowActivate is already true, and
		// then activates the object. Closing refreshes the badges and deactivates the object only
		// when the position tween ends.
		if(m_bWindowActivate)
		{
			InvalidateChat();
			gameObject.SetActive(true);
		}
		else
		{
			InvalidateChatTabButton();
			// EventDelegate.Set replaces any earlier callbacks on that tween.
			EventDelegate.Set(twPos.onFinished, OnFinishTween);
		}
	}

	private void OnFinishTween()
	{
		// Checks the state again, because the window may have been reopened before the close tween
		// finished.
		if(m_bWindowActivate == false)
		{
			gameObject.SetActive(false);
		}
	}

	private Vector2 GetTargetPosition(bool bValidate)
	{
		return bValidate ? m_showPosition : m_hidePosition;
	}

	public void OnEnableModelCollider(bool bEnabled)
	{
		m_modalCollider.enabled = bEnabled;
	}

	private void lockMoveInteraction(bool state)
	{
		if(state)
		{
			// Lock and unlock must alternate: the stored handle is handed back to UnlockHalt and
			// then cleared.
			m_chatLockHandle = Engine.Instance.UserControlHalt.LockHalt();
		}
		else
		{
			Engine.Instance.UserControlHalt.UnlockHalt(m_chatLockHandle);
			m_chatLockHandle = null;
		}
	}

	public void OpenWhisperChat(string userName)
	{
		// Opens the window first, so the refresh that ChangeChatTab triggers is not skipped by
		// InvalidateChat's closed-window check.
		ChatWindowState(true);
		ChangeChatTab(ChatType.Whisper, userName);
		ChangeInputTypeMenu(ChatType.Whisper);
	}

	public void SetVisibleMode(bool bVisible)
	{
		// Hide both gameobject and tween.
		if(bVisible == false)
		{
			// Hides at once, without a tween, and leaves m_bWindowActivate as it is. Showing again
			// therefore restores the panel only if it was logically open.
			gameObject.SetActive(false);
			m_anchor.transform.localPosition = GetTargetPosition(false);
		}

		// Restore state after retrieving it.
		else 
		{
			// 창이 닫혀 있다면 아무것도 하지 않습니다.
			if(m_bWindowActivate == false)
			{
				return;
			}
			else if(m_bWindowActivate && bVisible)
			{
				gameObject.SetActive(true);
				m_anchor.transform.localPosition = GetTargetPosition(true);
				
				InvalidateChat();
			}
		}
	}

	private void InvalidateChat()
	{
		if(m_bWindowActivate == false)
		{
			return;
		}

		// If the Guild tab is selected and no guild has been joined, the code switches to All and
		// returns; the tab change drives the rebuild.
		ChatType chatType = m_tabList[m_chatTabContainer.selectedTabbuttonIndex];

		bool bHasJoinedGuild = Engine.Instance.GuildManager.HasJoinedGuild();
		SetEnableTab(ChatType.Guild, bHasJoinedGuild);
		if(chatType == ChatType.Guild && !bHasJoinedGuild)
		{
			ChangeChatTab(ChatType.All);
			return;
		}

		// Get ChatTypes.
		List<ChatType> typeList = new List<ChatType>();
		// -. Add chat by tab index
		typeList.Add(chatType);

		// Input-capable tabs also show whispers, server notices and system messages. The Guild tab
		// lists [Guild, Whisper, ServerNotice, System], and the Whisper tab lists [Whisper,
		// ServerNotice, System].
		if((chatType & ChatType.Input) != 0)
		{
			// -. Add Whisper
			if(chatType != ChatType.Whisper)
			{
				typeList.Add(ChatType.Whisper);
			}
			
			// -. Add ExtraType
			typeList.Add(ChatType.ServerNotice);
			typeList.Add(ChatType.System);
		}

		// WhisperNamePreferntial
		string whisperFilter = string.IsNullOrEmpty(m_lastWhisperName) ? null : m_lastWhisperName;

		// Clears the list and refills it. GetMultipleTypesChats receives the list's
		// paragraphHistory and a flag that is true only on the All tab.
		m_chatTextList.Clear();
		List<string> chatList = Engine.Instance.ChatManager.GetMultipleTypesChats(typeList, m_chatTextList.paragraphHistory,
			true, (chatType == ChatType.All), whisperFilter);

		for(int i=0;i<chatList.Count;++i)
		{
			m_chatTextList.Add(chatList[i]); 
		}

		m_chatTextList.scrollValue = 0.0f;

		// The badges are refreshed after every rebuild.
		InvalidateChatTabButton();
	}
	
	//
	// CommandSelect Menu
	//
	public void OnSelectTypeList(int nIndex)
	{
		// A dropdown pick clears the input and sets the input type by item index.
		m_chatInputField.value = string.Empty;
		m_InputType = m_inputList[nIndex];
		ChangeIntroduceText(m_InputType);
	}
	
	private void ChangeInputTypeMenu(ChatType chatType)
	{
		for(int i=0;i<m_inputList.Length;++i)
		{
			// Only an exact match moves the dropdown and sets m_InputType; any other value leaves
			// both as they are.
			if(m_inputList[i] == chatType)
			{
				m_CmdSelectMenu.SelectItem(i, false);
				m_InputType = chatType;
				break;
			}
		}

		ChangeIntroduceText(m_InputType);
	}

	private void ChangeIntroduceText(ChatType chatType)
	{
		// Reads m_InputType, which every caller also passes. The whisper type gets the introduce
		// placeholder; all others get a blank one.
		if(m_InputType == ChatType.Whisper)
		{
			m_chatInputField.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatWhisperIntroduce);
		}
		else
		{
			m_chatInputField.defaultText = string.Empty;
		}
	}

	private string OnExtractNameToStream(string stream, out string outMsg)
	{
		// For "bob hi there", returns "bob" with outMsg "hi there". With no space, it returns the
		// whole text and outMsg is empty. A leading space gives an empty name, so OnSubmitWhisper
		// falls back to the last name.
		int delimIndex = stream.IndexOf(' ');
		outMsg = string.Empty;
		if(delimIndex < 0)
		{
			return stream;
		}

		outMsg = stream.Substring(delimIndex+1);
		return delimIndex < 0 ? stream : stream.Substring(0, delimIndex); 
	}

	private bool GetCommandType(string key, out ChatType eCommand, out string whisperTarget, out string parsedStream)
	{
		eCommand = ChatType.All; 
		whisperTarget = string.Empty;
		parsedStream = key;
		if(string.IsNullOrEmpty(key))
		{
			return false;
		}

		// Splitting a non-empty string always yields at least one element.
		string[] command = key.Split(new char[]{' '});
		if(command.Length == 0)
		{
			return false;
		}

		// Command Check and Parse
		if(command[0] == COMMAND_ALL)
		{
			eCommand = ChatType.All;
			// Skips the command and one space: "/g hi" gives start index 3 and the result "hi",
			// while "/g" alone gives an empty string.
			parsedStream = ParsedStreamWithoutCommand(key, command[0].Length+1);
		}
		else if(command[0] == COMMAND_GUILD)
		{
			eCommand = ChatType.Guild;
			parsedStream = ParsedStreamWithoutCommand(key, command[0].Length+1);
		}
		else if(command[0] == COMMAND_VILLAGE)
		{
			eCommand = ChatType.Village;
			parsedStream = ParsedStreamWithoutCommand(key, command[0].Length+1);
		}
		else if(command[0] == COMMAND_WHISPER)
		{
			eCommand = ChatType.Whisper;
			whisperTarget = command.Length > 1 ? command[1] : string.Empty;
			// For "/w bob hi", the start index is 2+3+1 = 6, the space after the name, so
			// parsedStream is " hi". For "/w bob", the stream is empty, and for "/w" alone the
			// target is empty too.
			parsedStream = ParsedStreamWithoutCommand(key, command[0].Length+whisperTarget.Length+1);
		}
		else if(command[0] == COMMAND_ADVENTURE)
		{
			eCommand = ChatType.Adventure;
			parsedStream = ParsedStreamWithoutCommand(key, command[0].Length+1);
		}
		else if(command[0] == COMMAND_COMBAT)
		{
			eCommand = ChatType.Combat;
			parsedStream = ParsedStreamWithoutCommand(key, command[0].Length+1);
		}
		else
		{
			return false;
		}

		return true;
	}

	private string ParsedStreamWithoutCommand(string stream, int startIdx)
	{
		// When the start index is at or past the end, the result is an empty string instead of an
		// exception.
		int parsedLength = stream.Length - startIdx;
		return parsedLength <= 0 ? 
			string.Empty : stream.Substring(startIdx, parsedLength);
	}

	private void OnAddedChatDelegate(ChatLog chatLog)
	{
		// When the window is closed, InvalidateChat returns early, but the badges below are still
		// refreshed.
		InvalidateChat();
		InvalidateChatTabButton();
	}

	private bool CanAddChat(ChatLog chatLog)
	{
		// Dialog activate and visible state check.
		if(!m_bWindowActivate || !gameObject.activeSelf)
		{
			return false;
		}

		ChatType showTabType = m_tabList[m_chatTabContainer.selectedTabbuttonIndex];

		// ALL Tab or System Message
		if(showTabType == ChatType.All || chatLog.type == ChatType.ServerNotice
			|| chatLog.type == ChatType.System)
		{
			return true;
		}

		// Is Whisper message ? Yes (add all Whisper-Message to current tab.)
		else if(showTabType!= ChatType.Whisper && chatLog.type == ChatType.Whisper)
		{
			return true;
		}

		// Tab-type check.
		else if(showTabType == chatLog.type)
		{
			return true;
		}

		return false;
	}

	public void OnClickChatTextList()
	{
		// Finds the link under the last touch point; clicks on plain text do nothing.
		string url = m_chatTextList.textLabel.GetUrlAtPosition(UICamera.lastWorldPosition);
		if(string.IsNullOrEmpty(url))
		{
			return;
		}

		string[] parsedString;
		ChatLinkType chatLinkType = ChatLog.TryParseUrl(url, out parsedString);
		switch(chatLinkType)
		{
		case ChatLinkType.User:
			long userId;
			int classId;
			// A user link needs at least two parts that parse as a long user id and an int class
			// id.
			if(parsedString.Length >= 2 && long.TryParse(parsedString[0], out userId) && int.TryParse(parsedString[1], out classId))
			{
				ChatAction chatAction = Engine.Instance.ContentsLogicManager.Get<ChatAction>();
				chatAction.CreateCommunityMenuByUserId(new ServerLibrary.Packets.UserID(userId), new ServerLibrary.Packets.ClassID(classId));
			}
			break;
			
		case ChatLinkType.Item:
			long itemUniqueId;
			if(long.TryParse(parsedString[0], out itemUniqueId))
			{
				ServerLibrary.Packets.InventoryItem item = Engine.Instance.ChatManager.FindAcquiredNotifyItem(itemUniqueId);
				if(item != null)
				{
					UIPanel panel = GetComponent<UIPanel>();
					// Places the item dialog 50 depth levels above this panel, or at depth 0 when
					// there is no UIPanel.
					int depth = panel != null ? panel.depth + 50 : 0;
					
					Engine.Instance.UIContainer.CreateStorageItemMoveDialog(item, string.Empty, null, true, depth, false);
				}
			}
			break;
			
		default:
			break;
		}
	}

}
