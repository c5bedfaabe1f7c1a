/// <summary>
/// Ticket kinds for combat; Normal and CheckUserTicket alias NormalTicket, NotEnoughTicket aliases
/// Gem.
/// </summary>
public enum CombatTicketType
{
	None,
	Gem,
	NormalTicket,
	Normal = NormalTicket,
	CheckUserTicket = NormalTicket,
	NotEnoughTicket = Gem,
}
