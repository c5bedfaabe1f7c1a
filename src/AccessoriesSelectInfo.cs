using Assets.Script.Engine;

/// <summary>
/// A choice box of accessories: its grade and which kinds (necklace, ring, bracelet, belt) may be
/// chosen, 1 for allowed.
/// </summary>
public class AccessoriesSelectInfo
{
    public int ID;
    public string Desc;
    public string Type_Desc;
    public string Icon_ID;
    public GradeType Grade;
    public int Necklace;
    public int Ring;
    public int Bracelet;
    public int Belt;

    public AccessoriesSelectInfo(int id, string desc, string typeDesc, string iconID, GradeType grade, int necklace, int ring, int bracelet, int belt)
    {
        ID = id;
        Desc = desc;
        Type_Desc = typeDesc;
        Icon_ID = iconID;
        Grade = grade;
        Necklace = necklace;
        Ring = ring;
        Bracelet = bracelet;
        Belt = belt;
    }
}
