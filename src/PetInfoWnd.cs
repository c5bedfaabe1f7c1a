/*
 * Shows a pet's name, its progress toward its grade's base experience and its unique option text.
 * Start sets only the two fixed title labels, and SetData must be called with the pet each time it
 * is displayed.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;

public class PetInfoWnd : MonoBehaviour
{
    [SerializeField]
    private UILabel m_nameLabel = null;

    [SerializeField]
    private UILabel m_exprienceTitleLabel = null;

    [SerializeField]
    private UILabel m_exprienceValueLabel = null;

    [SerializeField]
    private UIProgressBar m_exprienceGuage = null;

    [SerializeField]
    private UILabel m_optionTitleLabel = null;

    [SerializeField]
    private UILabel m_optionValueLabel = null;

    public void Start()
    {
        m_optionTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);
        m_exprienceTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PetEXPpointLabel);
    }

    public void SetData(InventoryItem item)
    {
        m_nameLabel.text = item.Info.Name;

        // Progress is Exp divided by the grade's base exp: for example, Exp 150 against a base of
        // 200 gives 0.75, shown as 75.00 % with the gauge at 0.75. A base of 0 gives 0 instead of
        // a division.
        int baseExp = PetGradeTable.GetExp(item.GetGradeKey().ItemGrade);
        int nextExp = item.Exp;
        float percent = 0;
        if (baseExp != 0)
        {
            percent = (float)nextExp / (float)baseExp;
        }
        else
        {
            percent = 0;
        }
        GradeType maxGradeLimit = (GradeType)LocalFormulaTable.Get(LocalFormulaDataTitle.PetMaxGrade).Value;
        // At or past the base exp, or at the grade read from the PetMaxGrade formula value, the
        // label shows the max text and the gauge is full.
        if (percent < 1f && item.Info.Grade != maxGradeLimit)
        {
            m_exprienceValueLabel.text = string.Format("{0:F2} %", percent * 100.0f);
            m_exprienceGuage.value = percent;
        }
        else
        {
            m_exprienceValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
            m_exprienceGuage.value = 1;
        }
        
        string desc = "";
        // No unique option, or an empty description, falls back to the no-option text.
        desc        = item.Info.UniqueOption == null ? "" : item.Info.UniqueOption.GetDescAppendValue(true);

        if(string.IsNullOrEmpty(desc))
        {
            desc = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneOptionsPet);
        }

        m_optionValueLabel.text = desc;
        
    }
}
