/// <summary>
/// One material a disassembly gives: the stack item's table id (-1 for an empty slot) and how many.
/// </summary>
public class DisassembleResultInfo
{
    public int TableID;
    public int Count;

    public DisassembleResultInfo(int tableID, int count)
    {
        TableID = tableID;
        Count = count;
    }
}
