using UnityEngine;
using System;

using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary;

public class PartySearchListDialog : DialogComponent
{
    #region Nested Type

    /// <summary>
    /// 검색 정렬 타입
    /// </summary>
    public enum ESortingType
    {
        /// <summary> 파티장 </summary>
        Learder = 0,

        /// <summary> 옵션 </summary>
        Option,

        /// <summary> 파티원 </summary>
        MemberCount
    }

    /// <summary>
    /// 로컬 정렬 토글
    /// </summary>
    [Serializable]
    private struct SortGroup
    {
        public UIToggle Toggle;// 토글
        public UILabel TitleLabel;// 타이틀 라벨
        public GameObject OnArrow;// 활성전
        public GameObject OffArrow;// 비활성전
    }

    #endregion

    #region Inspector

    [SerializeField]
    private PartySearchListRenderer m_RendererPrefab;

    [SerializeField]
    private UIButton m_CloseButton;			// 닫기 버튼
    [SerializeField]
    private UIButton m_RefreshButton;		// 리프레쉬 버튼
    [SerializeField]
    private UIButton m_HelpButton;          // 도움말 버튼
    [SerializeField]
    private UIScrollView m_ListView;		// 리스트

    /// <summary>
    /// One toggle and arrow pair for each ESortingType.
    /// </summary>
    [SerializeField]
    private SortGroup[] m_SortGroups;       // 정렬 버튼 모음.

    [SerializeField]
    private UILabel m_TitleLabel;           // 타이틀
    [SerializeField]
    private UILabel m_InformationLabel;     // 간략정보

    #endregion
}
