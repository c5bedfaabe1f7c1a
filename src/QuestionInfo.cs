/*
 * Holds one help question row: id, description text, help type and subtype, and text type, all set
 * by the constructor.
 */
using Assets.Script.Common;
public class QuestionInfo
{
    public int ID;
    public string Desc;
    public HelpType Type;
    public SubHelpType subType;
    public TextType TextType;
        
    public QuestionInfo(int id, string desc, HelpType type,SubHelpType subHelpType, TextType textType)
    {
        ID = id;
        Desc = desc;
        Type = type;
        subType = subHelpType;
        TextType = textType;
    }
}
