/*
 * Holds fields only, with no behavior: gacha type, item and stack-item info, a number, grade, icon
 * URL, level and group index.
 */
using Assets.Script;
using UnityEngine;
using Assets.Script.Engine;

public class GachaData
{
    public GachaType gachaType;
    public ItemInfo itemInfo;
    public StackItemInfo stackItemInfo;

    public int number;
    public GradeType itemGrade;

    public string iconURL = string.Empty;
    public int itemLevel;
    public int itemGroupIndex;
}
