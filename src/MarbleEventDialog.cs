/*
 * Drives the marble board event dialog, where the player spends points to roll a die and move a
 * pawn around a 16-block board, earning a reward for each lap completed. SetData fills in the
 * labels, the block icons and the lap reward list from MarbleEventTable, and highlights the block
 * at the stored position. A dice throw first goes through the server request. Only on success does
 * the OnThrowDice coroutine play the die, step the pawn highlight block by block, refresh the
 * counters and the reward states, and re-enable the throw button. The fields m_lastPosition and
 * m_finishCount hold the board position and lap count that these steps share.
 */
using Assets.Script.Engine;
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Assets.Script.Common;

public class MarbleEventDialog : DialogComponent
{
    private const string DICE_FACE_NAME = "MarbleDice_0";

    [Header("Common")]
    [SerializeField]
    private UIButton m_closeButton;
    [SerializeField]
    private UIButton m_throwButton;
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_subTitleLabel;
    [SerializeField]
    private UILabel m_descriptionLabel;
    [SerializeField]
    private UILabel m_timeLimitLabel;
    [SerializeField]
    private UILabel m_finishCountLabel;
    [SerializeField]
    private UILabel m_throwPointLabel;
    [SerializeField]
    private UILabel m_pointLabel;

    [Header("Dice")]
    [SerializeField]
    private Animator m_diceAnim;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_diceFace;

    [Header("Rewards")]
    [SerializeField]
    private RewardRenderer m_rewardRendererPrefab = null;
    [SerializeField]
    private UIScrollView m_rewardScrollView = null;
    [SerializeField]
    private UIWrapContentEx m_rewardContentsEx = null;

    [Header("Blocks")]
    [SerializeField]
    private MarbleBlockRenderer[] m_blockRenderers = null;

    /// <summary>
    /// Number of completed laps, derived from the manager's position in UpdateInformation; the
    /// reward item states are compared against it.
    /// </summary>
    private int m_finishCount = 0;
    private MarbleEventTable.FinishRewardData[] m_finishRewardDatas = null;
    /// <summary>
    /// Board position that the dialog last drew. It is 1-based, and 0 means the pawn has not moved
    /// yet; it is -1 only before SetData runs.
    /// </summary>
    private int m_lastPosition = -1;

    protected override void Awake()
    {
    }

    protected override void Start()
    {
    }

    public void SetData(int eventID)
    {
        // UpdateInformation runs first so m_finishCount is current before the reward items are
        // initialized and compare against it.
        UpdateInformation();
        InitBoardData(eventID);
        InitRewardData(eventID);
        InitDescription(eventID);

        m_lastPosition = Engine.Instance.MarbleEventManager.Position;
        if (m_lastPosition > 0)
        {
            // Positions wrap around 16 blocks: position 1 maps to block 0, and position 17 maps to
            // block 0 again on the next lap.
            int index = ((m_lastPosition - 1) % 16);
            m_blockRenderers[index].SetSelected(true);
            m_blockRenderers[index].SetEffect(true);
        }
    }

    private void InitBoardData(int eventID)
    {
        MarbleEventTable.BoardData boardData = MarbleEventTable.GetBoardData(eventID);

        for (int i = 0; i < m_blockRenderers.Length; ++i)
        {
            // Blocks beyond the table's block list keep whatever they showed before.
            if (i >= boardData.BlockList.Count) break;

            MarbleEventTable.BlockData blockData = boardData.BlockList[i];
            MarbleBlockRenderer renderer = m_blockRenderers[i];
            renderer.SetIcon(UIUnitConverter.MissionRewardTypeToIcon(blockData.Type, (int)blockData.Value));
            renderer.SetTitle(GetRewardName(blockData.Type, (int)blockData.Value));
            renderer.SetSelected(false);
            renderer.SetEffect(false);
        }

        m_titleLabel.text = UIStringDatas.GetStringData(boardData.TitleCode);
    }

    private void InitRewardData(int eventID)
    {
        m_finishRewardDatas = MarbleEventTable.GetFinishData(eventID);

        // Reward items are built lazily by the wrap content, which calls InitFinishRewardItem for
        // each item with its index in m_finishRewardDatas.
        m_rewardContentsEx.SetDatas(m_finishRewardDatas);
        m_rewardContentsEx.onInitializeItem += InitFinishRewardItem;
    }

    private void InitDescription(int eventID)
    {
        var pointList = MarbleEventTable.GetPointData(eventID);
        var pointListDistinctByTextCode = new System.Collections.Generic.List<MarbleEventTable.PointData>();

        // Keeps only the first entry for each TextCode, so a description line appears once, using
        // the Point of that first entry.
        for(int i = 0;i < pointList.Length; ++i)
        {
            if (!pointListDistinctByTextCode.Exists(x => { return x.TextCode == pointList[i].TextCode; }))
            {
                pointListDistinctByTextCode.Add(pointList[i]);
            }
        } 
        var sb = new StringBuilder();
        for (int i = 0; i < pointListDistinctByTextCode.Count; ++i)
        {
            var data = pointListDistinctByTextCode[i];
            sb.AppendLine(UIStringDatas.GetStringData(data.TextCode, data.Point));
        }

        m_descriptionLabel.text = sb.ToString();

        EventInfoManager.Element[] events = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerLibrary.Packets.ServerEventType.Marble);
        // Only the Marble server event whose value equals eventID sets the period label; if none
        // matches, the label is left unchanged.
        for (int i = 0; i < events.Length; ++i)
        {
            if (events[i].m_eventInfo.Value == eventID)
            {
                var startDate = events[i].StartDate;
                var endDate = events[i].EndDate;
                m_timeLimitLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EventMarbleTime,
                    startDate.Year, startDate.Month, startDate.Day,
                    endDate.Year, endDate.Month, endDate.Day
                );
                break;
            }
        }
    }

    /// <summary>
    /// Sets one reward item's state. Complete applies when the manager's RewardCount exceeds the
    /// item's index, so rewards count as claimed in list order. None applies when fewer laps are
    /// done than required, and Possible applies otherwise.
    /// </summary>
    private void InitFinishRewardItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        var renderer = go.GetComponent<MarbleFinishRewardRenderer>();
        var rewardData = m_finishRewardDatas[realIndex];
        renderer.SetCount(rewardData.FinishCount);
        renderer.SetName(GetRewardName(rewardData.Type, rewardData.Value));
        renderer.SetIcon(UIUnitConverter.MissionRewardTypeToIcon(rewardData.Type, rewardData.Value));
        renderer.OnClickButton = OnFinishReward;
        renderer.Index = realIndex;

        if (Engine.Instance.MarbleEventManager.RewardCount > realIndex)
        {
            renderer.SetState(MarbleFinishRewardRenderer.EState.Complete);
        }
        else if (m_finishCount < rewardData.FinishCount)
        {
            renderer.SetState(MarbleFinishRewardRenderer.EState.None);
        }
        else
        {
            renderer.SetState(MarbleFinishRewardRenderer.EState.Possible);
        }
    }

    private string GetRewardName(RewardType rewardType, int value)
    {
        string name = UIUnitConverter.RewardTypeToNameString(rewardType, value);
        // Currency-like rewards get their amount appended, formatted with thousands separators;
        // for example, 1500 gives "1,500" followed by the count suffix.
        if (rewardType == RewardType.Gem || rewardType == RewardType.Gold ||rewardType == RewardType.Ticket ||rewardType == RewardType.Akkad || rewardType == RewardType.HonorPoint)
        {
            name = name + " " + value.ToString("##,###") + UIStringDatas.GetString(UIStringDatas.StringData.Count);
        }

        return name;
    }

    public void OnClose()
    {
        fadeOutEffect(0f);
    }

    public void OnDiceThrow()
    {
        // Disabled until the request fails or the throw coroutine finishes, which blocks
        // overlapping throws.
        m_throwButton.isEnabled = false;

        Engine.Instance.MarbleEventManager.RequestThrowDice((isSuccess) =>
        {
            if (isSuccess)
            {
                StartCoroutine(OnThrowDice());
            }
            else
            {
                m_throwButton.isEnabled = true;
            }
        });
    }

    public void OnFinishReward()
    {
        // After the server grants the reward, the visible items are refreshed and a mailbox notice
        // is shown.
        Engine.Instance.MarbleEventManager.RequestReward(()=>
        {
            OnUpdateFinishRewardStatus();
            OnNoticeRewardInfo();
        });
    }

    private IEnumerator OnThrowDice()
    {
        m_diceAnim.Rebind();
        m_diceAnim.Play("MarbleDiceAnimation");
        // The step count is the difference between the manager's new position and the drawn
        // position; for example, 3 to 8 gives 5, and the die shows face 5.
        int gap = Engine.Instance.MarbleEventManager.Position - m_lastPosition;
        SetFaceOfDice(gap);
        // Waits the length in seconds given by the current animator state's speed value before
        // moving the pawn.
        yield return new WaitForSeconds(m_diceAnim.GetCurrentAnimatorStateInfo(0).speed);
        yield return StartCoroutine(OnMovePawn(gap));
        // Clears the old block's selection before m_lastPosition is overwritten with the new
        // position and that block is selected.
        if (m_lastPosition > 0)
        {
            int position = (m_lastPosition - 1);
            m_blockRenderers[position % 16].SetSelected(false);
        }
        m_lastPosition = Engine.Instance.MarbleEventManager.Position;
        if (m_lastPosition > 0)
        {
            int position = (m_lastPosition - 1);
            m_blockRenderers[position % 16].SetSelected(true);
        }
        UpdateInformation();
        OnUpdateFinishRewardStatus();
        yield return new WaitForSeconds(0.1f);
        OnNoticeRewardInfo();
        m_throwButton.isEnabled = true;
    }

    private IEnumerator OnMovePawn(int gap)
    {
        // Starts from the drawn block, which is -1 when the position is 0, so the first step
        // lights block 0 without clearing anything.
        var currentIndex = m_lastPosition - 1;
        // Each step waits 0.1 s, removes the effect from the current block and lights the next
        // one, wrapping by 16 blocks.
        for (int i = 0; i < gap; i++)
        {
            yield return new WaitForSeconds(0.1f);
            if (currentIndex >= 0)
            {
                m_blockRenderers[currentIndex % 16].SetEffect(false);
            }
            ++currentIndex;
            m_blockRenderers[currentIndex % 16].SetEffect(true);
        }

        yield return null;
    }

    private void OnNoticeRewardInfo()
    {
        RewardInfo info = new RewardInfo(RewardType.RewardMailBox, 0);
        Engine.Instance.UIContainer.CreateRewardNotice(info);
    }

    private void OnUpdateFinishRewardStatus()
    {
        // Only renderers currently in the wrap content are updated, each using its stored Index.
        // Newly completed ones play the completion animation.
        for(int i = 0; i < m_rewardContentsEx.renderers.Count; ++i)
        {
            var renderer = m_rewardContentsEx.renderers[i].GetComponent<MarbleFinishRewardRenderer>();
            var rewardData = m_finishRewardDatas[renderer.Index];

            if (Engine.Instance.MarbleEventManager.RewardCount > renderer.Index)
            {
                renderer.SetState(MarbleFinishRewardRenderer.EState.Complete, true);
            }
            else if (m_finishCount < rewardData.FinishCount)
            {
                renderer.SetState(MarbleFinishRewardRenderer.EState.None);
            }
            else
            {
                renderer.SetState(MarbleFinishRewardRenderer.EState.Possible);
            }
        }
    }

    private void SetFaceOfDice(int faceNumber)
    {
        // The face number is appended to the base texture name, so a roll of 4 loads
        // "MarbleDice_04".
        string textureName = DICE_FACE_NAME + faceNumber.ToString();
        m_diceFace.SetTextureName(textureName);
    }

    public void UpdateInformation()
    {
        var position = Engine.Instance.MarbleEventManager.Position;
        // Laps are counted from positions 1 to 16 per lap: position 16 gives (15/16) floored to 0
        // laps, and position 17 gives 1 lap.
        m_finishCount = (position == 0) ? 0 : (int)((position - 1) / 16f);
        m_pointLabel.text = Engine.Instance.MarbleEventManager.Point.ToString();
        m_finishCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EventMarbleStringFinishAmount,
             m_finishCount);
        m_throwPointLabel.text = string.Format("-{0}", FormulaTable.Get(FormulaDataTitle.Using_Marble_Point).Value);
    }
}
