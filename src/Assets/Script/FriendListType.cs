/// <summary>
/// 친추 리스트 탭 종류에 해당되는 enum값
/// </summary>
namespace Assets.Script
{
    // 친구 리스트
    public enum FriendListType
    {
        /// <summary>
        /// 일반 친구 목록
        /// </summary>
        FriendList = 0,

        /// <summary>
        /// 친추 요청 온 것들
        /// </summary>
        RequestFriendList = 1,

        /// <summary>
        /// 랜덤으로 보여줄 리스트
        /// </summary>
        RandomList = 2,

        /// <summary>
        /// 보낸 친추들
        /// </summary>
        InvitedFriendList = 3,
    }
}
