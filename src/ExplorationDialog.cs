/*
 * SetData shows the dialog and stores the map and the remaining day tickets, which the start
 * button later reads to choose how to pay. The dialog fades out on start or close.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// 탐험 던전 입장 창: 고른 지도의 이름, 설명, 추천 레벨, 내 피해 점수, 오늘 남은 도전 수, 입장 버튼.
/// 잠긴 지도는 들어갈 수 없다. 도전 수가 남아 있으면 입장권으로, 없으면 보석으로 들어간다.
/// AttachComponent가 하나를 만들어 두고 다시 쓴다.
/// </summary>
public class ExplorationDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel mapNameLabel;
    public UILabel mapDescLabel;
    public UILabel recommendLevelLabel;
    public UILabel damageScoreLabel;
    public UILabel challengeCountLabel;
    public UILabel gemCostLabel;
    public GameObject lockObject;

    public UIButton startButton;
    public UIButton closeButton;

    private MapTable.MapInfo m_mapInfo;
    private int m_explorationDayTicket;

    protected override void Awake()
    {
        base.Awake();

        if (startButton != null) EventDelegate.Set(startButton.onClick, OnClickStartButton);
        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    public void SetData(MapTable.MapInfo mapInfo, long damageScore, int explorationDayTicket, bool isUnlock)
    {
        gameObject.SetActive(true);

        m_mapInfo = mapInfo;
        m_explorationDayTicket = explorationDayTicket;

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationName);
        mapNameLabel.text = (mapInfo != null) ? mapInfo.DisplayName : string.Empty;
        mapDescLabel.text = (mapInfo != null) ? mapInfo.MapDesc : string.Empty;
        recommendLevelLabel.text = (mapInfo != null) ? mapInfo.RecommendLevel.ToString() : string.Empty;
        damageScoreLabel.text = damageScore.ToString();
        // The second number is FormulaTable's revive count for Exploration, shown beside the
        // tickets left.
        challengeCountLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ExmodeChallengeCount),
            explorationDayTicket, FormulaTable.GetReviveCount(CombatType.Exploration));

        // Zero or fewer tickets shows the gem price: with 0 left, the map's UsingGem is displayed.
        bool useGem = (explorationDayTicket <= 0);
        gemCostLabel.gameObject.SetActive(useGem);
        gemCostLabel.text = (mapInfo != null) ? mapInfo.UsingGem.ToString() : string.Empty;

        lockObject.SetActive(isUnlock == false);
        // Start needs both a map and the unlocked flag; the lock overlay shows exactly when the
        // map is not unlocked.
        startButton.isEnabled = (mapInfo != null && isUnlock);
    }

    private void OnClickStartButton()
    {
        if (m_mapInfo == null)
        {
            return;
        }

        CombatTicketType ticketType = (m_explorationDayTicket > 0) ? CombatTicketType.NormalTicket : CombatTicketType.Gem;
        // The map id is copied before the lambda, so the load uses this click's map even if
        // SetData runs again before the screen block ends.
        MapID mapID = m_mapInfo.ID;
        Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, () => Engine.Instance.LoadCombatLevel(mapID, ticketType), null);
        // The dialog fades out right after the load is handed to BlockScreen.
        fadeOutEffect(0f);
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
