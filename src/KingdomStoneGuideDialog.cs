/*
 * Confirms a kingdom stone change. Start fills the fixed texts. SetData stores the chosen stone
 * and a callback. OnButtonClick passes the stored stone to that callback when the confirm button
 * is the target, then fades out for any button.
 */
using UnityEngine;
using Assets.Script.Engine;

public class KingdomStoneGuideDialog : DialogComponent
{
	public UISprite m_npcImageSprite;

	public UILabel m_titleLabel;
	public UILabel m_kingdomStoneChangeInfoLabel;
	public UILabel m_kingdonStoneTipLabel;
	public UILabel m_kingdomStoneWanningLabel;
	public UILabel m_confirmButtonLabel;

	public UIButton m_confirmButton;
	public UIButton m_closeButton;

	KingdomStoneTableInfo m_selectedKingdomStone;
	System.Action <KingdomStoneTableInfo> OnConfirm;	

	protected override void Start()
	{
		base.Start();
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneChange);
		m_kingdomStoneChangeInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneChangeOnlyMythGradeItem);
		m_kingdonStoneTipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneChangeTip);
		m_kingdomStoneWanningLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneChangeWarnning);
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
	}

	public void SetData (KingdomStoneTableInfo info, System.Action<KingdomStoneTableInfo> onConfirm)
	{
		m_selectedKingdomStone = info;
		OnConfirm = onConfirm;
	}

	public void OnButtonClick(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			// OnConfirm is invoked without a null check, so SetData must have supplied a callback
			// before confirm is pressed.
			OnConfirm(m_selectedKingdomStone);
		}
		
		fadeOutEffect(0);
	}
}
