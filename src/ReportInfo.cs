/// <summary>
/// Slots of the monster count report a spawn group fills: all monsters, then normal monsters,
/// sub bosses, host monsters, raid bosses and open-field bosses.
/// </summary>
public enum ReportInfo
{
	Totmonstercnt,
	Monstercnt,
	Subbosscnt,
	Hostonstercnt,
	Raidbossmoncnt,
	Openbossmoncnt,
	Max,
}
