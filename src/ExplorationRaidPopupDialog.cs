/*
 * Counts down a raid-mission notice popup. Start fills the labels, reads the countdown length from
 * the formula table and at once asks the exploration logic to move to the raid mission for zoneID.
 * Update then drains the progress bar and refreshes the whole-second label until the time runs
 * out, and then fades the popup. zoneID has to be set before Start runs, since Start reads it.
 */
using System;
using Assets.Script.Engine;
using Assets.Script.Logic.Exploration;
using ServerLibrary.Packets;
using UnityEngine;

public class ExplorationRaidPopupDialog : MonoBehaviour
{
    public InventoryEquipSlot equipSlotRendererPrefab;

    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel progressBarLabel;
    public UIProgressBar progressBar;
    public UILabel rewardTitleLabel;
    public Transform[] rewardPositions;

    private float m_startSec;
    [HideInInspector]
    public int zoneID;

    int m_countIntSec = 0;
    /// <summary>
    /// -1 means no countdown is running; Update does nothing while this is zero or below.
    /// </summary>
    float m_countDownSec = -1;

    void Start()
    {
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMissionPopupTitle);
        descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationRaidMissionNotice);
        rewardTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMissionClearRewardTitle);

        m_startSec = FormulaTable.Get(FormulaDataTitle.Exploration_GotoBossRaid).Value;

        progressBar.value = 1f;
        progressBarLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMissionPopupProgress, (int)m_startSec);
        m_countDownSec = m_startSec;

        MoveToMission();
    }

    void Update()
    {
        if (m_countDownSec <= 0.0f)
            return;

        // Rounding up keeps the label at 5 from 5.0 down to just above 4.0, e.g. 4.3 shows 5. The
        // text is rewritten only when the rounded value changes.
        if ((int)Math.Ceiling(m_countDownSec) != m_countIntSec)
        {
            m_countIntSec = (int)Math.Ceiling(m_countDownSec);
            progressBarLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMissionPopupProgress, m_countIntSec);
        }

        progressBar.value = m_countDownSec / m_startSec;
        m_countDownSec -= Engine.Instance.UnscaledDeltaTime;

        if (m_countDownSec <= 0f)
        {
            // Setting -1 stops Update from firing the fade again. A formula value of 0 never gets
            // past the first check, so it neither fades nor divides by zero.
            m_countDownSec = -1f;
            fadeOutEffect();
        }
    }

    void SetRewardItems()
    {
        GachaData[] data = EliteStageTable.GetData(Engine.Instance.MapID);
        // Rewards beyond the number of rewardPositions are dropped.
        for (int idx = 0; idx < data.Length; ++idx)
        {
            if (idx >= this.rewardPositions.Length)
                return;

            var eq = GameObject.Instantiate(this.equipSlotRendererPrefab) as InventoryEquipSlot;
            eq.transform.parent = this.rewardPositions[idx].transform;
            eq.transform.localPosition = Vector3.zero;
            eq.transform.localScale = Vector3.one;
            eq.SetData(data[idx]);
        }
    }

    void MoveToMission()
    {
        var logic = GameObject.FindObjectOfType<ExplorationLogicScript>();
        // If the scene has no exploration logic, no move happens.
        if (logic != null)
            logic.MoveToRaidMission(zoneID);
    }

    public virtual void fadeOutEffect()
    {
        // Fades alpha from 1 to 0 over 0.05 seconds; only the alpha changes.
        TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 0.05f, 0f);
        tweenAlpha.from = 1f;
        tweenAlpha.value = 1;
        tweenAlpha.method = UITweener.Method.EaseOut;
    }
}
