/// <summary>
/// Yes/No marker for a sell record, with Yes as 0.
/// </summary>
public enum HasSellRecoard
{
	Yes,
	No,
}
