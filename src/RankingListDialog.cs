/*
 * Shows last week's rankings in a dialog with one tab per ranking kind, a pool of ten reusable
 * rows, the viewer's own rank bar and a 3D preview of the selected ranker. SetData fills the Total
 * tab from data passed in. Other tabs are fetched from the game server the first time they are
 * selected, then cached per tab so later switches render from memory. Selecting a row spawns the
 * local player's model directly, or requests another ranker's creature info and spawns that model
 * in a camera rig placed far from the scene. Awake hides scene lights and HUD marks,
 * DisposeImplement restores them, and cheer, buff, speech-message and open-dungeon actions work on
 * the selected entry and current tab.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerLibrary.Packets;
using System;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Common;

public class RankingListDialog : DialogComponent
{
    /// <summary>
    /// Own entry for one tab; ratio is shown as a percentage in place of the rank when the rank is
    /// above 100 or unranked.
    /// </summary>
    public struct MyRankingInfo
    {
        public CharacterData charData;
        public int ratio;

        public MyRankingInfo(CharacterData _charData, int _ratio)
        {
            charData = _charData;
            ratio = _ratio;
        }
    }

    /// <summary>
    /// Values equal tab indices, so the code casts the tab index straight to this enum to key both
    /// caches; the order must match m_rankingTitles and the tab buttons.
    /// </summary>
    private enum UIRankingType
    {
        Total = 0,
        LeagueBattle = 1,
        InfinityTower = 2,
        AbyssDungeon = 3,
        FreeForAll = 4
    }
    #region comps
    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    public TopGoodsBar m_topGoodsBarPrefeb;
    public RankingRenderer m_rankingRenderer;

    public TabContainer m_tabContainer;
    public GameObject m_showWindowCameraPrefab;
    public UIButton m_questionButton;

    [Header("3D캐릭터 뒷 배경")]
    public Material m_characterBackMaterial;

    [Header("좌측 내 순위 영역")]
    public RankingRenderer m_ownRankingBar;
    public GameObject m_scoreObject;

    [Header("우측 3D 캐릭터 영역")]
    public GameObject m_rankingMessageObject;
    public UILabel m_rankingMessageLabel;
    public UIInput m_rankingMessageInput;

    public GameObject m_supportInfoContainer;
    public UILabel m_characterName;
    public UILabel m_supportCountDescLabel;
    public UILabel m_supportCountLabel;
    public UILabel m_supportButtonLabel;
    public UILabel m_buffButtonLabel;
    public UIButton m_supportButton;
    public UIButton m_buffButton;
    public UIButton m_openDungeonButton;
    public UILabel m_openDungeonButtonLabel;
    public LevelBackground m_characterLevelBackground;
    public GameObject m_levelAnchor;

    /// <summary>
    /// The handler receives the selected rank, whether a buff may still be activated, and a
    /// callback to run when activation succeeds.
    /// </summary>
    public Action<int /*rank*/, bool /*isCanActiveBuff*/, Action /*activeBuff*/> OnUseBuffEvent;
    #endregion

    #region values
    private TopGoodsBar m_topGoodsBar;

    /// <summary>
    /// Tab captions indexed by tab index; the same strings name the dungeon in the open-dungeon
    /// button label.
    /// </summary>
    private readonly string[] m_rankingTitles =
    {
        UIStringDatas.GetStringData(UIStringDatas.StringData.UnitedRanking),
        UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattle),
        UIStringDatas.GetStringData(UIStringDatas.StringData.InfinityTower),
        UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeon),
        UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll)
    };

    /// <summary>
    /// Own ranking per tab. Total is filled by SetData; other tabs are added or replaced by each
    /// successful ranking reply that carries a valid own UserID.
    /// </summary>
    private readonly Dictionary<UIRankingType, MyRankingInfo> m_myRankingInfo = new Dictionary<UIRankingType, MyRankingInfo>();
    /// <summary>
    /// Ranker list per tab; the first non-empty list stored for a tab is kept and reused on later
    /// tab switches.
    /// </summary>
    private readonly Dictionary<UIRankingType, CharacterData[]> m_rankingInfos = new Dictionary<UIRankingType, CharacterData[]>();
    /// <summary>
    /// Ten pooled rows made once by CreateRankingRenderer and reused by every tab.
    /// </summary>
    private readonly List<RankingRenderer> m_rankingRendererList = new List<RankingRenderer>();
    /// <summary>
    /// Top-three speech messages, read and written at index rank - 1.
    /// </summary>
    private string[] m_speechInfos;
    /// <summary>
    /// Last tab whose list was actually shown; the tab bar reverts to it when a fetched ranking
    /// comes back empty.
    /// </summary>
    private int m_prevTabIndex;
    private int m_tabIndex;

    private Assets.Script.CameraMoveManager m_cameraMoveManager;
    private GameObject m_showWindowCameraInstance;
    private CreatureMarkContainer m_cretureMarkContainer;
    private SpeechBubbleContainers m_speechBubbleContainer;
    /// <summary>
    /// Moves the preview camera rig 2000 units along each axis, away from the scene.
    /// </summary>
    private readonly Vector3 OFFSET = new Vector3(2000.0f, 2000.0f, 2000.0f);

    private Assets.Script.Engine.CreatureScript m_character;
    private CharacterData m_selectedCharacterData;
    /// <summary>
    /// Cleared after a successful cheer; only SetData sets it again.
    /// </summary>
    private bool m_isCanSupport;
    /// <summary>
    /// Cleared by OnUseBuffSuccessEvent, so later buff clicks report that no buff can be activated.
    /// </summary>
    private bool m_isCanActiveBuff;
    /// <summary>
    /// Written by each RequestCharacterInfo call and read by its reply, so the latest request
    /// decides whether a reply opens an info dialog or replaces the 3D model.
    /// </summary>
    private bool m_isShowInfo;
    private HUDScene m_hudScene;

    // LevelBackground Data
    private float m_levelAnchorPositionX;

    #endregion

    #region override
    protected override void Awake()
    {
        base.Awake();

        // Guard keeps the top bar from being created twice.
        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = base.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.RankingTitle), OnClickCloseButton, OnCreateShopDialog, null);
        }

        m_supportButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Support);
        m_buffButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingUseBuff);
        m_supportCountDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SupportCountDesc);

        if (m_levelAnchor != null)
        {
            // Original anchor x, saved once so SetCharacterWindowData re-centres from it each time
            // instead of from an already shifted position.
            m_levelAnchorPositionX = m_levelAnchor.transform.localPosition.x;
            m_characterLevelBackground.gameObject.SetActive(false);
        }

        // The rig must exist before any row is selected, because ShowWindowCreature reads
        // m_showWindowCameraInstance and m_cameraMoveManager.
        Set3DCamera();
    }

    protected override void Start()
    {
        base.Start();

        m_hudScene = Engine.Instance.UIContainer.HudScene;
        if (m_hudScene != null)
        {
            // Paired with SetVisibleUI(false) in DisposeImplement.
            m_hudScene.SetVisibleUI(true);
        }
    }

    /// <summary>
    /// Resets to tab 0 first, so the ranker list is cached under Total and SetMyRankInfo reads
    /// Total. Rows must be created before SetRenedrer fills them. Call it once per dialog:
    /// Dictionary.Add throws on a second valid own entry for Total, and the row pool would grow by
    /// ten more.
    /// </summary>
    public void SetData(LastWeekTotalRankerInfo[] rankerInfoList, LastWeekTotalRankerInfo myRankInfo, string[] speechInfoList, bool enableCheer, bool enableActiveBuff, int ratio)
    {
        m_prevTabIndex = 0;
        m_tabIndex = 0;
        m_isCanSupport = enableCheer;
        m_isCanActiveBuff = enableActiveBuff;
        m_speechInfos = speechInfoList;

        // Without a valid own UserID no Total entry exists and the own bar stays hidden.
        if (myRankInfo.UserID != UserID.Invalid)
        {
            string spriteName = UIDefines.ClassIDToSpriteName(myRankInfo.ClassID.RawValue);
            m_myRankingInfo.Add(UIRankingType.Total, new MyRankingInfo(new CharacterData(myRankInfo, spriteName, 0, false), ratio));
        }

        List<CharacterData> list = GetCharacterDatasFromRankerInfos(rankerInfoList);
        SetMyRankInfo();
        CreateRankingRenderer();
        SetRenedrer(list.ToArray());
        SetTabButton();
        SetRightBottomInfoState();
    }

    private void SetTabButton()
    {
        string[] tabNames = m_rankingTitles;
        m_tabContainer.SetTabbuttonText(tabNames);
        // If assigning the index raises OnTabSelected, OnClickTabButton returns at once because
        // m_tabIndex is already 0.
        m_tabContainer.OnTabSelected += OnClickTabButton;
        m_tabContainer.selectedTabbuttonIndex = 0;
    }

    private void CreateRankingRenderer()
    {
        // Pool size; SetRenedrer activates one row per entry, so any list passed to it must have
        // at most ten entries.
        const int length = 10;
        for (int i = 0; i < length; i++)
        {
            RankingRenderer renderer = Instantiate(m_rankingRenderer);
            renderer.name = "RankingRenderer" + i;
            renderer.transform.parent = m_grid.transform;
            renderer.transform.localPosition = Vector3.zero;
            renderer.transform.localScale = Vector3.one;
            renderer.gameObject.SetActive(false);

            m_rankingRendererList.Add(renderer);
        }
    }

    private void ResetRendererState()
    {
        foreach (RankingRenderer renderer in m_rankingRendererList)
        {
            renderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every row, refreshes the own bar for the current tab, then activates one row per entry
    /// tagged with the tab's RankType. The preview then shows the first entry of the current tab's
    /// cached list on row 0; with no cached list the preview is left as it was.
    /// </summary>
    private void SetRenedrer(params CharacterData[] arrDatas)
    {
        ResetRendererState();
        SetMyRankInfo();

        for (int i = 0; i < arrDatas.Length; i++)
        {
            m_rankingRendererList[i].gameObject.SetActive(true);
            m_rankingRendererList[i].rankType = GetRankType(m_tabIndex);
			m_rankingRendererList[i].SetData(arrDatas[i], OnShowInfo, RankingRenderer.DisplayType.UnitedRanking);
            m_rankingRendererList[i].OnShowCharacter = OnShowCharacter;
        }

        if (m_rankingInfos.ContainsKey((UIRankingType)m_tabIndex))
        {
            // Element 0 of the cached list, which on a first fetch is the same list just passed
            // in.
            CharacterData firstCharData = m_rankingInfos[(UIRankingType)m_tabIndex][0];
            OnShowCharacter(firstCharData, m_rankingRendererList[0]);
        }

        RefreshScrollView();
    }

    private void RefreshScrollView()
    {
        // Refresh, reset, reposition, then drag to 0,0 so the list starts at the top after the
        // number of active rows changes.
        m_scrollView.panel.Refresh();
        m_scrollView.ResetPosition();
        m_grid.Reposition();
        m_scrollView.SetDragAmount(0.0f, 0.0f, false);
    }

    private void SetSelectedRenderer(RankingRenderer targetRenderer)
    {
        for (int i = 0; i < m_rankingRendererList.Count; i++)
        {
            // Inactive rows are skipped; only visible rows have their highlight toggled.
            if (!m_rankingRendererList[i].gameObject.activeSelf)
            {
                continue;
            }

            m_rankingRendererList[i].SelectedEffectObject.SetActive(targetRenderer == m_rankingRendererList[i]);
        }
    }

    private void SetRightBottomInfoState()
    {
        // Tab 0 shows cheer info; every other tab shows the open-dungeon button instead, labelled
        // with the tab caption.
        m_supportInfoContainer.SetActive(m_tabIndex == 0);
        m_openDungeonButton.gameObject.SetActive(m_tabIndex != 0);

        if (m_openDungeonButton.gameObject.activeSelf)
        {
            m_openDungeonButtonLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RankingOpenDungeon), m_rankingTitles[m_tabIndex]);
        }
    }

    private void SetMyRankInfo()
    {
        // Rank type is set before the early return, so the bar is tagged even while hidden.
        m_ownRankingBar.rankType = GetRankType(m_tabIndex);
        // The own ranking bar is hidden when no entry exists for the current tab. The Total entry is
        // only added when SetData gets a valid own UserID, and other tabs only after a successful
        // ranking reply with a valid MyRankInfo.
        MyRankingInfo myRankingInfo;
        if (!m_myRankingInfo.TryGetValue((UIRankingType)m_tabIndex, out myRankingInfo))
        {
            m_ownRankingBar.gameObject.SetActive(false);
            m_scoreObject.SetActive(false);
            return;
        }

        m_ownRankingBar.gameObject.SetActive(true);
        m_ownRankingBar.SetData(myRankingInfo.charData, null, RankingRenderer.DisplayType.UnitedRanking);

        bool isShowScore = true;

        // Ranks 1 to 100 keep the renderer's own label. Otherwise a percentage is shown: unranked
        // (rank -1 or point "-1") shows 100 and hides the score; rank 250 with ratio 12 shows 12,
        // and ratio 0 shows 1, so the percentage is never 0.
        if (myRankingInfo.charData.Rangking > 100 || myRankingInfo.charData.Rangking == -1)
        {
            int displayRank = 0;
            if (myRankingInfo.charData.CharacterPoint == "-1" || myRankingInfo.charData.Rangking == -1)
            {
                displayRank = 100;
                isShowScore = false;
            }
            else
            {
                displayRank = myRankingInfo.ratio == 0 ? 1 : myRankingInfo.ratio;
            }

            m_ownRankingBar.m_rankingLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RankingPercent), displayRank);
        }

        m_scoreObject.SetActive(isShowScore);
    }
    #endregion

    #region callback
    private void OnClickTabButton(int index)
    {
        // Selecting the current tab again does nothing.
        if (m_tabIndex == index) return;

        // Cleared before switching; SetCharacterWindowData fills it again when a character is
        // shown.
        m_supportCountLabel.text = string.Empty;
        RefreshScrollView();
        
        // Updated before the request so RankingRecieve stores the reply under the new tab;
        // m_prevTabIndex moves only once a list is shown.
        m_tabIndex = index;
        if (m_rankingInfos.ContainsKey((UIRankingType)index))
        {
            m_prevTabIndex = index;
            SetRenedrer(m_rankingInfos[(UIRankingType)index]);
        }
        else
        {
            RankingRequest(GetRankType(index));
        }

        SetRightBottomInfoState();
    }

    /// <summary>
    /// Matches the clicked object against each button's GameObject; any other target is ignored.
    /// </summary>
    public void OnClickButton(GameObject target)
    {
        if (target == m_supportButton.gameObject)
        {
            OnClickSupportEvent();
        }
        else if (target == m_buffButton.gameObject)
        {
            if (OnUseBuffEvent != null)
            {
                // Uses the selected entry's rank; m_selectedCharacterData is first set when
                // SetRenedrer shows a character.
                OnUseBuffEvent(m_selectedCharacterData.Rangking, m_isCanActiveBuff, OnUseBuffSuccessEvent);
            }
        }
        else if (target == m_questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Ranking, SubHelpType.None, null, true);
        }
        else if (target == m_openDungeonButton.gameObject)
        {
            OpenDungeon();
        }
    }

    /// <summary>
    /// Tab index to server rank type: index 3 (AbyssDungeon) maps to DEFENCE_MODE, and 0 or any
    /// unlisted index to HALL_OF_FAME.
    /// </summary>
    private RankType GetRankType(int rankIndex)
    {
        switch (rankIndex)
        {
            case 1:
                return RankType.LEAGUE_BATTLE;

            case 2:
                return RankType.INFINITY_TOWER;

            case 4:
                return RankType.FREE_FOR_ALL;

            case 3:
                return RankType.DEFENCE_MODE;

            default:
                return RankType.HALL_OF_FAME;
        }
    }

    /// <summary>
    /// Creature 아이콘 클릭을 눌렀을때 창으로 보여줌 주는 이벤트
    /// </summary>
    private void OnShowInfo(UserID id, ClassID classID)
    {
        // Passing true makes the reply open a character info dialog instead of replacing the 3D
        // model.
        RequestCharacterInfo(id, classID, true);
    }
    #endregion

    #region 1. rendererEvent
    private void OnShowCharacter(CharacterData data, RankingRenderer targetRenderer)
    {
        // Reference comparison; clicking the already selected row does not respawn or re-request.
        if (m_selectedCharacterData == data)
        {
            return;
        }

        m_selectedCharacterData = data;

        // Self needs both user and class to match, since one user can rank with several classes;
        // the local PlayerInfo is shown without a server request.
        bool isMySelf = m_selectedCharacterData.UserId == Engine.Instance.UserID && m_selectedCharacterData.ClassID.RawValue == Engine.Instance.Player.ClassID;

        if (isMySelf)
        {
            ShowWindowCreature(Engine.Instance.PlayerInfo, true);
        }
        else
        {
            RequestCharacterInfo(data.UserId, data.ClassID, false);
        }

        // The highlight moves at once, while another player's model appears only when the reply
        // arrives.
        SetSelectedRenderer(targetRenderer);
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect();
    }
    #endregion

    #region packet
    private void RankingRequest(RankType rankType)
    {
        LastWeekRankRequestPacket packet = new LastWeekRankRequestPacket();
        packet.RankType = rankType;
        var node = new PacketBoomerangForGameServer<LastWeekRankRequestPacket, LastWeekRankConfirmPacket>(packet);
        StartCoroutine(node.Go(this, RankingRecieve, true, null, false));
    }

    /// <summary>
    /// On success stores the own entry for the current tab, then caches and shows the list; on
    /// failure the dialog closes.
    /// </summary>
    private void RankingRecieve(LastWeekRankConfirmPacket packet)
    {
        if (packet.Result == PacketResult.SUCCESS)
        {
            if (packet.MyRankInfo.UserID != UserID.Invalid)
            {
                string spriteName = UIDefines.ClassIDToSpriteName(packet.MyRankInfo.ClassID.RawValue);

                // Add on the first reply for this tab, replace on later ones.
                if (!m_myRankingInfo.ContainsKey((UIRankingType)m_tabIndex))
                {
                    m_myRankingInfo.Add((UIRankingType)m_tabIndex, new MyRankingInfo(new CharacterData(packet.MyRankInfo, spriteName, 0, false), packet.Ratio));
                }
                else
                {
                    m_myRankingInfo[(UIRankingType)m_tabIndex] = new MyRankingInfo(new CharacterData(packet.MyRankInfo, spriteName, 0, false), packet.Ratio);
                }
            }

            List<CharacterData> charList = GetCharacterDatasFromRankerInfos(packet.RankerInfoList);
            if (charList.Count > 0)
            {
                // The tab becomes the one to fall back to if a later tab comes back empty.
                m_prevTabIndex = m_tabIndex;
                SetRenedrer(charList.ToArray());
                SetMyRankInfo();
            }
            else
            {
                // Empty ranking: show a notice and switch the tab toggles back to the last shown
                // tab, so the old list stays on screen.
                Engine.Instance.UIContainer.CreateNoticeDialog(NoticeType._2_BUTTON,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.RankingTitle),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.NoRankingNotice));

                RefreshScrollView();
                m_tabContainer.OnToggleChanged(m_tabContainer.tabbuttons[m_prevTabIndex].gameObject);
                m_tabContainer.tabbuttons[m_prevTabIndex].toggle.value = true;
                m_tabContainer.tabbuttons[m_tabIndex].toggle.value = false;
            }
        }
        else
        {
            fadeOutEffect();
        }
    }

    /// <summary>
    /// Builds one CharacterData per info with its list position and a self flag (user and class
    /// both match). The result is cached only when non-empty and the current tab has nothing
    /// cached; from SetData that tab is Total because m_tabIndex is 0. Empty input returns an empty
    /// list and caches nothing.
    /// </summary>
    private List<CharacterData> GetCharacterDatasFromRankerInfos(params LastWeekTotalRankerInfo[] infos)
    {
        List<CharacterData> datas = new List<CharacterData>();

        for (int i = 0; i < infos.Length; i++)
        {
            LastWeekTotalRankerInfo info = infos[i];
            string spriteName = UIDefines.ClassIDToSpriteName(info.ClassID.RawValue);
            bool isMySelf = infos[i].UserID == Engine.Instance.UserID && infos[i].ClassID.RawValue == Engine.Instance.Player.ClassID;
            CharacterData data = new CharacterData(info, spriteName, i, isMySelf);
            datas.Add(data);
        }

        if (datas.Count > 0 && !m_rankingInfos.ContainsKey((UIRankingType)m_tabIndex))
        {
            m_rankingInfos.Add((UIRankingType)m_tabIndex, datas.ToArray());
        }

        return datas;
    }

    #endregion

    #region 2. character window

    private void Set3DCamera()
    {
        // Lights hidden here and the marks and bubbles faded out below are restored in
        // DisposeImplement.
        Util.HideSceneLights();

        // hud, textMark
        m_cretureMarkContainer = Engine.Instance.UIContainer.GetCretureMarkContainer();
        m_cretureMarkContainer.SetContainerVisibleMode(false, 0.2f);
        m_speechBubbleContainer = Engine.Instance.UIContainer.GetSpeechBubbleContainers();
        m_speechBubbleContainer.SetContainerVisibleMode(false, 0.2f);
        
        m_showWindowCameraInstance = Instantiate(m_showWindowCameraPrefab) as GameObject;
        Assets.Script.ShowWindowScript instanceShowWindowScript = m_showWindowCameraInstance.GetComponent<Assets.Script.ShowWindowScript>();
        if (instanceShowWindowScript != null)
        {
            // The offset is applied only when the prefab carries a ShowWindowScript.
            instanceShowWindowScript.transform.position += OFFSET;
            instanceShowWindowScript.SetBackgroundMaterial(m_characterBackMaterial);
        }

        UnityEngine.Camera characterSnapShotCamera = m_showWindowCameraInstance.GetComponent<UnityEngine.Camera>();
        Util.SetShowWindowCameraClearFlag(characterSnapShotCamera);
        
        Vector3 cameraViewportposition = Util.Viewport16x9ToCurrent(characterSnapShotCamera, new Vector3(0.085f, 0.003f, -0.3f));
        // Rect covers the left 40% of the screen at full height; a 1920-pixel-wide screen gives
        // 768 pixels.
        Rect rect = new Rect(0, 0, Screen.width * (4 / 10.0f), Screen.height);
        
        m_cameraMoveManager = new CameraMoveManager(characterSnapShotCamera, cameraViewportposition, true, rect,
            new CameraMoveManager.InitValue(-20.0f, 35.0f, 30.0f, -3.0f),
            new CameraMoveManager.InitValue(5.0f, 12.0f, 3.0f, 10.0f, 12.0f),
            new CameraMoveManager.InitValue(5.0f, 50.0f, 5.0f, 10.0f, 10.0f));
    }

    /// <summary>
    /// Replaces the preview: destroys the previous model, spawns the new one at a fixed viewport
    /// point of the preview camera, plays the two-step stand animation, retargets the camera and
    /// refreshes the side labels.
    /// </summary>
    private void ShowWindowCreature(CreatureInfo info, bool isMySelf = false)
    {
        if (m_character != null)
        {
            m_character.DestroyNow();
        }

        var pos = m_showWindowCameraInstance.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(new Vector3(0.79f, 0.15f, 17.0f));

        // Yaw comes from a six-entry table indexed by Engine.Instance.PCClassID, so that value
        // must be 0 to 5.
        float[] angles = { 176.38f, -168.7f, 162.9f, 176.38f, -168.7f, 162.9f };
        m_character = Engine.CreateShowWindowCreature(info, pos, Quaternion.Euler(0f, angles[Engine.Instance.PCClassID], 0f), isMySelf, true);

        List<string> art = new List<string>();
        art.Add("rank_stand_start");
        art.Add("rank_stand");
        m_character.Acting(art.ToArray(), false);
        m_character.ForceNextState();

        m_cameraMoveManager.SetTarget(m_character, m_character.ClassID);
        SetCharacterWindowData();
    }
    #endregion

    #region packet

    /// <summary>
    /// The flag goes into a shared field before the request; with requests in flight together, the
    /// last flag applies to every reply.
    /// </summary>
    public void RequestCharacterInfo(UserID id, ClassID classsid, bool isShowInfo)
    {
        m_isShowInfo = isShowInfo;
        UserCreatureInfoRequestPacket requestPacket = new UserCreatureInfoRequestPacket(id);
        requestPacket.ClassID = classsid;
        var node = new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket>(requestPacket);
        StartCoroutine(node.Go(this, OnConfirmShowCreatureInfo, true, null, false));
    }

    private void OnConfirmShowCreatureInfo(UserCreatureInfoConfirmPacket packet)
    {
        // A failed reply is ignored; preview and selection stay as they were.
        if (!packet.Success)
        {
            return;
        }

        if (m_isShowInfo)
        {
            // SetVisible3DCharacter is handed to the dialog so it can hide and show the preview
            // camera.
            Engine.Instance.UIContainer.CreateCharacterInfoDialog(packet.CreatureInfo, packet.CreatureRankingInfo, packet.CreatureInfo.GuildName, SetVisible3DCharacter);
        }
        else
        {
            ShowWindowCreature(packet.CreatureInfo);
        }
    }

    /// <summary>
    /// On true, hides lights, marks and bubbles again as Set3DCamera does; the camera is toggled
    /// only once a model exists. On false only the camera is hidden.
    /// </summary>
    private void SetVisible3DCharacter(bool val)
    {
        if (val)
        {
            Util.HideSceneLights();
            m_cretureMarkContainer.SetContainerVisibleMode(false, 0.2f);
            m_speechBubbleContainer.SetContainerVisibleMode(false, 0.2f);
        }

        if (m_character != null)
        {
            m_showWindowCameraInstance.SetActive(val);
        }
    }

    private void SetCharacterWindowData()
    {
        if (m_selectedCharacterData == null)
        {
            return;
        }

        // Messages exist only for the top three of the Total tab; ranks 1 to 3 read m_speechInfos
        // 0 to 2.
        bool isCanRegistMessage = m_tabIndex == 0 && m_selectedCharacterData.Rangking < 4;
        bool isMySelf = m_selectedCharacterData.UserId == Engine.Instance.UserID && m_selectedCharacterData.ClassID.RawValue == Engine.Instance.Player.ClassID;

        m_characterName.text = m_selectedCharacterData.m_creatureName;
        m_characterLevelBackground.gameObject.SetActive(true);
        m_characterLevelBackground.SetData(m_selectedCharacterData.m_level);

        float characterLevelBackgroundSize = m_characterLevelBackground.GetSize();
        // Centres name and level badge as one group: badge 40 and name 100 give 170, so the anchor
        // moves 85 left of the saved x.
        float totalWidth = characterLevelBackgroundSize + m_characterName.printedSize.x + 30.0f;
        m_levelAnchor.transform.localPosition = new Vector3(m_levelAnchorPositionX - (totalWidth * 0.5f), m_levelAnchor.transform.localPosition.y, m_levelAnchor.transform.localPosition.z);

        m_supportCountLabel.text = m_selectedCharacterData.CheerCount.ToString();
        // Cheer is enabled only while still allowed in this dialog and not on the viewer's own
        // entry.
        m_supportButton.isEnabled = m_isCanSupport && !isMySelf;

        m_buffButton.gameObject.SetActive(isMySelf && isCanRegistMessage); // 버프버튼
        // Exactly one button is active: buff for the viewer's own top-three Total entry, cheer
        // otherwise.
        m_supportButton.gameObject.SetActive(!m_buffButton.gameObject.activeSelf); // 응원버튼

        m_rankingMessageObject.SetActive(isCanRegistMessage);

        if (!isCanRegistMessage)
        {
            return;
        }

        m_rankingMessageLabel.text = m_speechInfos[m_selectedCharacterData.Rangking - 1];
        // Only the owner's input gets a collider.
        m_rankingMessageInput.GetComponent<BoxCollider>().enabled = isMySelf;

        if (!isMySelf)
        {
            return;
        }

        // The placeholder is set only when the viewer's own message is empty.
        if (string.IsNullOrEmpty(m_rankingMessageLabel.text))
        {
            m_rankingMessageInput.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessMessageDefault);
        }
    }

    public void OnSubmitChanageSpeech()
    {
        // The text sent here is stored locally only after a successful reply.
        HallOfFameSpeechBubbleRequestPacket packet = new HallOfFameSpeechBubbleRequestPacket();
        packet.Message = m_rankingMessageInput.label.text;

        var node = new PacketBoomerangForGameServer<HallOfFameSpeechBubbleRequestPacket, HallOfFameSpeechBubbleConfirmPacket>(packet);
        StartCoroutine(node.Go(this, OnConfirmChangeSpeech, true, null, false));
    }

    private void OnConfirmChangeSpeech(HallOfFameSpeechBubbleConfirmPacket packet)
    {
        if (packet.Result != PacketResult.SUCCESS)
        {
            return;
        }

        // The slot comes from the rank in the reply, not from the selected entry.
        m_speechInfos[packet.Rank - 1] = m_rankingMessageInput.label.text;

        Engine.Instance.UIContainer.CreateNoticeSubInfoDialog(NoticeType._2_BUTTON,
                 UIStringDatas.GetStringData(UIStringDatas.StringData.RankingTitle),
                 UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                 UIStringDatas.GetStringData(UIStringDatas.StringData.RankingChangeMessageNotice1),
                 UIStringDatas.GetStringData(UIStringDatas.StringData.RankingChangeMessageNotice2));
    }

    private void OnClickSupportEvent()
    {
        // Compares only the user, so cheering any of the viewer's own characters is refused with a
        // notice.
        if (m_selectedCharacterData.UserId == Engine.Instance.UserID)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(NoticeType._2_BUTTON,
                 UIStringDatas.GetStringData(UIStringDatas.StringData.RankingTitle),
                 UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                 UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessSupportMine));
            return;
        }

        RequestHallOfFameCheer();
    }
    #endregion
    #region 3. Message
    private void RequestHallOfFameCheer()
    {
        // The cheer targets the selected entry by both user and class.
        HallOfFameCheerRequestPacket packet = new HallOfFameCheerRequestPacket() { UserID = m_selectedCharacterData.UserId, ClassID = m_selectedCharacterData.ClassID };

        var node = new PacketBoomerangForGameServer<HallOfFameCheerRequestPacket, HallOfFameCheerConfirmPacket>(packet);
        StartCoroutine(node.Go(this, OnConfirmSendSupport, true, null, false));
    }

    private void OnConfirmSendSupport(HallOfFameCheerConfirmPacket packet)
    {
        if (packet.Result != PacketResult.SUCCESS)
        {
            return;
        }

        // Updates the cached entry so reselecting it shows the new count, then disables cheering
        // for the rest of this dialog.
        m_selectedCharacterData.CheerCount = packet.CheerCount;
        m_supportCountLabel.text = packet.CheerCount.ToString();
        m_isCanSupport = false;
        m_supportButton.isEnabled = false;

        // Refreshes the mailbox from the reply, shows a reward notice, then updates the mail badge
        // on the village HUD, or otherwise looks up CampFireHUDScene.
        Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
        Engine.Instance.UIContainer.CreateRewardNotice(new RewardInfo(RewardType.RewardMailBox, 1));

        if (m_hudScene is VillageHUDScene)
        {
            m_hudScene.GetComponent<VillageHUDScene>().SetNewMailCount();
        }
        else
        {
            m_hudScene.GetComponent<CampFireHUDScene>().SetMailNewBadge();
        }
    }

    private void OnUseBuffSuccessEvent()
    {
        m_isCanActiveBuff = false;
    }

    /// <summary>
    /// Tab 0 has no dungeon. Each other tab checks MapTable.IsCanOpenDungeon for its combat type
    /// and only then opens the game mode dialog, closes this one and triggers the matching
    /// SelectDungeonAction; tab 3 uses Defence with OnAbyss. A locked dungeon does nothing.
    /// </summary>
    private void OpenDungeon()
    {
        if (m_tabIndex == 0)
        {
            return;
        }

        SelectDungeonAction contents = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();

        switch (m_tabIndex)
        {
            case 1:
                if (MapTable.IsCanOpenDungeon(CombatType.PvPLeague, MapType.Normal))
                {
                    OpenGameModeDialog();
                    contents.OnPvpLeage();
                }
                break;

            case 2:
                if (MapTable.IsCanOpenDungeon(CombatType.InfinityTower, MapType.Normal))
                {
                    OpenGameModeDialog();
                    contents.OnInfinityTowerChoice();
                }
                break;

            case 3:
                if (MapTable.IsCanOpenDungeon(CombatType.Defence, MapType.Normal))
                {
                    OpenGameModeDialog();
                    contents.OnAbyss();
                }
                break;

            case 4:
                if (MapTable.IsCanOpenDungeon(CombatType.FreeForAll, MapType.Normal))
                {
                    OpenGameModeDialog();
                    contents.OnFreeForAll();
                }
                break;
        }
    }

    private void OpenGameModeDialog()
    {
        // The game mode dialog is created before this dialog fades out, and it reuses
        // OnCreateShopDialog as its shop callback.
        Engine.Instance.UIContainer.CreateGameModeDialog(OnCreateShopDialog);
        fadeOutEffect();
    }

    /// <summary>
    /// Shared shop callback of the top bar and the game mode dialog; the index is passed through
    /// unchanged.
    /// </summary>
    private void OnCreateShopDialog(int index)
    {
        Engine.Instance.UIContainer.CreateShopDialog(index);
    }
    #endregion

    #region close

    /// <summary>
    /// Undoes Awake and Start: destroys the model and camera rig, fades marks and bubbles back in,
    /// hides the HUD UI shown in Start, restores lights, then runs base disposal.
    /// </summary>
    protected override void DisposeImplement()
    {
        if (m_character != null)
        {
            m_character.DestroyNow();
        }

        GameObject.Destroy(m_showWindowCameraInstance);

        m_cretureMarkContainer.SetContainerVisibleMode(true, 0.2f);
        m_speechBubbleContainer.SetContainerVisibleMode(true, 0.2f);

        if (m_hudScene != null)
        {
            m_hudScene.SetVisibleUI(false);
        }

        Util.RestoreSceneLights();
        base.DisposeImplement();
    }
    #endregion
}
