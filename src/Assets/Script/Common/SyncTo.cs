namespace Assets.Script.Common
{
    public enum SyncTo
    {
        /// <summary>
        /// None is 0 and is the default.
        /// </summary>
        None,
		GameServer,
		VillageServer,
		GuildAgitServer,
        GameServerSendSomePackets,   // 6인 대전에만 적용 됨.
    }
}
