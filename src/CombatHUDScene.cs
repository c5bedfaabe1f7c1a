/*
 * Builds and drives the in-battle HUD, sitting between game logic and three child parts: the top
 * block (gauges, target, PvP and tag views), the button script (skills, potions, auto play), and
 * one left block chosen by combat type. Awake creates the move indicator and picks the left block,
 * and later calls reach that block through GetValidCombatHudLeftBlock, so the block choice must be
 * made first. Update checks the halt and hide flags every frame and only re-lays the HUD when one
 * of them changes. It also spawns short-lived dialogs and labels, such as notices, countdowns, the
 * level-up effect, the boss effect and respawn, from prefab fields, parented under this HUD or the
 * UI root.
 */
using System;
using System.Collections.Generic;

using Assets.Script;
using Assets.Script.UIComponent;
using static Assets.Script.BattleLogicScript;
using Assets.Script.Logic.Exploration;

using UnityEngine;

using Assets.Script.Common;
using Assets.Script.Engine;

using ServerLibrary.Packets;
using Assets.Script.UIComponent;

public class CombatHUDScene : HUDScene
{
    public event Action OnPlayerClick;
    /// <summary>
    /// Raised by partyCharacterButtonClick with the clicked member's raw id wrapped in a NetID.
    /// </summary>
    public event Action<NetID> OnPartyMemberClick;

    /// <summary>
    /// Prefab only; CreateMoveIndicator instantiates it into m_moveIndicator, which is the object
    /// the rest of the class moves and toggles.
    /// </summary>
    public MoveIndicator moveIndicator;
    public EarnedGoldNoticeLabel m_earnedGoldNoticeLabelPrefab;
    public CountDownComponent _countDownRenderer;
    public CombatNoticeLabel _combatNoticeLabel;
    public BossDirectionDialog _bossDirectionDialog;
    public UILabel m_fpsLabel;
    public GroggyAttackSuccess m_groggyAttackSuccessDialog;
    public LevelUpDirection _levelUpDirection;
    public RespawnDialog respawnDialogPrefab;
    public BuffContainer BuffContainer;

    [Header("Combat HUD 그룹 별 컨테이너")]
    public UISprite leftBlockContainer;
    public GameObject bottomBlockContainer;

    [Header("전투 모드 별 TopLeft Block 배열")]
    public CombatHUDLeftBlockBase[] _CombatHudLeftBlocks;

    [SerializeField]
    [Header("Combat HUD 그룹 별 스크립트")]
    CombatHUDButtonScript m_combatButtonScript;

    [SerializeField]
    CombatHUDTopBlock m_combatTopBlock;

    /// <summary>
    /// Plain delegate fields rather than events, so any caller may replace them; nothing in this
    /// class invokes them.
    /// </summary>
    public Action<Action> OnOpenInventory;
    public Action<bool> OnOpenWorldMap;

    /// <summary>
    /// Live copy of the moveIndicator prefab, created in Awake; every setter checks it for null
    /// before use.
    /// </summary>
    MoveIndicator m_moveIndicator;

    public MoveIndicator MoveIndicatorInstance
    {
        get { return m_moveIndicator; }
    }

    /// <summary>
    /// Holds at most one respawn dialog; setRespawnGauge reuses it and respawnGaugeDestroy clears
    /// it.
    /// </summary>
    RespawnDialog m_respawnDialog = null;
    /// <summary>
    /// Once set by DisableRespawnGauge, nothing in this class clears it, so after
    /// CombatHUDSceneEndState setRespawnGauge never creates a dialog again.
    /// </summary>
    bool m_respawnGaugeDisabled = false;

    EarnedGoldNoticeLabel m_earnedGoldNoticeLabel = null;

    /// <summary>
    /// Index into _CombatHudLeftBlocks, set by InitializeCombatHUDLeftBlock; stays None for village
    /// sync, Tutorial and PvPLeague.
    /// </summary>
    LeftBlockType m_selectedLeftBlockType = LeftBlockType.None;

    bool m_isBattleZone = false;
    /// <summary>
    /// Set by CombatHUDSceneEndState; stops SetHPGauge from creating the low-HP potion effect after
    /// the match is over.
    /// </summary>
    bool m_isGameEnd = false;

    /// <summary>
    /// Read in Start; until then it is null, so TargetViewVisibleStatus and SetTargetData treat the
    /// map as not a mid-boss map.
    /// </summary>
    MapTable.MapInfo m_currentMapInfo;

    /// <summary>
    /// Makes setNoticeLabel attach the map mission list to the first notice only; later notices
    /// show just their own text.
    /// </summary>
    bool playerHasSeenMapmissions = false;

    /// <summary>
    /// Last applied states for CheckHide, which only acts when the current state differs from
    /// these. Hide starts false and the two show flags start true, so at start-up nothing is
    /// re-applied unless a halt or hide flag is already set.
    /// </summary>
    bool m_prevHideInteractiveObjects = false;
    bool m_prevShowCharacterMark = true;
    bool m_prevShowSpeechBubble = true;

    private FpsManager m_fpsManager = null;

    // 보스 연출 이벤트
    BossDirectionDialog m_bossDirectionDialog;

    /// <summary>
    /// Order matters: InitializeCombatHUDLeftBlock has to pick the left block before
    /// DeactivateCombatTargetGameObjects, because in Exploration that call fetches the block
    /// through GetValidCombatHudLeftBlock.
    /// </summary>
    void Awake ()
    {
        CreateMoveIndicator();

        // default disable
        m_combatButtonScript.SetEventButtonState(false, null, -1, 0);

        m_fpsManager = new FpsManager(this, Engine.Instance.Camera);

        Config.FrameStatus = 0;

        m_fpsLabel.gameObject.SetActive(Config.FrameStatus == 1);

        InitializeCombatHUDLeftBlock();
        DeactivateCombatTargetGameObjects();
    }

    /// <summary>
    /// Clears the target view in the top block, and in Exploration brings the mission progress bar
    /// back in place of the target's gauge; SetTargetData hides it again.
    /// </summary>
    public void DeactivateCombatTargetGameObjects()
    {
        m_combatTopBlock.DeactivateCombatTargetGameObjects();

        if (Engine.Instance.CombatType == CombatType.Exploration)
        {
            CombatHUDLeftBlockExploration explorationBlock = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockExploration;

            if (explorationBlock != null)
                explorationBlock.SetActiveMissionProgressBar(true, false);
        }
    }

    void Start()
    {
        // The auto-play progress dialog is created only when the engine repeats the current level
        // and the combat is Normal or ProofTower; other auto modes or combat types skip it.
        bool isAutoCombatType = (Engine.Instance.CombatType == CombatType.Normal || Engine.Instance.CombatType == CombatType.ProofTower);
        if (Engine.Instance.AutoGameMode == AutoGameMode.RepeatCurrentLevel && isAutoCombatType)
        {
            Engine.Instance.UIContainer.CreateAutoPlayProgressDialog();
        }

        // With a valid battle-tag sub-class, the buff row is moved 45 units right of its scene
        // position; this runs once, in Start.
        if (Engine.Instance.BattleTagSubClassId != ClassID.Invalid.RawValue && Engine.Instance.IsBattleTagType)
        {
            BuffContainer.transform.localPosition = new Vector3(BuffContainer.transform.localPosition.x + 45f, BuffContainer.transform.localPosition.y, BuffContainer.transform.localPosition.z);
        }

        // In a village battle zone (m_isBattleZone), the potion button state is left as it is.
        if (!m_isBattleZone)
            m_combatButtonScript.SetActivePotionButtonState();
        m_combatButtonScript.SetSupportSkillButtonState();

        m_currentMapInfo = MapTable.Get(Engine.Instance.MapID);
    }

    /// <summary>
    /// Puts the indicator under the engine's UI root rather than under this HUD, resets scale and
    /// position, and starts it hidden until SetMoveIndicatorEnabled turns it on.
    /// </summary>
    void CreateMoveIndicator()
    {
        m_moveIndicator = Instantiate(moveIndicator) as MoveIndicator;
        m_moveIndicator.transform.parent = Engine.Instance.UIRoot.transform;
        m_moveIndicator.transform.localScale = Vector3.one;
        m_moveIndicator.transform.localPosition = Vector3.zero;
        m_moveIndicator.Enabled = false;
    }

    public void InitializeCombatChat()
    {
        ChatType[] chatList = new ChatType[]
        {
            ChatType.All,
            ChatType.Village,
            ChatType.Whisper,
            ChatType.Guild,
        };

        Engine.Instance.UIContainer.InitChat(chatList, 1);
    }

    /// <summary>
    /// True switches the skill buttons to the riding icon set; false restores the class icons by
    /// running SetPcJob with the player's current class.
    /// </summary>
    public void IsRideState(bool state)
    {
        if (state)
            m_combatButtonScript.SetSkillIconTexture();
        else
            SetPcJob(Engine.Instance.Player.ClassID);
    }

    public void SetMoveIndicatorEnabled(bool value)
    {
        if (m_moveIndicator == null)
            return;

        m_moveIndicator.Enabled = value;
    }

    /// <summary>
    /// Forwards the x and y values and the rotation to SetRotation on the indicator; it is skipped
    /// until CreateMoveIndicator has run.
    /// </summary>
    public void setMoveIndicatorPosition(int xPosition, int yPosition, float rotation)
    {
        if (m_moveIndicator == null)
            return;

        m_moveIndicator.SetRotation(xPosition, yPosition, rotation);
    }

    public void SetFpsData(string value)
    {
        m_fpsLabel.text = (value + "\n" + Util.GetTimeStringWithFormat((int)(Engine.Instance.UnscaledTimeSinceLevelLoad - Engine.Instance.UnscaledTimeSinceLevelLoad)));
    }

    /// <summary>
    /// Runs every frame: FPS sampling, halt and hide checks, then button and top-block refresh.
    /// HideInteractiveUI forces the move indicator off each frame while it stays set.
    /// </summary>
    void Update()
    {
        m_fpsManager.Update();
        CheckHide();

        if (Engine.Instance.HideInteractiveUI == true)
        {
            SetMoveIndicatorEnabled(false);
        }

        m_combatButtonScript.UpdateButtonState();
        m_combatTopBlock.UpdateTopBlockData();
    }

    /// <summary>
    /// Acts on edges only. For example, when UserControlHalt turns on, halt becomes true and
    /// differs from the stored false, so the interaction UI is hidden once and the flag is stored.
    /// Later frames with the same value do nothing. Character marks and speech bubbles follow the
    /// same pattern, each with its own stored flag, and are skipped while their container is null.
    /// </summary>
    void CheckHide()
    {
        bool halt = Engine.Instance.UserControlHalt.Halt || Engine.Instance.HideInteractiveUI;
        if (halt != m_prevHideInteractiveObjects)
        {
            // halt 상태이면 인터랙션 UI를 뺀다.
            interactionObjectsState(!halt);
            m_prevHideInteractiveObjects = halt;
            m_combatButtonScript.SetActivePotionEffect(!halt);
        }
        CreatureMarkContainer cretureMarkContainer = Engine.Instance.UIContainer.GetCretureMarkContainer();
        if (!Util.IsNull(cretureMarkContainer))
        {
            bool curState = !Engine.Instance.HideCharacterMark.Halt;
            if (curState != m_prevShowCharacterMark)
            {
                cretureMarkContainer.SetContainerVisibleMode(curState, 0);
                m_prevShowCharacterMark = curState;
            }
        }
        SpeechBubbleContainers speechbubbleContainer = Engine.Instance.UIContainer.GetSpeechBubbleContainers();
        if (!Util.IsNull(speechbubbleContainer))
        {
            bool curState = !Engine.Instance.HideCharacterSpeechBubble.Halt;
            if (curState != m_prevShowSpeechBubble)
            {
                speechbubbleContainer.SetContainerVisibleMode(curState, 0);
                m_prevShowSpeechBubble = curState;
            }
        }
    }

    /// <summary>
    /// Destroys any existing boss effect dialog first, so at most one exists. The shown name is
    /// either the given string or the NameTable entry for nameID, but nameID is passed to SetData
    /// in both cases.
    /// </summary>
    public void ShowDirectionDialog(float delayTime, int nameID, float interpolationTime, bool useNameStringInstead, string nameString)
    {
        this.CloseDirectionDialog();

        m_bossDirectionDialog = Instantiate(_bossDirectionDialog) as BossDirectionDialog;
        m_bossDirectionDialog.transform.parent = this.transform;
        m_bossDirectionDialog.transform.localPosition = Vector3.zero;
        m_bossDirectionDialog.transform.localScale = Vector3.one;

        string stringName = string.Empty;

        if (useNameStringInstead)
            stringName = nameString;
        else
            stringName = NameTable.Get(nameID);

        m_bossDirectionDialog.SetData(nameID, stringName, delayTime, interpolationTime);
    }

    public void CloseDirectionDialog()
    {
        if (m_bossDirectionDialog != null)
        {
            GameObject.Destroy(m_bossDirectionDialog.gameObject);

            m_bossDirectionDialog = null;
        }
    }

    /// <summary>
    /// Sets the end flag first so that a low-HP update arriving later cannot bring back the potion
    /// effect that is destroyed here. Then it blocks new respawn dialogs and fades out any open
    /// one.
    /// </summary>
    public void CombatHUDSceneEndState()
    {
        m_isGameEnd = true;
        m_combatButtonScript.DestroyPotionEffect();
        DisableRespawnGauge();
        respawnGaugeDestroy();
    }

    public void DisableRespawnGauge()
    {
        m_respawnGaugeDisabled = true;
    }

    /// <summary>
    /// Fades the dialog out and drops the reference, so the next setRespawnGauge builds a new one
    /// unless the gauge is disabled. In FreeForAll, GuildBattle and GuildWarFare this reverses
    /// setRespawnGauge, which hid the joystick.
    /// </summary>
    public void respawnGaugeDestroy()
    {
        if (m_respawnDialog != null)
        {
            m_respawnDialog.fadeOutEffect(0);
            m_respawnDialog = null;
        }

        //길드원 길드칼럼우승하면 왼쪽 전체 UI 안 뜨는 버그 수정
        if (Engine.Instance.CombatType == CombatType.FreeForAll || Engine.Instance.CombatType == CombatType.GuildBattle || CombatType.GuildWarFare == Engine.Instance.CombatType)
        {
            m_joyStick.gameObject.SetActive(true);
            SetButtonVisible(CombatButtonType.VirtualPad, true);
        }
    }

    /// <summary>
    /// Each call makes a new notice label; nothing here destroys older ones. In MapMission mode the
    /// first call also passes the mission title and one goal line per mission, and hooks
    /// ShowMapmissions to the label's destruction, so the mission status appears after that notice
    /// goes away.
    /// </summary>
    public CombatNoticeLabel setNoticeLabel(string _data, string subTitle = "", float duration = 0.5f)
    {
        CombatNoticeLabel m_noticeLabel = Instantiate(_combatNoticeLabel) as CombatNoticeLabel;
        m_noticeLabel.transform.parent = this.transform;
        m_noticeLabel.transform.localScale = Vector3.one;
        m_noticeLabel.transform.localPosition = Vector3.zero;

        string mapmissionTitle = null;
        string[] mapmissionGoals = null;
        if (m_selectedLeftBlockType == LeftBlockType.MapMission)
        {
            // The cast is not null-checked; MapMission mode expects the block at index 0 of
            // _CombatHudLeftBlocks to be a CombatHUDLeftBlockMission.
            CombatHUDLeftBlockMission missionBlock = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockMission;
            List<CombatHUDLeftBlockMission.AbstractMapmission> mapmissions = missionBlock.mapmissions;
            if (!playerHasSeenMapmissions && mapmissions != null)
            {
                playerHasSeenMapmissions = true;
                mapmissionTitle = missionBlock.mapmissionTitle;
                mapmissionGoals = new string[mapmissions.Count];
                for (int i = 0; i < mapmissions.Count; i++)
                    mapmissionGoals[i] = mapmissions[i].goalText;

                m_noticeLabel.OnDestroyDelegate += ShowMapmissions;
            }
        }

        m_noticeLabel.setData(_data, subTitle, mapmissionTitle, mapmissionGoals, duration);

        return m_noticeLabel;
    }

    void ShowMapmissions()
    {
        GetValidCombatHudLeftBlock().GetComponent<CombatHUDLeftBlockMission>().ShowMissionStatusLabel(true);
    }

    [Obsolete("The same as setNoticeLabel()")]
    void setCombatNoticeLabel(string mainTitle, string subTitle = null)
    {
        setNoticeLabel(mainTitle, subTitle, 0.5f);
    }

    /// <summary>
    /// Returns early while a gold label is still referenced, so overlapping gold notices are
    /// dropped rather than queued. The label is placed 188 units above the HUD center.
    /// </summary>
    public void ShowGetGoldNoticeLabel(string data, float interpolationTime)
    {
        if (m_earnedGoldNoticeLabel != null)
        {
            return;
        }

        m_earnedGoldNoticeLabel = Instantiate(m_earnedGoldNoticeLabelPrefab) as EarnedGoldNoticeLabel;
        m_earnedGoldNoticeLabel.transform.parent = this.transform;
        m_earnedGoldNoticeLabel.transform.localScale = Vector3.one;
        m_earnedGoldNoticeLabel.transform.localPosition = new Vector3(0, 188, 0);
        m_earnedGoldNoticeLabel.SetData(data, interpolationTime);
    }

    public void countDownShow(int _value)
    {
        CountDownComponent countDownRenderer = Instantiate(_countDownRenderer) as CountDownComponent;
        countDownRenderer.transform.parent = this.transform;
        countDownRenderer.transform.localScale = Vector3.one;

        countDownRenderer.setData(_value);
    }

    public void PCViewModeButton()
    {
        if (OnPlayerClick != null)
            OnPlayerClick();
    }

    /// <summary>
    /// PvPLeague and AsyncBattle show the timer in the top block's PvP area; every other type sends
    /// it to the selected left block.
    /// </summary>
    public void SetTimer(bool isAscending, string _value)
    {
        if (Engine.Instance.CombatType == CombatType.PvPLeague || Engine.Instance.CombatType == CombatType.AsyncBattle)
        {
            m_combatTopBlock.SetPvpTimer(_value);
        }
        else
        {
            GetValidCombatHudLeftBlock().SetTimer(isAscending, _value);
        }
    }

    /// <summary>
    /// The alpha used for hidden state is 0.005, not 0, for the top block, the button script and
    /// buffs, and for the Exploration left block. Combat-type checks come before the battle-tag
    /// check, so a battle-tag match in EliteRaid, FreeForAll, GuildBattle or Exploration takes that
    /// type's branch instead.
    /// </summary>
    void interactionObjectsState(bool _state)
    {
        float alpha = _state ? 1.0f : 0.005f;

        if (Engine.Instance.CombatType == CombatType.EliteRaid)
        {
            // In EliteRaid a control halt without HideInteractiveUI turns the three containers off
            // entirely; they come back only when a later call passes true.
            if (Engine.Instance.UserControlHalt.Halt && !Engine.Instance.HideInteractiveUI)
            {
                leftBlockContainer.gameObject.SetActive(false);
                bottomBlockContainer.SetActive(false);
                m_combatTopBlock.gaugesContainer.SetActive(false);
            }
            else if (_state)
            {
                if (!leftBlockContainer.gameObject.activeSelf)
                    leftBlockContainer.gameObject.SetActive(true);

                if (!m_combatTopBlock.gaugesContainer.activeSelf)
                    m_combatTopBlock.gaugesContainer.SetActive(true);

                if (!bottomBlockContainer.activeSelf)
                    bottomBlockContainer.SetActive(true);
            }
            m_joyStick.gameObject.SetActive(_state);
            if (_state)
                SetButtonVisible(CombatButtonType.VirtualPad, true);
        }
        else if (Engine.Instance.CombatType == CombatType.FreeForAll || Engine.Instance.CombatType == CombatType.GuildBattle)
        {
            leftBlockContainer.gameObject.SetActive(true);
            bottomBlockContainer.SetActive(true);
            m_combatTopBlock.gaugesContainer.SetActive(_state);
        }
        else if (Engine.Instance.CombatType == CombatType.Exploration)
        {
            m_combatTopBlock.gaugesContainer.SetActive(_state);
            leftBlockContainer.alpha = _state ? 1.0f : 0.005f;
            bottomBlockContainer.SetActive(_state);

            ExplorationLogicScript mapLogic = GameObject.FindObjectOfType<ExplorationLogicScript>();
            if (mapLogic != null && mapLogic.m_miniMapUI != null)
            {
                mapLogic.m_miniMapUI.SetUIPanelAlpha(_state);
            }
        }
        else if (Engine.Instance.BattleTagSubClassId != ClassID.Invalid.RawValue && Engine.Instance.IsBattleTagType)
        {
            m_combatTopBlock.TagEffectState(_state);
            leftBlockContainer.gameObject.SetActive(_state);
            m_joyStick.gameObject.SetActive(_state);
            m_combatButtonScript.ShowTagStrikeState(_state);
            if (_state)
                SetButtonVisible(CombatButtonType.VirtualPad, true);
        }
        else if (Engine.Instance.CombatType == CombatType.GuildWarFare)
        {
            leftBlockContainer.gameObject.SetActive(true);
            bottomBlockContainer.SetActive(true);
            m_combatTopBlock.gaugesContainer.SetActive(false);
            m_combatButtonScript.SetActiveAutoCombatButton(false);
        }
        else
        {
            leftBlockContainer.gameObject.SetActive(_state);
            bottomBlockContainer.SetActive(_state);
            m_combatTopBlock.gaugesContainer.SetActive(_state);
        }

        m_combatTopBlock.GetComponent<UISprite>().alpha = alpha;
        m_combatButtonScript.GetComponent<UISprite>().alpha = alpha;

        BuffContainer.SetAlphaValue(alpha);

        if (_state)
        {
            BuffContainer.RestartBuffAnimation();
        }

        // The button script's lock flag follows the shown state: true when the UI is visible.
        m_combatButtonScript.IsInteractionLock = _state;
    }

    /// <summary>
    /// Does nothing unless the potion button is active; otherwise it turns off auto combat and
    /// every combat button, and in EliteRaid also the joystick.
    /// </summary>
    public void SetInteractionObjectsState()
    {
        if (!m_combatButtonScript.IsActivePotionButton)
            return;

        //게임 엔드 시 조이스틱 상태 정리
        if (Engine.Instance.CombatType == CombatType.EliteRaid)
        {
            m_joyStick.gameObject.SetActive(false);
        }
        m_combatButtonScript.SetActiveAutoCombatButton(false);
        m_combatButtonScript.SetAllButtonsActiveState(false);
    }

    public void LevelUpEvent(int _userLevel)
    {
        // The level-up effect is placed under the left block container, shifted 640 units on x.
        LevelUpDirection levelUpDirection = Instantiate(_levelUpDirection) as LevelUpDirection;
        levelUpDirection.transform.parent = leftBlockContainer.transform;
        levelUpDirection.transform.localScale = Vector3.one;
        levelUpDirection.transform.localPosition = new Vector3(640, 0, 0);

        levelUpDirection.setLevelUp(_userLevel);
    }

    public void SetPcJob(int classID)
    {
        m_combatTopBlock.SetPlayerIconTexture(classID);
        m_combatButtonScript.SetIconImage(classID);
    }

    /// <summary>
    /// Values are fractions of full HP; at or below 0.30 the potion-hint effect is created. For
    /// example, 0.25 creates it unless the game has ended, while 0.31 destroys it even after the
    /// end.
    /// </summary>
    public void SetHPGauge(float _value)
    {
        m_combatTopBlock.SetHPGauge(_value);

        if (_value <= 0.30f)
        {
            if (m_isGameEnd == true)
                return;

            m_combatButtonScript.CreatePotionEffect();
        }
        else
            m_combatButtonScript.DestroyPotionEffect();
    }

    public void SetCentrallProgressBar(bool visible, float value)
    {
        if (m_combatButtonScript != null)
            m_combatButtonScript.CentrallProgressBarSet(visible, value);
    }

    /// <summary>
    /// The virtual pad is not a button in the button script, so it is routed to the joystick
    /// helper; every other type goes to the button script.
    /// </summary>
    public void SetButtonVisible(CombatButtonType type, bool visible)
    {
        if (type == CombatButtonType.VirtualPad)
        {
            SetJoyStickEnabled(visible);
        }
        else
        {
            m_combatButtonScript.SetButtonActiveState(type, visible);
        }
    }

    public void IdentifierOnEvent(CombatButtonType type)
    {
        m_combatButtonScript.IdentifierOnEvent(type);
    }

    /// <summary>
    /// Unlike SetButtonVisible, this toggles only the joystick component, so the pad stays on
    /// screen but stops taking input.
    /// </summary>
    public void SetButtonEnable(CombatButtonType type, bool value)
    {
        if (type == CombatButtonType.VirtualPad)
        {
            m_joyStick.enabled = value;
        }
        else
        {
            m_combatButtonScript.SetButtonEnable(type, value);
        }
    }

    /// <summary>
    /// Sets m_isBattleZone, which Start reads to skip the potion button set-up, and hides the
    /// auto-combat button and the goods display.
    /// </summary>
    public void SetVillageBattleZoneMode()
    {
        m_isBattleZone = true;
        m_combatButtonScript.SetActiveAutoCombatButton(false);
        m_combatTopBlock.SetActiveGoodsContainer(false);
        m_combatButtonScript.SetVillageModeState();
    }

    public void OnPauseButtonClick()
    {
        // Passes true unless the engine syncs with the village server.
        ShowSystemDialog(Engine.Instance.HasToSync != SyncTo.VillageServer);
    }

    public void SetGroggySuccessDialog(string desc, float time)
    {
        GroggyAttackSuccess successDlg = Instantiate(m_groggyAttackSuccessDialog) as GroggyAttackSuccess;
        successDlg.transform.parent = this.transform;
        successDlg.transform.localPosition = Vector3.zero;
        successDlg.transform.localScale = Vector3.one;
        successDlg.SetData(desc, time);
    }

    public void ActivateAutoButtonState()
    {
        m_combatButtonScript.ActivateAutoButtonState();

        OnAutoPlayButtonStatus();
    }

    /// <summary>
    /// Values double as indexes into _CombatHudLeftBlocks, so the inspector array must follow this
    /// order: MapMission at 0 through GuildWarfare at 5. None is 6 and gets clamped by
    /// GetValidCombatHudLeftBlock.
    /// </summary>
    private enum LeftBlockType
    {
        MapMission,
        Raid,
        FreeForAll,
        GuildBattle,
        Exploration,
        GuildWarfare,
        None
    }

    public void OnAutoPlayButtonStatus()
    {
        // 자동 전투 상태일때 조이스틱이 켜지지 않게 하기
        m_combatButtonScript.OnAutoPlayButtonStatus();

        // Beyond the button update, only auto play in Exploration with an active left block goes
        // on to send the player toward the first mission.
        if (!Engine.Instance.IsAutoPlay)
            return;

        if (Engine.Instance.CombatType != CombatType.Exploration)
            return;

        CombatHUDLeftBlockExploration explorationBlock = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockExploration;

        if (!explorationBlock.gameObject.activeSelf)
            return;

        explorationBlock.MoveToFirstMission();
    }

    /// <summary>
    /// Turning the button off also stops an auto move in progress in the exploration block; turning
    /// it on does nothing more.
    /// </summary>
    public void SetActiveAutoMoveButton(bool val)
    {
        m_combatButtonScript.SetActiveAutoMoveButton(val);

        if (val)
            return;

        CombatHUDLeftBlockExploration explorationBlock = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockExploration;

        if (!explorationBlock.gameObject.activeSelf)
            return;

        explorationBlock.StopAutoMove(true);
    }

    //Left block functions
    public void InitializeCombatHUDLeftBlock()
    {
        // default
        if (Engine.Instance.HasToSync == SyncTo.VillageServer)
            return;

        MapTable.MapInfo mapInfo = MapTable.Get(Engine.Instance.MapID);

        string defaultText = null;
        if (!Engine.Instance.IsRegularStart)
            defaultText = "에디터에서 실행중입니다.";

        // LeftBlock 종류를 결정하고, 제목용 문자열을 준비한다
        switch (Engine.Instance.CombatType)
        {
            case CombatType.Coop:
            case CombatType.EliteRaid:
                m_selectedLeftBlockType = LeftBlockType.Raid;

                // EliteRaid, Coop 인 경우는 콘텐츠 이름을 쓴다
                if (mapInfo != null)
                    defaultText = mapInfo.MapName;
                break;

            case CombatType.Defence:
                m_selectedLeftBlockType = LeftBlockType.Raid;
                break;

            case CombatType.FreeForAll:
                m_selectedLeftBlockType = LeftBlockType.FreeForAll;
                break;

            case CombatType.GuildBattle:
                m_selectedLeftBlockType = LeftBlockType.GuildBattle;
                break;

            case CombatType.GuildWarFare:
                m_selectedLeftBlockType = LeftBlockType.GuildWarfare;
                break;

            case CombatType.WeekdayDungeon:
                m_selectedLeftBlockType = LeftBlockType.MapMission;

                // WeekdayDungeon 인 경우는 스테이지 이름을 쓴다
                if (mapInfo != null)
                    defaultText = mapInfo.DisplayName;
                break;

            case CombatType.InfinityTower:
                m_selectedLeftBlockType = LeftBlockType.MapMission;
                break;

            case CombatType.ProofTower:
                m_selectedLeftBlockType = LeftBlockType.MapMission;

                // 증명의 탑인 경우는 스테이지 이름을 쓴다
                if (mapInfo != null)
                    defaultText = mapInfo.MapName;
                break;

            case CombatType.Normal:
                m_selectedLeftBlockType = LeftBlockType.MapMission;

                // 일반 스테이지인 경우는 스테이지 번호 + 스테이지 이름을 쓴다

                if (mapInfo != null)
                {
                    if (mapInfo.GetMapDisplayType == WorldMapDisplayType.EliteStage1)
                    {
                        defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteStageInfo1) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Stage) + " " + mapInfo.DisplayName;
                    }
                    else
                    {
                    // Stage prefix is added only when the map category is above 0; for example,
                    // category 0 gives just DisplayName.
                    string prefix = (mapInfo.Category > 0 ? (UIStringDatas.GetStringData(UIStringDatas.StringData.Stage) + " ") : string.Empty);
                        defaultText = prefix + mapInfo.DisplayName;
                    }
                }
                break;

            case CombatType.Exploration:
                m_selectedLeftBlockType = LeftBlockType.Exploration;
                break;

            // 해당 전투타입은 CombatUIContainer에서 LeftBlock 배치 하지 않는다
            case CombatType.Tutorial:
            case CombatType.PvPLeague:
                return;

            // 최초 진입시에는 None이고 나중에 갱신한다
            default:
                m_selectedLeftBlockType = LeftBlockType.None;
                break;
        }

        // 타입 지정 전에는 활성화 하지 않는다
        if (m_selectedLeftBlockType != LeftBlockType.None)
        {
            GetValidCombatHudLeftBlock().gameObject.SetActive(true);
        }

        // 문자열이 할당되어 있으면 설정해 준다
        if (!string.IsNullOrEmpty(defaultText))
        {
            GetValidCombatHudLeftBlock().SetStageInfoLabel(defaultText);
        }
    }

    /// <summary>
    /// Clamps the type value into the array range instead of failing. For example, with six blocks,
    /// None (6) maps to index 5, the last block, and MapMission (0) maps to index 0.
    /// </summary>
    public CombatHUDLeftBlockBase GetValidCombatHudLeftBlock()
    {
        return _CombatHudLeftBlocks[Mathf.Clamp((int)m_selectedLeftBlockType, 0, _CombatHudLeftBlocks.Length - 1)];
    }

    public void SetStageInfoLabel(string str)
    {
        GetValidCombatHudLeftBlock().SetStageInfoLabel(str);
    }

    [ContextMenu("InitializeMapmissions")]
    public void InitializeMapmissions(KillInfoDisplay killInfoDisplay, CombatTimer combatTimer,
        ProtectModeScript protectMode, RescueModeScript rescueMode)
    {
        // If the current block has no mission component the call is ignored; otherwise the set-up
        // runs as a coroutine on this HUD, not on the block.
        var component = GetValidCombatHudLeftBlock().GetComponent<CombatHUDLeftBlockMission>();
        if (component == null)
            return;

        StartCoroutine(component.InitializeMapmissionsCo(killInfoDisplay, combatTimer, protectMode, rescueMode));
    }

    CombatHUDLeftBlockRaid m_leftBlockRaid;

    /// <summary>
    /// The raid block is looked up and cached on the first call that succeeds. If the cast fails,
    /// the call is dropped and not cached, so later calls look it up again.
    /// </summary>
    public void SetPartyData(int _rendererIndex, NetID uniqueID, bool _visible, bool isMySelf, bool isTarget, int rank, int _jobType, int level, string _characterName,
        float _hpValue, int _damage, ElementalType _elementalType)
    {
        if (m_leftBlockRaid == null)
        {
            m_leftBlockRaid = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockRaid;

            if (m_leftBlockRaid == null)
                return;
        }
        m_leftBlockRaid.SetPartyData(_rendererIndex, uniqueID, _visible, isMySelf, isTarget, rank, _jobType, level, _characterName,
        _hpValue, _damage, _elementalType, partyCharacterButtonClick);
    }

    void partyCharacterButtonClick(int _value)
    {
        if (OnPartyMemberClick != null)
            OnPartyMemberClick(new NetID(_value));
    }

    /// <summary>
    /// This and the next two methods ignore the call, or return an empty name, when the current
    /// left block is not a multi-battle block.
    /// </summary>
    public void SetMultiBattleDeadInfo(NetID deadCreatureId, NetID attakerId)
    {
        CombatHUDLeftBlockMultiBattle Block = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockMultiBattle;

        if (Block == null)
            return;
        
        Block.SetDeadInfo(deadCreatureId, attakerId);
    }

    public void AddMultiBattleCreatureInfo(CreatureInfo creatureInfo)
    {
        CombatHUDLeftBlockMultiBattle Block = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockMultiBattle;
        if (Block == null)
            return;
        Block.AddCreatureInfo(creatureInfo);
    }

    public string GetMultiBattleCreatureName(NetID id)
    {
        CombatHUDLeftBlockMultiBattle Block = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockMultiBattle;
        if (Block == null)
            return string.Empty;

        return Block.GetCreatureName(id);
    }

    /// <summary>
    /// Unlike its neighbours this does not check the cast for null.
    /// </summary>
    public PartyScoreContainer GetMultiBattlePartyScoreContainer()
    {
        CombatHUDLeftBlockMultiBattle Block = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockMultiBattle;
        return Block.GetPartyScoreContainer;
    }

    /// <summary>
    /// Handlers are added with +=, so repeated calls stack and each one is invoked on every press.
    /// </summary>
    public void SetPressButtonAction(Action<CombatButtonType> onPress)
    {
        m_combatButtonScript.OnPress += onPress;
    }

    public void SetReleaseButtonAction(Action<CombatButtonType> onRelease)
    {
        m_combatButtonScript.OnRelease += onRelease;
    }

    public void ForceButtonPress(CombatButtonType buttonType)
    {
        m_combatButtonScript.ForceButtonPress(buttonType);
    }

    public void ForceButtonRelease(CombatButtonType buttonType)
    {
        m_combatButtonScript.ForceButtonRelease(buttonType);
    }

    public void SetButtonStatus(CombatButtonType type, bool enabled, string time, float coolTimePercent, bool levelLockFree, int requiredLevel)
    {
        m_combatButtonScript.SetButtonStatus(type, enabled, time, coolTimePercent, levelLockFree, requiredLevel);
    }

    public void ActionButtonStateChange(CombatHUDButtonScript.ActionButtonState state)
    {
        m_combatButtonScript.ActionButtonStateChange(state);
    }

    public void SetHpPotionData()
    {
        m_combatButtonScript.SetHpPotionData();
    }

    public void SetSpecialPotionData()
    {
        m_combatButtonScript.SetSpecialPotionData();
    }

    public void SetSupportSkillButtonState()
    {
        m_combatButtonScript.SetSupportSkillButtonState();
    }

    public void SetEventButtonState(bool state, Action eventButtonAction, float coolTime, int launchCount)
    {
        m_combatButtonScript.SetEventButtonState(state, eventButtonAction, coolTime, launchCount);
    }

    public void setSkillChargeData(CombatButtonType type, int currentCount)
    {
        m_combatButtonScript.SetSkillChargeData(type, currentCount);
    }

    public void SetSkillActivating(CombatButtonType buttonType, bool _enabled)
    {
        m_combatButtonScript.SetSkillActivating(buttonType, _enabled);
    }

    public void NormalButtonEffectState(bool val)
    {
        m_combatButtonScript.SetNormalButtonEffectState(val);
    }

    public void SetSupportSkillIcon()
    {
        m_combatButtonScript.SetSupportSkillIcon();
    }

    public void EventButtonController()
    {
        m_combatButtonScript.EventButtonController();
    }

    public void SetHPLabel(int value, int maxValue)
    {
        m_combatTopBlock.SetHPLabel(value, maxValue);
    }

    public void SetEXPGauge(float _value)
    {
        m_combatTopBlock.SetEXPGauge(_value);
    }

    public void SetTargetGroggyData(bool visible, float percent)
    {
        m_combatTopBlock.SetTargetGroggyData(visible, percent);
    }

    public void SetTargetGroggySkillProgress(bool visible, float rate)
    {
        m_combatButtonScript.SetTargetGroggySkillProgress(visible, rate);
    }

    /// <summary>
    /// When the target being hidden is the one the top block currently shows, target objects are
    /// reset before the top block gets the new visibility.
    /// </summary>
    public void TargetViewVisibleStatus(NetID netID, bool visible, bool useGroggyValue, bool isStatue)
    {
        bool isMidBossMap = (m_currentMapInfo != null && m_currentMapInfo.MapType == MapType.MidBoss);

        if (!visible && m_combatTopBlock.IsContainTargetNetID(netID))
            DeactivateCombatTargetGameObjects();

        m_combatTopBlock.TargetViewVisibleStatus(netID, visible, useGroggyValue, isStatue, isMidBossMap);
    }

    public void SetTargetData(NetID netID, int currentHp, string creatureName, bool useGroggyValue, bool isStatue,  ElementalType type, float hpRate)
    {
        bool isMidBossMap = (m_currentMapInfo != null && m_currentMapInfo.MapType == MapType.MidBoss);

        m_combatTopBlock.SetTargetData(netID, currentHp, creatureName, useGroggyValue, isStatue, isMidBossMap,type, hpRate);

        // In Exploration a shown target replaces the mission progress bar;
        // DeactivateCombatTargetGameObjects brings it back.
        if (Engine.Instance.CombatType == CombatType.Exploration)
        {
            CombatHUDLeftBlockExploration explorationBlock = GetValidCombatHudLeftBlock() as CombatHUDLeftBlockExploration;
            explorationBlock.SetActiveMissionProgressBar(false, useGroggyValue);
        }
    }

    /// <summary>
    /// Shows either the PvP versus gauge or the player gauge, never both. The buff row is moved to
    /// a fixed spot only when the PvP gauge appears, and is not moved back here.
    /// </summary>
    public void PVPVSGaugeVisibleStatus(bool _status)
    {
        m_combatTopBlock.SetActivePvpGaugeObject(_status);
        m_combatTopBlock.SetActiveCombatPCGauge(!_status);
        BuffContainer.RestartBuffAnimation();

        if(_status)
            BuffContainer.ResetLocalPosition(new Vector3(-304, -110, 0));
    }

    public void SetAllieInfo(CreatureInfo info, int classId)
    {
        m_combatTopBlock.SetAllieInfo(info, classId);
    }

    public void SetEnemyInfo(CreatureInfo info, int classId)
    {
        m_combatTopBlock.SetEnemyInfo(info, classId);
    }

    public void SetLeagueRankIcon(string myLeagueIconURL, string enemyLeagueIconUrl)
    {
        m_combatTopBlock.SetLeagueRankIcon(myLeagueIconURL, enemyLeagueIconUrl);
    }

    public void SetAllieGauge(float _value)
    {
        m_combatTopBlock.SetAllieGauge(_value);
    }

    public void SetEnermyGauge(float _value)
    {
        m_combatTopBlock.SetEnermyGauge(_value);
    }

    public void ComboData(int _value,bool _effectType, int killNumber = 0,int executionNumber = 0 ,int flurryKillNumber = 0, float durationTime = 3.0f)
    {
        // A combo count of 0 is ignored and does not reach the top block.
        if (_value == 0)
            return;

        m_combatTopBlock.SetComboComponent(_value, _effectType, killNumber, executionNumber, flurryKillNumber, durationTime);
    }

    public void ComboResult(int type, int result, int appendValue)
    {
        m_combatTopBlock.SetComboResult(type, result, appendValue);
    }

    public void ShowMultiKillEffect(int killCount)
    {
        m_combatTopBlock.ShowMultiKillEffect(killCount);
    }

    /// <summary>
    /// Reuses an existing dialog and refreshes its data each call. In the three multiplayer types
    /// the left block is kept on and the joystick is hidden while the player waits;
    /// respawnGaugeDestroy turns the joystick back on.
    /// </summary>
    public void setRespawnGauge(CombatType combatType, Action onConfirmRevival, Action onCancelRevival, string attackerinfo = null)
    {
        if (m_respawnGaugeDisabled)
        {
            return;
        }

        if(m_respawnDialog == null)
        {
            m_respawnDialog = Engine.Instance.UIContainer.CreateRespawnDialog(combatType, onConfirmRevival, onCancelRevival, attackerinfo);
        }

        m_respawnDialog.SetData(combatType, onConfirmRevival, onCancelRevival, attackerinfo);

        if (combatType == CombatType.FreeForAll || combatType == CombatType.GuildBattle || combatType == CombatType.GuildWarFare)
        {
            leftBlockContainer.gameObject.SetActive(true);
            m_joyStick.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An empty icon URL adds nothing and returns null, so callers must handle a null handle.
    /// </summary>
    public Handle AddBuffIcon(BuffTypeID id, string iconURL)
    {
        if (string.IsNullOrEmpty(iconURL))
            return null;

        return BuffContainer.AddBuffIcon(id, iconURL);
    }

    /// <summary>
    /// Uses BuffTypeID.Invalid instead of a real buff id; the returned handle is what
    /// RemoveBuffIcon(Handle) takes to remove this icon.
    /// </summary>
    public Handle AddUniqueBuffIcon(string iconURL)
    {
        if (string.IsNullOrEmpty(iconURL))
            return null;

        return BuffContainer.AddBuffIcon(BuffTypeID.Invalid, iconURL);
    }

    public void RemoveBuffIcon(BuffTypeID id)
    {
        BuffContainer.RemoveBuffIcon(id);
    }

    public void RemoveBuffIcon(Handle handle)
    {
        BuffContainer.RemoveBuffIcon(handle);
    }

    public void BuffIconStateChange(BuffTypeID id, BuffComponent.BuffIconAnimation type)
    {
        BuffContainer.BuffIconStateChange(id, type);
    }

    /// <summary>
    /// Callbacks set by TagAction and invoked by OnTagChange and OnTagStrike; both stay null until
    /// TagAction is called.
    /// </summary>
    Action TagChange;
    Action TagStrike;

    public void TagAction(Action change, Action strike)
    {
        TagChange = change;
        TagStrike = strike;
    }

    /// <summary>
    /// Ignores the invalid class id; the class id is not passed on to the callback.
    /// </summary>
    public void OnTagChange(int classID)
    {
        if (classID == ClassID.Invalid.RawValue) return;

        if (TagChange != null)
        {
            TagChange();
        }
    }

    /// <summary>
    /// The tag-combat flag in the top block is cleared only when a strike callback exists, just
    /// before it runs.
    /// </summary>
    public void OnTagStrike(int classID)
    {
        if (classID == ClassID.Invalid.RawValue) return;

        if (TagStrike != null)
        {
            m_combatTopBlock.SetIsTagCombat(false);
            TagStrike();
        }
    }

    public void IsTagGroggy(bool isTag)
    {
        m_combatTopBlock.SetIsTagGroggy(isTag);
    }

    /// <summary>
    /// The skill buttons take the incoming creature's class icons, and the top block redraws both
    /// sides of the switch.
    /// </summary>
    public void OnSwichCreature(CreatureScript outCreatureScript ,CreatureScript inCreatureScript)
    {
        m_combatButtonScript.SetIconImage(inCreatureScript.ClassID);
        m_combatTopBlock.TagUIrefresh(outCreatureScript, inCreatureScript);
        
        // 징표캐릭터가 죽었을 때 스트라이크 스킬 버튼 제한.
        if(outCreatureScript.Hp.RawValue <= 0)
            m_combatButtonScript.LimitTagStrikeButton();

    }

    public void OnSwichBlessHp(CreatureScript outCreatureScript)
    {
        m_combatTopBlock.TagHPBless(outCreatureScript);
    }
}
