using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Engine;
using ServerLibrary;

public class PartyMenuBarDialogRenderer : MonoBehaviour
{
    [SerializeField]
    private UILabel m_guildNameLabel;	//파티이름

    [SerializeField]
    private UILabel m_partyInfo;		//파티 멤버스

    [SerializeField]
    private UISprite m_iconSprite;		//아이콘

    [SerializeField]
    private UIButton m_InfoButton;		//초대 버튼

    /// <summary>
    /// State label on the invite button, next to a loading object shown while a request is pending.
    /// </summary>
    [SerializeField]
    private UILabel m_stateLabel;		//초대 간지 버튼

    [SerializeField]
    private GameObject m_stateLoading;	//초대 간지 로딩

    [SerializeField]
    private LevelBackground m_levelBackground;
}
