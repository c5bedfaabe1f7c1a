namespace Assets.Script.Engine
{
    /// <summary>
    /// 네이버 로그인 플러그인을 사용하기 위한 인터페이스
    /// </summary>
    public interface IGLinkNaverId
    {
        /// <summary>
        /// naverLogin Instance를 초기화 한다.
        /// </summary>
        /// <param name="clientId">네이버ID</param>
        /// <param name="clientSecret">네이버Secret</param>
        void init(string clientId, string clientSecret);

        /// <summary>
        /// 로그인 수행
        /// </summary>
        void login();

        /// <summary>
        /// 로그아웃 수행
        /// </summary>
        void logout();

        /// <summary>
        /// 로그인 확인 수행
        /// </summary>
        /// <returns>로그인 유무</returns>
        bool isLogin();

        /// <summary>
        /// 프로필정보 받아오기
        /// </summary>
        void getProfile();
    }
}
