/*
 * Holds one package item row. Four display strings are kept as integers returned by
 * StringIndexer.Add during PackageItemTable.Load, and the matching properties use them to index
 * PackageItemTable's static string arrays on every read.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class PackageItemInfo
{
    public int Index;
    public string Name;
    /// <summary>
    /// Position in PackageItemTable.m_uiDisplayNameStrings; it only resolves once Load has assigned
    /// that array.
    /// </summary>
    private readonly int m_uiDisplayNameIndex;
    private readonly int m_iconUrlIndex;
    private readonly int m_displayLevelIndex;
    private readonly int m_displayGradeIndex;
    public int ItemCount;
    public int BagCount;
    public int StackCount;
    public int DisplayCount;
    public int AllGetUse;
    public GradeType GradeType;
    
    public PackageItemInfo(int index, string name, int displayNameIndex, int iconUrlIndex, int displayLevelIndex, int displayGradeIndex, 
        int itemCount, int bagCount, int stackCount,
        int displayCount, GradeType gradeType, int allgetUse)
    {
        Index = index;
        Name = name;
        m_uiDisplayNameIndex = displayNameIndex;
        m_iconUrlIndex = iconUrlIndex;
        m_displayLevelIndex = displayLevelIndex;
        m_displayGradeIndex = displayGradeIndex;
        ItemCount = itemCount;
        BagCount = bagCount;
        StackCount = stackCount;
        DisplayCount = displayCount;
        GradeType = gradeType;
        AllGetUse = allgetUse;
    }

    public string UIDiaplayName
    {
        // Reads the static array at call time, so after PackageItemTable.Clear sets it to null
        // this throws.
        get { return PackageItemTable.m_uiDisplayNameStrings[m_uiDisplayNameIndex]; }
    }

    public string IconURL
    {
        get { return PackageItemTable.m_iconUrlStrings[m_iconUrlIndex]; }
    }

    public string DisplayLevel
    {
        get { return PackageItemTable.m_displayLevelStrings[m_displayLevelIndex]; }
    }

    public string DisplayGrade
    {
        get { return PackageItemTable.m_displayGradeStrings[m_displayGradeIndex]; }
    }
}
