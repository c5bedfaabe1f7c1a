/*
 * Property attribute carrying an optional enum name; the parameterless constructor leaves it null.
 */
using UnityEngine;

public class BuffTargetMaskAttribute : PropertyAttribute
{
    public string enumName;
    public BuffTargetMaskAttribute() { }
    public BuffTargetMaskAttribute(string name)
    {
        enumName = name;
    }
}
