/*
 * Runs the admin tab of the player's own guild: it lists members or pending join requests, shows
 * the guild's name, notice and join method, and enables admin controls according to the local
 * player's grade privileges. Initialize loads the privileges and calls Invalidate. Invalidate
 * reloads guild info from GuildManager and calls InvalidateList, which copies the member list,
 * sorts the current view and feeds the wrap list; the wrap list's item callback then wires each
 * row's buttons. Most guild-changing actions first pass CheckIsMyGuild, send a request through
 * GuildManager, and on the reply refresh with Invalidate or InvalidateList, or close through
 * OnClose. m_bShowOnlyMembers, m_eSortType and m_SortOrders are view state shared by these paths.
 */
using System.Collections.Generic;
using Assets.Script;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;

public class GuildInfoAdminDialog : MonoBehaviour
{
	[SerializeField]
	private UIButton m_ShowMembersButton;

	[SerializeField]
	private UIButton m_ShowWaitingsButton;

	[SerializeField]
	private GameObject m_ShowWaitingsButtonNewIcon;

	[SerializeField]
	private UIContainerProxy m_SortByAccessDayButton;

	[SerializeField]
	private UIContainerProxy m_SortByJoinDayButton;

	[SerializeField]
	private UIWrapContentEx m_MemberList;

	[SerializeField]
	private UILabelHelper m_MemberCountLabel;

	[SerializeField]
	private UILabel m_TitleGradeLabel;

	[SerializeField]
	private UILabel m_TitleLevelLabel;

	[SerializeField]
	private UILabel m_TitleNameLabel;

	[SerializeField]
	private UILabel m_NoRequestLabel;

	[SerializeField]
	private UILabel m_GuildNameNabel;

	[SerializeField]
	private UITextList m_NotificationLabel;

	/// <summary>
	/// Index 0 stands for GuildProveMethod.Manual and index 1 for Auto, in both Invalidate and
	/// OnToggleSelected.
	/// </summary>
	[SerializeField]
	private UIContainerProxy[] m_JoiningMethodToggles;

	[SerializeField]
	private UIButton m_ChangeNameButton;

	[SerializeField]
	private UIButton m_ChangeNotificationButton;

	[SerializeField]
	private UIButton m_DeleteGuildButton;

	[SerializeField]
	private UIButton m_FlagGuildButton;

	/// <summary>
	/// Guild being shown. Invalidate overwrites it from GuildManager.myGuildInfo, and
	/// CheckIsMyGuild compares its GuildID against the manager's current guild to detect that the
	/// player left or changed guild meanwhile.
	/// </summary>
	private GuildInfo m_Info;

	/// <summary>
	/// Member snapshot taken on each InvalidateList. It always holds members, even in the requests
	/// view; TryFindMember searches it and the member count label uses its Count.
	/// </summary>
	private List<GuildMemberInfo> m_MemberInfoList;

	/// <summary>
	/// Grade permissions of the local player; they gate the header buttons in Invalidate and the
	/// per-row buttons in OnInitializeMemberItemRenderer.
	/// </summary>
	private GuildGradeTable.GuildGradeInfo m_Privilege;

	/// <summary>
	/// True lists guild members, false lists pending join requests.
	/// </summary>
	private bool m_bShowOnlyMembers;

	private E_SORT_TYPE m_eSortType;

	/// <summary>
	/// One direction flag per sort type, indexed by the E_SORT_TYPE value (0 access date, 1 join
	/// date). True sorts by descending time value and shows an up arrow; false sorts ascending and
	/// shows a down arrow.
	/// </summary>
	private bool[] m_SortOrders;

	/// <summary>
	/// Invoked at the end of every InvalidateList without a null check, so it must be assigned
	/// before Initialize runs.
	/// </summary>
	public System.Action OnInvalidateGuildTabbuttons { get; set; }

	/// <summary>
	/// Invoked directly with no null check: after a successful master handover or breakup, and from
	/// CheckIsMyGuild's failure dialog.
	/// </summary>
	public System.Action OnClose { get; set; }

	public void SetGuildInfo(GuildInfo guildInfo)
	{
		m_Info = guildInfo;
	}

	public void SetPrivilege(GuildGradeTable.GuildGradeInfo myPrivilegeInfo)
	{
		m_Privilege = myPrivilegeInfo;
	}

	/// <summary>
	/// Hooks row initialization before any data reaches the list. The flag array starts all false,
	/// so both sorts begin ascending with down arrows.
	/// </summary>
	private void Awake()
	{
		InitHandler();
		m_SortOrders = new bool[2];
	}

	private void InitHandler()
	{
		m_MemberList.onInitializeItem += OnInitializeMemberItemRenderer;
	}

	/// <summary>
	/// Resets to the members view but keeps the sort type and directions from earlier use.
	/// </summary>
	public void Initialize()
	{
		m_bShowOnlyMembers = true;
		SetPrivilege(Assets.Script.Engine.Engine.Instance.GuildManager.GetMyPrivilege());
		Invalidate();
	}

	private void Invalidate()
	{
		m_Info = Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo;
		// Must run before the count label below, which reads m_MemberInfoList.Count.
		InvalidateList();
		GuildLevelTable.GuildLevelInfo guildLevelInfo = GuildLevelTable.GetGuildLevelInfo(m_Info.GuildLevel);
		// Shows members against the maximum that the guild's level allows, e.g. "12" and "30" when
		// the level table allows 30.
		m_MemberCountLabel.SetFormat(m_MemberInfoList.Count.ToString(), guildLevelInfo.Max_Member.ToString());
		m_TitleGradeLabel.text = m_Info.GuildLevel.ToGuildGradeString();
		m_TitleLevelLabel.text = Util.MakeReadableLevel(m_Info.GuildLevel.RawValue);
		string guildName = m_Info.GuildName;
		m_GuildNameNabel.text = guildName;
		m_TitleNameLabel.text = guildName;
		SetNotice(m_Info.GuildNotify);
		// Any other join method leaves both toggles as they are.
		if (m_Info.GuildProveMethod == GuildProveMethod.Manual)
		{
			m_JoiningMethodToggles[0].toggle.value = true;
		}
		else if (m_Info.GuildProveMethod == GuildProveMethod.Auto)
		{
			m_JoiningMethodToggles[1].toggle.value = true;
		}
		m_ChangeNameButton.isEnabled = m_Privilege.ChangeName;
		m_ChangeNotificationButton.isEnabled = m_Privilege.ChangeNotify;
		m_JoiningMethodToggles[0].button.isEnabled = m_Privilege.ProveMethod;
		m_JoiningMethodToggles[1].button.isEnabled = m_Privilege.ProveMethod;
		m_DeleteGuildButton.isEnabled = m_Privilege.DeleteGuild;
		m_FlagGuildButton.isEnabled = m_Privilege.ChangeFlag;
	}

	private void SetNotice(string strNotice)
	{
		m_NotificationLabel.Clear();
		m_NotificationLabel.Add(strNotice);
	}

	private void InvalidateList(bool lockMemberListPosition = false)
	{
		// Copies the manager's list so that later sorting and lookups do not reorder the manager's
		// data.
		m_MemberInfoList = new List<GuildMemberInfo>(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildMemberInfos);
		UpdateGuildAdminLabel();
		// Only the two real sort types refresh the list; _MAX_ leaves the wrap list untouched.
		switch (m_eSortType)
		{
		case E_SORT_TYPE.IncreateDate:
			SortAdminListByIncreateDate(lockMemberListPosition);
			break;
		case E_SORT_TYPE.JoinDate:
			SortAdminListByJoinDate(lockMemberListPosition);
			break;
		}
		// The badge on the waitings button shows whenever at least one join request is pending,
		// whichever view is open.
		m_ShowWaitingsButtonNewIcon.SetActive(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildAcceptInfos.Count > 0);
		OnInvalidateGuildTabbuttons();
	}

	private void UpdateGuildAdminLabel()
	{
		// Each label gets a down arrow while its flag is false and an up arrow once
		// ChangeSortOrder has flipped it to true.
		m_SortByAccessDayButton.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberSortDate) + ((!m_SortOrders[0]) ? (" " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown)) : (" " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp))));
		m_SortByJoinDayButton.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberSortJoinDate) + ((!m_SortOrders[1]) ? (" " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown)) : (" " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp))));
	}

	/// <summary>
	/// Called by the wrap list for each visible row with that row's data object, which is a
	/// GuildMemberInfo in the members view or a GuildAcceptInfo in the requests view. The viewer's
	/// own member entry is looked up again for every row.
	/// </summary>
	private void OnInitializeMemberItemRenderer(GameObject go, int wrapIndex, int realIndex, object data)
	{
		GuildMemberItemRenderer memberRenderer = go.GetComponent<GuildMemberItemRenderer>();
		GuildMemberInfo myMemberinfo;
		Assets.Script.Engine.Engine.Instance.GuildManager.FindMyGuildMemberInfo(out myMemberinfo);
		if (data is GuildMemberInfo)
		{
			GuildMemberInfo guildMemberInfo = (GuildMemberInfo)data;
			memberRenderer.SetData(guildMemberInfo);
			memberRenderer.ClickCamp = OnClickCamp;
			memberRenderer.ClickChangeGrade = OnClickChangeMemberPosition;
			memberRenderer.ClickKick = OnClickKick;
			bool isMyself = guildMemberInfo.UserID == myMemberinfo.UserID;
			// Compares the raw grade values: the change-grade and kick buttons are enabled only on
			// rows whose grade value is greater than the viewer's, and only when the viewer's
			// privilege allows that action.
			bool isHigherGrade = guildMemberInfo.GuildMemberGrade > myMemberinfo.GuildMemberGrade;
			// button0 is wired to the camp action; it is disabled only on the viewer's own row.
			memberRenderer.button0.button.isEnabled = !isMyself;
			memberRenderer.button1.button.isEnabled = !isMyself && isHigherGrade && m_Privilege.ChangeGrade;
			memberRenderer.button2.button.isEnabled = !isMyself && isHigherGrade && m_Privilege.ForceLeave;
		}
		else if (data is GuildAcceptInfo)
		{
			memberRenderer.SetData((GuildAcceptInfo)data);
			memberRenderer.ClickCamp = OnClickCamp;
			memberRenderer.ClickJoiningAccept = OnClickJoiningAccept;
			memberRenderer.ClickJoiningReject = OnClickJoiningReject;
			// For a request row, button1 and button2 act as accept and reject, each gated by its
			// own privilege.
			memberRenderer.button1.button.isEnabled = m_Privilege.AcceptRequest;
			memberRenderer.button2.button.isEnabled = m_Privilege.AcceptCancel;
		}
	}

	/// <summary>
	/// The grade dialog receives the member from the snapshot and reports the chosen grade back
	/// through RequestChangeMemberPosition.
	/// </summary>
	private void OnClickChangeMemberPosition(UserID userId)
	{
		if (!CheckIsMyGuild())
		{
			return;
		}
		GuildMemberInfo member;
		if (TryFindMember(userId, out member))
		{
			Assets.Script.Engine.Engine.Instance.UIContainer.CreateGuildChangeMemberGradeDialog(member, RequestChangeMemberPosition);
		}
	}

	private void RequestChangeMemberPosition(UserID userId, GuildMemberGrade guildMemberGrade)
	{
		if (CheckIsMyGuild())
		{
			// Making someone Master transfers leadership, so it asks for confirmation and sends a
			// leader-change packet. Any other grade is sent at once as a grade change.
			if (guildMemberGrade == GuildMemberGrade.Master)
			{
				GuildMemberInfo member;
				if (TryFindMember(userId, out member))
				{
					string title = UIStringDatas.GetString(UIStringDatas.StringData.GuildDialogTitle);
					string confirmButton = UIStringDatas.GetString(UIStringDatas.StringData.Confirm);
					// The message is filled with the member's name, their current grade, the
					// Master grade and the Member grade.
					string message = UIStringDatas.GetString(UIStringDatas.StringData.GuildAskChangeMemberPositionAlert, member.UserName, member.GuildMemberGrade.GetString(), GuildMemberGrade.Master.GetString(), GuildMemberGrade.Member.GetString());
					Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, title, confirmButton, message, delegate
					{
						Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildLeaderChangeRequestPacket(userId, OnChangeMemberPositionToMaster);
					});
				}
			}
			else
			{
				Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildGradeChangeRequestPacket(userId, guildMemberGrade, OnChangeMemberPosition);
			}
		}
	}

	/// <summary>
	/// Acts only on success. The notice needs the member in the snapshot, but the dialog closes on
	/// success whether or not the member was found.
	/// </summary>
	private void OnChangeMemberPositionToMaster(bool succeeded, GuildLeaderChangeRequestPacket sent, GuildLeaderChangeConfirmPacket received)
	{
		if (succeeded)
		{
			GuildMemberInfo member;
			if (TryFindMember(sent.UserID, out member))
			{
				Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetString(UIStringDatas.StringData.GuildDialogTitle), UIStringDatas.GetString(UIStringDatas.StringData.Confirm), UIStringDatas.GetString(UIStringDatas.StringData.GuildChangedMasterAlert, member.UserName));
			}
			OnClose();
		}
	}

	/// <summary>
	/// Refreshes whatever the outcome, and keeps the scroll position so the edited row stays in
	/// view.
	/// </summary>
	private void OnChangeMemberPosition(bool succeeded, GuildGradeChangeRequestPacket sent, GuildGradeChangeConfirmPacket received)
	{
		InvalidateList(true);
	}

	private void OnClickKick(UserID userId)
	{
		if (CheckIsMyGuild())
		{
			GuildMemberInfo member;
			if (TryFindMember(userId, out member))
			{
				Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAskKickMemberAlert, member.GuildMemberGrade.GetString(), member.UserName), delegate
				{
					// Guild membership is checked again when the confirmation is accepted, since
					// it may change while the dialog is open.
					if (CheckIsMyGuild())
					{
						Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildForceLeaveRequestPacket(userId, OnMemberKicked);
					}
				});
			}
		}
	}

	private void OnMemberKicked(bool succeeded, GuildForceLeaveRequestPacket sent, GuildForceLeaveConfirmPacket received)
	{
		if (succeeded)
		{
			Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildKickedMemberAlert));
			// Re-reads the manager's member list so that the kicked member disappears from the
			// snapshot and from the display.
			InvalidateList();
		}
	}

	private void OnClickJoiningAccept(UserID userId)
	{
		if (!CheckIsMyGuild())
		{
			return;
		}
		// The list refreshes as soon as the reply arrives, whether or not the accept succeeded.
		Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildAcceptRequestPacket(userId, delegate
		{
			InvalidateList();
		});
	}

	private void OnClickJoiningReject(UserID userId)
	{
		if (CheckIsMyGuild())
		{
			Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildAcceptCancelRequestPacket(userId, delegate
			{
				InvalidateList();
			});
		}
	}

	/// <summary>
	/// Serves both views, and it is the only sort that handles the requests view, because
	/// ShowWaitingsInAdminTab forces this sort type.
	/// </summary>
	private void SortAdminListByIncreateDate(bool lockMemberListPosition)
	{
		m_NoRequestLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAdminNoRequest);
		if (m_bShowOnlyMembers)
		{
			List<GuildMemberInfo> list = new List<GuildMemberInfo>(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildMemberInfos);
			// With flag true: a.ConnectTime=100, b.ConnectTime=300 gives (300-100)*1 = 200 > 0, so
			// b sorts first and 300 precedes 100. With flag false the sign flips and 100 comes
			// first.
			list.Sort((GuildMemberInfo a, GuildMemberInfo b) => (int)(b.ConnectTime - a.ConnectTime) * (m_SortOrders[0] ? 1 : (-1)));
			m_MemberList.SetDatas(list, lockMemberListPosition);
			m_NoRequestLabel.gameObject.SetActive(false);
		}
		else
		{
			List<GuildAcceptInfo> acceptInfos = new List<GuildAcceptInfo>(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildAcceptInfos);
			// Join requests are ordered by ConnectTime, using the same direction flag as members.
			acceptInfos.Sort((GuildAcceptInfo a, GuildAcceptInfo b) => (int)(b.ConnectTime - a.ConnectTime) * (m_SortOrders[0] ? 1 : (-1)));
			// The request list always resets its position, and the "no request" label shows only
			// when the list is empty.
			m_MemberList.SetDatas(acceptInfos, false);
			m_NoRequestLabel.gameObject.SetActive(acceptInfos.Count == 0);
		}
	}

	/// <summary>
	/// Has no branch for the requests view. ShowWaitingsInAdminTab switches away from this sort
	/// type and disables the join-date button.
	/// </summary>
	private void SortAdminListByJoinDate(bool lockMemberListPosition)
	{
		m_NoRequestLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAdminNoRequest);
		if (m_bShowOnlyMembers)
		{
			List<GuildMemberInfo> list = new List<GuildMemberInfo>(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildMemberInfos);
			list.Sort((GuildMemberInfo a, GuildMemberInfo b) => (int)(b.RegTime - a.RegTime) * (m_SortOrders[1] ? 1 : (-1)));
			m_MemberList.SetDatas(list, lockMemberListPosition);
			m_NoRequestLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sends the camp request through whichever logic script is present in the scene, checking the
	/// village first. If neither script exists, nothing is sent.
	/// </summary>
	private void OnClickCamp(UserID userId, ClassID classId)
	{
		VillageLogicScript villageLogicScript = Object.FindObjectOfType<VillageLogicScript>();
		if (villageLogicScript != null)
		{
			villageLogicScript.SendOtherPlayerCampFire(userId, OnReceivedOtherPlayerCampFire);
			return;
		}
		CampFireLogicScript campFireLogicScript = Object.FindObjectOfType<CampFireLogicScript>();
		if (campFireLogicScript != null)
		{
			campFireLogicScript.SendOtherPlayerCampFire(userId, OnReceivedOtherPlayerCampFire);
		}
	}

	private void OnReceivedOtherPlayerCampFire(bool isSuccess)
	{
		if (isSuccess)
		{
			// On success, stores a reservation on the engine to open the guild info dialog for
			// this guild again.
			Assets.Script.Engine.Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.GuildInfoDialog, m_Info.GuildID, 0);
		}
	}

	public void OnButtonClick(GameObject target)
	{
		// (bool)target uses Unity's object truthiness, which is false for null or destroyed
		// objects.
		if ((bool)target && target == m_ShowMembersButton.gameObject)
		{
			ShowMembersInAdminTab();
		}
		else if ((bool)target && target == m_ShowWaitingsButton.gameObject)
		{
			ShowWaitingsInAdminTab();
		}
		else if ((bool)target && target == m_SortByAccessDayButton.button.gameObject)
		{
			ChangeSortOrder(E_SORT_TYPE.IncreateDate);
		}
		else if ((bool)target && target == m_SortByJoinDayButton.button.gameObject)
		{
			ChangeSortOrder(E_SORT_TYPE.JoinDate);
		}
		else if ((bool)target && target == m_ChangeNameButton.gameObject)
		{
			OpenChangeGuildNameDialog();
		}
		else if ((bool)target && target == m_ChangeNotificationButton.gameObject)
		{
			OpenChangeGuildNotificationDialog();
		}
		else if (target == m_DeleteGuildButton.gameObject)
		{
			TryToBreakupGuild();
		}
		else if (target == m_FlagGuildButton.gameObject)
		{
			OnFlagGuildDialog();
		}
	}

	private void ShowMembersInAdminTab()
	{
		m_bShowOnlyMembers = true;
		InvalidateList();
		// Only the members view offers join-date sorting.
		m_SortByJoinDayButton.button.isEnabled = true;
	}

	private void ShowWaitingsInAdminTab()
	{
		m_bShowOnlyMembers = false;
		// Forces access-date sorting, because SortAdminListByJoinDate cannot show requests.
		m_eSortType = E_SORT_TYPE.IncreateDate;
		InvalidateList();
		m_SortByJoinDayButton.button.isEnabled = false;
	}

	/// <summary>
	/// Sets the active sort type and flips that type's own direction flag. Starting from both
	/// false, clicking access date gives flags [true,false] and a descending sort; clicking join
	/// date next gives [true,true]; a second click on the same button reverses that button's
	/// direction.
	/// </summary>
	private void ChangeSortOrder(E_SORT_TYPE eType)
	{
		m_eSortType = eType;
		m_SortOrders[(int)m_eSortType] = !m_SortOrders[(int)m_eSortType];
		InvalidateList();
	}

	private void OpenChangeGuildNameDialog()
	{
		if (CheckIsMyGuild())
		{
			// The entry fee shown comes from the guild formula table's name-change value,
			// formatted as currency.
			NormalInputDialog normalInputDialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateNormalInputDialog(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNameDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNameDialogMessage), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNameDialogSubMessage), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNameDialogInputDefaultText), 9, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNameDialogChangeButton), PurchaseType.Gem, Util.GetCurrencyFormat(GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UsingGuildNameChange).Value));
			normalInputDialog.OnSubmit = OnSubmitChangeGuildNameDialog;
		}
	}

	private void OnSubmitChangeGuildNameDialog(DialogComponent inputDialog, string inputTxt)
	{
		// Empty input is dropped with no message.
		if (string.IsNullOrEmpty(inputTxt) || !CheckIsMyGuild())
		{
			return;
		}
		int value = GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UsingGuildNameChange).Value;
		// Checks the gem balance on the client before any confirmation. If it falls short, a
		// purchase prompt opens and no packet is sent.
		if (value > Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGem.RawValue)
		{
			Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, value);
			return;
		}
		string stringData = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNameAlertMessage, Util.GetCurrencyFormat(GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UsingGuildNameChange).Value), inputTxt);
		// The rename packet is sent only after the cost-and-name notice is confirmed.
		Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNameDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), stringData, delegate
		{
			Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildNameChangeRequestPacket(inputTxt, OnGuildNameChanged);
		});
	}

	private void OnGuildNameChanged(bool succeeded, GuildNameChangeRequestPacket sent, GuildNameChangeConfirmPacket received)
	{
		if (succeeded)
		{
			Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangedGuildNameAlert));
		}
		// Refreshes on failure too, so the labels show the name the manager currently holds.
		Invalidate();
	}

	private void OpenChangeGuildNotificationDialog()
	{
		NormalInputDialog normalInputDialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateGuildChangeNotificationDialog(Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo.GuildNotify);
		// Subscribes with +=, unlike the name dialog, which assigns OnSubmit.
		normalInputDialog.OnSubmit += OnSubmitGuildNofication;
	}

	private void OnSubmitGuildNofication(DialogComponent dialog, string input)
	{
		if (CheckIsMyGuild())
		{
			Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildNotifyChangeRequestPacket(input, delegate
			{
				Invalidate();
			});
		}
	}

	/// <summary>
	/// Asks for confirmation first; the guild check and the leave request run only after the player
	/// agrees.
	/// </summary>
	private void TryToBreakupGuild()
	{
		Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAskBreakupGuildAlert), delegate
		{
			if (CheckIsMyGuild())
			{
				Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildLeaveRequestPacket(OnBreakupGuild);
			}
		});
	}

	private void OnBreakupGuild(bool succeeded, GuildLeaveRequestPacket sent, GuildLeaveConfirmPacket received)
	{
		if (succeeded)
		{
			// Closes this dialog before the result notice and the cleanup of local guild state.
			OnClose();
			Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBrokenUpGuildAlert));
			Assets.Script.Engine.Engine.Instance.UIContainer.m_cretureMarkContainer.SetContainerVisibleMode(true, 0.2f);
			Assets.Script.Engine.Engine.Instance.UIContainer.m_speechBubbleContainers.SetContainerVisibleMode(true, 0.2f);
			Assets.Script.Engine.Engine.Instance.Player.SetMyGuildName(string.Empty, string.Empty);
			// Clears the player's guild mark by setting every emblem field to -1 alongside the
			// empty guild name.
			GuildEmblemMiniInfo guildEmblemMiniInfo = default(GuildEmblemMiniInfo);
			guildEmblemMiniInfo.MainIndex = -1;
			guildEmblemMiniInfo.MainColor = -1;
			guildEmblemMiniInfo.BaseInnerColor = -1;
			guildEmblemMiniInfo.BaseOutterColor = -1;
			Assets.Script.Engine.Engine.Instance.Player.SetMyGuildMark(guildEmblemMiniInfo);
			Assets.Script.Engine.Engine.Instance.UIContainer.CloseGuildMainDialog();
			// Opens the guild list only if the manager no longer holds valid guild info.
			if (!Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo.IsValidGuildInfo())
			{
				Assets.Script.Engine.Engine.Instance.UIContainer.CreateGuildListDialog();
			}
		}
	}

	private void OnFlagGuildDialog()
	{
		Assets.Script.Engine.Engine.Instance.UIContainer.CreateGuildFlagDialog();
	}

	public void OnToggleSelected(GameObject target)
	{
		UIToggle toggle = target.GetComponent<UIToggle>();
		// Reacts only to a toggle turning on, and sends a request only when the choice differs
		// from the current join method, so the Invalidate that sets the toggles does not send
		// anything.
		if ((bool)toggle && toggle.value)
		{
			if (target == m_JoiningMethodToggles[0].gameObject)
			{
				if (m_Info.GuildProveMethod != GuildProveMethod.Manual)
				{
					Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildProveMethodChangeRequestPacket(GuildProveMethod.Manual, OnChangedGuildProveMethod);
				}
			}
			else if (target == m_JoiningMethodToggles[1].gameObject && m_Info.GuildProveMethod != GuildProveMethod.Auto)
			{
				Assets.Script.Engine.Engine.Instance.GuildManager.SendGuildProveMethodChangeRequestPacket(GuildProveMethod.Auto, OnChangedGuildProveMethod);
			}
		}
	}

	private void OnChangedGuildProveMethod(bool succeeded, GuildProveMethodChangeRequestPacket sent, GuildProveMethodChangeConfirmPacket received)
	{
		if (succeeded)
		{
			// Re-reads guild info so the toggles and labels match the confirmed join method.
			Invalidate();
			if (!m_bShowOnlyMembers)
			{
				InvalidateList();
			}
		}
	}

	/// <summary>
	/// Returns true when the displayed guild is still the player's guild. Otherwise it shows a
	/// notice whose confirm and close callbacks both run OnClose, and returns false.
	/// </summary>
	private bool CheckIsMyGuild()
	{
		if (Assets.Script.Engine.Engine.Instance.GuildManager.myGuildInfo.GuildID == m_Info.GuildID)
		{
			return true;
		}
		Assets.Script.Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildHasNotJoinedAlert), OnClose, OnClose);
		return false;
	}

	/// <summary>
	/// Searches the snapshot from the last InvalidateList in order, so members who joined since
	/// then are not found. On a miss it returns false with a default member.
	/// </summary>
	private bool TryFindMember(UserID userId, out GuildMemberInfo member)
	{
		for (int i = 0; i < m_MemberInfoList.Count; i++)
		{
			if (m_MemberInfoList[i].UserID == userId)
			{
				member = m_MemberInfoList[i];
				return true;
			}
		}
		member = default(GuildMemberInfo);
		return false;
	}

	/// <summary>
	/// Values index m_SortOrders; _MAX_ equals 2, matching the array size set in Awake.
	/// </summary>
	public enum E_SORT_TYPE
	{
		IncreateDate,
		JoinDate,
		_MAX_
	}
}
