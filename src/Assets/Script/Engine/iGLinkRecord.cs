namespace Assets.Script.Engine
{
    /// <summary>
    /// 유니티 레코드 스크립트에 명령을 보내주는 역할.
    /// </summary>
    public interface IGLinkRecord
    {
        /// <summary>
        /// 녹화시작
        /// </summary>
        void startRecord();

        /// <summary>
        /// 녹화종료
        /// </summary>
        void stopRecord();
    }
}
