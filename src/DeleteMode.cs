/// <summary>
/// Asset release timing: immediate with unload-all, immediate, or delayed.
/// </summary>
public enum DeleteMode            
{
	ImmidiateAndUnloadAll,
	Immidiate,
	Delay,
}
