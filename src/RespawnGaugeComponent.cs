/*
 * Runs the revival-wait panel. SetData stores the revive and cancel callbacks, fills the labels
 * and starts a countdown from the mode's wait time. Update lowers the countdown by the engine's
 * unscaled delta time, refreshes the text once per whole second and the progress bar every frame.
 * When the countdown reaches zero it calls FadeOutStart, which runs the cancel callback. The
 * cancel button takes the same path, while the revive button runs OnNowRevival.
 */
using UnityEngine;
using System;

public class RespawnGaugeComponent : MonoBehaviour
{
    public UILabel titleLabel;

    [Header("부활 가능 횟수 관련 정보")]
	public UILabel possibleCountTextLabel;

    [Header("보유 젬스톤 정보")]
	public UILabel ownGemTextLabel;
	public UILabel ownGemVlaueLabel;

	[Header("즉시 부활 버튼")]
	public UIButton revivalButton;
	public UILabel costLabel;
	public UILabel revivalButtonLabel;

	public UIButton cancelButton;
	public UILabel cancelButtonLabel;

    [Header("부활 대기 시간 표시")]
    public UIProgressBar timeProgressBar;
    public UILabel timeProgressBarLabel;

    [Header("그 외 부활 관련 정보")]
    public UILabel[] informationLabels;
    public CountDownComponent countDownComponent;
	/// <summary>
	/// Local y position given to each instantiated countdown component.
	/// </summary>
	public float countDownComponentHeight = -50;

	private float m_startCountSec;
	/// <summary>
	/// Remaining seconds. Zero or less means idle, and Update returns early.
	/// </summary>
	private float m_countDown;
    /// <summary>
    /// The whole second last shown. It starts at 0, so the first active Update always refreshes the
    /// text.
    /// </summary>
    private int m_countSec;
	private Action OnNowRevival;
	private Action OnCancelRevival;
    
    void Update()
    {
		if(m_countDown <= 0f)
		{
			return;
		}

        // Uses the ceiling, so 4.3 remaining shows 5 until the countdown drops to 4.0.
        if (Math.Ceiling(m_countDown) != m_countSec)
        {
            m_countSec = (int)Math.Ceiling(m_countDown);

            // The label takes precedence. The countdown component is used only when no label is
            // set, and a new instance is created each time the second changes.
            if (timeProgressBarLabel != null)
            {
                SetRemainTimeLabel(m_countSec);
            }
            else if (countDownComponent != null)
            {
                ShowCountDownComponent(m_countSec);
            }
        }

        if (timeProgressBar != null)
        {
            // A fraction of the full wait. For example, 3 s left of 10 gives 0.3.
            timeProgressBar.value = m_countDown / m_startCountSec;
        }
		
		m_countDown -= Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;

		if(m_countDown > 0f)
		{
			return;
		}

		// Clamping to zero makes the next Update return early, so FadeOutStart runs once per
		// countdown.
		m_countDown = 0f;
		FadeOutStart();
    }

    private void SetRemainTimeLabel(int remainSec)
    {
        timeProgressBarLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RespawnGaugeWaitingTime) + " " + remainSec + UIStringDatas.GetStringData(UIStringDatas.StringData.RespawnGaugeSec);
    }

    private void ShowCountDownComponent(int remainSec)
    {
        CountDownComponent countDownComponentInstance = Instantiate(countDownComponent);

        countDownComponentInstance.transform.parent = transform;
        countDownComponentInstance.transform.localScale = Vector3.one;
        countDownComponentInstance.transform.localPosition = new Vector3(0, countDownComponentHeight, 0);

        countDownComponentInstance.SetData(remainSec, 45, new Color(1.0f, 0.0f, 0.0f));
    }

    public void SetData(CombatType combatType, Action onNowRevival, Action onCancelRevival, string attackerinfo = null)
    {
		this.OnNowRevival = onNowRevival;
		this.OnCancelRevival = onCancelRevival;

		SetCommonLabels();
		SetRevivalInfos(combatType, attackerinfo);
    }

    public void SetCommonLabels()
    {
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RevivalWaiting);

        if(revivalButtonLabel != null)
		    revivalButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowRevival);

        if (cancelButtonLabel != null)
		    cancelButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Cancel);

        if (ownGemTextLabel != null)
		    ownGemTextLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentGem);

        // With the "##,###" format, 12345 shows as "12,345" and 0 shows as an empty string.
        if(ownGemVlaueLabel != null)
			ownGemVlaueLabel.text = Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGem.RawValue.ToString("##,###");
    }

    public void SetRevivalInfos(CombatType combatType, string attackerInfo)
    {
        m_startCountSec = FormulaTable.GetReviveWaitTime(combatType);
        // Setting this starts the countdown in Update.
        m_countDown = m_startCountSec;

        int gem = FormulaTable.GetGemForRevival(combatType);

        if (costLabel != null)
        {
            costLabel.text = gem.ToString("##,###");
        }

        int possibleReviveCount = FormulaTable.GetReviveCount(combatType);

        string text = string.Empty;

        if (timeProgressBarLabel != null)
        {
            // This initial text truncates, but the first Update overwrites it with the ceiling
            // value.
            timeProgressBarLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RespawnGaugeWaitingTime) + " " + (int)m_countDown + UIStringDatas.GetStringData(UIStringDatas.StringData.RespawnGaugeSec);
        }

        // GuildBattle hides the instant-revive button. Elsewhere the button is enabled only when
        // the player holds at least the gem cost.
        revivalButton.gameObject.SetActive(combatType != CombatType.GuildBattle);

        if(revivalButton.gameObject.activeSelf == true)
        {
            bool b = Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGem.RawValue >= gem;
            revivalButton.isEnabled = b;
        }

        // The FreeForAll and guild modes write informationLabels[0] and leave text empty, which
        // blanks the revive-count label. The other modes build a "used/possible" revive-count
        // line.
        switch (combatType)
        {
            case CombatType.FreeForAll:
            case CombatType.GuildBattle:
            case CombatType.GuildWarFare:
                if (string.IsNullOrEmpty(attackerInfo))
                {
                    informationLabels[0].text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerIsDeath),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CreatureName);
                }
                else
                {
                    informationLabels[0].text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllRespawnNotice),
                        attackerInfo, Assets.Script.Engine.Engine.Instance.PlayerInfo.CreatureName);
                }

                break;
            case CombatType.Exploration:
                text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationRespawnGaugeNotice,
                    Assets.Script.Engine.Engine.Instance.Player.ReviveCount,
                    possibleReviveCount);
                break;
            case CombatType.WeekdayDungeon:
            case CombatType.Normal:
                text = UIStringDatas.GetStringData(UIStringDatas.StringData.RevivalInformationDesc) + "\n";
                text += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RespawnGaugeCountFormat), 
                    Assets.Script.Engine.Engine.Instance.Player.ReviveCount, possibleReviveCount);
                break;
            default:
                text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RespawnGaugeCountFormat), 
                    Assets.Script.Engine.Engine.Instance.Player.ReviveCount, possibleReviveCount);
                break;
        }

        if (possibleCountTextLabel != null)
        {
            possibleCountTextLabel.text = text;
        }
    }

    public void OnButtonClick(GameObject target)
    {
		if (target == this.revivalButton.gameObject)
		{
			if (OnNowRevival != null)
				OnNowRevival();
		}
		else if(target == this.cancelButton.gameObject)
		{
			FadeOutStart();
		}
    }
	
	/// <summary>
	/// Only runs the cancel callback. Closing the panel is left to that callback.
	/// </summary>
	public void FadeOutStart()
	{
		if (OnCancelRevival != null)
			OnCancelRevival();
	}
}
