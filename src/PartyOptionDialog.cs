using UnityEngine;

using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary;

public class PartyOptionDialog : DialogComponent
{
    #region Inspector

    [SerializeField]
    private GameObject m_OptionSelectContainer;    //파티 옵션 선택 버튼들 컨테이너

    [SerializeField]
    private GameObject m_OptionChangeContainer;    //파티 옵션 변경 버튼들 컨테이너

    [SerializeField]
    private GameObject m_OptionChangeName;    //이름 변경 컨테이너

    [SerializeField]
    private GameObject m_OptionChangeOption;    //파티 변경 컨테이너

    [SerializeField]
    private UILabel m_PartyNameLabel;    //파티 이름 라벨

    [SerializeField]
    private UILabel m_PartOptionLabel;    //파티 옵션 라벨

    /// <summary>
    /// Check marks, one for each party option entry.
    /// </summary>
    [SerializeField]
    private UISprite[] partyCheck;    //체크선

    /// <summary>
    /// Labels whose colour changes to show which option is selected.
    /// </summary>
    [SerializeField]
    private UILabel[] partyLabelColors;    //정보 라벨 색변경.

    [SerializeField]
    private UIInput m_inputLabel;    //이름변경 인풋

    [SerializeField]
    private UILabel m_TitleLabel;    //타이틀 라벨

    [SerializeField]
    private UILabel m_SubtitleNameLabel;    //부제목 라벨(이름)

    [SerializeField]
    private UILabel m_SubtitleOptionLabel;    // 부제목 라벨(옵션)

    [SerializeField]
    private UILabel m_FinalConfirmButtonLabel;    //변경 확인 버튼 라벨.

    [SerializeField]
    private UILabel m_ModifyNameButtonLabel;    //이름 변경 버튼 라벨.

    [SerializeField]
    private UILabel m_ModifyOptionButtonLabel;    //옵션 변경 버튼 라벨.

    [SerializeField]
    private UILabel m_TitleLabel2;    //타이틀 라벨

    [SerializeField]
    private UILabel m_OptionChangeTitleLabel;    //옵션 변경 타이틀 라벨

    [SerializeField]
    private UILabel m_ChangeOptionLabel1;    //변경 라벨 1

    [SerializeField]
    private UILabel m_ChangeOptionLabel2;    //변경 라벨 2

    [SerializeField]
    private UILabel m_ChangeOptionLabel3;    //변경 라벨 3

    [SerializeField]
    private UILabel m_NameChangeTitleLabel;    //이름 변경 타이틀 라벨

    [SerializeField]
    private UILabel m_NameChangeInformationLabel;    //이름 변경 설명 라벨

    [SerializeField]
    private UIButton m_ModifyNameButton;    //이름 변경 버튼

    [SerializeField]
    private UIButton m_ModifyOptionButton;    //옵션 변경 버튼

    [SerializeField]
    private UIButton m_ExitButton;    //나가기 버튼

    [SerializeField]
    private UIButton m_OptionChangeConfirmButton;    //옵션 변경 확인 버튼

    [SerializeField]
    private UIButton m_OptionChangeCancelButton;    //옵션 변경 취소 버튼

    [SerializeField]
    private UIButton m_FinalConfirmButton;    //변경 최종 확인 버튼

    /// <summary>
    /// Option buttons; their order must match the option check marks and labels.
    /// </summary>
    [SerializeField]
    private UIButton[] m_OptionToggles;

    [SerializeField]
    private DropDownMenu m_defaultNameDropDownMenu;

    // 파티 입장시 리더의 승인을 받을지 여부
    [SerializeField]
    private UIToggle
        m_RequestOptionOn;

    [SerializeField]
    private UIToggle
        m_RequestOptionOff;

    [SerializeField]
    private UILabel
        m_RequestOptionTitleLabel;

    [SerializeField]
    private UILabel
        m_RequestOptionOnLabel;

    [SerializeField]
    private UILabel
        m_RequestOptionOffLabel;

    #endregion
}
