/// <summary>
/// Player class IDs (Engine.PCClassID, CreatureInfo.ClassID) under the several sets of names the
/// code uses for them. The ID is what counts: each set names the same six classes, 0 to 5.
/// </summary>
public enum ClassType
{
	INVALID = -1,

	// Names the local data file keys its per-class entries by; ClassMax sizes arrays by class.
	WARRIOR = 0,
	MAGE = 1,
	RANGER = 2,
	CLERIC = 3,
	PALADIN = 4,
	TAOIST = 5,
	ClassMax = 6,

	// Names the village challenge button picks its icon by; its icons are numbered ID + 1
	// (ChallengeIcon, ChallengeIcon2 ... ChallengeIcon6), class 4 taking the default icon 5.
	Guardian = 0,
	Archer = 1,
	Scion = 2,
	Priest = 3,
	Sage = 5,

	// The second classes (3 to 5), which the character select slots frame as guardians.
	GUARDIAN_OF_JUSTICE = 3,
	GUARDIAN_OF_NATURE = 4,
	GUARDIAN_OF_CHAOS = 5,
}
