namespace ServerLibrary.Packets
{
	/// <summary>
	/// The client's versions sent with the login: the build (ExecuteVersion.Version) and the data
	/// (DataVersion). On the wire Execute, then Data, each an int.
	/// </summary>
	public struct Version
	{
		public int Execute;
		public int Data;

		public Version( int dataVersion )
		{
			Execute = ExecuteVersion.Version;
			Data = dataVersion;
		}
	}
}
