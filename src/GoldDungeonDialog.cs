/*
 * Shows the gold dungeon entry dialog for one chosen weekday level and starts that stage when the
 * player taps the start button. Awake builds the start button's particle effect and fills the
 * fixed labels. SetData must run next: it loads the level's info from DayOfWeekTable and MapTable,
 * works out the remaining entries, and fills every panel from that shared info. The start button
 * is enabled only while entries remain. SetData also registers a level-load hook that plays the
 * ticket animation, and OnDisable clears it.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using System;
using System.Linq;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class GoldDungeonDialog : DialogComponent 
{
    public TopGoodsBar topGoodsBarPrefab;

    public StageBlessSelector stageBlessSelector;

    public UILabel titleLabel;
    public UILabel subTitleLabel;
    public UILabel descLabel;
    public UILabel stageBlessLabel;
    public UILabel selectStageBlessLabel;
    public UIButton helpButton;

    public UITextureLoaderFromAssetBundle backgroundTexture;
    public UITextureLoaderFromAssetBundle dungeonDisplayTexture;

    [Header("선택한 난이도 정보")]
    public UILabel selectLevelLabel;
    public UILabel levelLabel;
    public UILabel recommandValueLabel;
    public UILabel ticketCountLabel;
    public UITextureLoaderFromAssetBundle levelIcon;

    [Header("입장 버튼")]
    public UIButton startButton;
    public UILabel startLabel;
    public UILabel neededTicketLabel;

    public GameObject useTicketAniObject;
    public UILabel useTicketAniCountLabel;

    public UIParticleSystem startButtonParticleEffect;

    [Header("완료 보상")]
    public UILabel completeRewardLabel;
    public UITextureLoaderFromAssetBundle rewardIconSprite;
    public UILabel rewardDesc;

    /// <summary>
    /// Only shown as text ("x" + count, so 1 gives "x1"); nothing here subtracts it from the
    /// remaining entries.
    /// </summary>
    public int needTicketCount = 1;

    private TopGoodsBar m_topGoodsBar;

    private UIParticleSystem m_buttonParticleEffect;

    /// <summary>
    /// Stays 0 unless SetData gets a ticket count other than -1, and then the start button is
    /// disabled.
    /// </summary>
    private int m_remainTicketCount;

    private DayOfWeekInfo m_dayOfWeekInfo;

    private Action<int> onShopCreate;

    /// <summary>
    /// Supplied by SetData and called by StartStage, so a start click before SetData has nothing to
    /// call.
    /// </summary>
    private CreateRoomDialog.StartAction startActionEvent;

    protected override void Awake()
    {
        base.Awake();
        // Must come before SetData, because SetStartButtonState shows or hides this effect.
        InstantiatebuttonEffect();
        InitUIDate();
    }

    protected override void OnDisable()
    {
        // Drops the level-load hook that SetData registered, so a later level load does not run
        // StartTicketButtonAni on this closed dialog.
        Engine.Instance.OnLoadLevelSuccessd = null;
        base.OnDisable();
    }

    /// <summary>
    /// 버튼 뒤에 깔리는 입자 효과를 생성합니다.
    /// </summary>
    private void InstantiatebuttonEffect()
    {
        // Guards against a second Awake creating a duplicate effect.
        if (m_buttonParticleEffect != null) return;

        m_buttonParticleEffect = Instantiate(startButtonParticleEffect);
        m_buttonParticleEffect.transform.parent = startButton.transform;
        m_buttonParticleEffect.transform.localPosition = Vector3.zero;
        m_buttonParticleEffect.transform.localScale = Vector3.one;

        // Draws the effect 100 depth units above the button's first child sprite, e.g. sprite
        // depth 5 gives effect depth 105.
        m_buttonParticleEffect.depth = startButton.GetComponentInChildren<UISprite>().depth + 100;
    }

    private void InitUIDate()
    {
        // titleLabel gets the generic gold dungeon name here; SetDungeonInfo later replaces it
        // with the map name.
        backgroundTexture.SetTextureName("challenge_back_00");
        dungeonDisplayTexture.SetTextureName(UIUnitConverter.GetDayDungeonMapTextureString(WeekdayType.Everyday));
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GoldDungeon);
        selectLevelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectedDayDungeonLevel);
        stageBlessLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BlessBuffItem); 
        selectStageBlessLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectBlessBuffItems); 
        completeRewardLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonReward);
        startLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Join);
        neededTicketLabel.text = "x" + needTicketCount;
    }

    public void SetData(CreateRoomDialog.StartAction onStart, Action<int> onShop, WeekdayType dayType, int level, int ticketCount)
    {
        startActionEvent = onStart;
        onShopCreate = onShop;
        
        m_dayOfWeekInfo = DayOfWeekTable.GetInfo(dayType, level);

        // The top bar must exist before SetRemainTicketCount, which writes the count into it.
        SetTopGoodsBar();
        // A count of -1 skips the update and keeps the previous remaining count.
        if (ticketCount != -1) SetRemainTicketCount(ticketCount);

        var mapInfo = MapTable.Get(new MapID(m_dayOfWeekInfo.MapId));
        stageBlessSelector.Setup(new StageBlessKey(mapInfo.CombatType, mapInfo.BlessCondition), null, false);

        // Runs after the remaining count is set, because the enabled state depends on it.
        SetStartButtonState();
        SetDungeonInfo();
        SetRewardInfo();
        SetLevelInfo();
        SetRecommendData(mapInfo);

        // The hook lives on the shared Engine instance, so assigning it replaces any earlier
        // handler.
        Engine.Instance.OnLoadLevelSuccessd = StartTicketButtonAni;
    }

    /// <summary>
    /// 인벤토리, 캐쉬, 상점 등 상단 바
    /// </summary>
    private void SetTopGoodsBar()
    {
        if (topGoodsBarPrefab == null) return;

        // DestroyDialog becomes the bar's close action and onShopCreate its shop action, so the
        // assignment in SetData must come first.
        m_topGoodsBar = Instantiate(topGoodsBarPrefab) as TopGoodsBar;
        m_topGoodsBar.transform.parent = transform;
        m_topGoodsBar.transform.localScale = Vector3.one;
        m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GoldDungeon),
                                                          DestroyDialog, onShopCreate, null, TopGoodsBarType.NormalType);
        m_topGoodsBar.InitTicketEventBadge(new ServerEventType[] { ServerEventType.Gold_Dungeon });
    }

    /// <summary>
    /// 잔여 횟수 셋팅
    /// </summary>
    /// <param name="usingTicketCount"></param>
    private void SetRemainTicketCount(int usingTicketCount)
    {
        int maxTicketCount = GetMaxTicketCount();

        // Clamps at zero: if the maximum is 3, using 1 leaves 2 and using 5 leaves 0.
        m_remainTicketCount = (maxTicketCount - usingTicketCount) < 0 ? 0 : (maxTicketCount - usingTicketCount);

        m_topGoodsBar.ShowDailyMissionCount(m_remainTicketCount, maxTicketCount, false);
        ticketCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonTicketCount, m_remainTicketCount, maxTicketCount);
    }

    /// <summary>
    /// 최대 입장 가능 횟수
    /// </summary>
    /// <returns></returns>
    private int GetMaxTicketCount()
    {
        // The base daily maximum comes from the formula table. Only the first active gold dungeon
        // event adds its value, so a base of 3 plus an event value of 2 gives 5.
        int maxTicketCount = FormulaTable.Get(FormulaDataTitle.Max_Everyday_Dungeon_PlayCount).Value;

        var eventInfo = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Gold_Dungeon);
        if (eventInfo.Length > 0)
            maxTicketCount += eventInfo[0].m_eventInfo.Value;

        return maxTicketCount;
    }

    /// <summary>
    /// 던전 정보
    /// </summary>
    private void SetDungeonInfo()
    {
        titleLabel.text = m_dayOfWeekInfo.MapName;
        subTitleLabel.text = m_dayOfWeekInfo.PossibleDay;
        descLabel.text = m_dayOfWeekInfo.MapDesc;
    }

    /// <summary>
    /// 레벨 정보
    /// </summary>
    private void SetLevelInfo()
    {
        levelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonLevel, m_dayOfWeekInfo.Level);
        levelIcon.SetTextureName(m_dayOfWeekInfo.GradeIconURL);
    }

    /// <summary>
    /// 보상 정보
    /// </summary>
    private void SetRewardInfo()
    {
        rewardIconSprite.SetTextureName(m_dayOfWeekInfo.RewardIcon);
        rewardDesc.text = m_dayOfWeekInfo.RewardDesc;
    }

    /// <summary>
    /// 추천 스펙
    /// </summary>
    /// <param name="info"></param>
    private void SetRecommendData(MapTable.MapInfo info)
    {
        // Compares the player's total offence and defence with the map's recommended values, and
        // each number is wrapped in its own colour tag that "[-]" closes.
        string offColor = CheakColorString(Engine.Instance.Player.Stat.TotalOffence.Int, info.RecommendInfo.RecommendOffence);
        string defColor = CheakColorString(Engine.Instance.Player.Stat.TotalDefence.Int, info.RecommendInfo.RecommendDeffence);

        recommandValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonRecommendValue, (offColor + info.RecommendInfo.RecommendOffence + "[-]"), (defColor + info.RecommendInfo.RecommendDeffence + "[-]"));
    }

    /// <summary>
    /// 입장 버튼 활성화 설정 
    /// </summary>
    private void SetStartButtonState()
    {
        startButton.isEnabled = m_remainTicketCount > 0;
        m_buttonParticleEffect.gameObject.SetActive(startButton.isEnabled);
    }

    /// <summary>
    /// 티켓 소모 이펙트
    /// </summary>
    private void StartTicketButtonAni()
    {
        useTicketAniObject.SetActive(true);
        useTicketAniCountLabel.text = neededTicketLabel.text;
    }

    public void OnClickButton(UIButton uiButton)
    {
        if (uiButton == startButton)
        {
            // The screen block is handed StartStage as a callback instead of the stage being
            // started directly here.
            Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, StartStage, null);
        }
        else if (uiButton == helpButton)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_4, null, true);
        }
    }

    private void StartStage()
    {
        // Passes the selection state of bless slots 0 to 3 in order, plus the map from the current
        // level info.
        startActionEvent(stageBlessSelector.IsSelected(0), stageBlessSelector.IsSelected(1), 
                         stageBlessSelector.IsSelected(2), stageBlessSelector.IsSelected(3), 
                         new MapID(m_dayOfWeekInfo.MapId), CombatTicketType.None);
    }

    private void DestroyDialog()
    {
        // Used as the top bar's close action.
        fadeOutEffect(0f);
    }

    /// <summary>
    /// Returns an NGUI colour tag. The second tag is used only when value is strictly below value1,
    /// so offence 900 against 1000 gets it, while 1000 against 1000 keeps the first.
    /// </summary>
    public string CheakColorString(int value, int value1)
    {
        string result = "[2CCA3AFF]";
        if (value < value1)
        {
            result = "[FF0000]";
        }
        return result;
    }
}
