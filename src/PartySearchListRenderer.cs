using UnityEngine;

using Assets.Script.Engine;

using ServerLibrary;
using ServerLibrary.Packets;

/// <summary>
/// NGUI needs the collider for clicks to reach the row.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class PartySearchListRenderer : MonoBehaviour
{
    #region Inspector


    [SerializeField]
    private UILabel m_LeaderLabel;            //방장 라벨.

    [SerializeField]
    private UILabel m_LeaderLevelLabel;       //방장 레벨 라벨.            

    [SerializeField]
    private UILabel m_TitleLabel;             //파티명 라벨.

    [SerializeField]
    private UILabel m_OptionLabel;            //파티 옵션 라벨.

    [SerializeField]
    private UILabel m_ButtonLabel;            // 신청 여부 라벨.

    [SerializeField]
    private UILabel m_MemberInfoLabel;        // 파티원 수 정보 라벨.

    [SerializeField]
    private UIButton m_ConfrimButton;         // 클릭 버튼.

    [SerializeField]
    private LevelBackground m_LevelBackground; 

    #endregion
}
