/*
 * Fills a per-level grade table for one kingdom stone. Start sets the fixed title, the bracketed
 * subtitles and the button text. SetData writes a name-and-level label per grade slot and the
 * option text for each level. Any click fades the table out.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class KingdomStoneGradeDialog : DialogComponent
{
	public UILabel m_titleLabel;
	
	public UIButton m_confirmButton;
	public UIButton m_closeButton;
	public UILabel m_comfirmButtonLabel;
	
	public UILabel[] m_subTitleLabel;
	public UILabel[] m_kingdomStoneGradeLabel;
	public UILabel[] m_optionValue;

	protected override void Start ()
	{
		base.Start ();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneGradeTable);
        m_subTitleLabel [0].text = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStone) + "]";
        m_subTitleLabel [1].text = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.Effect) + "]";
        m_comfirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
	}

    public void SetData (KingdomStoneTableInfo info)
	{
		for (int i =0; i< m_kingdomStoneGradeLabel.Length ; i++)
		{
			// Slot i shows level i+1. With three labels the rows read "Name Lv.1", "Name Lv.2" and
			// "Name Lv.3".
			m_kingdomStoneGradeLabel[i].text = info.Name + " Lv." + (i+1);		
		}
		
		for (int i =0; i<m_optionValue.Length ; i++)
		{
			sbyte level = (sbyte)(i+1);

            Assets.Script.Engine.Option.OptionTableInfo optionInfo = Assets.Script.Engine.Option.OptionTable.GetInfo(info.GetOption (new ItemLevel(level)));
            
			// A null option lookup shows the literal "Empty". Otherwise the row joins the
			// description and value from argument 1 with a space.
			m_optionValue[i].text = optionInfo != null ? optionInfo.GetDesc(1, false) + " " + optionInfo.GetValue(1, false) : "Empty";
		
		}
	}

	public void OnButtonClick()
	{
		fadeOutEffect(0);
	}
}
