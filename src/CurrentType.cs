/// <summary>
/// Two modes, 0 and 1, each with an extra alias name.
/// </summary>
public enum CurrentType
{
	ProofTowr	= 0,
	HardStage	= 1,
	Hero = ProofTowr,
	Challenge = HardStage,
}
