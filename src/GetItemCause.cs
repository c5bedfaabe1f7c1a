public enum GetItemCause
{
    Dissassemble,
    DissassemblePet,
    Buy,
    Reward,
    UpgradeSuccess,
    RuneUpgrade,
    RuneChange,
}
