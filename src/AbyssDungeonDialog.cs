/*
 * Fills an entry window for one chosen floor from the map table and the caller's strategy numbers,
 * then hands the clicks back to the opener. SetData stores the map id and the shop callback that
 * the click handlers read later, so it has to run before the buttons are used. The start click
 * hands BlockScreen a callback that raises OnStartActionEvent with that id.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

/// <summary>
/// 개인 돌파(심연 던전) 입장 창: 고른 층의 이름과 설명, 전략 점수, 받을 수 있는 전략 보상 수, 입장 버튼.
/// </summary>
public class AbyssDungeonDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel mapNameLabel;
    public UILabel mapDescLabel;
    public UILabel strategyPointLabel;
    public UILabel strategyRewardCountLabel;
    public UILabel startLabel;

    public UIButton startButton;
    public UIButton shopButton;
    public UIButton closeButton;

    /// <summary>
    /// 입장 버튼을 누르면 불린다. 여는 쪽이 단다.
    /// </summary>
    public event CreateRoomDialog.StartAction OnStartActionEvent;

    private MapID m_mapID;
    private Action<int> m_onShopCreate;

    protected override void Awake()
    {
        base.Awake();

        // EventDelegate.Set replaces the whole onClick list, so each button fires only these
        // handlers; a button left unassigned is skipped.
        if (startButton != null) EventDelegate.Set(startButton.onClick, OnClickStartButton);
        if (shopButton != null) EventDelegate.Set(shopButton.onClick, OnClickShopButton);
        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    /// <summary>
    /// onStart는 여는 쪽이 OnStartActionEvent에 이미 달았으므로 여기서는 다시 달지 않는다.
    /// </summary>
    public void SetData(MapID id, int strategyPoint, byte strategyRewardCount, CreateRoomDialog.StartAction onStart, Action<int> onShopCreate)
    {
        m_mapID = id;
        m_onShopCreate = onShopCreate;

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeon);
        startLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeonJoin);

        MapTable.MapInfo mapInfo = MapTable.Get(id);
        // An id with no table row leaves both labels empty and, further down, the start button
        // disabled.
        mapNameLabel.text = (mapInfo != null) ? mapInfo.DisplayName : string.Empty;
        mapDescLabel.text = (mapInfo != null) ? mapInfo.MapDesc : string.Empty;

        strategyPointLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StrategyPoint) + " : " + strategyPoint;
        // A count of 3 shows as "x3".
        strategyRewardCountLabel.text = "x" + strategyRewardCount;

        startButton.isEnabled = (mapInfo != null);
    }

    private void OnClickStartButton()
    {
        // With no subscriber the click does nothing, and no screen block starts.
        if (OnStartActionEvent == null)
        {
            return;
        }

        Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, () =>
        {
            // Every flag is false and no ticket is used; only the stored map id varies.
            OnStartActionEvent(false, false, false, false, m_mapID, CombatTicketType.None);
        }, null);
    }

    private void OnClickShopButton()
    {
        if (m_onShopCreate != null)
        {
            // The shop callback always gets 0.
            m_onShopCreate(0);
        }
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
