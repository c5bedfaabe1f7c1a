/*
 * Fills three labels with the localized section benefit titles once, when the component starts.
 */
using UnityEngine;

public class EliteWorldMapLeftDataArea : MonoBehaviour {
	public UILabel m_iconTitle0;
	public UILabel m_iconTitle1;
	public UILabel m_iconTitle2;
	
	void Start () {
		m_iconTitle0.text	=	UIStringDatas.GetStringData(UIStringDatas.StringData.SectionBenefits1);
		m_iconTitle1.text	=	UIStringDatas.GetStringData(UIStringDatas.StringData.SectionBenefits2);
		m_iconTitle2.text	=	UIStringDatas.GetStringData(UIStringDatas.StringData.SectionBenefits3);
	}
}
