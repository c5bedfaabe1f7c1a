/*
 * Property attribute naming a field and an int. Pass is true exactly when the value given equals
 * that int: with exceptValue 2, only 2 passes.
 */
using UnityEngine;
public class ExceptWhenBuffTargetMaskAttribute : PropertyAttribute
{
    private readonly string m_variableName;
    public string VariableName { get { return m_variableName; } }

    private readonly int m_exceptValue;

    public ExceptWhenBuffTargetMaskAttribute(string variableName, int exceptValue)
    {
        m_variableName = variableName;
        m_exceptValue = exceptValue;
    }

    public bool Pass(int actual)
    {
        return actual == m_exceptValue;
    }
}
