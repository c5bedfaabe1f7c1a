using ServerLibrary.Packets;

/// <summary>
/// Key of the disassemble table: the item's disassemble id and its enhancement level.
/// </summary>
public class DisassembleKey
{
    public DisassembleKey(int disassembleID, ItemLevel itemLevel)
    {
        DisassembleID = disassembleID;
        ItemLevel = itemLevel;
    }

    public int DisassembleID { get; private set; }
    public ItemLevel ItemLevel { get; private set; }

    public override bool Equals(object obj)
    {
        var other = obj as DisassembleKey;
        if (ReferenceEquals(null, other)) return false;
        return DisassembleID == other.DisassembleID && ItemLevel.Equals(other.ItemLevel);
    }

    public override int GetHashCode()
    {
        return (DisassembleID * 397) ^ ItemLevel.GetHashCode();
    }
}
