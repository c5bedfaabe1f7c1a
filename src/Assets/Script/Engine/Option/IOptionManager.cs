namespace Assets.Script.Engine.Option
{
	/// <summary>
	/// A creature's options by group: Add gives a handle that removes the option when disposed,
	/// Start/End turn a group's options on for an attack and off again. IsGenuine is false for the
	/// manager that holds nothing.
	/// </summary>
	public interface IOptionManager
	{
		void HideEffect( bool hide );
		IOptionHandle Add( OptionGroup optionGroup, OptionTableID optionTableID );
		void Start( OptionGroup optionGroup );
		void End();
		bool IsGenuine { get; }
	}
}
