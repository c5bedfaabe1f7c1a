/// <summary>
/// What a creature keeping its distance from another is doing: standing, closing in, or running
/// away.
/// </summary>
public enum KeepDistancePhase
{
	Stand,
	Approach,
	RunAway,
}
