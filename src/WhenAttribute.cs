/*
 * Property attribute naming a field and a condition on its value, checked by Pass against a stored
 * bool or a set of ints. The exclusive enum forms store every other enum value instead. The object
 * forms convert an enum argument to int first.
 */
using System;
using System.Linq;
using UnityEngine;

public class WhenAttribute : PropertyAttribute
{
    private readonly WhenType m_type;
    private readonly bool m_expectedBool;
    private readonly int[] m_expectedInt;

    private readonly string m_variableName;
    public string VariableName { get { return m_variableName; } }

    public WhenAttribute(string variableName, int expected)
    {
        m_type = WhenType.IntType;
        m_variableName = variableName;
        m_expectedInt = new int[] { expected };
    }

    public WhenAttribute(string variableName, params int[] expected)
    {
        // An empty list is only logged; the attribute is still built, and Pass then never matches.
        if(expected == null || expected.Length == 0)
        {
            Debug.LogError("When Error. No expected argument : " + variableName);
        }
        m_type = WhenType.IntType;
        m_variableName = variableName;
        m_expectedInt = expected;
    }

    public WhenAttribute(string variableName, Type enumType, bool exclusive, params int[] expected)
    {
        m_type = WhenType.EnumType;
        m_variableName = variableName;

        if(!exclusive)
        {
            m_expectedInt = expected;
            return;
        }

        // Keeps each enum value not listed: for values 0, 1, 2 with expected 1, the set is {0, 2}.
        // The array is sized as the enum count minus the expected count, so each expected value
        // must occur in the enum exactly once.
        var enumValues = Enum.GetValues(enumType);
        m_expectedInt = new int[enumValues.Length - expected.Length];
        int index = 0;
        for(int i = 0; i < enumValues.Length; ++i)
        {
            if(expected.Contains((int)enumValues.GetValue(i)))
            {
                continue;
            }
            m_expectedInt[index++] = (int)enumValues.GetValue(i);
        }
    }

    public WhenAttribute(string variableName, Type enumType, int expected, bool exclusive = false)
    {
        m_type = WhenType.EnumType;
        m_variableName = variableName;

        if(!exclusive)
        {
            m_expectedInt = new int[] { expected };
            return;
        }

        var enumValues = Enum.GetValues(enumType);
        m_expectedInt = new int[enumValues.Length - 1];
        int index = 0;
        for(int i = 0; i < enumValues.Length; ++i)
        {
            if(expected == (int)enumValues.GetValue(i))
            {
                continue;
            }
            m_expectedInt[index++] = (int)enumValues.GetValue(i);
        }
    }

    /// <summary>
    /// An enum value given as it is, as the fields' attributes write it.
    /// </summary>
    public WhenAttribute(string variableName, object expected)
        : this(variableName, Convert.ToInt32(expected))
    {
    }

    public WhenAttribute(string variableName, Type enumType, object expected, bool exclusive = false)
        : this(variableName, enumType, Convert.ToInt32(expected), exclusive)
    {
    }

    public WhenAttribute(string variableName, bool expected)
    {
        m_type = WhenType.BoolType;
        m_variableName = variableName;
        m_expectedBool = expected;
    }

    public bool Pass<T>(T actual)
    {
        switch(m_type)
        {
            case WhenType.BoolType:
                // int.Equals(object) and bool.Equals(object) are true only for a boxed value of
                // the same type, so an enum argument must be cast to int first, or it never
                // matches.
                return m_expectedBool.Equals(actual);
            case WhenType.IntType:
                return m_expectedInt.Any(expected => expected.Equals(actual));
            // Enum conditions compare exactly like int ones; the type only records which
            // constructor built the attribute.
            case WhenType.EnumType:
                return m_expectedInt.Any(expected => expected.Equals(actual));
        }
        return false;
    }
    private enum WhenType
    {
        BoolType,
        IntType,
        EnumType,
    }
}
