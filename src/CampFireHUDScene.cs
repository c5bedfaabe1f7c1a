/*
 * Drives the heads-up display of the camp scene, switching between the player's own camp and
 * another player's camp. Start caches the engine's UI container, then sets the mail, inventory and
 * event badges and the chat layout, and Update re-checks the inventory badge every frame.
 * SetMyCampUI builds the top goods bar and the shared menu bar once, and only for the own camp;
 * later calls reuse them. Button clicks pass through OnButtonClick, which m_buttonState can block;
 * dialogs then hide the HUD through ShowHUD and show it again through their close callbacks.
 * ShowHUD does nothing when asked for the state it already has.
 */
using ServerLibrary;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;

using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;

public class CampFireHUDScene : HUDScene
{
    /// <summary>
    /// Prefab cloned into the top goods bar the first time SetMyCampUI runs for the own camp.
    /// </summary>
    public VillageTypeTopGoodsBar m_topgoodsBarPrefab;

    public GameObject m_myCamp; // 마이캠프입장시 변경됨
    public GameObject m_otherCamp; // 남의 캠프 입장시 변경됨


    // 남의 캠프관련 UI
    public UILabel m_knightageTitleLabel; // 지정 청호
    public UILabel m_knightageDescLabel; // 청호 설명

    public UIButton m_mailButton;  // 메일 버튼
    public GameObject m_mailBadge; // 메일 뱃지

    public UIButton m_gotoVillageButton; // 마을 이동 버튼
    public UIButton m_gotoVillageButton2;


    public UIButton m_storageButton;
    public UIButton m_shopButton;
    public UIButton m_inventoryButton;
    public UIButton m_questionButton;
    public GameObject m_inventoryNewBadge;

    public UIButton m_characterButton;

    public UISprite m_interactionObjectContainer; // 버튼조작시 상호작용 억제하고 버튼의 회색처리를 위한 조작범위오브젝트

    public UIScrollView m_menuScrollView;
    public UIPanel m_menuPanel;
    public UIGrid m_menuGrid;
    public VillageMenuRenderer m_menuRenderer;

    private CommonMenuBar m_commonMenuBar;

    public GameObject m_modal;



    private UIContainer m_uiContainer;

    private UITweener showTweener;

    /// <summary>
    /// Set by InteractionObjectState; while false, OnButtonClick ignores every button.
    /// </summary>
    private bool m_buttonState = true;

    [SerializeField]
    private UIButton m_InviteFriendButton;
    [SerializeField]
    private UILabel m_InviteFriendText;

    /// <summary>
    /// Each badge refreshes itself once in Start through SetVillageEventBadge.
    /// </summary>
    public EventBadge[] m_villageEventBadge;

    private System.Action m_FuncInviteFriend;
    /// <summary>
    /// Wraps m_FuncInviteFriend, which ShowInviteFriend calls only when it is not null.
    /// </summary>
    public System.Action OnInviteFriend
    {
        get { return m_FuncInviteFriend; }
        set { m_FuncInviteFriend = value; }
    }
    /// <summary>
    /// UI 팝업시 (보관창 등)
    /// Action<FriendsListDialog> 친구 다이얼로그창이 생성되면 친구 다이얼로그에 관한 행동
    /// </summary>
    public Action<FriendsListDialog> OnFriendListDialog;
    /// <summary>
    /// 창고 버튼을 누르면 하는 행동
    /// Action 창고 버튼을 누르면 창고 열리기전 HUD 연출 및 position Reset
    /// Action<Action> 창고 버튼 누르면 창고 열리기 위한 연출
    /// Action 다시 창고창 닫힘 후 행동
    /// </summary>
    public Action<Action> OnStorageButtonClick;
    /// <summary>
    /// 마을 이동 버튼을 누르면 하는 행동
    /// </summary>
    public Action<int> OnChangeVillage;
    /// <summary>
    /// 캠프에서 나올 때 하는 행동
    /// 홈버튼
    /// </summary>
    public Action OnExitButtonClick;
    /// <summary>
    /// 대공으로 가는 버튼을 누르면 하는 행동
    /// </summary>
    public System.Action OnMoveToSelectCharacterSceneDelegate;

    /// <summary>
    /// 캐릭터를 눌러 친구 목록창이 나올때 배경 꺼지게
    /// </summary>
    public System.Action<int> OnCreateFriendListDialog;

    /// <summary>
    /// 제한몹 습격 겔럭시를 눌러 할성화 여부를 결정하는 다이얼로그창이 나올때 배경 꺼지게
    /// </summary>
    public System.Action OnCreateTimeLimitDialog;

    public System.Action<int> OnCreateMissionDialog;

    // 캐임프 화면 시작
    void Start()
    {
        // Must come before InitChat, which calls into m_uiContainer.
        m_uiContainer = Assets.Script.Engine.Engine.Instance.UIContainer;
        showTweener = GetComponent<UITweener>();
        SetMailNewBadge();
        SetInventoryNewArrivalItemBadge();
        SetVillageEventBadge();

        InitChat();
    }

    void Update()
    {
        // Polled every frame, so the inventory badge comes back after showInventoryDialog hides it
        // if the manager still reports new items.
        SetInventoryNewArrivalItemBadge();
    }

    // 캠프에서 채팅레이아웃 초기화
    private void InitChat()
    {
        // The array holds four entries, so its length matches the declared size.
        ChatType[] chatType = new ChatType[4]
            {
                ChatType.All,
                ChatType.Village,
                ChatType.Whisper,
            ChatType.Guild
            };
        m_uiContainer.InitChat(chatType, 1);
    }


    // 남의 캠프에서 마을로가기 버튼 아이콘 설정
    private void InitOtherGoToVillageButton()
    {
        UISprite icon = m_gotoVillageButton2.transform.FindChild("Sprite").GetComponent<UISprite>();
        // The button's child sprite named "Sprite" shows a village icon in village state and a
        // camp icon otherwise.
        if (LocalDataContainer.IsVillageState == true)
        {
            icon.spriteName = "VillageIcon";
        }
        else
        {
            icon.spriteName = "town_camp";
        }
    }

    // 각 이벤트 뱃지 설정
    void SetVillageEventBadge()
    {
        for (int i = 0; i < m_villageEventBadge.Length; i++)
        {
            m_villageEventBadge[i].SetEventBadge();
        }
    }
    /// <summary>
    /// 현재 친구목록 초기화
    /// </summary>
    public void SetFriendListType(FriendListType eType)
    {
        // 소환하기 가능할 경우   요청 안보낸 친구리스트, 초대 전 친구리스트
        // 소환하기 불가능한 경우 요청한 친구리스트, 친구리스트
        m_InviteFriendButton.gameObject.SetActive((eType != FriendListType.FriendList));

        // FriendList hides the button (see above). InvitedFriendList shows it disabled with the
        // already-invited text, and RandomList and RequestFriendList enable it with the invite
        // text. Any other value leaves the button visible, with its enabled state and text
        // unchanged.
        if (eType == FriendListType.InvitedFriendList)
        {
            m_InviteFriendButton.isEnabled = false;
            m_InviteFriendText.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AlreadyInviteFriend);
        }
        else if (eType == FriendListType.RandomList || eType == FriendListType.RequestFriendList)
        {
            m_InviteFriendButton.isEnabled = true;
            m_InviteFriendText.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriendButton);
        }
    }

    // 화면 넘어갈 때 
    bool isShow = true;
    /// <summary>
    /// isShow starts true, so the first ShowHUD(true) returns at once. When the state does change,
    /// the goods bar, the creature marks, the speech bubbles (0.2 s fade), the tweener and the menu
    /// bar all switch together.
    /// </summary>
    public void ShowHUD(bool isShow_)
    {

        if (isShow == isShow_ || showTweener == null)
        {
            return;
        }

        // 상단메뉴바
        m_villageTypeTopGoodsBar.gameObject.SetActive(isShow_);

        // 말풍선
        m_uiContainer.GetCretureMarkContainer().SetContainerVisibleMode(isShow_, 0.2f);
        m_uiContainer.GetSpeechBubbleContainers().SetContainerVisibleMode(isShow_, 0.2f);

        // 캐릭터 UI 트윈
        isShow = isShow_;
        if (isShow == true)
        {
            showTweener.PlayForward();
        }
        else
        {
            showTweener.PlayReverse();
        }
        m_commonMenuBar.Show(isShow);
    }

    /// <summary>
    /// Inverted: a true value here hides the HUD, for example while another window covers the
    /// scene.
    /// </summary>
    public override void SetVisibleUI(bool val)
    {
        ShowHUD(!val);
    }


    public void SetMyCampUI(bool isMyCamp, Dictionary<int, CreatureInfo> creatureInfos)
    {
        // Exactly one of the two camp layouts is active at a time.
        m_myCamp.SetActive(isMyCamp);
        m_otherCamp.SetActive(!isMyCamp);


        if (isMyCamp == true)
        {
            //마이 캠프 --------------
            if (m_villageTypeTopGoodsBar == null)
            {
                // Created once; later own-camp calls only refresh its data and callbacks.
                m_villageTypeTopGoodsBar = Instantiate(m_topgoodsBarPrefab) as VillageTypeTopGoodsBar;

                m_villageTypeTopGoodsBar.transform.parent = this.transform;
                m_villageTypeTopGoodsBar.transform.localScale = Vector3.one;
                m_villageTypeTopGoodsBar.transform.localPosition = Vector3.zero;
            }

            m_villageTypeTopGoodsBar.SetData(new Action<int>(OnCleateShopDialog), villageUI);
            // When the goods bar opens a dialog, it slides the menu bar through this method.
            m_villageTypeTopGoodsBar.onShowDialog = new System.Action<bool>(SetCommonMeneBarSlideInOut);

            // The menu bar copies each delegate as it stands now, so delegates assigned to this
            // scene after the first own-camp call never reach the menu bar.
            if (m_commonMenuBar == null)
            {
                m_commonMenuBar = Assets.Script.Engine.Engine.Instance.UIContainer.CreateCommonMenuBar(transform);
                m_commonMenuBar.OnChangeVillageDelegate = this.OnChangeVillage;
                m_commonMenuBar.ModalOfHudScene = m_modal;
                m_commonMenuBar.OnCreateFriendListDialog = this.OnCreateFriendListDialog;

                m_commonMenuBar.onUseBuffEvent = villageUI.OnClickUseBuffEvent;

                m_commonMenuBar.OnCreateTimeLimitDialog = this.OnCreateTimeLimitDialog;

                m_commonMenuBar.OnCreateMissionDialog = this.OnCreateMissionDialog;

                m_commonMenuBar.OnActionDialog = ReqEnterAuction;
                m_commonMenuBar.Initialize();
            }
        }
        else
        {
            // 다른 캠프 ------------------------------------
            foreach (CreatureInfo creatureInfo in creatureInfos.Values)
            {
                if (creatureInfo != null)
                {
                    m_knightageTitleLabel.text = String.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.CampTitleFormat), creatureInfo.UserName);
                    m_knightageDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CampSelectCharacterForMoreInfo);
                    break;
                }
            }

            InitOtherGoToVillageButton();
        }
        ShowHUD(true);
    }


    public void InvalidateCommonMenuButtons()
    {
        if (m_commonMenuBar != null)
        {
            m_commonMenuBar.OnMissionsUpdated();
        }
    }

    // 마을 이동시 마을 정보 설정
    public void SetVillageState(int villageId)
    {
        // Example: villageId 3 stores 3 in the engine, refreshes the menu bar, and posts a notice
        // that reads "3 " followed by the channel string.
        Assets.Script.Engine.Engine.Instance.VillageID = villageId;
        m_commonMenuBar.Invalidate();
        setNoticeLabel(0, Assets.Script.Engine.Engine.Instance.VillageID + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.InCommingChannel), null);
    }

    /// <summary>
    /// Slides the menu bar out before opening the shop on the given tab. The shop button passes 0,
    /// and the goods bar passes its own index.
    /// </summary>
    private void OnCleateShopDialog(int index)
    {
        SetCommonMeneBarSlideInOut(false);
        m_uiContainer.CreateShopDialog(index);
    }

    public void SetCharacter(int classID)
    {
        if (m_villageTypeTopGoodsBar != null)
        {
            m_villageTypeTopGoodsBar.SetCharacterIcon(classID);
            m_villageTypeTopGoodsBar.SetCharacterInfo();
        }
    }

    // 버튼 상호작용 끄기
    public void InteractionObjectState(bool state)
    {
        m_buttonState = state;
        // Fades the container to alpha 1 when enabling and to 0 when disabling, over 0.3 s with
        // ease-out.
        TweenAlpha alpha = TweenAlpha.Begin(m_interactionObjectContainer.gameObject, 0.3f, (state == true) ? 1 : 0);
        alpha.method = UITweener.Method.EaseOut;
    }

    public void OnButtonClick(GameObject target)
    {
        if (m_buttonState == false)
        {
            return;
        }

        // Every accepted click first slides the menu bar out, even when the target matches none of
        // the buttons.
        SetCommonMeneBarSlideInOut(false);

        // Both village buttons, one per camp layout, leave the camp through the same delegate.
        if (target == m_gotoVillageButton.gameObject || target == m_gotoVillageButton2.gameObject)
        {
            OnExitButtonClick();
        }
        else if (target == m_mailButton.gameObject)
        {
            ShowMailBox();
        }
        else if (target == m_storageButton.gameObject)
        {
            ShowStorageDialog();
        }
        else if (target == m_shopButton.gameObject)
        {
            OnCleateShopDialog(0);
        }
        else if (target == m_characterButton.gameObject)
        {
            OnMoveToSelectCharacterSceneDelegate();
        }
        else if (target == m_inventoryButton.gameObject)
        {
            showInventoryDialog();
        }
        else if (target == m_questionButton.gameObject)
        {
            ShowHelpDialog();
        }
        else if (target == m_InviteFriendButton.gameObject)
        {
            ShowInviteFriend();
        }
    }

    private void ShowHelpDialog()
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Camp, SubHelpType.None);
    }

    public void OnSelectCreature()
    {
        if (m_commonMenuBar != null)
        {
            m_commonMenuBar.Invalidate();
        }
    }

    public void OnClickCollider()
    {
        SetCommonMeneBarSlideInOut(false);
    }

    void SetCommonMeneBarSlideInOut(bool state)
    {
        // Returns when no menu bar exists, as in another player's camp, where SetMyCampUI never
        // creates one.
        if (!m_commonMenuBar)
        {
            return;
        }

        // Slide runs only when the requested state differs from the current one, so repeated calls
        // do nothing.
        if (m_commonMenuBar.isSlideIn != state)
        {
            m_commonMenuBar.Slide(state);
        }
    }

    void showInventoryDialog()
    {
        // OnShowOtherWindow is the visibility callback: when the inventory window shows, the HUD
        // hides, and the reverse.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateInventoryDialog(OnShowOtherWindow, null);
        m_inventoryNewBadge.SetActive(false);
    }

    private void ShowStorageDialog()
    {
        // The HUD hides first, and OnStorageDispose is passed so that whoever handles the storage
        // can show it again after the storage closes.
        ShowHUD(false);
        OnStorageButtonClick(new Action(OnStorageDispose));
    }
    private void OnStorageDispose()
    {
        ShowHUD(true);
    }

    private void ShowMailBox()
    {
        // When the mailbox closes, the mail badge is recomputed from the current mail count.
        m_uiContainer.CreateMailBoxDialog(OnCloseMailBox);
    }

    void OnShowOtherWindow(bool isShow)
    {
        ShowHUD(!isShow);
    }

    void ShowInviteFriend()
    {
        if (m_FuncInviteFriend != null)
            m_FuncInviteFriend();
    }

    void OnCloseMailBox()
    {
        SetMailNewBadge();
    }

    public void SetMailNewBadge()
    {
        // The badge is shown whenever any mail remains, not only for unread mail. It is checked in
        // Start and after the mailbox closes.
        bool hasMailBadge = Assets.Script.Engine.Engine.Instance.MailBoxManager.GetTotalMailCount() > 0;
        m_mailBadge.gameObject.SetActive(hasMailBadge);
    }

    void SetInventoryNewArrivalItemBadge()
    {
        bool onInventoryNewItem = Assets.Script.Engine.Engine.Instance.InventoryManager.HasNewArrivalAllItems();
        m_inventoryNewBadge.SetActive(onInventoryNewItem);
    }

    #region 경매장 입장 관련 함수 : 캠프로 돌아오면 따로 경매장 연계 여부 체크하지 않기 때문에 다시 경매장 Key 요청
    private void ReqEnterAuction()
    {
        EnterAuctionRequestPacket enterAuctionRequest = new EnterAuctionRequestPacket();

        // The loading dialog must be closed on both the success path and the failure path below.
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateLoadingWaitingDialog("Load Action Pages..", true);
        // Sends the enter request as a coroutine. On a confirm packet, the auction dialog opens
        // with the returned AuthKey; on failure, only the loading dialog closes.
        StartCoroutine(new PacketBoomerangForGameServer<EnterAuctionRequestPacket, EnterAuctionConfirmPacket>(enterAuctionRequest).Go(null, (ack) =>
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("Load Auction Complete!");
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateAuctionDialog(ack.AuthKey);
        }, true, (result) =>
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.LoadingWaitingDialogDestroy("Load Auction Failed!");
            return;
        }));
    }
    #endregion
}
