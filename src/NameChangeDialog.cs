using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 닉네임 변경 다이얼로그
/// </summary>
public class NameChangeDialog : DialogComponent
{
    // 타이틀 텍스트
    public UILabel m_TitleLabel;

    // 설명 텍스트
    public UILabel m_SubTitleLabel1;
    public UILabel m_SubTitleLabel2;
    public UILabel m_SubTitleLabel3;

    // 버튼 텍스트
    public UILabel m_CancelLabel;
    public UILabel m_ConfirmLabel;

    // UI 버튼
    public UIButton m_CancelButton;
    public UIButton m_ConfirmButton;

    // Inspector View Window 에서 할당해줄 Renderer 클래스
    [SerializeField]
    private Renderer[] m_renderers;

    // CreateCharacterDialog 프리팹
    public CreateCharacterDialog m_createCharacterDialog;

    // 확인버튼 누르면 호출할 메서드
    public Action<long> OnComfirm;

    // CreateCharacterDialog 인스턴스
    private CreateCharacterDialog m_createCharacter;

    // 이름아이템의 ID -- 우편에서 가져온
    private long m_stackItemID;

    // 현재 선택된 항목의 인덱스
    private int m_seletItem;

    // 보유 캐릭터를 앞에 두고 정렬한 직업 인덱스 목록
    private List<int> m_listIndexes = new List<int>();

    protected override void Awake()
    {
        // 타이틀
        m_TitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeCharacterName);

        // 설명 텍스트
        m_SubTitleLabel1.text = Engine.Instance.PlayerInfo.UserName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage);
        m_SubTitleLabel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeNameItemList);

        // 버튼 레이블
        m_CancelLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeCharacterNameFailed);
        m_ConfirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeSelectCharacterName);
    }

    /// <summary>
    /// 캐릭터 닉네임 변경 다이얼로그 로딩
    /// </summary>
    /// <param name="id">캐릭터 닉네임 변경 아이템 ID</param>
    public void SetData(long id)
    {
        // Kept as the mail number of the rename item; SendCharacterData sends it as MailNO so the
        // server knows which mail item to consume.
        m_stackItemID = id;
        // 직업 리스트를 만든다.
        MakeClassList();

        // 다이얼로그를 만든다.
        for (int i = 0; i < m_listIndexes.Count; i++)
        {
            // m_listIndexes holds class indexes in display order, so slot i shows class
            // m_listIndexes[i], not class i.
            ClassID classID = new ClassID(m_listIndexes[i]);
            CreatureInfo playerInfo = Engine.Instance.GetPlayerInfo(classID.RawValue);

            // 직업아이콘--불필요하게 계속 사용하지 않기위해 먼저 받아온다
            Renderer renderer = m_renderers[i];

            renderer.Icon.spriteName = UIUnitConverter.ClassIDToClassIcon(classID);
            if (playerInfo != null)
            {
                // 캐릭터 획득하고 다음 캐릭터로 바로 전직할경우 체크
                int max_Class_Level = FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
                // A level at or above Max_Class_Level counts as job transferred; the shown level
                // is then reduced by that cap, e.g. with a cap of 60, level 65 shows "Lv.5" with
                // the gold gradient.
                bool isJobTransfered = playerInfo.Level.RawValue >= max_Class_Level;

                renderer.Level.gradientTop = Util.HexStringToColor(isJobTransfered ? "FFEABBFF" : "FFFFFFFF");
                renderer.Level.gradientBottom = Util.HexStringToColor(isJobTransfered ? "BD8745FF" : "B2B2B2FF");
                int level = playerInfo.Level.RawValue;
                if (isJobTransfered)
                    level = level - max_Class_Level;
                renderer.Level.text = "Lv." + level;

                string CharacterNickName = string.Format("  [4CDAFFFF]{0}[-]", playerInfo.CreatureName);
                renderer.Name.text = CharacterNickName;

                // 현재 접속 중인 캐릭터인지 확인
                bool isCurrentChar = Engine.Instance.PCClassID == m_listIndexes[i];

                renderer.LockIcon.SetActive(false);
                renderer.ConnectionIcon.SetActive(isCurrentChar);

                // 현재 캐릭터를 선택상태로
                if (isCurrentChar)
                {
                    // Only the currently connected character is preselected, so m_seletItem stays
                    // 0 when that character is not in the list, and slot 0 is then used on
                    // confirm.
                    m_seletItem = i;
                    UIToggle toggle = renderer.Button.GetComponent<UIToggle>();
                    // startsActive only takes effect when the toggle initialises, so this has to
                    // be set before the dialog's first frame.
                    toggle.startsActive = true;
                }

                //다이얼로그를 선택상태로
                renderer.SelectedObj.SetActive(isCurrentChar);

                renderer.Button.isEnabled = true;
            }
            else
            {
                string textNone = UIStringDatas.GetStringData(UIStringDatas.StringData.NoneCharacterNameList);
                renderer.Name.text = "[707070FF]" + textNone + "[-]";
                renderer.Level.text = string.Empty;
                renderer.LockIcon.SetActive(true);
                renderer.SelectedObj.SetActive(false);
                renderer.ConnectionIcon.SetActive(false);
                // Slots without a character are disabled so they cannot be picked and passed to
                // the rename flow.
                renderer.Button.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// 구조체의 다이얼로그들이 되어있는 순서를 바꾸기 위해서 먼저 배열해놓는다
    /// </summary>
    private void MakeClassList()
    {
        // Owned classes come first, then empty ones, each group in ascending index order; e.g.
        // owning classes 2 and 0 out of 0..3 gives [0, 2, 1, 3].
        List<int> emptyIndexes = new List<int>();
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            CreatureInfo playerInfo = Engine.Instance.GetPlayerInfo(i);
            if (playerInfo != null)
            {
                m_listIndexes.Add(i);
            }
            else
            {
                emptyIndexes.Add(i);
            }
        }
        // The list is never cleared, so calling SetData twice would append a second copy of the
        // indexes.
        m_listIndexes.AddRange(emptyIndexes);
    }

    public void onItemClick(GameObject obj)
    {
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            // Match the clicked object against each slot button; clicks from anything else leave
            // the selection unchanged.
            if (obj == m_renderers[i].Button.gameObject)
            {
                //체크된 다이얼로그가 있다면 선택효과 해제
                if (m_seletItem != -1)
                    m_renderers[m_seletItem].SelectedObj.SetActive(false);

                //선택 아이템 배열에 선택된 인덱스를 전달한다.
                m_seletItem = i;
                //다이얼로그를 선택상태로
                m_renderers[i].SelectedObj.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// 버튼 이벤트
    /// </summary>
    /// <param name="obj">버튼을 호출한 GameObject</param>
    public void onButtonClick(GameObject obj)
    {
        if (obj == m_CancelButton.gameObject)
        {
            // 다이얼로그를 없앤다.
            Destroy(gameObject);
        }
        // 캐릭터 닉네임 바꾸기 버튼 누르면
        else if (obj == m_ConfirmButton.gameObject)
        {
            // 캐릭터 닉네임 변경하기
            this.CreateCharacterDialog();
        }
    }

    /// <summary>
    /// 토글이 바뀌면 호출. 선택된 항목의 인덱스를 갱신한다
    /// </summary>
    public void onToggleChange()
    {
        //선택 아이템 배열에 선택된 인덱스를 전달한다.
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            GameObject go = m_renderers[i].Button.gameObject;
            UIToggle toggle = go.GetComponent<UIToggle>();
            // The first active toggle wins; if none is active, m_seletItem keeps its previous
            // value.
            if (toggle.value == true)
            {
                m_seletItem = i;
                return;
            }
        }
    }

    /// <summary>
    /// 캐릭터 생성화면에서 해당 클래스를 표시후 이름을 만들면 서버에 전송해서 결과를 도출 
    /// </summary>
    public void CreateCharacterDialog()
    {
        // Only one rename child dialog exists at a time; repeated confirm clicks do nothing while
        // it is alive.
        if (m_createCharacter == null)
        {
            m_createCharacter = Instantiate<CreateCharacterDialog>(m_createCharacterDialog);
            m_createCharacter.transform.parent = transform;
            m_createCharacter.transform.localScale = Vector3.one;

            // Map the selected slot back to its class index through the same ordering that SetData
            // used.
            int seletClassID = m_listIndexes[m_seletItem];
            m_createCharacter.SetNameChangeData(seletClassID, SendCharacterData, m_renderers[m_seletItem].Name.text);
        }
    }

    /// <summary>
    /// 새로운 캐릭터 닉네임 서버로 전송
    /// </summary>
    /// <param name="classID">캐릭터 직업 ID</param>
    /// <param name="name">새 닉네임</param>
    private void SendCharacterData(int classID, string name)
    {
        NameChangeRequestPacket requestData = new NameChangeRequestPacket();
        requestData.SelectedClassID = new ClassID(classID);
        requestData.ChangedName = name;
        requestData.MailNO = m_stackItemID;

        var nameChangeUploader = new PacketBoomerangForGameServer<NameChangeRequestPacket, NameChangeConfirmPacket>(requestData);

        StartCoroutine(nameChangeUploader.Go(
            this,
            OnRecieveNameChangeConfirmPacket,
            errorMessageShowDialog: true,
            onFail: null));
    }
    /// <summary>
    /// 닉네임 변경 성공/실패 해줬을 경우
    /// </summary>
    private void OnRecieveNameChangeConfirmPacket(NameChangeConfirmPacket packet)
    {
        // 성공
        if (packet.IsSuccess == true)
        {
            // 닉네임 변경 완료 메세지 띄우기 - 메세지 박스가 하나 더 뜨는 것이니. 꼭.!!

            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeCharacterNameSuccess), OnNameChangeConform);
            // Hidden rather than destroyed, so m_createCharacter stays non-null and a second
            // confirm cannot open another one before the reboot.
            if (m_createCharacter != null)
            {
                m_createCharacter.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 닉네임변경에 성공하면..
    /// </summary>
    private void OnNameChangeConform()
    {
        // After a successful rename the booting scene is reloaded.
        AssetBundleUtil.LoadBootingScene();
    }

    /// <summary>
    /// 캐릭터 선택창에 필요한 UI 아이템들을 모아놓은 자료구조
    /// </summary>
    [Serializable]
    public struct Renderer
    {
        // 캐릭터 닉네임
        public UILabel Name;

        // 캐릭터 레벨
        public UILabel Level;

        // 캐릭터 아이콘
        public UISprite Icon;

        // 캐릭터 닉네임 바꾸기 아이템 다이얼로그 버튼
        public UIButton Button;

        // 캐릭터 자물쇠 아이콘
        public GameObject LockIcon;

        // 현재 접속 중인 캐릭터 아이콘
        public GameObject ConnectionIcon;

        // 현재 선택되고 있는 캐릭터 표시
        public GameObject SelectedObj;
    }
}
