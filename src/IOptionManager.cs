using Assets.Script.Engine.Option;

/// <summary>
/// Applies options to a creature. Each option added belongs to a group and stays applied until the
/// handle Add returns is disposed. A stand-in manager (one that applies nothing) says so through
/// IsGenuine.
/// </summary>
public interface IOptionManager
{
	void HideEffect(bool hide);

	IOptionHandle Add(OptionGroup optionGroup, OptionTableID optionTableID);

	void Start(OptionGroup optionGroup);

	void End();

	bool IsGenuine { get; }
}
