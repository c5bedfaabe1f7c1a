/*
 * Provides NGUI-based UI pieces for a Unity client. These are a builder for a fixed set of ranking
 * entries, a dialog that cancels itself when a countdown runs out, a toggle button shown through
 * sprite alpha, a tooltip that places itself and picks an arrow by screen side, and a top goods
 * bar. The bar polls the inventory, guild, ticket and mailbox managers every frame and rewrites a
 * label mostly only when the value it caches differs. While a goods button is held, the bar asks
 * UIContainer for a TooltipRenderer, and the next click on the bar fades that tooltip out. The
 * bar's ticket area follows the type stored by ShowTicketCount, and SetData wires the exit, shop
 * and mailbox callbacks.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

#region TestData
/// <summary>
/// Holds a ranking list, the local player's entry, three speech strings, a rank type and a cheer
/// flag, as filled in by TestDataManager.GetTestData.
/// </summary>
public class TestData
{
	public LastWeekTotalRankerInfo[] RankerInfoList;
	public LastWeekTotalRankerInfo MyRankInfo;
	public string[] SpeechInfoList;
	public RankType RankType;
	public bool EnableCheer;
}

public class TestDataManager : MonoBehaviour
{
	/// <summary>
	/// Builds a new TestData on each call. The local entry (ranking 2) is the same instance placed
	/// second in RankerInfoList, so a change made through MyRankInfo also shows in the list.
	/// </summary>
	public static TestData GetTestData()
	{
		TestData testData = new TestData();


		LastWeekTotalRankerInfo myRankInfo = GetInfo(24, 0, 2, 300, 10, 100, "3008", "3008_1");
		testData.MyRankInfo = myRankInfo;


		string[] rankUserList = { "1둥", "2등", "3등" };
		testData.SpeechInfoList = rankUserList;


		LastWeekTotalRankerInfo firstInfo = GetInfo(16, 0, 1, 400, 10, 100, "3000", "3000_1");
		LastWeekTotalRankerInfo secondInfo = GetInfo(17, 0, 3, 200, 10, 100, "3001", "3001_1");
		LastWeekTotalRankerInfo thirdInfo = GetInfo(18, 0, 4, 100, 10, 100, "3002", "3002_1");
		LastWeekTotalRankerInfo fourthInfo = GetInfo(21, 0, 5, 50, 10, 100, "3007", "3007_1");
		
		// The list order follows Ranking 1 to 5, and RankScore falls with it: 400, 300, 200, 100,
		// 50.
		LastWeekTotalRankerInfo[] rankerInfoList = {firstInfo, myRankInfo, secondInfo, thirdInfo, fourthInfo};
		testData.RankerInfoList = rankerInfoList;
		testData.RankType = RankType.HALL_OF_FAME;
		testData.EnableCheer = false;
		

		return testData;
	}

	/// <summary>
	/// Maps the positional arguments onto an object initializer and wraps the two ids in UserID and
	/// ClassID.
	/// </summary>
	static LastWeekTotalRankerInfo GetInfo(int UserID, int ClassID, int Ranking, long RankScore, int Level, int CheerCount, string UserName, string CreatureName)
	{
		return new LastWeekTotalRankerInfo()
		{
			UserID = new UserID(UserID),
			ClassID = new ClassID(ClassID),
			Ranking = Ranking,
			RankScore = RankScore,
			Level = Level,
			CheerCount = CheerCount,
			UserName = UserName,
			CreatureName = CreatureName
		};
    }
}
#endregion

#region TimerDialog
/// <summary>
/// A NormalDialog with a countdown that drains m_timeSlider from 1 toward 0 and reports a cancel
/// when the time is up.
/// </summary>
public class TimerDialog : NormalDialog
{
	public UISlider m_timeSlider;

	private float m_totalLifeTime;
	/// <summary>
	/// The -1 sentinel means no countdown is armed, so Update does nothing until TimerSetData
	/// replaces it.
	/// </summary>
	private float m_lifeTime = -1;
		
	private void Update()
	{
		if(-1 == m_lifeTime)
			return;

		//줄어드는 lifetime팩터
		m_lifeTime -= Assets.Script.Engine.Engine.Instance.DeltaTime;
		// The slider shows the remaining fraction. For example, with a total of 10 seconds and 4
		// already elapsed, the value is 6 / 10 = 0.6.
		m_timeSlider.value = m_lifeTime / m_totalLifeTime;

		if(m_lifeTime <= 0)
		{
			ForceDestroyDialog();
		}

	}

	/// <summary>
	/// Invokes OnCancel (when set) before the zero-duration fade, so the caller sees a timeout the
	/// same way it sees a cancel.
	/// </summary>
	private void ForceDestroyDialog()
	{
		if (OnCancel != null)
		{
			OnCancel();
		}
		
		fadeOutEffect(0);
	}

	public void TimerSetData(int index, string _title, string _confirmButtonStr, string _infoStr, float lifeTime)
	{
		// Remaining and total time start equal so the slider begins full.
		m_lifeTime = m_totalLifeTime = lifeTime;
		setData(index, _title, _confirmButtonStr, _infoStr, -1f, true);
	}

}
#endregion

#region ToggleButtonRenderer
public class ToggleButtonRenderer : MonoBehaviour
{
	public UISprite m_selectedSprite;
	public UIButton m_button;
	
	public System.Action<GameObject> OnClickEvent;


	public void SetData(bool state)
	{
		if (state)
		{
			m_selectedSprite.alpha = 1;
		}
		else
		{
			// An unselected state leaves the sprite almost invisible at 0.01 alpha rather than
			// zero.
			m_selectedSprite.alpha = 0.01f;
		}
	}

	/// <summary>
	/// Despite the name, this sets the button's enabled state and returns nothing.
	/// </summary>
	public void IsEnabled(bool state)
	{
		m_button.isEnabled = state;
	}

	/// <summary>
	/// Forwards the clicked object to OnClickEvent. With no subscriber, a click has no effect.
	/// </summary>
	private void StateChange(GameObject target)
	{
		if (OnClickEvent != null)
		{
			OnClickEvent(target);
		}
	}


}

#endregion

#region TooltipRenderer
/// <summary>
/// A DialogComponent that shows a text label at a given local position. It moves the label inward
/// when it would cross half the UIRoot manual width and shows at most one of three arrows.
/// </summary>
public class TooltipRenderer : DialogComponent
{
	/// <summary>
	/// A pixel nudge added to the inward-shifted x in PivotChange.
	/// </summary>
	const int FixArrowPosition = 4;
	public UILabel m_uiLabel;
	public GameObject m_leftArrow;
	public GameObject m_rightArrow;
	public GameObject m_centerArrow;
	public GameObject m_container;
	public GameObject m_modalObject;

	/// <summary>
	/// Keeps the plain description so RefreshText can put a new first line in front of it without
	/// the lines piling up.
	/// </summary>
	string m_desc;

	public void SetData(string desc, int xPos, int yPos, bool arrowEnabled, bool modalEnabled, float interpoationTime)
	{

		// All arrows are cleared first so that PivotChange switches on at most one of them.
		m_leftArrow.SetActive(false);
		m_rightArrow.SetActive(false);
		m_centerArrow.SetActive(false);

		//modal 사용
		m_modalObject.SetActive(modalEnabled);

		//text를 설정해준다.
		m_desc = desc;
		// PivotChange reads m_uiLabel.width after this assignment, so the text is set before the
		// position check.
		m_uiLabel.text = desc;

		//내 툴팁의 위치를 변경해준다.
		m_container.transform.localPosition = new Vector3(xPos, yPos, 0f);

		//만약 X좌표가 바깥을 벗어나면 pivot을 변경한다
		PivotChange(arrowEnabled);


		// A nonzero time restarts the TweenAlpha on this object, then fades and unlocks. With
		// zero, the tooltip stays until OnButtonClick. A TweenAlpha component must be present when
		// the time is nonzero.
		if (0 != interpoationTime)
		{
			gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
			fadeOutEffect(interpoationTime);
			UnLock();
		}
	}

	public void SetPanelDepth(int currentDepth)
	{
		// Expects a UIPanel on the same GameObject.
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		panel.depth = currentDepth;
	}

	public void RefreshText(string remainTimeStr)
	{
		// For example, "00:10" yields "00:10\n" followed by the stored description. Repeated calls
		// replace the first line because m_desc keeps the original text.
		m_uiLabel.text = remainTimeStr + "\n" + m_desc;
	}

	/// <summary>
	/// Compares the tooltip's far edge, |x| plus half of (label width + 30), with half of
	/// manualWidth. A tooltip that reaches past that edge is pulled back inward, with a side arrow;
	/// otherwise the center arrow is used. A tooltip at x exactly 0 gets mulValue -1.
	/// </summary>
	private void PivotChange(bool arrowEnabled)
	{
		//꼬리표단 중앙에 잡아준다.
		float midValue = (m_uiLabel.width +30f)/2f;

		//해당 tooltip이 왼쪽에있는지 오른쪽에있는지를 알려준다.
		int mulValue = (m_container.transform.localPosition.x > 0) ? 1 : -1;

		//tooltip의 x좌표를 산출 하여 줄바깥을 벗어났는지를 체크한다.
		float calValue = System.Math.Abs(m_container.transform.localPosition.x);
		// When x is 0, both resultX and widthHalfSize become negative. For example, with a
		// midValue of 115 and a manualWidth of 1280, -115 >= -640 holds, so the shifted branch
		// runs.
		float resultX = (0<calValue) ? midValue + calValue : -midValue + calValue;
		int widthHalfSize = (0 < calValue) 
			? Assets.Script.Engine.Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2
			: -Assets.Script.Engine.Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2;

		// Example with label width 200 and manualWidth 1280: at x = -500, resultX is 115 + 500 =
		// 615, which is below 640, so the center arrow shows. At x = -560, resultX is 675, so the
		// tooltip moves to (560 - 100 + 4) * -1 = -464 and the left arrow shows.
		if (resultX >= widthHalfSize)
		{
			// The label width is an int, so this is integer division: a width of 201 gives 100.
			midValue = m_uiLabel.width / 2;
			// mulValue puts the shifted x back on the tooltip's original side of center.
			m_container.transform.localPosition = new Vector3((calValue - midValue + FixArrowPosition) * mulValue, m_container.transform.localPosition.y, 0f);

			// With arrows disabled, the shifted position is still kept.
			if(!arrowEnabled)
				return;

			if (mulValue < 0)
			{
				m_leftArrow.SetActive(true);
			}
			else
			{
				m_rightArrow.SetActive(true);
			}

		}
		else
		{
			if(!arrowEnabled)
				return;

			m_centerArrow.SetActive(true);
		}
		

	}

	public void OnButtonClick()
	{
		// Fades out with zero duration. TopGoodsBar uses this to dismiss its tooltip.
		fadeOutEffect(0f);
	}


}
#endregion

#region TopGoodsBar
/// <summary>
/// A top HUD bar showing title, currencies, tickets, and mail and chat badges. Its labels are
/// driven by polling in Update, and its buttons by NGUI event callbacks.
/// </summary>
public class TopGoodsBar : MonoBehaviour
{
    /// <summary>
    /// Offsets added to the tooltip position computed in ToolTipCreater.
    /// </summary>
    private const float ToolTipXPosFix = -90f;
    private const float ToolTipYPosFix = -120f;

    #region Display
    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private UILabel m_ticketLabel;
    [SerializeField] private UILabel m_honorLabel;
    [SerializeField] private UILabel m_goldLabel;
    [SerializeField] private UILabel m_gemLabel;
    [SerializeField] private UILabel m_ticketTimer;
    [SerializeField] private UILabel m_guildPointLabel;
	[SerializeField] private UILabel m_guildGoldLabel;
	[SerializeField] private UILabel m_akkadLabel;
	[SerializeField] private UIProgressBar m_ticketTimeProgressBar;
	#endregion

	#region Buttons
	[SerializeField] private UIButton m_exitButton;
    [SerializeField] private UIButton m_ticketButton;
    [SerializeField] private UIButton m_goldButton;
    [SerializeField] private UIButton m_gemButton;

    [Header("Shop")]
    [SerializeField] private UIButton m_ticketShopButton;
    [SerializeField] private UIButton m_goldShopButton;
    [SerializeField] private UIButton m_gemShopButton;

    [Header("Dialogs")]
    [SerializeField] private UIButton m_mailButton;
    [SerializeField] private UIButton m_chatButton;
    [SerializeField] private GameObject m_mailNewBadge;
    [SerializeField] private GameObject m_chatNewBadge;
    #endregion 
    #region Fight mode
    private System.Action OnExit;
    protected System.Action<int> GoShop;
    public System.Action<int> TicketCountChange;
    #endregion

    #region close event
    private System.Action OnCloseMailBox;
    #endregion
    #region manager
    private InventoryManager m_inventoryManager;
    private Assets.Script.Engine.TicketManager m_ticketManager;
    private GuildManager m_guildManager;
    #endregion

    /// <summary>
    /// The cached values start at -1, so the first Update finds a difference and fills each label.
    /// </summary>
    private long m_gold = -1;
    private long m_gem = -1;
    private int m_currentHonor = -1;
    private int m_currentAkkad = -1;
    private int m_ticketCount = -1;
    private int m_currentGuildPoint = -1;
    private int m_currentGuildGold = -1;

    // Time : [00][:]00[:]00
    private float m_refreshTime = 0;
    /// <summary>
    /// Holds the enum default until ShowTicketCount stores a type, and Update's ticket branch
    /// follows it.
    /// </summary>
    private ServerLibrary.Packets.TicketType m_ticketType;
    
    [SpaceAttribute]
    #region current Honor
	[SerializeField] private GameObject m_guildPointGameObject;
	[SerializeField] private GameObject m_guildGoldGameObject;
	[SerializeField] private GameObject m_honorGameObject;
	#endregion
	#region TicketManager
	[SpaceAttribute]
	[SerializeField] private GameObject m_akkadGameObject;
	#endregion
	#region TicketManager
	[SerializeField] private GameObject m_challengeModeTicket;
	[SerializeField] private UILabel m_ticketCountLabel;
	[SerializeField] private UILabel m_ticketTimerLabel;
	[SerializeField] private UIProgressBar m_timeProgressBar;
	#endregion
	#region ShopTabNumber
	/// <summary>
	/// 초기 상점을 열었을 때 탭 포커스가 잡히는 숫자 [Enum으로 치환했음, ENUM 에 해당 값]
	/// </summary>
	[SerializeField] private int TicketTabNumber;
    /// <summary>
    /// These tab numbers are passed unchanged to GoShop by the three shop buttons.
    /// </summary>
    [SerializeField] private int GoldTabTabNumber;
    [SerializeField] private int GemTabTabNumber;
	#endregion

	/// <summary>
	/// The tooltip from the most recent press. Each new press replaces this reference, and
	/// DestroyTooltip fades only the one held here.
	/// </summary>
	private TooltipRenderer m_toolTipRenderer;
	/// <summary>
	/// The last mail total seen by Update. It starts at 0, so a total of 0 does not trigger a
	/// refresh there.
	/// </summary>
	private int m_mailBoxNewItemCount;

	#region EventBadge
	[SerializeField] private EventBadge m_eventBadge;
	#endregion
	#region TicketContainerPosition
	[SerializeField] private GameObject m_tickerContainer;
	[SerializeField] private GameObject m_tickerContainerAll;

	/// <summary>
	/// The "All" pair serves the PvP/Pass container and the plain pair serves the PvE container. In
	/// each pair, 1 is the right-aligned x and 2 the centered x.
	/// </summary>
	[SerializeField] private float m_tickerContainer1X;
	[SerializeField] private float m_tickerContainer2X;
	[SerializeField] private float m_tickerContainerAll1X;
	[SerializeField] private float m_tickerContainerAll2X;
	#endregion

	#region OnbjectPool Handling
	/// <summary>
	/// 자신의 UI depth 를 가리키는 값
	/// </summary>
	public int ParentDepth { get; set; }
	#endregion

	#region Mono
	void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled bar from reacting to
        // new-chat events, so the two must stay paired.
        Assets.Script.Engine.Engine.Instance.ChatManager.OnNewChat += SetNewChatBadge;
    }

    void OnDisable()
    {
        Assets.Script.Engine.Engine.Instance.ChatManager.OnNewChat -= SetNewChatBadge;
    }
	#endregion

    /// <summary>
    /// Shop buttons pass their serialized tab number to GoShop, the mail button opens the mailbox
    /// with OnCloseMailBox, and the chat button toggles the chat window.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_ticketShopButton.gameObject)
        {
            if(GoShop != null)
            {
                GoShop(TicketTabNumber);
            }
		}
        else if (target == m_goldShopButton.gameObject)
        {
            if (GoShop != null)
            {
                GoShop(GoldTabTabNumber);
            }
        }
        else if (target == m_gemShopButton.gameObject)
        {
            if (GoShop != null)
            {
                GoShop(GemTabTabNumber);
            }
        }
        else if (target == m_mailButton.gameObject)
        {
            MailBoxAction mailAct = Engine.Instance.ContentsLogicManager.Get<MailBoxAction>();
            mailAct.Show(0, OnCloseMailBox);
		}
        else if (target == m_chatButton.gameObject)
        {
            ChatDialog chatDlg = Engine.Instance.UIContainer.GetChatDialog;
            if(chatDlg != null)
            {
                // The window is toggled first, so the following read of WindowActivate gives the
                // new state and the model collider matches it.
                chatDlg.ChatWindowState(!chatDlg.WindowActivate);
                chatDlg.OnEnableModelCollider(chatDlg.WindowActivate);
            }
        }

		// Checked on its own, with a null guard, because m_exitButton may be unassigned, while the
		// other buttons are dereferenced directly.
		if (m_exitButton != null && target == m_exitButton.gameObject && OnExit != null)
        {
            OnExit();
        }

		// Every click on the bar, whatever its target, dismisses the current tooltip.
		DestroyTooltip();
	}

    /// <summary>
    /// A press on a goods button or point object opens a tooltip. OnButtonRelease does nothing, so
    /// the tooltip stays until its own fade or the next click.
    /// </summary>
    public void OnButtonPress(GameObject target)
    {
		if (target == m_ticketButton.gameObject)
		{
			ToolTipCreater(target, (int)TopGoodsBarButtonIndex.Ticket);
		}
		else if (target == m_goldButton.gameObject)
		{
			ToolTipCreater(target, (int)TopGoodsBarButtonIndex.Gold);
		}
		else if (target == m_gemButton.gameObject)
		{
			ToolTipCreater(target, (int)TopGoodsBarButtonIndex.Gem);
		}
		else if (target == m_honorGameObject)
		{
			ToolTipCreater(target, (int)TopGoodsBarButtonIndex.Honor);
		}
		else if (target == m_guildPointGameObject)
		{
			ToolTipCreater(target, (int)TopGoodsBarButtonIndex.GuildPoint);
		}
		else if (target == m_guildGoldGameObject)
		{
			ToolTipCreater(target, (int)TopGoodsBarButtonIndex.GuildGold);
		}
        else if(target == m_akkadGameObject)
        {
            ToolTipCreater(target, (int)TopGoodsBarButtonIndex.AkkadKey);
        }
	}

    public void OnButtonRelease(GameObject target)
    {
		
    }

	#region DestroyToolTip
	/// <summary>
	/// 툴팁을 삭제한다.
	/// </summary>
	private void DestroyTooltip()
	{
		if (null == m_toolTipRenderer)
			return;

		m_toolTipRenderer.OnButtonClick();
	}
	#endregion

	#region ToolTipCreater
	/// <summary>
	/// 버틍을 누르고 있으면 툴팁을 붙여준다, 계정재화 재화의 설명을 붙여준다,
	/// </summary>
	/// <param name="target"></param>
	private void ToolTipCreater(GameObject target, int buttonIndex)
	{
		// Scales the world x by the camera's height-to-width ratio. For example, at 1920x1080 a
		// world x of 0.8 becomes 0.45.
		float x = target.transform.position.x * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);
		int halfX = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2;
		string desc;
		// Each index selects a DialogTable entry by id. AkkadKey, and any index not listed, falls
		// to the final else.
		if ((int)TopGoodsBarButtonIndex.Ticket == buttonIndex)
		{
			desc = Assets.Script.Engine.DialogTable.Get(2902).Desc;
		}
		else if((int)TopGoodsBarButtonIndex.Gold == buttonIndex)
		{
			desc = Assets.Script.Engine.DialogTable.Get(2903).Desc;
		}
		else if((int)TopGoodsBarButtonIndex.Gem == buttonIndex)
		{
			desc = Assets.Script.Engine.DialogTable.Get(2904).Desc;
		}
		else if ((int)TopGoodsBarButtonIndex.Honor == buttonIndex)
		{
			desc = Assets.Script.Engine.DialogTable.Get(2901).Desc;
		}
		else if ((int)TopGoodsBarButtonIndex.GuildPoint == buttonIndex)
		{
			desc = Assets.Script.Engine.DialogTable.Get(2906).Desc;
		}
		else if ((int)TopGoodsBarButtonIndex.GuildGold == buttonIndex)
		{
			desc = Assets.Script.Engine.DialogTable.Get(2907).Desc;
		}
		else
		{
			desc = Assets.Script.Engine.DialogTable.Get(2908).Desc;
		}

        // activeHeight / 2 is integer division. For example, 720 gives 360, and 360 - 120 = 240.
        float y = (Engine.Instance.UIRoot.GetComponent<UIRoot>().activeHeight / 2) + ToolTipYPosFix;

		//Tooltip을 생성한다.
		UIContainer uiContainer = Engine.Instance.UIContainer;
		// Continuing the example with a halfX of 640: (0.45 * 640) - 90 = 198, truncated to int.
		// The tooltip opens with no arrow, no modal and a 2 second interpolation time.
		m_toolTipRenderer = uiContainer.CreateTooltipRenderer(desc, (int)((x * halfX) + ToolTipXPosFix), (int)y, false, false, 2f);
	}
	#endregion



	#region SetTicketContainerPosition
	/// <summary>
	/// Pvp, Pass 용 [} 만 보여주고 정보는 스프라이트로만 보여줌 오른쪽 정렬을 해준다.
	/// </summary>
	/// <param name="container"></param>
	/// <param name="chkCenter"></param>
	private void SetTicketContainerPosition(GameObject container, UILabel ticketLabel, bool chkCenter, bool AllChk = true)
	{

		// AllChk selects the PvP/Pass positions, otherwise the PvE ones. chkCenter selects the
		// centered x with a Center pivot, otherwise the right x with a Right pivot. Only x
		// changes; y and z are kept.
		if (AllChk)
		{
			if (chkCenter)
			{
				container.transform.localPosition = new Vector3(m_tickerContainerAll2X, container.transform.localPosition.y, container.transform.localPosition.z);
				ticketLabel.pivot = (UIWidget.Pivot.Center);

			}
			else
			{
				container.transform.localPosition = new Vector3(m_tickerContainerAll1X, container.transform.localPosition.y, container.transform.localPosition.z);
				ticketLabel.pivot = (UIWidget.Pivot.Right);
			}
		}
		else
		{
			//pve container 용
			if (chkCenter)
			{
				container.transform.localPosition = new Vector3(m_tickerContainer2X, container.transform.localPosition.y, container.transform.localPosition.z);
				ticketLabel.pivot = (UIWidget.Pivot.Center);

			}
			else
			{
				container.transform.localPosition = new Vector3(m_tickerContainer1X, container.transform.localPosition.y, container.transform.localPosition.z);
				ticketLabel.pivot = (UIWidget.Pivot.Right);
			}
		}
	}
	#endregion
	#region ShowDailyMissionCount
	/// <summary>
	/// dailyMission 에서만 사용하는 펑션 [챌린지 던전용 티켓 보이게]
	/// </summary>
	/// <param name="now"></param>
	/// <param name="maxCount"></param>
	public void ShowDailyMissionCount(int now, int maxCount, bool showHonor = true)
	{
		// Hides the ticket button, optionally shows honor, strips both UIButtonIdentifier
		// components, and shows the challenge ticket instead.
		m_honorGameObject.gameObject.SetActive(showHonor);
        m_ticketButton.gameObject.SetActive(false);
		Destroy(m_honorGameObject.gameObject.GetComponent<UIButtonIdentifier>());
		Destroy(m_ticketButton.gameObject.GetComponent<UIButtonIdentifier>());
        m_challengeModeTicket.SetActive(true);
		m_ticketCountLabel.text = now + "/" + maxCount;
		// For example, now 3 and maxCount 5 give "3/5" and 0.6. When m_ticketType is not PvE,
		// Update also writes this label and bar whenever the ticket count it reads changes.
		m_timeProgressBar.value = ((float)now/(float)maxCount);

        }
        #endregion
        #region ShowTicketCount
        /// <summary>
        /// 생성 모드에서 입장제한 정보 가져오기 type 세팅
        /// </summary>
        /// <param name="type"></param>
        /// <param name="showHonor"></param>
	public void ShowTicketCount(ServerLibrary.Packets.TicketType type, bool showHonor = false)
	{
		// 명예는 보여주지 말자.
		m_honorGameObject.gameObject.SetActive(showHonor);
        m_ticketButton.gameObject.SetActive(false);

		// The honor identifier is removed only when honor is hidden; the ticket button's
		// identifier is always removed.
		if (!showHonor)
		{
			Destroy(m_honorGameObject.gameObject.GetComponent<UIButtonIdentifier>());
		}

		Destroy(m_ticketButton.gameObject.GetComponent<UIButtonIdentifier>());
        m_challengeModeTicket.SetActive(true);

		// From here on, Update's ticket branch and its max count follow this type.
		m_ticketType = type;


        #endregion
    }

    #region SetData
    public void SetData(string title, System.Action onExit, System.Action<int> goShop, System.Action onCloseMailBox = null, 
                        TopGoodsBarType displayType = TopGoodsBarType.NormalType)
    {
        // Stores the callbacks, hides the shop buttons when goShop is null, refreshes the mail and
        // chat badges, and picks which point object shows.
        m_titleLabel.text = title;
        OnExit = onExit;
        GoShop = goShop;

        OnCloseMailBox = onCloseMailBox;

        //이벤트가 등록 안되어있으면 false로 만들어버림.
        if(goShop == null)
        {
            // SetData never turns the shop buttons back on; SetActive or SetButtonState has to do
            // that.
            SetActiveShopButton(false);
        }



        InitNewBadge();

        SetPointBadge(displayType);
    }

    /// <summary>
    /// 혼돈의 기사단 때문에 명칭을 바꿔서 보여져야 할 필요가 있어서 추가.
    /// </summary>
    private void SetPointBadge(TopGoodsBarType type)
    {
        // For a given type, at most one of the three optional objects and the honor object is
        // active. Honor shows only for NormalType and is not null-checked.
        if(m_akkadGameObject != null)
            m_akkadGameObject.SetActive(type == TopGoodsBarType.AkkadType);
        if(m_guildPointGameObject != null)
            m_guildPointGameObject.SetActive(type == TopGoodsBarType.GuildType);
        if(m_guildGoldGameObject != null)
            m_guildGoldGameObject.SetActive(type == TopGoodsBarType.GuildAgitType);

        m_honorGameObject.SetActive(type == TopGoodsBarType.NormalType);
    }

	/// <summary>
	/// 이벤트 배지를 생성한다.
	/// </summary>
	/// <param name="evetType"></param>
	public void InitTicketEventBadge(params ServerEventType[] evetType)
	{
		//이벤트 배지가 없으면 
		if (m_eventBadge == null)
			return;

		// An empty params call still activates the badge, with an empty type array.
		m_eventBadge.gameObject.SetActive(true);
		m_eventBadge.serverEventType = evetType;
		m_eventBadge.enabled = (true);
	}


    /// <summary>
    /// The mail badge is set from the current total. The chat loop tests the flags 1 &lt;&lt; i for
    /// as many values as ChatType has names, for example 1, 2 and 4 for three names, and stops at
    /// the first type with new chat.
    /// </summary>
    private void InitNewBadge()
    {
        //  Mail
        SetNewMailCount();

        //  Chat
        for(int i = 0; i < System.Enum.GetNames(typeof(Assets.Script.Engine.ChatType)).Length; ++i)
        {
            if (Assets.Script.Engine.Engine.Instance.ChatManager.HasNewChat((Assets.Script.Engine.ChatType)(1 << i)))
            {
                SetNewChatBadge(true);
                return;
            }
        }
        SetNewChatBadge(false);
    }

    /// <summary>
    /// The title, guild, akkad and challenge ticket objects are left as they are.
    /// </summary>
    public void SetActive(bool state)
    {
        m_ticketButton.gameObject.SetActive (state);
        m_goldButton.gameObject.SetActive(state);
        m_gemButton.gameObject.SetActive(state);

        m_ticketShopButton.gameObject.SetActive(state);
        m_goldShopButton.gameObject.SetActive(state);
        m_gemShopButton.gameObject.SetActive(state);

		m_honorGameObject.gameObject.SetActive(state);

        m_mailButton.gameObject.SetActive(state);
        m_chatButton.gameObject.SetActive(state);
    }

    public void SetButtonState(bool state)
    {
        m_ticketShopButton.gameObject.SetActive(state);
        m_goldShopButton.gameObject.SetActive(state);
        m_gemShopButton.gameObject.SetActive(state);
    }

    private void SetActiveShopButton(bool val)
    {
        // Covers the same three buttons as the public SetButtonState.
        m_ticketShopButton.gameObject.SetActive(val);
        m_goldShopButton.gameObject.SetActive(val);
        m_gemShopButton.gameObject.SetActive(val);        
    }

    public void SetEnableMailBox(bool bEnable)
    {
        if (m_mailButton != null)
        {
            // The mail badge also requires the button to be enabled, but SetNewMailCount only
            // applies this on its next run.
            m_mailButton.isEnabled = bEnable;
        }
    }

    /// <summary>
    /// Unlike SetPointBadge, this shows both guild objects together.
    /// </summary>
    public void SetGuildPointAndGuildGold()
    {
        m_honorGameObject.SetActive(false);
        m_ticketButton.gameObject.SetActive(false);

        if (m_guildPointGameObject != null)
        {
            m_guildPointGameObject.SetActive(true);
        }

        if (m_guildGoldGameObject != null)
        {
            m_guildGoldGameObject.SetActive(true);
        }
    }

    public void SetActiveGuildPoint(bool isActive)
    {
        // Each of these three setters shows honor opposite to its own object, so turning two of
        // them on still leaves honor hidden.
        m_honorGameObject.SetActive(!isActive);

        if (m_guildPointGameObject != null)
        {
            m_guildPointGameObject.SetActive(isActive);
        }
    }

    public void SetActiveGuildGold(bool isActive)
    {
        m_honorGameObject.gameObject.SetActive(!isActive);

        if (m_guildGoldGameObject != null)
        {
            m_guildGoldGameObject.SetActive(isActive);
        }
    }

    public void SetActiveAkkad(bool isActive)
    {
        m_honorGameObject.SetActive(!isActive);

        if(m_akkadGameObject != null)
        {
            m_akkadGameObject.SetActive(isActive);
        }
    }

    public void SetData(string title)
    {
        m_titleLabel.text = title;
    }

    public void CloseGoShop()
    {
        // With the callback cleared, the shop buttons do nothing even if they are shown again
        // later.
        GoShop = null;
        SetActiveShopButton(false);
    }
    #endregion

    protected virtual void Update()
    {
        //null 체크
        if (null == m_guildManager)
        {
            // The managers are fetched lazily. Each null check repeats every frame until the
            // engine returns a value.
            m_guildManager = Assets.Script.Engine.Engine.Instance.GuildManager;
        }

        //null 체크
        if (null == m_inventoryManager)
        {
            m_inventoryManager = Assets.Script.Engine.Engine.Instance.InventoryManager;
        }

		//null체크
		if (null == m_ticketManager)
		{
			m_ticketManager = Assets.Script.Engine.Engine.Instance.TicketManager;
		}



		//계정재화 분기
		if (m_inventoryManager.CurrentGold.RawValue != m_gold)
        {
            m_gold = m_inventoryManager.CurrentGold.RawValue;
            // The "##,###" format turns 0 into an empty string, so zero is written explicitly.
            // 1234567 becomes "1,234,567", with the separator depending on culture.
            m_goldLabel.text = (m_gold != 0) ? m_gold.ToString("##,###") : "0";
        }

        if (m_inventoryManager.CurrentGem.RawValue != m_gem)
        {
            m_gem = m_inventoryManager.CurrentGem.RawValue;
            m_gemLabel.text = (m_gem != 0) ? m_gem.ToString("##,###") : "0";
        }

		if(m_inventoryManager.CurrentHonor != m_currentHonor)
		{
			m_currentHonor = m_inventoryManager.CurrentHonor;
			m_honorLabel.text = (m_currentHonor != 0) ? m_currentHonor.ToString("##,###") : "0";
		}

		if(m_inventoryManager.CurrentAkkad != m_currentAkkad)
		{
			// The cache is updated only when the label exists. Without the label, the comparison
			// stays unequal every frame and nothing is written.
			if (null != m_akkadLabel)
			{
				m_currentAkkad = m_inventoryManager.CurrentAkkad;
				m_akkadLabel.text = (m_currentAkkad != 0) ? m_currentAkkad.ToString("##,###") : "0";
			}
        }

        // 길드 포인트
        if(m_guildManager.MyGuildPoint != m_currentGuildPoint)
        {
            // The point value is cached when either the label or the object exists, but it is
            // written only to the label.
            if(m_guildPointLabel != null || m_guildPointGameObject != null)
            {
                m_currentGuildPoint = m_guildManager.MyGuildPoint;

                if (m_guildPointLabel != null)
                {
                    m_guildPointLabel.text = (m_currentGuildPoint != 0) ? m_guildManager.MyGuildPoint.ToString("##,###") : "0";
                }
            }
        }

        // 길드 금고
        if(m_guildManager.MyGuildGold != m_currentGuildGold)
        {
            if(m_guildGoldLabel != null)
            {
                m_currentGuildGold = m_guildManager.MyGuildGold;
                m_guildGoldLabel.text  = (m_currentGuildGold!= 0) ? m_guildManager.MyGuildGold.ToString("##,###") : "0";
            }
        }

        //PvP, PVE ,Pass Ticket 을 보여준다.
        int TICKET_TYPE_MAX_COUNT = Assets.Script.Engine.TicketManager.TicketTypeMaxCount(m_ticketType);

        //PVE 만 시간 연산이 존재함.
        if (m_ticketType == ServerLibrary.Packets.TicketType.PvE)
        {
            // PvE reads counts, limits and remaining time from the UserTicketType overloads
            // instead of TicketType.
            ServerLibrary.Packets.UserTicketType type = ServerLibrary.Packets.UserTicketType.PVE;
			TICKET_TYPE_MAX_COUNT = Assets.Script.Engine.TicketManager.UserTicketTypeMaxCount(type);

			int currentTicketCountPve = m_ticketManager.GetUserTicketCount(type);

			//처음 입장 했을 때 강제로 갱신한다.
			if (m_ticketCount != currentTicketCountPve || 0 == m_ticketCount)
			{
				// The 0 == m_ticketCount condition makes a zero count rewrite the label every
				// frame, not only on entry.
				m_ticketCount = currentTicketCountPve;				
				m_ticketLabel.text = m_ticketCount + "/" + TICKET_TYPE_MAX_COUNT;
				m_ticketTimeProgressBar.value = ((float)m_ticketCount / (float)TICKET_TYPE_MAX_COUNT);

				//우측으로 정렬을 맞춰준다.
				SetTicketContainerPosition(m_tickerContainer, m_ticketLabel, false, false);

				//초기화된 상태에는 위치를 초기위치로 맞춰서 시간을 Normal 시킨다
				if (currentTicketCountPve >= TICKET_TYPE_MAX_COUNT)
				{
					//중앙 정렬 맞추고 티켓시간을 출력해준다.
					SetTicketContainerPosition(m_tickerContainer, m_ticketLabel, true, false);
					// The container is right-aligned first. A full count then re-centers it and
					// clears the timer, leaving only the count.
					m_ticketTimer.text = string.Empty;
				}					

			}

			// The timer runs whenever the count is not exactly the max, including counts above it.
			if (currentTicketCountPve != TICKET_TYPE_MAX_COUNT)
			{
				//시간 감소 변수
				m_refreshTime -= Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;
				if (m_refreshTime <= 0)
				{
					// Refreshes once per second of unscaled time, independent of the time scale;
					// at 60 fps that is about every 60 frames.
					m_refreshTime = 1;
					// The remaining seconds are formatted with an hour field.
					m_ticketTimer.text = UIUnitConverter.SecondsToTimeIncludeHour(m_ticketManager.GetUserTicketRemainSec(type));

					//우측으로 정렬을 맞춰준다.
					SetTicketContainerPosition(m_tickerContainer, m_ticketLabel, false, false);

					//초기화된 상태에는 위치를 초기위치로 맞춰서 시간을 Normal 시킨다
					if (currentTicketCountPve >= TICKET_TYPE_MAX_COUNT)
					{
						//중앙 정렬 맞추고 티켓시간을 출력해준다.
						SetTicketContainerPosition(m_tickerContainer, m_ticketLabel, true, false);
						m_ticketTimer.text = string.Empty;
					}						

				}
			}
		}
		else
		{
			//PvP or Pass
			int currentTicketCount = m_ticketManager.GetTicketCount(m_ticketType);
			if (m_ticketCount != currentTicketCount || 0 == m_ticketCount)
			{
				m_ticketCount = currentTicketCount;

				// Also fires again on each frame the count stays 0, because of the forced rewrite.
				if(TicketCountChange != null)
				{
					TicketCountChange(m_ticketCount);
				}

                m_ticketCountLabel.text = m_ticketCount + "/" + TICKET_TYPE_MAX_COUNT;
				m_timeProgressBar.value = ((float)m_ticketCount / (float)TICKET_TYPE_MAX_COUNT);

				//우측으로 정렬을 맞춰준다.
				SetTicketContainerPosition(m_tickerContainerAll, m_ticketCountLabel, false, true);

				//초기화된 상태에는 위치를 초기위치로 맞춰서 시간을 Normal 시킨다
				if (currentTicketCount >= TICKET_TYPE_MAX_COUNT)
				{
					//중앙 정렬 맞추고 []바만 보내면 후술 시간출력 생략
					SetTicketContainerPosition(m_tickerContainerAll, m_ticketCountLabel, true, true);
					m_ticketTimerLabel.text = string.Empty;
				}
			}

			if (currentTicketCount != TICKET_TYPE_MAX_COUNT)
			{
				//시간 감소 변수
				m_refreshTime -= Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;
				if (m_refreshTime <= 0)
				{
					m_refreshTime = 1;
					// Inside this block, m_ticketCount has already been set to the current count,
					// so the full check below matches the one above.
					m_ticketTimerLabel.text = UIUnitConverter.SecondsToTimeIncludeHour(m_ticketManager.GetRemainSec(m_ticketType));

					//우측으로 정렬을 맞춰준다.
					SetTicketContainerPosition(m_tickerContainerAll, m_ticketCountLabel, false, true);

					//초기화된 상태에는 위치를 초기위치로 맞춰서 시간을 Normal 시킨다
					if (m_ticketCount >= TICKET_TYPE_MAX_COUNT)
					{
						m_ticketTimerLabel.text = string.Empty;
						//중앙 정렬 맞추고 []바만 보내면 후술 시간출력 생략
						SetTicketContainerPosition(m_tickerContainerAll, m_ticketCountLabel, true, true);
					}
				}
			}
        }

        // 우편함 업데이트
        if(Assets.Script.Engine.Engine.Instance.MailBoxManager.GetTotalMailCount() != m_mailBoxNewItemCount)
        {
            // SetNewMailCount reads the total again itself, so only the change check uses the
            // cached value.
            m_mailBoxNewItemCount = Assets.Script.Engine.Engine.Instance.MailBoxManager.GetTotalMailCount();
            SetNewMailCount();
        }
    }

    protected void SetNewMailCount()
    {
        int totalMailCount = Assets.Script.Engine.Engine.Instance.MailBoxManager.GetTotalMailCount();

        if(m_mailNewBadge != null)
        {
            // Shows the badge only when the total is nonzero and the mail button is enabled;
            // m_mailButton must be assigned.
            m_mailNewBadge.SetActive(((totalMailCount != 0) && (m_mailButton.isEnabled == true)));
        }
    }

    protected void SetNewChatBadge(bool bNew)
    {
        if (m_chatNewBadge != null)
        {
            // Also serves as the ChatManager.OnNewChat handler subscribed in OnEnable.
            m_chatNewBadge.SetActive(bNew);
        }
    }
}
#endregion
