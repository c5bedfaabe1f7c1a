/// <summary>
/// Implicit values from 0; insert only at the end.
/// </summary>
public enum ForgeMenuDialogType
{
	Upgrade,
	LevelUp,
	MagicChange,
	OptionChange,
	ExistingOptionChange,
	ValueChange,
	ItemSocket,
	Synthetic,
	RuneUpgrade,
	RuneCompose,
	PetUpgrade,
	PetEvolution,
	SealStoneUpgrade,
	SealStoneChange,
	// Other names callers use for the types above.
	ItemUpgrade = Upgrade,
	ItemPetUpgrade = PetUpgrade,
	RuneUpgradeConvert = RuneUpgrade,
	RuneComposition = RuneCompose,
	Reset = ExistingOptionChange,
}
