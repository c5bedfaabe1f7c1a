/*
 * Fills one description row: the prefix and set count pick a combine entry, whose option table
 * entry gives the description and value at index 1.
 */
using UnityEngine;

public class SelectOptionInfoRenderer : MonoBehaviour
{
    public UILabel m_descLabel;

    public void SetData(int prefixIdx, int setCount)
    {
        var prefixInfo = ItemPrefixCombineTable.Get(prefixIdx, setCount);
        var optionTableInfo = Assets.Script.Engine.Option.OptionTable.GetInfo(prefixInfo.m_optionTableID);
        m_descLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ItemSetOptionBuff), setCount, optionTableInfo.GetDesc(1), optionTableInfo.GetValue(1));
    }
}
