/*
 * Shows a guide popup whose title and warning text are filled in Start. OnClickClose fades it out.
 */
using UnityEngine;
using Assets.Script.Engine;

public class KingdomStoneGuidPopUpDialog : DialogComponent 
{
	public UILabel m_titleLabel;
	public UILabel m_noticeLabel;
	
	protected override void Start()
	{
		base.Start();
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneGuideTitle);
		m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneWarnningDesc);
	}

	public void OnClickClose()
	{
		fadeOutEffect(0);
	}
}
