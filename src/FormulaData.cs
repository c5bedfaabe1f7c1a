/// <summary>
/// Pairs a FormulaDataTitle with an integer value; the constructor leaves Described null.
/// </summary>
public class FormulaData
{
    public FormulaDataTitle Name;
    public int Value;
    public string Described;

    public FormulaData(FormulaDataTitle name, int value)
    {
        Name = name;
        Value = value;
    }
}
