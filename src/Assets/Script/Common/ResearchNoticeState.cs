namespace Assets.Script.Common
{
    /// <summary>
    /// Implicit values 0 to 3; ShowWaiting is the default.
    /// </summary>
    public enum ResearchNoticeState
    {
        /// <summary>
        /// 기본 텍스트(리서치 신청 하면 우린 당신을 게임에 적극 반영 할 예정이야..)를 보여줘야 함.
        /// </summary>
        ShowWaiting,

        /// <summary>
        /// 미당첨된 유저는 불참가내역 보여줘야 함.
        /// </summary>
        LoseAndDontShow,

        /// <summary>
        /// 당첨된 유저는 "2", "3", "4" 단계로 보여줘야 함.
        /// </summary>
        ShowAndWin,

        /// <summary>
        /// 리서치 결과 수령을 완료했다면 "2", "3", "4" 단계로 보여줘야 함.
        /// </summary>
        Done,
        None,
        Win = ShowAndWin,
        Lose = LoseAndDontShow,
    }
}
