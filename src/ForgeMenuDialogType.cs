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
}
