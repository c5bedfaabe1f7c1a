namespace Assets.Script.Common
{
    public enum NavMode
    {
        /// <summary>
        /// 밀어낸다.
        /// </summary>
        Seize,
        /// <summary>
        /// 월드 URP 몹 또는 캐릭터.
        /// 클라이언트와 서버의 타이밍 차이로 타이밍이 틀어질 수 있음.
        /// </summary>
        ByCreature,
        /// <summary>
        /// 插입 후, 다른 좌표 검색시 NavMesh상의 아무런 방애물이 없는 것으로 처리
        /// </summary>
        NoObstacleAvoidance,
		/// <summary>
		/// JustBelowBoss takes 3 implicitly; Seize, at 0, is the default.
		/// </summary>
		JustBelowBoss
    }
}
