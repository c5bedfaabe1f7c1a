namespace Assets.Script.Engine
{
    /// <summary>
    /// 통계 플러그인을 사용하기 위한 인터페이스
    /// </summary>
    public interface IGLinkStatistics
    {
        /// <summary>
        /// 신규유저 통계 수행
        /// </summary>
        /// <param name="gameUserId">게임유저ID</param>
        /// <param name="market">마켓종류</param>
        void sendNewUser(string gameUserId, string market);

        /// <summary>
        /// 과금유저 통계 수행
        /// </summary>
        /// <param name="gameUserId">게임유저ID</param>
        /// <param name="pay">결제금액</param>
        /// <param name="productCode">상품코드</param>
        /// <param name="currency">화폐코드</param>
        /// <param name="market">마켓종류</param>
        void sendPayUser(string gameUserId, double pay, string productCode, string currency, string market);
    }
}
