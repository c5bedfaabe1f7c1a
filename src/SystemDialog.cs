/*
 * Shows a pause or system menu whose labels, visible buttons and layout depend on setData's
 * toVillage flag, the engine's CombatType and the scene logic type. onMouseClick routes clicks by
 * matching the clicked object against each button. Leaving actions first open a NormalDialog
 * popup, whose OnConfirm runs a handler that invokes the caller-assigned actions, calls
 * PuaseCancel and fades out. Returning to character selection first sends a request packet and
 * continues only on a successful reply. PuaseCancel should be assigned before setData, which adds
 * it to OnDispose.
 */
using UnityEngine;
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class SystemDialog : DialogComponent
{
    public UILabel      _titleLabel;
    public UILabel      _ButtonLabel0;
    public UILabel      _ButtonLabel1;
    public UILabel      _ButtonLabel2;
    public UILabel      _ButtonLabel3;
    public UIButton     _Button0;
    public UIButton     _Button1;
    public UIButton     _Button2;
    public UIButton     _Button3;
    public GameObject   _ModalButtonBG;

    /// <summary>
    /// Callers assign these actions. Each use checks for null first, so an unassigned action is
    /// simply skipped.
    /// </summary>
    public Action<bool>     OnSystemSettingEvent;
    public Action           OnToggleBGM;
    public Action           OnGoToVillage;
    public Action           OnEndGame;
    public Action           PuaseCancel;

    public GameObject _NormalDialog;

    private bool m_returnToVillage;
    /// <summary>
    /// Vertical spacing used by SetButtons. m_buttonPosY separates button 0 from button 1, and
    /// m_lastButtonPosY separates button 1 from button 2.
    /// </summary>
    private float m_buttonPosY = 90.0f;
    private float m_lastButtonPosY = 115.0f;



    /// <summary>
    /// Passed unchanged to OnSystemSettingEvent when the settings button is clicked.
    /// </summary>
    public bool isVillageState = false;

    /// <summary> 마을일 때와 필드일때 버튼라벨명 설정하기 </summary>
    public void setData(bool toVillage)
    {
        m_returnToVillage = toVillage;

        // SetButton0Label reads m_returnToVillage, so it must run after the assignment above.
        SetButton0Label();

        _titleLabel.text = toVillage ? UIStringDatas.GetStringData(UIStringDatas.StringData.Pause) : UIStringDatas.GetStringData(UIStringDatas.StringData.System);
        _ButtonLabel1.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameSetting);
        _ButtonLabel2.text = toVillage ? UIStringDatas.GetStringData(UIStringDatas.StringData.Continue) : UIStringDatas.GetStringData(UIStringDatas.StringData.SystemDialogClose);
        _ButtonLabel3.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GotoWorldMap);

        SetButtons();

        // The delegate value PuaseCancel holds now is what gets added. Assigning PuaseCancel after
        // setData does not change what OnDispose calls.
        OnDispose += PuaseCancel;
    }

    private void SetButton0Label()
    {
        if (!m_returnToVillage)
        {
            _ButtonLabel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterSelectScene);
            return;
        }

        // Only reached with toVillage set. Normal combat labels button 0 as going to the village;
        // any other combat type labels it as ending the game.
        if (Engine.Instance.CombatType == CombatType.Normal)
        {
            _ButtonLabel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GotoVillage);
        }
        else
        {
            _ButtonLabel0.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EndThisGame);
        }
    }

    private void SetPartyButtonLabel()
    {
    }


    private void Update()
    {
        // Re-evaluated every frame, so button 1 is clickable only while UIContainer.HudScene tests
        // true.
        _Button1.isEnabled = (Engine.Instance.UIContainer.HudScene) ? true : false;

        // In a guild agit, Update leaves button 0 alone, so it stays disabled as SetButtons left
        // it.
        if (Engine.Instance.SceneLogicType != SceneLogicType.GuildAgit)
            _Button0.isEnabled = (Engine.Instance.UIContainer.HudScene) ? true : false;

    }

    private void SetButtons()
    {
        _Button0.isEnabled = true;

        if (Engine.Instance.SceneLogicType == SceneLogicType.GuildAgit)
        {
            _Button0.isEnabled = false;
        }

        Vector3 _butt0Position = _Button0.transform.localPosition;

        // Example with button 0 at y=0. In the four-button layout, button 1 moves to -180 and
        // button 2 to -295, leaving a 90-unit slot below button 0. Otherwise button 3 is hidden,
        // button 1 sits at -90 and button 2 at -205.
        if (m_returnToVillage && Engine.Instance.CombatType == CombatType.Normal)
        {
            _Button3.gameObject.SetActive(true);


            _Button1.transform.localPosition = new Vector3(_butt0Position.x, _butt0Position.y - (m_buttonPosY * 2), _butt0Position.z);
            _Button2.transform.localPosition = new Vector3(_butt0Position.x, _Button1.transform.localPosition.y - m_lastButtonPosY, _butt0Position.z);
        }
        else
        {
            _Button3.gameObject.SetActive(false);

            _Button1.transform.localPosition = new Vector3(_butt0Position.x, _butt0Position.y - (m_buttonPosY), _butt0Position.z);
            _Button2.transform.localPosition = new Vector3(_butt0Position.x, _Button1.transform.localPosition.y - m_lastButtonPosY, _butt0Position.z);
        }
    }

    private void onMouseClick(GameObject _target)
    {
        // Button 0 is matched by object name, while the other buttons are matched by reference.
        if (_target.name == _Button0.name)
        {
            // During auto-repeat in Normal combat, a popup warns that auto play will end.
            // Confirming runs the go-to handler first and then AbortAutoPlay, which is subscribed
            // after it.
            if (Engine.Instance.CombatType == CombatType.Normal &&  Engine.Instance.AutoGameMode == AutoGameMode.RepeatCurrentLevel)
            {
                AutoGameCheck(true, OnConfirmGoToVillage);
            }
            else
            {
                CheckReturnToVillage();
            }
            
        }
        else if (_target == _Button1.gameObject)
        {
            if (OnSystemSettingEvent != null)
            {
                // Clearing OnDispose removes PuaseCancel and any other handlers from it before
                // control passes to the settings handler. The dialog is not faded out on this
                // path.
                OnDispose = null;
                OnSystemSettingEvent(isVillageState);
            }
            else
            {
                if (PuaseCancel != null)
                    PuaseCancel();

                this.fadeOutEffect(0);
            }
        }
        else if (_target == _Button2.gameObject)
        {
            if (PuaseCancel != null)
                PuaseCancel();

            this.fadeOutEffect(0);
        }
        else if (_target == _Button3.gameObject)
        {
            if (Engine.Instance.CombatType == CombatType.Normal && Engine.Instance.AutoGameMode == AutoGameMode.RepeatCurrentLevel)
            {
                AutoGameCheck(false, OnConfirmGoToWorldMap);
            }
            else
            {
                CheckReturnToWorldmap();
            }
            
        }
    }

    void AutoGameCheck(bool type, Action confirmAction)
    {
        // Each popup is a new child instance of the _NormalDialog prefab under this dialog.
        var _popup = NGUITools.AddChild(gameObject, _NormalDialog);
        var _popupUI = _popup.GetComponent<NormalDialog>();

        // The chosen destination label is inserted into the auto-play warning text.
        string temp = type ? UIStringDatas.GetStringData(UIStringDatas.StringData.GotoVillage) : UIStringDatas.GetStringData(UIStringDatas.StringData.GotoWorldMap);

        string message = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.AutoPlayEndReturnToPeace), temp);

        _popupUI.setData(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                message);

        _popupUI.OnConfirm += confirmAction;
        _popupUI.OnConfirm += AbortAutoPlay;

    }

    /// <summary>
    /// Clears both the auto-play mode and its lock.
    /// </summary>
    void AbortAutoPlay()
    {
        Engine.Instance.AutoGameMode       = AutoGameMode.None;
        Engine.Instance.AutoGameModeLock   = false;
    }

    void CheckReturnToVillage()
    {
        if (m_returnToVillage)
        {
            var _popup = NGUITools.AddChild(gameObject, _NormalDialog);
            var _popupUI = _popup.GetComponent<NormalDialog>();
            // Normal combat uses the DialogTable text; other combat types use the end-game notice.
            string _Desc =  (Engine.Instance.CombatType == CombatType.Normal) ?
                                DialogTable.Get(2101).Desc :
                                UIStringDatas.GetStringData(UIStringDatas.StringData.EndThisGameNotice);

            string temp = (Engine.Instance.CombatType == CombatType.Normal) ?
                                UIStringDatas.GetStringData(UIStringDatas.StringData.GotoVillage) :
                                UIStringDatas.GetStringData(UIStringDatas.StringData.EndThisGame);



            _popupUI.setData(
                0,
                temp,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                _Desc);

            // Both combat types confirm through OnConfirmGoToVillage; only the popup texts differ.
            _popupUI.OnConfirm += OnConfirmGoToVillage;
        }
        else
        {
            var _popup = NGUITools.AddChild(gameObject, _NormalDialog);
            var _popupUI = _popup.GetComponent<NormalDialog>();

            string _Desc = DialogTable.Get(2201).Desc;

            _popupUI.setData(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterSelectScene),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                _Desc);

            // Confirming sends the return request instead of leaving immediately.
            _popupUI.OnConfirm += SendCreateCharacterScene;

        }
    }

    void OnReservationLeaveParty()
    {
    }



    private void CheckReturnToWorldmap()
    {
        var _popup = NGUITools.AddChild(gameObject, _NormalDialog);
        var _popupUI = _popup.GetComponent<NormalDialog>();

        string _Desc = UIStringDatas.GetStringData(UIStringDatas.StringData.GoToWorldMapConfirm);

        _popupUI.setData(
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.SystemDialogNotice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            _Desc);


        _popupUI.OnConfirm += OnConfirmGoToWorldMap;
    }

    /// <summary>
    /// Reached only from a successful character-select reply.
    /// </summary>
    private void OnConfirmEndGame()
    {
        if (OnEndGame != null)
        {
            OnEndGame();
        }

        if (PuaseCancel != null)
            PuaseCancel();

        fadeOutEffect();
    }

    private void OnConfirmGoToVillage()
    {
        if (OnGoToVillage != null)
        {
            OnGoToVillage();
        }

        if (PuaseCancel != null)
            PuaseCancel();

        fadeOutEffect();
    }

    private void OnConfirmGoToWorldMap()
    {
        // 마을 돌아가는 검증시 현재 맵이 튜토리얼 맵인 경우 마을로 돌아가는게 아니라 월드로 이동을 하여야 한다 따라서 현재 이부분을 같이 처리 해준다.
        MapTable.MapInfo _mapInfo = MapTable.Get(Engine.Instance.MapID);

        // Normal-combat maps whose Category is not -1 store the current map ID in
        // reservedStageToOpenOnVillage.
        if (_mapInfo.CombatType == CombatType.Normal && _mapInfo.Category != -1)
        {
            // 월드맵으로 이동시 진행예정
            Engine.Instance.reservedStageToOpenOnVillage = Engine.Instance.MapID;
        }



        // For EliteStage1 maps, the village is also told to open the elite world map dialog.
        if (_mapInfo.GetMapDisplayType == WorldMapDisplayType.EliteStage1)
        {
            Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(
                DialogOpener.DialogOpenerType.EliteWorldMap
            );
        }

        // This path calls PuaseCancel before OnGoToVillage, the reverse of OnConfirmGoToVillage.
        if (PuaseCancel != null)
            PuaseCancel();

        if (OnGoToVillage != null)
        {
            OnGoToVillage();
        }

        fadeOutEffect();
    }

    private void SendCreateCharacterScene()
    {
        ReturnToCreatureSelectRequestPacket packet = new ReturnToCreatureSelectRequestPacket();

        PacketBoomerangForGameServer<ReturnToCreatureSelectRequestPacket, ReturnToCreatreSelectConfirmPacket> boomerang =
                new PacketBoomerangForGameServer<ReturnToCreatureSelectRequestPacket, ReturnToCreatreSelectConfirmPacket>(packet);
        // The request runs as a coroutine, and GotoCreateCharacterScene receives the reply packet.
        StartCoroutine(boomerang.Go(
            this,
            GotoCreateCharacterScene));
    }

    private void GotoCreateCharacterScene(ReturnToCreatreSelectConfirmPacket packet)
    {
        // On a failed reply nothing happens, and the system dialog stays open.
        if (packet.IsSuccess)
        {
            if (PuaseCancel != null)
                PuaseCancel();

            OnConfirmEndGame();
        }
    }

    public override void DisposeDialog()
    {
        // PuaseCancel runs before the base disposal.
        if (PuaseCancel != null)
            PuaseCancel();

        base.DisposeDialog();
    }
}
