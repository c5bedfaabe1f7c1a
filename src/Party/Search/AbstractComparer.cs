using System.Collections.Generic;

namespace Party.Search
{
    /// <summary>
    /// 로컬 정렬을 위한 비교자 개체.
    /// 파티 리스트의 목록 정렬에 사용된다.
    /// </summary>
    public abstract class AbstractComparer : IComparer<PartySearchListRenderer>
    {
        /// <summary>
        /// Defaults to false, so sorting is descending until SetSortOrder is called.
        /// </summary>
        protected bool m_bAscendingOrder;

        /// <summary>
        /// 두 인수를 비교하고 하나가 다른 하나보다 작은지, 같은지 또는 큰지를 나타내는 값을 반환합니다.
        /// </summary>
        public abstract int Compare(PartySearchListRenderer left, PartySearchListRenderer right);

        /// <summary>
        /// 현재 정렬순서를 설정한다.
        /// </summary>
        public void SetSortOrder(bool bAscending)
        {
            this.m_bAscendingOrder = bAscending;
        }

        /// <summary>
        /// 정렬 규칙에 의한 순서를 반환한다.
        /// </summary>
        protected int GetSortingWay(int way)
        {
            // Flips the sign of a comparison result to reverse the order, e.g. 1 becomes -1 when
            // descending.
            return this.m_bAscendingOrder ? way : -way;
        }

        /// <summary>
        /// 공통 비교 루틴
        /// </summary>
        protected int CommonCompare(PartySearchListRenderer left, PartySearchListRenderer right)
        {
            // Returns 0, so every pair compares as equal.
            return 0;
        }
    }

    /// <summary>
    /// 리더 레벨에 의한 비교자 개체.
    /// 파티 리스트의 목록 정렬에 사용된다.
    /// </summary>
    public class LeaderComparer : AbstractComparer
    {
        /// <summary>
        /// Returns 0 for every pair, so the list order is left as it is.
        /// </summary>
        public override int Compare(PartySearchListRenderer left, PartySearchListRenderer right)
        {
            return 0;
        }
    }

    /// <summary>
    /// 옵션에 의한 비교자 개체.
    /// 파티 리스트의 목록 정렬에 사용된다.
    /// </summary>
    public class OptionComparer : AbstractComparer
    {
        /// <summary>
        /// Returns 0 for every pair, so the list order is left as it is.
        /// </summary>
        public override int Compare(PartySearchListRenderer left, PartySearchListRenderer right)
        {
            return 0;
        }
    }

    /// <summary>
    /// 맴버 수에 의한 비교자 개체.
    /// 파티 리스트의 목록 정렬에 사용된다.
    /// </summary>
    public class MemberCountComparer : AbstractComparer
    {
        /// <summary>
        /// Returns 0 for every pair, so the list order is left as it is.
        /// </summary>
        public override int Compare(PartySearchListRenderer left, PartySearchListRenderer right)
        {
            return 0;
        }
    }
}
