namespace Assets.Script
{
    /// <summary>
    /// 인게임 중 게임모드(일반, 무한, 보스, 몬스터 디펜스, 방탈출) 수행 인터페이스
    /// </summary>
    public interface IGameMode
    {
        /// <summary>
        /// Polled to decide if the current mode has been lost.
        /// </summary>
        bool IsFailed();

        /// <summary>
        /// Tells the mode whether this client is the host.
        /// </summary>
        void SetCore(bool isHost);
    }
}
