using Assets.Script.Engine;

/// <summary>
/// Most sockets an item can have by its grade: gear from the item grade table, pets from the pet
/// grade table (their SocketCount columns). The code holds no count of its own, so with no such
/// column every grade has 0 sockets and no socket is shown.
/// </summary>
public static class ItemMaxSocketHelper
{
    public static int GetMaxSocketCount(GradeType grade)
    {
        return ItemGradeTable.GetSocketCount(grade);
    }

    public static int GetMaxPetSocketCount(GradeType grade)
    {
        return PetGradeTable.GetSocketCount(grade);
    }
}
