/*
 * Runs a slide-out HUD menu bar. Initialize wires the toggle and button callbacks, builds a grid
 * of menu buttons from a fixed ordered list and sets the platform sign-in icon. Sliding the grip
 * toggle in replays the slide tweens and asks the game server for mission status and, for guild
 * members, guild info. The mission reply feeds MissionTable; its update event (subscribed while
 * enabled) and the guild reply both recompute the new-item badges. Grid clicks dispatch by slot
 * index to dialogs, a web view, a ranking request or owner-supplied delegates, then slide the bar
 * out. The owner must assign the public delegates before Initialize, because button enablement is
 * read only when the buttons are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.SocialPlatform;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;
using Assets.Script.Common;
using PlatformID = ServerLibrary.Packets.PlatformID;
using Assets.Script.Common;

public class CommonMenuBar : MonoBehaviour
{
	private UIContainer _uiContainer;

	private const int VILLAGE_MENU_FRIENDS_INDEX = 0;

	public const int VILLAGE_MENU_SKILL_INDEX = 1;

	private const int VILLAGE_MENU_MISSION_INDEX = 2;

	private const int VILLAGE_MENU_KINGDOM_INDEX = 7;

	public GameObject context;

	public UITweener[] slideTweens;

	public UITweener fadeInTween;

	public UIToggle slideGripToggle;

	public GameObject slideGripToggleBadge;

	public GameObject GoogleMenuButtonContainer;

	public UIButton channelButton;

	public UILabel channelButtonLabel;

	public UIButton cafeButton;

	public UIButton m_gamecenterButton;

	public UIButton m_achievementsButton;

	public UIButton m_leaderBoardButton;

	public UISprite m_gameCenterIcon;

	private ChannelMoveDialog channelMoveDialog;

	public ChannelMoveDialog channelMoveDialogPrefab;

	public UIGrid commonButtonsGrid;

	public VillageMenuRenderer commonButtonGridItemPrefab;

	/// <summary>
	/// One renderer per grid slot, in the order CreateCommonMenuButtons adds them;
	/// InvalidateCommonMenuButtons addresses badges by these fixed positions. It stays null until
	/// Initialize runs.
	/// </summary>
	private VillageMenuRenderer[] commonButtonGridItems;

	public GameObject ModalOfHudScene;

	public Action OnCampFireEnterDelegate;

	public Action OnTownEnterDelegate;

	public Action<int> OnChangeVillageDelegate;

	public Action<int> OnCreateFriendListDialog;

	public Action OnSliderEvent;

	public Action<int, bool, Action> onUseBuffEvent;

	public Action OnCreateTimeLimitDialog;

	public Action<int> OnCreateMissionDialog;

	public Action OnActionDialog;

	public Action<Action> OnStorageDialog;

	public Action ButtonClickEvent;

	private Webview m_webView;

	/// <summary>
	/// Starts true, so a first Show(true) does nothing and only Show(false) plays the fade in
	/// reverse.
	/// </summary>
	private bool isShow = true;

	/// <summary>
	/// Finds the UIContainer under the engine's UI root on first use and caches it. Because Unity's
	/// null check treats a destroyed object as null, a destroyed container is looked up again.
	/// </summary>
	private UIContainer uiContainer
	{
		get
		{
			if (_uiContainer == null)
			{
				_uiContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
			}
			return _uiContainer;
		}
	}

	/// <summary>
	/// True means the bar is slid in (open); it mirrors the grip toggle, so Invalidate branches on
	/// the toggle's current value.
	/// </summary>
	public bool isSlideIn
	{
		get
		{
			return slideGripToggle.value;
		}
	}

	/// <summary>
	/// The handler is attached only while enabled, and OnDisable removes the same handler, so a
	/// disabled bar stops recomputing badges from mission updates.
	/// </summary>
	private void OnEnable()
	{
		MissionTable.OnMissionsUpdated += OnMissionsUpdated;
	}

	private void OnDisable()
	{
		MissionTable.OnMissionsUpdated -= OnMissionsUpdated;
	}

	public void Initialize()
	{
		// Replaces any inspector value with the tweener on this same object, which Show then
		// drives.
		fadeInTween = base.GetComponent<UITweener>();
		// Every change of the grip toggle, including those made through Slide, reruns Invalidate.
		slideGripToggle.onChange.Add(new EventDelegate(Invalidate));
		channelButton.onClick.Add(new EventDelegate(CreateChannelMoveDialog));
		cafeButton.onClick.Add(new EventDelegate(LinkCafeDialog));
		// With no village-change delegate the channel button is disabled, so the delegate must be
		// set before Initialize to take effect.
		channelButton.isEnabled = OnChangeVillageDelegate != null;
		CreateCommonMenuButtons();
		InitGameCenter();
		// Applies the toggle's starting state once, since no onChange has fired yet.
		Invalidate();
	}

	/// <summary>
	/// Applies the toggle state. Sliding in refreshes the channel label with the current village
	/// ID, plays the tweens forward and starts the server requests whose replies lead to badge
	/// updates. Sliding out reverses the tweens and hides the platform sub-menu. The HUD modal
	/// follows the slide state either way.
	/// </summary>
	public void Invalidate()
	{
		if (isSlideIn)
		{
			channelButtonLabel.text = Engine.Instance.VillageID.ToString();
			if (OnSliderEvent != null)
			{
				OnSliderEvent();
			}
			foreach (UITweener tween in slideTweens)
			{
				tween.PlayForward();
			}
			// The reply only updates MissionTable; badges are recomputed when MissionTable raises
			// OnMissionsUpdated or when the guild reply arrives.
			RequestMissionUpdateAndInvalidateCommonMenuButtons();
			GuildManager guildManager = Engine.Instance.GuildManager;
			if (guildManager.HasJoinedGuild())
			{
				// The reply's content is not read: OnReceivedGuildInfo recomputes badges whether
				// or not the request succeeded.
				guildManager.SendGuildInfoRequestPacket(guildManager.myGuildInfo.GuildID, false, OnReceivedGuildInfo);
			}
		}
		else
		{
			foreach (UITweener tween in slideTweens)
			{
				tween.PlayReverse();
			}
			GoogleMenuButtonContainer.SetActive(false);
		}
		// The modal object is optional; Unity's bool conversion is false when it is unassigned or
		// destroyed.
		if (ModalOfHudScene)
		{
			ModalOfHudScene.SetActive(isSlideIn);
		}
	}

	private void OnReceivedGuildInfo(bool succeeded, GuildInfoRequestPacket sent, GuildInfoConfirmPacket received)
	{
		InvalidateCommonMenuButtons();
	}

	public void Show(bool isShow_)
	{
		// Returns early on an unchanged value so the fade tween is not restarted.
		if (isShow == isShow_)
		{
			return;
		}
		isShow = isShow_;
		if (isShow)
		{
			fadeInTween.PlayForward();
		}
		else
		{
			fadeInTween.PlayReverse();
		}
	}

	public void Slide(bool isIn)
	{
		// When the value changes, the onChange callback registered in Initialize runs Invalidate.
		slideGripToggle.value = isIn;
	}

	/// <summary>
	/// Button order decides each button's click index. Camp and town share slot 5 and exactly one
	/// of them is added. If neither delegate is set, the town button is added disabled so every
	/// later button keeps its slot.
	/// </summary>
	private void CreateCommonMenuButtons()
	{
		List<CommonMenuBarRendererDatas> menuButtonDatas = new List<CommonMenuBarRendererDatas>();
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("FriendIcon", UIStringDatas.GetStringData(UIStringDatas.StringData.Friend), OnCreateFriendListDialog != null, 100005));
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("SkillIcon", UIStringDatas.GetStringData(UIStringDatas.StringData.Skill), true, 100026));
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("MissionIcon", UIStringDatas.GetStringData(UIStringDatas.StringData.Mission), true, 100028));
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("itemicon", UIStringDatas.GetStringData(UIStringDatas.StringData.BuildUpItem), true, 100030));
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("BookIcon", UIStringDatas.GetStringData(UIStringDatas.StringData.AtlasBtnLabel), OnCreateTimeLimitDialog != null, 6666666));
		if (OnCampFireEnterDelegate != null)
		{
			menuButtonDatas.Add(new CommonMenuBarRendererDatas("town_camp", UIStringDatas.GetStringData(UIStringDatas.StringData.Camp), OnCampFireEnterDelegate != null, 100009));
		}
		else
		{
			menuButtonDatas.Add(new CommonMenuBarRendererDatas("VillageIcon", UIStringDatas.GetStringData(UIStringDatas.StringData.TownBtnLabel), OnTownEnterDelegate != null, 100009));
		}
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("RangkingIcon", UIStringDatas.GetStringData(UIStringDatas.StringData.RankingTitle), true, 6666666));
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("kingdomicon", UIStringDatas.GetStringData(UIStringDatas.StringData.Kingdom), true, 100033));
		menuButtonDatas.Add(new CommonMenuBarRendererDatas("CampBtn01", UIStringDatas.GetStringData(UIStringDatas.StringData.Storage), true, 100029));
		// Exactly one of camp or town is added, so the list always holds nine entries, slots 0 to
		// 8, and each slot index i is what SetData hands back to OnClickCommonMenuButton.
		commonButtonGridItems = new VillageMenuRenderer[menuButtonDatas.Count];
		for (int i = 0; i < menuButtonDatas.Count; i++)
		{
			VillageMenuRenderer villageMenuRenderer = UnityEngine.Object.Instantiate(commonButtonGridItemPrefab);
			villageMenuRenderer.transform.parent = commonButtonsGrid.transform;
			villageMenuRenderer.transform.localScale = Vector3.one;
			villageMenuRenderer.transform.name = "menuRenderer" + i;
			commonButtonGridItems[i] = villageMenuRenderer.GetComponent<VillageMenuRenderer>();
			villageMenuRenderer.SetData(i, menuButtonDatas[i], OnClickCommonMenuButton);
			// On the review server slot 4 is only grayed, not disabled; its click shows a notice
			// dialog instead of opening the web view.
			if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
			{
				if (i == 4)
				{
					villageMenuRenderer.IconGrayScale(true);
				}
			}
			else if (i == 9 && LocalFormulaTable.Get(LocalFormulaDataTitle.CommonMenuAuctionEnable).Value == 0 && villageMenuRenderer)
			{
				villageMenuRenderer.IconGrayScale(true);
			}
		}
	}

	/// <summary>
	/// The index is the position in the grid built above, not the label. For example, slot 2 (the
	/// Mission label) opens the time-limit dialog and slot 7 (the Kingdom label) opens the mission
	/// dialog. Case 0 invokes its delegate without a null check.
	/// </summary>
	private void OnClickCommonMenuButton(int index)
	{
		// Clicks are dropped while the HUD reports that button events are not possible, before
		// ButtonClickEvent fires, so a dropped click gets no click feedback.
		if (!Engine.Instance.UIContainer.HudScene.IsPossibleButtonEvent)
		{
			return;
		}
		if (ButtonClickEvent != null)
		{
			ButtonClickEvent();
		}
		switch (index)
		{
		case 0:
			OnCreateFriendListDialog(0);
			break;
		case 1:
			uiContainer.CreateSkillDialog();
			break;
		case 2:
			if (OnCreateTimeLimitDialog != null)
			{
				OnCreateTimeLimitDialog();
			}
			break;
		case 3:
			Engine.Instance.UIContainer.CreateMakingDialog(0);
			break;
		case 4:
		{
			if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
			{
				Engine.Instance.UIContainer.CreateDialog(0, "도감", UIStringDatas.GetString(UIStringDatas.StringData.Confirm), UIStringDatas.GetString(UIStringDatas.StringData.UnderConstruction), null, null, 0);
				return;
			}
			// Config.UdwState picks one of two base addresses; the player's class ID is then
			// appended as the last path segment.
			string baseUrl = (Config.UdwState != 0) ? "http://ts-picbook.example:10172/48/view/job/" : "http://picbook.example:10172/48/view/job/";
			// Closes any web view still open so m_webView only ever holds the one just created.
			CloseWebView();
			string url = string.Format("{0}{1}", baseUrl, Engine.Instance.PCClassID);
			m_webView = Util.CreateWebView(Engine.Instance.UIRoot, url, new Vector2(0f, 90f), Vector2.zero, null);
			// The popup's close callback closes the web view; its other callback does nothing.
			Engine.Instance.UIContainer.CreateEventNoticePopUp(string.Empty, delegate
			{
			}, CloseWebView, null);
			break;
		}
		case 5:
			if (OnCampFireEnterDelegate != null)
			{
				OnCampFireEnterDelegate();
			}
			else if (OnTownEnterDelegate != null)
			{
				OnTownEnterDelegate();
			}
			break;
		case 6:
			RequestRankingInfo();
			break;
		case 7:
			OnCreateMissionDialog(0);
			break;
		case 8:
			if (OnStorageDialog != null)
			{
				OnStorageDialog(StorageDispose);
			}
			break;
		}
		// Every accepted click, including an index with no case, slides the bar out; the
		// review-server branch of case 4 returns early and leaves the bar open.
		slideGripToggle.value = false;
	}

	private void StorageDispose()
	{
	}

	/// <summary>
	/// iPhone gets the Game Center sprite at 50 by 50; every other platform gets the other sprite
	/// at 52 by 40.
	/// </summary>
	private void InitGameCenter()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_gameCenterIcon.spriteName = "ConnectIcon_GameCenter01";
			m_gameCenterIcon.width = 50;
			m_gameCenterIcon.height = 50;
		}
		else
		{
			m_gameCenterIcon.spriteName = "townicon_gamecenter";
			m_gameCenterIcon.width = 52;
			m_gameCenterIcon.height = 40;
		}
	}

	/// <summary>
	/// Routes clicks from the three platform buttons by comparing the clicked GameObject; any other
	/// object only fires ButtonClickEvent.
	/// </summary>
	public void OnButtonClick(GameObject clickedObj)
	{
		if (ButtonClickEvent != null)
		{
			ButtonClickEvent();
		}
		if (m_gamecenterButton.gameObject == clickedObj)
		{
			ClickGoogleGameCenter();
		}
		else if (m_achievementsButton.gameObject == clickedObj)
		{
			SocialPlatform.Instance.ShowAchievementsUI();
		}
		else if (m_leaderBoardButton.gameObject == clickedObj)
		{
			SocialPlatform.Instance.ShowLeaderboard();
		}
	}

	/// <summary>
	/// Uses Game Center on iPhone and Google elsewhere, and picks one of three paths. If the
	/// account is both linked on the game server and signed in, Google opens achievements and
	/// iPhone toggles the sub-menu. If it is signed in but not linked, linking starts. If it is not
	/// signed in, authentication starts, and on success that also links.
	/// </summary>
	private void ClickGoogleGameCenter()
	{
		PlatformID[] loginedAccount = Engine.LoginedAccount;
		bool isLinked = false;
		bool isLoggedIn = false;
		PlatformID platformID = ((Application.platform != RuntimePlatform.IPhonePlayer) ? PlatformID.GOOGLE : PlatformID.GAMECENTER_IOS);
		isLoggedIn = SocialPlatform.Instance.IsLoggedIn(platformID);
		// isLinked becomes true if any entry of the linked account list matches the platform; an
		// empty list leaves it false.
		for (int i = 0; i < loginedAccount.Length; i++)
		{
			if (loginedAccount[i] == platformID)
			{
				isLinked = true;
			}
		}
		if (isLinked && isLoggedIn)
		{
			if (platformID == PlatformID.GOOGLE)
			{
				SocialPlatform.Instance.ShowAchievementsUI();
			}
			else
			{
				GoogleMenuButtonContainer.SetActive(!GoogleMenuButtonContainer.activeSelf);
			}
		}
		else if (isLoggedIn)
		{
			StartCoroutine(AddLoginAccountRequest(platformID));
		}
		else
		{
			SocialPlatform.Instance.Authenticate(platformID, OnAuthenticate);
		}
	}

	/// <summary>
	/// Derives the same platform as ClickGoogleGameCenter rather than receiving it; a failed
	/// sign-in does nothing.
	/// </summary>
	private void OnAuthenticate(bool success)
	{
		PlatformID platformId = ((Application.platform == RuntimePlatform.IPhonePlayer) ? PlatformID.GAMECENTER_IOS : PlatformID.GOOGLE);
		if (success)
		{
			StartCoroutine(AddLoginAccountRequest(platformId));
		}
	}

	/// <summary>
	/// Polls once per frame until the platform has an access token, with no time limit, then asks
	/// the game server to link that account.
	/// </summary>
	private IEnumerator AddLoginAccountRequest(PlatformID platformId)
	{
		while (string.IsNullOrEmpty(SocialPlatform.Instance.GetAccessTokenWithLoginType(platformId)))
		{
			yield return null;
		}
		// Keeps the previous token so the second callback can restore it.
		string prevAccessToken = Engine.AccessToken;
		// Engine.AccessToken is switched to the platform token before the request is built and
		// sent.
		Engine.AccessToken = SocialPlatform.Instance.GetAccessTokenWithLoginType(platformId);
		PacketBoomerangForGameServer<AddLoginAccountRequestPacket, AddLoginAccountConfirmPacket> boomerang = new PacketBoomerangForGameServer<AddLoginAccountRequestPacket, AddLoginAccountConfirmPacket>(new AddLoginAccountRequestPacket
		{
			NewAccessToken = Engine.AccessToken,
			Platform_ID = platformId
		});
		// On a successful confirm, the first callback logs out of Game Center (whatever platformId
		// is) and stores the server's linked account list. The second callback logs out of the
		// requested platform and restores the saved token.
		StartCoroutine(boomerang.Go(this, delegate(AddLoginAccountConfirmPacket confirm)
		{
			if (confirm.IsSuccess)
			{
				SocialPlatform.Instance.LogOut(PlatformID.GAMECENTER_IOS);
				Engine.LoginedAccount = confirm.PlatformTypeList;
			}
		}, true, delegate
		{
			SocialPlatform.Instance.LogOut(platformId);
			Engine.AccessToken = prevAccessToken;
		}, false));
	}

	private void CloseWebView()
	{
		// Returns early when nothing is open, so repeated calls, such as from both the popup and
		// case 4, are harmless.
		if (m_webView == null)
		{
			return;
		}
		m_webView.Close();
		// Cleared so a later call does not close the same view again.
		m_webView = null;
	}

	private Webview OpenUrl(string url, int topYMargin)
	{
		Webview webview = new Webview();
		webview.Open(url, 0, topYMargin);
		return webview;
	}

	private void RequestMissionUpdateAndInvalidateCommonMenuButtons()
	{
		MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
		PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> packetBoomerangForGameServer = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
		StartCoroutine(packetBoomerangForGameServer.Go(this, OnMissionStatusUpdateConfirmPacket, true, null, false));
	}

	private void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
	{
		MissionSyncData[] updatedMissions = packet.UpdatedMissions;
		// Merges the updated missions into MissionTable; this method does not touch the badges
		// itself.
		MissionTable.AppendOrRefreshSyncData(updatedMissions);
	}

	public void OnMissionsUpdated()
	{
		InvalidateCommonMenuButtons();
	}

	private void InvalidateCommonMenuButtons()
	{
		// Returns early when the grid is not built yet; a mission update can arrive after OnEnable
		// but before Initialize.
		if (commonButtonGridItems == null)
		{
			return;
		}
		bool showBadge = false;
		bool hasNew = false;
		// The friend badge shows only when the request list is loaded and holds at least one
		// request.
		if (Engine.Instance.FriendsManager.HasSameTypeList(FriendListType.RequestFriendList))
		{
			hasNew = Engine.Instance.FriendsManager.GetList(FriendListType.RequestFriendList).Length > 0;
		}
		showBadge = showBadge || hasNew;
		commonButtonGridItems[0].DisplayNewIcon(hasNew);
		commonButtonGridItems[1].DisplayCountIcon(1);
		// Slot 2 carries the Mission label, and its badge comes from time-limit mission clears.
		hasNew = MissionTable.IsNormalMissionTimeLimitClearInfos();
		showBadge = showBadge || hasNew;
		commonButtonGridItems[2].DisplayNewIcon(hasNew);
		hasNew = false;
		// Slot 7's badge is on if any diary tab has a positive clear count. For example, counts
		// {0, 2, 0} stop at the second tab; an empty array leaves it off.
		int[] clearCountForTab = MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_DIARY);
		for (int i = 0; i < clearCountForTab.Length; i++)
		{
			if (clearCountForTab[i] > 0)
			{
				hasNew = true;
				break;
			}
		}
		showBadge = showBadge || hasNew;
		commonButtonGridItems[7].DisplayNewIcon(hasNew);
		// The grip badge is the OR of the three slot badges. For example, a pending friend request
		// with no mission clears still shows it.
		slideGripToggleBadge.SetActive(showBadge);
	}

	private void LinkCafeDialog()
	{
		if (ButtonClickEvent != null)
		{
			ButtonClickEvent();
		}
		// Only confirming the notice opens the external page, through ShowCafe.
		uiContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), "공식카페로 이동 하시겠습니까?", ShowCafe);
	}

	private void ShowCafe()
	{
		Application.OpenURL("http://cafe.example/official");
	}

	private void CreateChannelMoveDialog()
	{
		if (ButtonClickEvent != null)
		{
			ButtonClickEvent();
		}
		// The dialog is created once and kept. While the field holds a live dialog, later clicks
		// only fire ButtonClickEvent; once the dialog is destroyed, Unity's null check lets the
		// next click create a new one.
		if (channelMoveDialog == null)
		{
			channelMoveDialog = UnityEngine.Object.Instantiate(channelMoveDialogPrefab);
			channelMoveDialog.transform.parent = base.transform;
			channelMoveDialog.transform.localScale = Vector3.one;
			channelMoveDialog.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ChannelMove), UIStringDatas.GetStringData(UIStringDatas.StringData.AreYouMoveChannel), UIStringDatas.GetStringData(UIStringDatas.StringData.Move));
			// Subscribes the delegate value held at this moment; reassigning
			// OnChangeVillageDelegate later does not reach an existing dialog.
			channelMoveDialog.OnChannelMove += OnChangeVillageDelegate;
		}
	}

	/// <summary>
	/// Requests the hall-of-fame ranking; RecieveRankingInfo turns the reply into a dialog.
	/// </summary>
	private void RequestRankingInfo()
	{
		LastWeekRankRequestPacket packet = new LastWeekRankRequestPacket
		{
			RankType = RankType.HALL_OF_FAME
		};
		PacketBoomerangForGameServer<LastWeekRankRequestPacket, LastWeekRankConfirmPacket> packetBoomerangForGameServer = new PacketBoomerangForGameServer<LastWeekRankRequestPacket, LastWeekRankConfirmPacket>(packet);
		StartCoroutine(packetBoomerangForGameServer.Go(this, RecieveRankingInfo, true, null, false));
	}

	private void RecieveRankingInfo(LastWeekRankConfirmPacket packet)
	{
		// Only result 0 leads to a dialog; any other result shows nothing. An empty ranker list
		// shows a notice instead of the list, and onUseBuffEvent is handed to the list dialog.
		if (packet.Result == 0)
		{
			if (packet.RankerInfoList.Length > 0)
			{
				uiContainer.CreateRankingListDialog(packet.RankerInfoList, packet.MyRankInfo, packet.SpeechInfoList, packet.EnableCheer, packet.EnableActivate, packet.Ratio, onUseBuffEvent);
			}
			else
			{
				Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.RankingTitle), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.NoRankingNotice));
			}
		}
	}
}
