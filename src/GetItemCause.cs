/// <summary>
/// Reasons an item was obtained; DISASSEMBLE and PET_EVOLUTION alias the first two.
/// </summary>
public enum GetItemCause
{
    Dissassemble,
    DissassemblePet,
    Buy,
    Reward,
    UpgradeSuccess,
    RuneUpgrade,
    RuneChange,
    DISASSEMBLE = Dissassemble,
    PET_EVOLUTION = DissassemblePet,
}
