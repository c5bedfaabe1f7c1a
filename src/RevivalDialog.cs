/*
 * Asks the player whether to revive now for gems or decline. Start sets the captions and reads the
 * gem cost from the formula table. SetData shows the current gem balance and a subtitle with the
 * revive limit for the engine's combat type. Either button runs its callback before the dialog
 * fades out, and Update closes the dialog as soon as the stage is decided cleared.
 */
using System;
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;

public class RevivalDialog : DialogComponent
{
	public UILabel			m_mainTitleLabel;
	public UILabel			m_subTitleLabel;
	public UILabel			m_nowRevivalUseGemCount;
	public UILabel			m_confirmButtonLabel;
	public UILabel			m_cancelButtonLabel;
	public UILabel			m_myGemStoneTitleLabel;
	public UILabel			m_myGemStoneCountLabel;

	public GameObject		m_container;
	public UIButton			m_confirmButton;
	public UIButton			m_cancelButton;

	public Action			OnRevival;
	public Action			OnNoRevival;


	private CombatType		m_combatType;
	private int				m_useGemCount;

	private void Start()
	{
		base.Start();
		m_mainTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RevivalWaiting);
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowRevival);
		m_cancelButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Cancel);
		m_myGemStoneTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CurrentGem);

		// Gem cost of an immediate revive, read once in Start.
		m_useGemCount = FormulaTable.Get(FormulaDataTitle.Revive_Using_Gem).Value;
		m_nowRevivalUseGemCount.text = m_useGemCount.ToString("##,###");		
	}

	public void SetData()
	{
		m_myGemStoneCountLabel.text = Engine.Instance.InventoryManager.CurrentGem.RawValue.ToString("##,##0");
		InfoDataSetter(Engine.Instance.CombatType);
	}

	/// <summary>
	/// Builds the subtitle. Types other than InfinityTower start with the description line and add
	/// the limit through the ImmediatelyRevivalUseGem format; InfinityTower instead appends the
	/// player's revive count against the limit. Combat types not listed here leave the limit empty.
	/// </summary>
	private void InfoDataSetter(CombatType type)
	{
		if (type != CombatType.InfinityTower)
			m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RevivalInformationDesc) + "\n";
		
		string	revivialCount = string.Empty;

		if (type == CombatType.Normal)
		{
			revivialCount = FormulaTable.Get(FormulaDataTitle.Max_Normal_Battle_Revive_Count).Value.ToString();
		}
		else if (type == CombatType.Defence)
		{
			revivialCount = FormulaTable.Get(FormulaDataTitle.Max_Defence_Battle_Revive_Count).Value.ToString();
		}
		else if (type == CombatType.Coop)
		{
			revivialCount = FormulaTable.Get(FormulaDataTitle.Max_Coop_Battle_Revive_Count).Value.ToString();
		}
		else if (type == CombatType.EliteRaid)
		{
			revivialCount = FormulaTable.Get(FormulaDataTitle.Max_Elite_Coop_Battle_Revive_Count).Value.ToString();
		}
		else if (type == CombatType.WeekdayDungeon)
		{
			revivialCount = FormulaTable.Get(FormulaDataTitle.Max_Weekday_Dungeon_Revive_Count).Value.ToString();
        }
		else if (type == CombatType.InfinityTower)
		{
			revivialCount = FormulaTable.Get(FormulaDataTitle.Max_InfinityTower_Revive_Count).Value.ToString();
		}

		if (type != CombatType.InfinityTower)
		{
			m_subTitleLabel.text += string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ImmediatelyRevivalUseGem),
				revivialCount);
		}
		else
		{
			string revivalCountInfinityTower = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RespawnGaugeCountFormat),
				Engine.Instance.Player.ReviveCount,
				revivialCount);

			m_subTitleLabel.text += revivalCountInfinityTower;
		}
	}

	/// <summary>
	/// The dialog fades out on any click that reaches here, whichever button it was; callbacks run
	/// first and are skipped when null.
	/// </summary>
	public void OnButtonClick(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			if (OnRevival != null)
			{
				OnRevival();
			}
		}
		else if (target == m_cancelButton.gameObject)
		{
			if (OnNoRevival != null)
			{
				OnNoRevival();
			}
		}
		fadeOutEffect(0.0f);
	}

	/// <summary>
	/// Checked every frame so the dialog closes once the stage is decided cleared, even without a
	/// button press.
	/// </summary>
	private void Update()
	{
		if (Engine.Instance.StageClearScript.DecidedToBeCleard)
			fadeOutEffect(0.0f);
	}
}
