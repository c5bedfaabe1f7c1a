/*
 * Holds one row of the local formula table: a title key, an integer value and a text field.
 */
using Assets.Script.Common;
using UnityEngine;

public class LocalFormulaData
{
    public LocalFormulaDataTitle Name;
    public int Value;
    public string Described;

    public LocalFormulaData(LocalFormulaDataTitle name, int value, string described)
    {
        Name = name;
        Value = value;
        Described = described;
    }
}
