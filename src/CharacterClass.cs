/// <summary>
/// The player classes by class ID (0 to 5).
/// </summary>
public enum CharacterClass
{
	Warrior = 0,
	Mage = 1,
	SwordMaster = 2,
	GrowLancer = 3,
	Majesty = 4,
	ShadowWalker = 5,
}
