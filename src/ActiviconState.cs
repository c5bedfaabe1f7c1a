/// <summary>
/// Four icon states, numbered 0 to 3 in declaration order: victory and three non-battle gestures.
/// </summary>
public enum ActiviconState
{
    victory,
    nonbattle_applause,
    nonbattle_smile,
    nonbattle_hello,
}
