/*
 * Shows the end-of-floor result of the tower: the win or lose panel, play time, gold, player name,
 * the floor reached and up to one reward per reward position. SetData is the single entry point.
 * It reads the current map ID from the engine and the start map ID and floor count from the
 * formula table, and later button clicks reuse those stored values. The third button moves one
 * floor up after a win or one floor down after a loss, and starts the new map only if enough PVE
 * tickets are held.
 */
using System;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Common;
using Engine = Assets.Script.Engine;
using Assets.Script.Common;

public class ProofTowerResultDialog : DialogComponent
{

    [SerializeField] private GameObject m_winContainer;
    [SerializeField] private GameObject m_loseContainer;

    [SerializeField] private UILabel m_clearStageLabel;

    [SerializeField] private UILabel m_nameLabel;

    [SerializeField] private UILabel m_playTimeTitleLabel;
    [SerializeField] private UILabel m_playTimeLabel;
    [SerializeField] private UILabel m_goldTitleLabel;
    [SerializeField] private UILabel m_goldValueLabel;

    [Header("Reward")]
    [SerializeField] private InventoryEquipSlot m_rewardSlotPrefab;
    [SerializeField] private GameObject[] m_rewardPositions;

    [Header("Buttons")]
    [SerializeField] private UIButton m_exitButton;
    [SerializeField] private UILabel m_exitButtonLabel;
    [SerializeField] private UIButton m_retryButton;
    [SerializeField] private UILabel m_retryButtonLabel;
    [SerializeField] private UIButton m_nextStageButton;
    [SerializeField] private UILabel m_nextStageButtonLabel;

    /// <summary>
    /// Set in SetData. The floor index is the current map ID minus this value, so the first floor
    /// is index 0.
    /// </summary>
    private int m_startMapID;
    private int m_maxFloorCount;
    /// <summary>
    /// Stays -1 until SetData runs, and the retry and floor buttons all work from this stored ID.
    /// </summary>
    private int m_currentMapID = -1;

    /// <summary>
    /// Chooses both the caption and the direction of the third button.
    /// </summary>
    private bool m_isWin;
    /// <summary>
    /// Called by the exit button before the dialog fades out, and may be left null.
    /// </summary>
    public Action OnExit { get; set; }

    protected override void Awake()
    {
    }

    public void SetData(bool isWin, string playTime, long totalGold, GachaResult[] gachaResults)
    {
        // Runs first so the win or loss choice below can overwrite the default next-floor caption.
        InitBaseLables();

        m_winContainer.SetActive(isWin);
        m_loseContainer.SetActive(!isWin);
        m_isWin = isWin;

        // 성급의 탑에서 맵 지역 코드는 변하지 않도록 규약되어 있다.
        m_currentMapID = Engine.Engine.Instance.MapID.RawValue;
        m_startMapID = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerStartMapID).Value;
        m_maxFloorCount = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerMaxFloorCount).Value;

        // Example: start ID 100 and current ID 104 give index 4, which the label below shows as
        // floor 5.
        int currentFloorIndex = m_currentMapID - m_startMapID;
        m_playTimeLabel.text = playTime;
        m_goldValueLabel.text = totalGold.ToString();
        m_nameLabel.text = string.Format("Lv.{0} {1}", Engine.Engine.Instance.PlayerInfo.Level.RawValue, Engine.Engine.Instance.PlayerInfo.CreatureName);
        m_clearStageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerFloor, currentFloorIndex + 1);

        if(m_isWin)
        {
            m_nextStageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNextFloor);
        }
        else
        {
            m_nextStageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerPrevFloor);
        }

        InvalidateNextStageButton(currentFloorIndex);

        // Runs after m_isWin is stored, since a loss is one of the reasons to stop auto play.
        SetAutoPlayMode();

        InitRewardItems(gachaResults);
    }

    private void SetAutoPlayMode()
    {
        if (Engine.Engine.Instance.AutoGameMode == AutoGameMode.None)
        {
            return;
        }

        // Auto play is stopped on a loss or when any equip item, socket or sealed book socket has
        // expired. The progress dialog is then removed and a notice explains the stop.
        if (!m_isWin || Engine.Engine.Instance.InventoryManager.IsExistExpiredEquipItems() || Engine.Engine.Instance.InventoryManager.IsExistExpiredSocket() || Engine.Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
        {
            Engine.Engine.Instance.AutoGameMode = AutoGameMode.None;
            Engine.Engine.Instance.UIContainer.AutoPlayProgressDialogDestroy();

            Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.LinkAutoPlayFailed),
                null);
        }
    }

    /// <summary>
    /// Enables the third button only when the move it stands for exists. After a win it is disabled
    /// on the last index, so a count of 10 disables it at index 9. After a loss it is disabled on
    /// index 0.
    /// </summary>
    private void InvalidateNextStageButton(int currentFloorIndex)
    {
        if (m_isWin)
        {
            if (currentFloorIndex >= m_maxFloorCount - 1)
            {
                m_nextStageButton.isEnabled = false;
            }
            else
            {
                m_nextStageButton.isEnabled = true;
            }
        }
        else
        {
            if (currentFloorIndex == 0)
            {
                m_nextStageButton.isEnabled = false;
            }
            else
            {
                m_nextStageButton.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Builds one hidden slot per reward position, then fills and shows slots in order for as many
    /// results as fit. Example: three positions and two results leave the third position hidden,
    /// while five results show only the first three.
    /// </summary>
    private void InitRewardItems(GachaResult[] results)
    {
        var rewardSlots = new List<InventoryEquipSlot>();
        for (int i = 0; i < m_rewardPositions.Length; ++i)
        {
            InventoryEquipSlot inventoryEquipSlot = Instantiate(m_rewardSlotPrefab);
            inventoryEquipSlot.transform.parent = m_rewardPositions[i].transform;
            inventoryEquipSlot.transform.localScale = Vector3.one;
            inventoryEquipSlot.transform.localPosition = Vector3.zero;
            m_rewardPositions[i].SetActive(false);
            rewardSlots.Add(inventoryEquipSlot);
        }

        for (int i = 0; i < results.Length; ++i)
        {
            if (rewardSlots.Count <= i)
            {
                break;
            }

            InventoryEquipSlot slot = rewardSlots[i];
            var gachaData = UIUnitConverter.ItemInfoToGachaRendererData(results[i]);
            slot.SetData(gachaData, UIStringDatas.StringData.EOF);
            m_rewardPositions[i].SetActive(true);
        }
    }

    public void OnButtonClick(GameObject button)
    {
        if (m_exitButton.gameObject == button)
        {
            if (OnExit != null)
            {
                OnExit();
            }
            fadeOutEffect();
        }
        else if (m_retryButton.gameObject == button)
        {
            // Hands the current map ID to the dungeon selection logic.
            SelectDungeonAction selectDungeonAction = Engine.Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
            selectDungeonAction.OnProofTower(m_currentMapID);
        }
        else if (m_nextStageButton.gameObject == button)
        {
            // The same button goes up a floor after a win and down a floor after a loss, matching
            // the caption chosen in SetData.
            if (m_isWin)
            {
                OnProcessNextMap();
            }
            else
            {
                OnProcessPrevMap();
            }
        }
    }

    private void InitBaseLables()
    {
        m_playTimeTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TimerPrefixElapsedTime);
        m_goldTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetGold);
        m_exitButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Exit);
        m_retryButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerSelectFloor);
        m_nextStageButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNextFloor);
    }

    private void OnProcessNextMap()
    {
        // Rejects an ID above the start ID plus the floor count, so with start 100 and count 10
        // the ID 111 is rejected.
        int nextMapID = m_currentMapID + 1;

        if (nextMapID > m_startMapID + m_maxFloorCount)
        {
            return;
        }
        OnStartStage(new MapID(nextMapID));
    }

    private void OnProcessPrevMap()
    {
        // Never goes below the start ID, so on the first floor nothing happens.
        int prevMapID = m_currentMapID - 1;

        if (prevMapID < m_startMapID)
        {
            return;
        }

        OnStartStage(new MapID(prevMapID));
    }

    /// <summary>
    /// Both checks return without feedback: an unknown map ID, or fewer PVE tickets than the map's
    /// cost, leaves the dialog as it is.
    /// </summary>
    private void OnStartStage(MapID mapID)
    {
        var mapInfo = MapTable.Get(mapID);
        if (mapInfo == null)
        {
            return;
        }

        int currentTicketCount = Engine.Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE);

        if (currentTicketCount < mapInfo.SpendTicket)
        {
            // 티켓이 모자른테?
            return;
        }

        Engine.Engine.Instance.LoadCombatLevel(mapID, CombatTicketType.NormalTicket, true);
    }
}
