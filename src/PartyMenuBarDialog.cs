/*
 * Declares the receive filters, invite target kinds, timing constants and inspector widgets for
 * the party menu bar, which has slide tweens, tabs, a scroll list of rows, and refresh and loading
 * indicators.
 */
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary;

public class PartyMenuBarDialog : DialogComponent
{
	#region Nested Class

	/// <summary>
	/// A bit-flag set. The values start at 1 &lt;&lt; 1, so bit 0 is unused, and the flags combine
	/// with bitwise OR.
	/// </summary>
	private enum E_RECEIVE_FLAG : int
	{
		None = 0,
		Village = 1 << 1,		//같은 마을
		Guild = 1 << 2,			//같은 길드원
		Friend = 1 << 3,		// 친구
		/// <summary>
		/// All covers every target: 2 | 4 | 8 = 14.
		/// </summary>
		All = (Village | Guild | Friend)	//모두
	}

    /// <summary> 초대 대상 정의 </summary>
    public enum E_INVITE_TARGET
    {
        /// <summary> 친구 </summary>
        Friend,

        /// <summary> 길드원 </summary>
        Guild,

        /// <summary> 마을사람 </summary>
        Village,

		/// <summary> 최근파트너 </summary>
		HistoryPartyMember,
    }

    #endregion

    #region Constant

    public const float UPDATE_INVITE_LIST_INTERVAL_SEC = 12f;

    public const float REFRESH_TIME_OUT = 15f;

    #endregion

    #region Inspector

    [SerializeField]
    private UITweener[] m_slideTweens;

    public UIToggle slideGripToggle;

    [SerializeField]
    private UIScrollView m_scrollView;

    [SerializeField]
    private int m_startTabIndex;

    [SerializeField]
    private TabContainer m_tabContainer;

    [SerializeField]
    private PartyMenuBarDialogRenderer m_PartyMenuBarDialogRendererPrefab;

    [SerializeField]
    private UILabel
        m_titleLabel;

    [SerializeField]
    private UILabel
        m_refreshLabel;

    [SerializeField]
    private GameObject
        m_LoadingObj;

    [SerializeField]
    private UILabel
        m_LoadingLabel;

    [SerializeField]
    private UILabel
        m_EmptyListLabel;

    [SerializeField]
    private UIButton
        m_RefreshButton;

    #endregion
}
