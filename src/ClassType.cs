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

	// Names the option effects pick their columns by: EffectID_Class0 to EffectID_Class5 in class ID
	// order, which puts Archer at 2 as the local data file puts RANGER.
	Soldier = 0,
	Magician = 1,
	Archer = 2,
	Lancer = 3,
	Players = 4,
	Priest = 5,

	// Further names the village challenge button picks its icon by, with Archer and Priest above.
	// These IDs came from reading its icons as ID + 1, which Archer at 2 contradicts: Scion and
	// Sage share Archer's and Priest's IDs until their own are known.
	Guardian = 0,
	Scion = 2,
	Sage = 5,

	// The second classes (3 to 5), which the character select slots frame as guardians.
	GUARDIAN_OF_JUSTICE = 3,
	GUARDIAN_OF_NATURE = 4,
	GUARDIAN_OF_CHAOS = 5,
}
