/*
 * Infinity tower entry dialog. setData stores the map id, fills the record labels and the reward
 * badge, and appends one ranking row per character. The start button blocks the screen and raises
 * OnStartActionEvent with that map id. The shop button raises OnCreateShop with 0, and close
 * raises OnExit before fading out. An unset event makes its button do nothing, except close, which
 * still fades out.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// 무한의 탑 입장 창: 내 기록(레벨과 층, 점수, 시간, 순위), 상위 랭커 목록, 입장 버튼.
/// </summary>
public class InfinityTowerDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel levelLabel;
    public UILabel rankingLabel;
    public UILabel scoreLabel;
    public UILabel timeLabel;
    public GameObject rewardBadge;

    public RankingRenderer rankingRendererPrefab;
    public UIGrid rankingGrid;

    public UIButton startButton;
    public UIButton shopButton;
    public UIButton closeButton;

    public Action<int> OnCreateShop;
    public CreateRoomDialog.StartAction OnStartActionEvent;
    public Action OnExit;

    private MapID m_mapID;

    protected override void Awake()
    {
        base.Awake();

        if (startButton != null) EventDelegate.Set(startButton.onClick, OnClickStartButton);
        if (shopButton != null) EventDelegate.Set(shopButton.onClick, OnClickShopButton);
        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    /// <summary>
    /// time은 초. 순위가 0 이하이면 기록 없음으로 보인다.
    /// </summary>
    public void setData(MapID id, int ranking, int level, int stage, int score, int time, bool isReward, CharacterData[] infos)
    {
        m_mapID = id;

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTower);
        levelLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerLevelAndFloor), level, stage);
        // A ranking of 0 or below shows the no-record text. Otherwise the number is followed by
        // the ranking suffix, so 12 shows as the label, " : ", 12 and the suffix.
        rankingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowRanking) + " : " +
            (ranking > 0 ? ranking + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking) : UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTowerNoRecord));
        scoreLabel.text = score.ToString();
        // Seconds are shown as a raw number with the seconds unit and no conversion to minutes, so
        // 125 shows as 125 plus the unit.
        timeLabel.text = time + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);

        if (rewardBadge != null)
        {
            rewardBadge.SetActive(isReward);
        }

        CreateRankingList(infos);
    }

    private void CreateRankingList(CharacterData[] infos)
    {
        // Missing data, prefab or grid leaves the list as it was.
        if (infos == null || rankingRendererPrefab == null || rankingGrid == null)
        {
            return;
        }

        // Rows are appended under the grid on each call; earlier rows are not removed.
        for (int i = 0; i < infos.Length; i++)
        {
            RankingRenderer renderer = Instantiate(rankingRendererPrefab);
            renderer.transform.parent = rankingGrid.transform;
            renderer.transform.localPosition = Vector3.zero;
            renderer.transform.localScale = Vector3.one;
            // Three-digit names such as 007 keep rows in index order up to 999.
            renderer.name = i.ToString("D3");
            renderer.SetData(infos[i], null, RankingRenderer.DisplayType.ClearTime);
        }

        rankingGrid.Reposition();
    }

    private void OnClickStartButton()
    {
        if (OnStartActionEvent == null)
        {
            return;
        }

        // 무한의 탑에는 축복 선택이 없다.
        Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, () =>
        {
            // Runs from the callback handed to BlockScreen, passing false for all four flags and
            // no ticket type.
            OnStartActionEvent(false, false, false, false, m_mapID, CombatTicketType.None);
        }, null);
    }

    private void OnClickShopButton()
    {
        if (OnCreateShop != null)
        {
            OnCreateShop(0);
        }
    }

    private void OnClickCloseButton()
    {
        if (OnExit != null)
        {
            OnExit();
        }
        fadeOutEffect(0f);
    }
}
