using UnityEngine;
/// <summary>
/// Inspector condition attached to a field: the field is shown except when the int member named
/// VariableName holds the given value.
/// </summary>
public class ExceptWhenAttribute : PropertyAttribute
{
    private readonly string m_variableName;
    public string VariableName { get { return m_variableName; } }

    private readonly int m_exceptValue;

    public ExceptWhenAttribute(string variableName, int exceptValue)
    {
        m_variableName = variableName;
        m_exceptValue = exceptValue;
    }

    public bool Pass(int actual)
    {
        return actual != m_exceptValue;
    }
}
