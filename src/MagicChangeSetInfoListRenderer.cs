/*
 * Renders one set-effect row: the prefix title, and the first option's description with a value
 * range running from the first option to the last. The colours and gradient depend on whether the
 * row matches the item's current prefix.
 */
using UnityEngine;
using Assets.Script.Engine.Option;

public class MagicChangeSetInfoListRenderer : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descLabel;

    public Color normalTitleLabelColor = Color.white;
    public Color normalDescLabelColor = Color.white;
    public Color selectedTitleLabelColor = Color.white;
    public Color selectedDescLabelColor = Color.white;

    public void SetData(string titleStr, OptionTableID firstOptionTableID, OptionTableID lastOptionTableID, bool isNowPrefix)
    {
        titleLabel.text = titleStr;

        OptionTableInfo firstOption = OptionTable.GetInfo(firstOptionTableID);
        OptionTableInfo lastOption = OptionTable.GetInfo(lastOptionTableID);

        // If either option is missing, only the title is updated; the description, colours and
        // gradient keep their old values.
        if (firstOption == null || lastOption == null)
        {
            return;
        }

        string descStr = firstOption.GetDesc(1, false);

        // A description starting with a bracket loses its first eight and last three characters,
        // so 20 characters become 9.
        if (descStr.StartsWith("["))
        {
            descStr = descStr.Substring(8, descStr.Length - 11);
        }

        string valueStr = string.Empty;

        // The range is added only when the first option has a value. For example, values 5 and 20
        // give " 5 ~ 20".
        if (!string.IsNullOrEmpty(firstOption.GetValue(1, false)))
        {
            valueStr = string.Format(" {0} ~ {1}", firstOption.GetValue(1, false), lastOption.GetValue(1, false));
        }

        descLabel.text = descStr + valueStr;

        // Gradient is turned on only for the current prefix, together with the selected colours.
        if (isNowPrefix)
        {
            titleLabel.color = selectedTitleLabelColor;
            descLabel.color = selectedDescLabelColor;
            titleLabel.applyGradient = true;
            descLabel.applyGradient = true;
        }
        else
        {
            titleLabel.color = normalTitleLabelColor;
            descLabel.color = normalDescLabelColor;
            titleLabel.applyGradient = false;
            descLabel.applyGradient = false;
        }
    }	
}
