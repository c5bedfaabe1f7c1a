/*
 * Holds the option prefix types listed for one combination of item type, grade and region. The
 * params constructor accepts the types one by one or as an array.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
public class OptionChoiceInfo
{
    public ItemType ItemType;
    public GradeType Grade;
    public int RegionID;
    public DynamicOptionPrefixType[] OptionInfos;

    public OptionChoiceInfo(ItemType itemType, GradeType grade, int regionId, params DynamicOptionPrefixType[] optionTypes)
    {
        ItemType = itemType;
        Grade = grade;
        RegionID = regionId;
        OptionInfos = optionTypes;
    }
}
