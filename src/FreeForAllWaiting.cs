/*
 * Runs the waiting screen for free-for-all or exploration matches. SetWating fills in the player's
 * name, level and rank, puts the screen into the matching state, and builds a separate show-window
 * camera that displays the player's creature with its stats. The start button sends a start
 * request and then a loading-complete notice; a failure at either step calls SetMatchingFail,
 * which unlocks the buttons again. CountDownStart begins a five-second countdown, and Update turns
 * it into one popup per whole second. OnClear undoes the scene changes made by Set3DCamera and
 * ShowWindowCreature, then destroys this object and the camera instance.
 */
using UnityEngine;
using Assets.Script;
using System.Collections;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using System;
using Assets.Script.Common;

using Assets.Script.Common;

public class FreeForAllWaiting : MonoBehaviour {

    public GameObject _waitingProgressBars;
    public UILabel _playerWaitingLabel0;
    public UILabel m_gameTypeLabel;
    public UILabel _timeLabel;
    public UILabel _startButtonLabel;
    public UILabel _playerOffenceLabel;
    public UILabel _playerDeffenceLabel;
    public UILabel _playerLevelNameLabal;
    public UISprite m_playerRoyalRankSprites;
    public LevelBackground m_levelBackground;
    public GameObject m_levelAnchor;
    public UISprite m_elementalSprite;
    public UILabel m_elementalValueLabel;
    public string m_countDownSound = "start_count";
    public CountDownComponent m_countDownComponent;
    public UIButton _startButton;
    public UIButton _inviteFriendsButton;
    public UIButton _exitButton;
    public UIButton m_questionButton;
    public CreatureScript m_myPlayer;
    public Action OnReady;
    public Action OnExit;
    public GameObject m_isAutoMatching;
    private float m_countDown;
    private int m_countSec;
    /// <summary>
    /// Added to the show-window object's position in Set3DCamera. The fixed camera position set in
    /// ShowWindowCreature lies near this offset.
    /// </summary>
    Vector3 OFFSET = new Vector3(2000, 2000, 2000);
    public Material m_characterBackMaterial;
    public GameObject m_showWindowCameraPrefab;
    private GameObject m_showWindowCameraInstance;
    private CreatureMarkContainer m_cretureMarkContainer;
    private SpeechBubbleContainers m_speechBubbleContainer;
    private CreatureScript m_character;
    public GameObject m_explorationRerwardDesc;
    private MapTable.MapInfo m_mapInfo;
    /// <summary>
    /// Looks up the map on first use. A null result is not cached, so each access retries
    /// MapTable.Get until a map is found.
    /// </summary>
    private MapTable.MapInfo MapInfo {
        get {
            if (m_mapInfo == null) {
                m_mapInfo = MapTable.Get(Engine.Instance.MapID);
            }
            return m_mapInfo;
        }
    }

    // Update is called once per frame
    private void Update() {
        // Zero means no countdown is running. m_countSec holds the last second shown. After
        // CountDownStart sets 5, the first frame gives ceil(5)=5, which differs from m_countSec,
        // so 5 is shown. Nothing new appears until the value drops below 4, when 4 is shown, and
        // so on down to 1.
        if (m_countDown == 0)
            return;
        if ((int)Math.Ceiling(m_countDown) != m_countSec)
        {
            m_countSec = (int)Math.Ceiling(m_countDown);
            CountDownShow(m_countSec);
        }
        // Subtracted after the display check, so the full starting second is shown before any time
        // is taken off.
        m_countDown -= Engine.Instance.UnscaledDeltaTime;
        // Clamped to exactly zero so the early return above stops the countdown.
        if (m_countDown <= 0)
            m_countDown = 0;
    }

    public void SetWating(Material bgMaterial, Action exit, bool isExploration)
    {
        _playerLevelNameLabal.text = Engine.Instance.PlayerInfo.CreatureName;
        m_levelBackground.SetData(Engine.Instance.PlayerInfo.Level);

        // Centres the level badge and name together. The width is background size plus label width
        // plus 30 padding, and the anchor moves left by half of it. For example, 60 + 110 + 30 =
        // 200 puts x at -100.
        var offSetX = m_levelBackground.GetSize() + _playerLevelNameLabal.printedSize.x + 30f;
        m_levelAnchor.transform.localPosition = new Vector3(-(offSetX * 0.5f), m_levelAnchor.transform.localPosition.y, m_levelAnchor.transform.localPosition.z);

        m_playerRoyalRankSprites.spriteName = MissionTable.GetRoyalRankInfo(Engine.Instance.PlayerInfo.RoyalRank).IconURL;
        m_explorationRerwardDesc.SetActive(isExploration);
        SetMatching();
        // Must run before ShowWindowCreature, which reads the camera instance created here.
        Set3DCamera(bgMaterial);
        OnExit = exit;
        ShowWindowCreature(Engine.Instance.PlayerInfo);
        SetTitle();
    }

    /// <summary>
    /// Exploration maps get the exploration name. Every other combat type, and a missing map entry,
    /// get the free-for-all title.
    /// </summary>
    private void SetTitle() {
        if (MapInfo == null) {
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll);
        }
        else if (MapInfo.CombatType == CombatType.FreeForAll) {
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll);
        }
        else if (MapInfo.CombatType == CombatType.Exploration) {
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationName);
        } else {
            // 디폴트 프리포올로 사용
            m_gameTypeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll);
        }
    }

    /// <summary>
    /// Locks the start and exit buttons and shows the matching indicators while a request is
    /// pending; SetMatchingFail reverses each of these steps.
    /// </summary>
    void SetMatching()
    {
        _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Waiting);
        _startButton.isEnabled = false;

        _exitButton.isEnabled = false;
        m_isAutoMatching.SetActive(true);
        SetTimeLabel();        
        _waitingProgressBars.SetActive(true);        
    }
    void SetTimeLabel() {
        if (MapInfo == null) {
            _timeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllWaitDialogSearchTarget);
        } else {
            // Exploration maps show their map description in place of the target-search text.
            if (MapInfo.CombatType == CombatType.Exploration) {
                _timeLabel.text = MapInfo.MapDesc;
            } else {
                _timeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllWaitDialogSearchTarget);
            }
        }
    }

    public void SetMatchingFail()
    {
        _startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AutoMatching);
        _startButton.isEnabled = true;

        _exitButton.isEnabled = true;
        m_isAutoMatching.SetActive(false);
        SetTimeLabel();
        _waitingProgressBars.SetActive(false);
    }

    public void CountDownShow(int _value)
    {
        CountDownComponent componet = Instantiate(m_countDownComponent) as CountDownComponent;
        componet.transform.parent = transform;
        componet.transform.localScale = Vector3.one;
        componet.transform.localPosition = new Vector3(0, -70, 0);
        componet.setData(_value);

        if(!string.IsNullOrEmpty(m_countDownSound))
            AudioController.Play(m_countDownSound);
    }

    public void OnButtonClick(GameObject _target)
    {
        // Compares the clicked object with each button. Start returns to the matching state before
        // the request coroutine begins, so the buttons are locked while it runs.
        if (_target == _startButton.gameObject)
        {
            SetMatching();
            StartCoroutine(DoFreeForAllStartLogin());
        }
        else if (_target == _exitButton.gameObject)
        {
            // Invokes the exit callback stored by SetWating.
            OnExit();
        } else if (_target == m_questionButton.gameObject) {
            // Exploration maps open the exploration help. Any other map, or a missing map entry,
            // opens the challenge help.
            if (MapInfo == null) {
                Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_5, transform);
            } else if (MapInfo.CombatType == CombatType.Exploration) {
                Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_exploredungeon, SubHelpType.Help_exploredungeon_1, transform);
            } else {
                Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_5, transform);
            }
        }

    }

    public void NowReady()
    {
        m_isAutoMatching.SetActive(true);
        _inviteFriendsButton.isEnabled = false;
    }

    public void CountDownStart()
    {
        m_isAutoMatching.SetActive(true);
        // Update reads this value, counts it down and shows one popup per remaining second.
        m_countDown = 5;
    }

    /// <summary>
    /// Sends the start request with the current map ID and the gem-use flag held by
    /// FreeForAllDialog, then waits for the round trip to finish.
    /// </summary>
    IEnumerator DoFreeForAllStartLogin()
    {          
        PacketBoomerangForGameServer<FreeForAllStartRequestPacket, FreeForAllStartConfirmPacket>
     boumBoomerang = new PacketBoomerangForGameServer<FreeForAllStartRequestPacket, FreeForAllStartConfirmPacket>
                         (new FreeForAllStartRequestPacket(Engine.Instance.MapID, FreeForAllDialog.didUseGemForLastFreeForAllStart),
                          "ConnectionFail",
                          "NoResponse",
                          "Fail"
                          );
        yield return StartCoroutine(boumBoomerang.Go(this, null, true));
        // Only a successful confirm goes on to the loading-complete notice; otherwise the buttons
        // are unlocked again.
        if ((boumBoomerang.Result != PacketBoomerangResult.Success) ||
            (boumBoomerang.receivedPacket == null) ||
            (!boumBoomerang.receivedPacket.IsSuccess))
        {
            SetMatchingFail();
        }
        else
        {
            NotifyLoadingComplete();
        }
    }
    protected void NotifyLoadingComplete()
    {
        // The success callback does nothing; only a failure changes the screen, by unlocking it
        // through SetMatchingFail.
        var boomerang = new PacketBoomerangForGameServer<LoadingCompleteRequestPacket, LoadingCompleteConfirmPacket>(new LoadingCompleteRequestPacket());
        StartCoroutine(boomerang.Go(this, OnLoadingCompletSuccess, true, OnLoadingCompleteFail)); 
    }

    private void OnLoadingCompleteFail(PacketBoomerangResult obj)
    {
        SetMatchingFail();
    }

    private void OnLoadingCompletSuccess(LoadingCompleteConfirmPacket packet)
    {
    }

	/// <summary>
	/// Depends on SetWating having run, since the containers, creature and camera instance used
	/// here are set there. The containers fade back in over 0.2 and the scene lights are restored.
	/// </summary>
	public void OnClear() {
        m_cretureMarkContainer.SetContainerVisibleMode(true, 0.2f);
        m_speechBubbleContainer.SetContainerVisibleMode(true, 0.2f);
        m_character.DestroyNow(true);
        Util.RestoreSceneLights();
        Destroy(this.gameObject);
        Destroy(m_showWindowCameraInstance);
        AssetBundleUtil.FlushAssetsHeap();
    }


    /// <summary>
    /// Hides the scene lights and fades out the mark and speech-bubble containers over 0.2. It then
    /// spawns the show-window camera prefab. The offset and background material are applied only
    /// when the prefab has a ShowWindowScript.
    /// </summary>
    private void Set3DCamera(Material bgMaterial) {
        Util.HideSceneLights();
        m_cretureMarkContainer = Engine.Instance.UIContainer.GetCretureMarkContainer();
        m_speechBubbleContainer = Engine.Instance.UIContainer.GetSpeechBubbleContainers();
        m_cretureMarkContainer.SetContainerVisibleMode(false, 0.2f);
        m_speechBubbleContainer.SetContainerVisibleMode(false, 0.2f);
        m_showWindowCameraInstance = Instantiate(m_showWindowCameraPrefab) as GameObject;
        var script = m_showWindowCameraInstance.GetComponent<ShowWindowScript>();
        if (script != null) {
            script.transform.position += OFFSET;
            script.SetBackgroundMaterial(bgMaterial);
        }
        var camera = m_showWindowCameraInstance.GetComponent<Camera>();
        Util.SetShowWindowCameraClearFlag(camera);
    }

    private void ShowWindowCreature(CreatureInfo info) {
        // Replaces any creature already shown, so repeated calls leave only one.
        if (m_character != null) {
            m_character.DestroyNow(true);
        }
        Camera curCam = m_showWindowCameraInstance.GetComponent<Camera>(); 
        // Viewport point (0.5, 0.13) at depth 17 is horizontally centred near the bottom of the
        // view. It is computed from the camera's pose before the field of view, position and
        // rotation are set below.
        var creaturePos = curCam.ViewportToWorldPoint(new Vector3(0.5f,0.13f,17));
        m_character = Engine.CreateShowWindowCreature(info, creaturePos, Quaternion.Euler(0, 176.38f, 0), true);
        curCam.fieldOfView = 50;
        curCam.transform.position = new Vector3(2117.76f, 2007.43f, 1999.4f);
        curCam.transform.rotation = Quaternion.Euler(-7, -10, 0);
        m_character.GrabWeapon(false);
        m_character.Stand();
		m_character.SetPetHideMode(true);
        
        // "##,###" adds group separators, so 12345 shows as "12,345" and zero prints no digits.
        _playerOffenceLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower) + " " + m_character.Stat.FinalOffenceValue.ToString("##,###");
        _playerDeffenceLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower) + " " + m_character.Stat.FinalDefenceValue.ToString("##,###");

        // A temporary creature is built only to read its elemental type and value, and it is
        // destroyed afterwards. Icon index -1 is used when there is no element.
        var mockCharacter = Engine.Instance.InstantiateMockCreature(info);

        if (mockCharacter != null) {
            if (mockCharacter.ElementalType != ServerLibrary.Packets.ElementalType.None) {
                m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)mockCharacter.ElementalType);
                m_elementalValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPower) + " " + mockCharacter.CurrentElementalValue.ToString("##,###");
            } else {
                m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
                m_elementalValueLabel.text = string.Empty;
            }
            Destroy(mockCharacter.gameObject);
        }
    }
}
