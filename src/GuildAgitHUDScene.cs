/*
 * Drives the guild agit HUD. Awake fades the right-side menu in, builds the top goods bar and lays
 * out the top-right buttons for the platform. Start then calls Initialize to fill the mail count,
 * chat channels, character panel and NPC labels. Update polls the mail count, level, experience
 * and tax badge every frame. Top-button clicks are blocked for half a second after each accepted
 * click, and the NPC buttons open their dialogs through the UI container cached in Initialize.
 */
using System.Collections;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;
using UnityEngine;

public class GuildAgitHUDScene : HUDScene
{
	/// <summary>
	/// Always allows button events, the same as the base class default.
	/// </summary>
	public override bool IsPossibleButtonEvent
	{
		get { return true; }
	}

	[SerializeField]
	private VillageTypeTopGoodsBar m_topGoodBarPrefab;

	[SerializeField]
	private UISprite m_hideSpriteRight;

	[Header("-Anchor Top")]
	[SerializeField]
	private GameObject m_topObjectGameObject;
	[SerializeField]
	private UIButton m_mailBoxButton;
	[SerializeField]
	private UIButton m_chatButton;
	[SerializeField]
	private UIButton m_chatEventButton;
	[SerializeField]
	private UIButton m_cafeButton;

	[SerializeField]
	private UILabel m_mailBoxCount;

	[SerializeField]
	private UILabel m_agitShopLabel;
	[SerializeField]
	private UILabel m_agitTaxLabel;

	[Header("-NewBadge Top")]
	[SerializeField]
	private GameObject m_chatButtonBadge;
	[SerializeField]
	private GameObject m_newMailBadge;
	[SerializeField]
	private GameObject m_agitTaxButtonBadge;

	/// <summary>
	/// Cached in Initialize, so the NPC button handlers that use it only work after Start has run.
	/// </summary>
	UIContainer m_uiContainer;
	private VillageTypeTopGoodsBar m_topGoodBar;

	int m_nLastMailItemCount;

	/// <summary>
	/// When set, the next SetJoyStickEnabled call clears it and skips the right-menu fade once.
	/// </summary>
	bool m_prevSceneIsBattleZone;
	/// <summary>
	/// Last total mail count Update has seen; it starts at 0, so the first frame with any mail
	/// refreshes the badge.
	/// </summary>
	int m_mailBoxNewItemCount;

	public System.Action OnApplyAllTimeOption { set; get; }
	public System.Action OnVillageEnter { set; get; }
	public System.Action<ServerLibrary.Packets.TimeOptionInfo[]> OnUpdateGuildInfo { set; get; }


	[SerializeField]
	private UISprite m_creatureImage;
	[SerializeField]
	private UILabel m_creatureLevel;
	[SerializeField]
	private UILabel m_creatureName;
	[SerializeField]
	private UIProgressBar m_combatEXPGauge;
	[SerializeField]
	private UILabel m_expLabel;
	[SerializeField]
	private LevelBackground m_levelBack;
	[SerializeField]
	private UILabel m_knightageName;
	private int m_creatureLevelData;

	void Awake()
	{
		// Fades the menu in over one second; with a nonzero duration no finish callback is
		// registered.
		RightMenuVisibleMode(true, 1f);
		InitializeTopGoodsbar();

		// On iOS the cafe button is hidden and the mail box takes its 590 slot. Otherwise buttons
		// sit 70 units apart from the right: cafe 590, mail 520, chat event 450, or mail 590 and
		// chat event 520 when the cafe button is inactive.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_cafeButton.gameObject.SetActive(false);
			m_mailBoxButton.gameObject.transform.localPosition = new Vector3(590, -108f, 0f);
			m_chatEventButton.gameObject.transform.localPosition = new Vector3(520, -97f, 0f);
		}
		else
		{
			var isActiveCafeButton = m_cafeButton.gameObject.activeSelf;
			if (isActiveCafeButton)
			{
				m_cafeButton.gameObject.transform.localPosition = new Vector3(590, -108f, 0f);
				m_mailBoxButton.gameObject.transform.localPosition = new Vector3(520, -108f, 0f);
				m_chatEventButton.gameObject.transform.localPosition = new Vector3(450, -97f, 0f);
			}
			else
			{
				m_mailBoxButton.gameObject.transform.localPosition = new Vector3(590, -108f, 0f);
				m_chatEventButton.gameObject.transform.localPosition = new Vector3(520, -97f, 0f);
			}
		}
	}

	private void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		SetNewMailCount();

		m_uiContainer = Engine.Instance.UIContainer;

		InitChat();
		Engine.Instance.BetterEquipedItemManager.CheckBetterEquip();

		SetCharacterIcon(Engine.Instance.Player.ClassID);

		m_agitShopLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitShop);
		m_agitTaxLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitNPC1);
	}

	private void InitializeTopGoodsbar()
	{
		// Creates the bar only once; the field belongs to the base class, so its
		// villageTypeTopGoodsBar getter returns this instance.
		if (m_villageTypeTopGoodsBar == null)
		{
			//////////////////////////// 상단 재화바를 추가
			m_villageTypeTopGoodsBar = Instantiate(m_topGoodBarPrefab);
			// Parenting under the right hide sprite makes the bar fade together with
			// RightMenuVisibleMode.
			m_villageTypeTopGoodsBar.transform.parent = m_hideSpriteRight.transform;
			m_villageTypeTopGoodsBar.transform.localScale = Vector3.one;
			m_villageTypeTopGoodsBar.transform.localPosition = new Vector3(-640f, 0f, 0f);
		}
		
		m_villageTypeTopGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitChannel,Engine.Instance.GuildManager.GetGuildAgitChannel()), OnCreateShopDialog, villageUI, VillageTypeTopGoodsBar.SceneType.GuildAgit);
		m_villageTypeTopGoodsBar.onShowDialog = SetCommonMenuBarState;
	}

	void SetCommonMenuBarState(bool state)
	{
	}

	private void InitInventory()
	{
		Engine.Instance.UIContainer.CreateInventoryDialog(SetVisibleUI, null);
	}

	private void InitChat()
	{
		// These channels are the ones passed to the chat setup, in this order.
		ChatType[] chatTypes = { ChatType.All, ChatType.GuildAgit, ChatType.Guild, ChatType.Whisper};
        Engine.Instance.UIContainer.InitChat(chatTypes, 1.0f);
	}

	public void OnCreateShopDialog(int index)
	{
		Engine.Instance.UIContainer.CreateShopDialog(index);
	}

	public void AllButtonActiveState(bool value)
	{
		m_mailBoxButton.gameObject.SetActive(value);
		m_chatButton.gameObject.SetActive(value);
	}

	public void OnBuffUpdate(ServerLibrary.Packets.TimeOptionInfo[] info)
	{
		if (OnUpdateGuildInfo != null) OnUpdateGuildInfo(info);
	}

	public void OnUpdateNotyInfo(GuildInfoUpdateNotifyPacket packet)
	{

	}

	public void StartRepeatUpdateStoreInfos()
	{
	}

	public void RightMenuVisibleMode(bool state, float duration = 0.3f)
	{
		// Fades the right panel, the top object and the chat container to alpha 1 when shown or 0
		// when hidden, all over the same duration.
		var tweenAlpha = TweenAlpha.Begin(m_hideSpriteRight.gameObject, duration, (state) ? 1 : 0);
		TweenAlpha.Begin(m_topObjectGameObject, duration, (state) ? 1 : 0);
		OnTweenChatUI(state, duration);

		// Only an instant show registers the finish callback; NGUI then calls the named method on
		// this object by its string name.
		if (duration <= 0f && state)
		{
			tweenAlpha.eventReceiver = this.gameObject;
			tweenAlpha.callWhenFinished = "SetButtonEventState";
		}
	}

	void OnTweenChatUI(bool state, float duration = 0.1f)
	{
		if (Engine.Instance.UIContainer.ChatObjContainer != null)
		{
			TweenAlpha.Begin(Engine.Instance.UIContainer.ChatObjContainer, duration, (state) ? 1 : 0);
		}
	}

	public void SetStartMenuVisibleMode(bool isOpenerType)
	{
		float durationTime = 0.3f;
		if (isOpenerType)
		{
			// An opener-type start shows the menu instantly, which also makes RightMenuVisibleMode
			// register its finish callback.
			durationTime = 0f;
		}

		RightMenuVisibleMode(true, durationTime);
	}

	public override void SetJoyStickEnabled(bool state)
	{
		base.SetJoyStickEnabled(state);
		if (m_prevSceneIsBattleZone)
		{
			m_prevSceneIsBattleZone = false;
			return;
		}
		// The menu fades opposite to the joystick: showing the joystick hides the right menu, and
		// hiding it shows the menu again.
		RightMenuVisibleMode(!state, 0.3f);
	}

	void Update()
	{
		Engine.Instance.InventoryManager.UpdateFlag();

		//메일박스 갱신
		if (Engine.Instance.MailBoxManager.GetTotalMailCount() != m_mailBoxNewItemCount)
		{
			m_mailBoxNewItemCount = Engine.Instance.MailBoxManager.GetTotalMailCount();
			SetNewMailCount();
		}

		//창단주, 레벨 갱신
		m_creatureLevelData = Engine.Instance.PlayerInfo.Level.DisplayValue;
		m_creatureLevel.text = "Lv." + m_creatureLevelData.ToString();
		// Shows a full gauge and the max text when the raw level equals the class maximum or the
		// guardian level reaches its maximum; otherwise shows the fraction, e.g. 0.25 formatted
		// with "P" as a percentage such as 25.00 %.
		if (FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value == Engine.Instance.PlayerInfo.Level.RawValue ||
			FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value <= Engine.Instance.PlayerInfo.Level.GuardianValue)
		{
			m_combatEXPGauge.value = 1;
			m_expLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
		}
		else
		{
			float _exp = (Engine.Instance.PlayerInfo.Exp / Engine.Instance.Player.Stat.NextLevelExp);
			m_combatEXPGauge.value = _exp;
			m_expLabel.text = _exp.ToString("P");
		}

		m_agitTaxButtonBadge.gameObject.SetActive(Engine.Instance.GuildManager.GetTaxRewardState());
    }

	public void SetNewMailCount()
	{
		int mailCount = Engine.Instance.MailBoxManager.GetTotalMailCount();
		if (mailCount == 0)
		{
			// With no mail the label is made nearly invisible instead of deactivated, and its text
			// keeps the previous count.
			m_mailBoxCount.alpha = 0.001f;
		}
		else
		{
			m_mailBoxCount.alpha = 1f;
			m_mailBoxCount.text = mailCount.ToString();
		}
	}

	
	public void ShowMailBox(int nDepth)
	{
		MailBoxAction mailBoxAction = Engine.Instance.ContentsLogicManager.Get<MailBoxAction>();
		mailBoxAction.Show(nDepth);

		// Opening the mail box re-enables the buttons at once, without waiting for the half-second
		// delay.
		isButtonEnable = true;
	}

	/// <summary>
	/// Click gate shared by OnButtonClick, the delayed re-enable coroutine and ShowMailBox.
	/// </summary>
	bool isButtonEnable = true;
	IEnumerator onButtonsEnableTrue()
	{
		yield return new WaitForSeconds(0.5f);

		isButtonEnable = true;
	}

	public void OnButtonClick(GameObject target)
	{
		if (!isButtonEnable)
			return;

		// Closes the gate before handling the click; the coroutine started at the end reopens it
		// 0.5 s later, so clicks in between are ignored.
		isButtonEnable = false;

		// The cafe home call runs only in a built player, not in the editor.
		if (target == m_cafeButton.gameObject && !Application.isEditor)
		{
			SingletonMonoBehaviour<AnalyticsSingleton>.Instance.ExecuteNcSdkHome();
		}
		else if (target == m_chatButton.gameObject)
		{
		}
		else if (target == m_mailBoxButton.gameObject)
		{
			ShowMailBox(0);
		}

		StartCoroutine(onButtonsEnableTrue());
	}


	public void OnGuildAgitShopNpcButton()
	{
		m_uiContainer.CreateGuildAgitShopDialog();
	}

	public void OnTaxRewardNpcButton()
	{
		m_uiContainer.CreateGuildAgitTaxRewardDialog();
	}

	public void OnGuildBuffNpcButton()
	{
		m_uiContainer.CreateGuildAgitBuffSelectDialog(OnBuffUpdate);
	}

	public void OnComebackVillageButton()
	{
		if(LocalDataContainer.IsVillageState)
			Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
		else
			Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
	}

	public void SetCharacterIcon(int classID)
	{
		string path = string.Empty;
		// Class IDs 0 to 4 each map to their own sprite; any other value, including negatives,
		// uses the 05 sprite.
		if (classID == 0)
		{
			path = "Small_Guardian_00";
		}
		else if (classID == 1)
		{
			path = "Small_Guardian_01";
		}
		else if (classID == 2)
		{
			path = "Small_Guardian_02";
		}
        else if (classID == 3)
        {
            path = "Small_Guardian_03";
        }
        else if (classID == 4)
        {
            path = "Small_Guardian_04";
        }
        else
        {
            path = "Small_Guardian_05";
        }
		m_creatureImage.spriteName = path;
		m_combatEXPGauge.value = Engine.Instance.Player.Stat.Exp / Engine.Instance.Player.Stat.NextLevelExp;

		m_creatureName.text = Engine.Instance.PlayerInfo.CreatureName;
		m_knightageName.text = Engine.Instance.PlayerInfo.UserName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage);

		// A bottom gradient in gray marks a normal level and yellow marks a guardian level; the
		// level background gets the same data in both cases.
		if (false == Engine.Instance.PlayerInfo.Level.IsGuardianLevel())
		{
			m_creatureLevel.gradientBottom = Color.gray;
			m_levelBack.SetData(Engine.Instance.PlayerInfo.Level);
		}
		else
		{
			m_creatureLevel.gradientBottom = Color.yellow;
			m_levelBack.SetData(Engine.Instance.PlayerInfo.Level);
		}
	}
}
