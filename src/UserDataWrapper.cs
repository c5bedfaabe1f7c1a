/// <summary>
/// Values of the server state the config names (Config.UdwState).
/// </summary>
public static class UserDataWrapper
{
	public static class UdwState
	{
		/// <summary>
		/// The live servers; any other value stands for a test server (see LocalFormulaTable).
		/// </summary>
		public const int Real = 0;
	}
}
