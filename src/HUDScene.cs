/*
 * Abstract base for HUD scenes. It owns the system dialog, notice labels, the settings dialog and
 * the virtual joystick. Only one system dialog exists at a time: its events are forwarded to
 * public Action fields that callers assign, and OnPauseEvent is raised with the village status
 * when the dialog opens and with false when it is cancelled. The top goods bar field is protected
 * so subclasses can create it, and the getter exposes it.
 */
using UnityEngine;

using Assets.Script;
using Assets.Script.Engine;

using ServerLibrary.Packets;


public abstract class HUDScene : MonoBehaviour 
{
    public SystemDialog _SystemDialog;
    public SystemSettingDialog _systemSettingDialog;
    public StageNoticeLabel m_stageNoticeLabel;

    public VillageTypeTopGoodsBar villageTypeTopGoodsBar
    {
        get { return m_villageTypeTopGoodsBar; }
    }

    public System.Action OnGoToVillageEvent;
	public System.Action<bool> OnPauseEvent;
	public System.Action OnEndGameEvent;
    public System.Action OnToggleBgmEvent;

    public System.Action OnSystemSettingEvent;

    private SystemDialog m_systemDialog;

	public VillageUI villageUI { get; set; }

    public VirtualJoystick m_joyStick;

	private void Start()
	{
		// OnIOSCheck runs only on the iOS review server type and does nothing unless a subclass
		// overrides it.
		if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
		{
			OnIOSCheck();
		}
	}

	protected VillageTypeTopGoodsBar m_villageTypeTopGoodsBar;

    public void ShowSystemDialog(bool _villageStatus)
    {
        // A second call while a dialog is open is ignored; OnDisposeSystemDialog clears the
        // reference when the dialog raises PuaseCancel.
        if (m_systemDialog != null) return;

        m_systemDialog = Instantiate(_SystemDialog) as SystemDialog;
        // The system dialog is parented to the HUD's parent, while notice labels and the settings
        // dialog are parented to the HUD itself.
        m_systemDialog.transform.parent = transform.parent;
        m_systemDialog.transform.localScale = Vector3.one;
		
		m_systemDialog.setData(_villageStatus);
        m_systemDialog.isVillageState = _villageStatus;
        m_systemDialog.OnToggleBGM += OnToggleBGM;
        m_systemDialog.OnGoToVillage += OnGoToVillage;
        m_systemDialog.OnSystemSettingEvent += ShowSystemSettingDialog;
        m_systemDialog.OnEndGame += OnEndGame;
        m_systemDialog.PuaseCancel += OnDisposeSystemDialog;
        if (OnPauseEvent != null)
        {
            OnPauseEvent(_villageStatus);
        }
    }

    public void setNoticeLabel(int _typoType, string _data, System.Action _endAction = null)
    {
        // Each call creates a new label 100 units above the HUD's centre; the label receives the
        // end action.
        StageNoticeLabel _noticeLabel = Instantiate(m_stageNoticeLabel) as StageNoticeLabel;
        _noticeLabel.transform.parent = transform;
        _noticeLabel.transform.localScale = Vector3.one;
        _noticeLabel.transform.localPosition = new Vector3(0f, 100f, 0f);
        _noticeLabel.setData(_typoType, _data, _endAction);
    }

    public void ShowSystemSettingDialog(bool _villageStatus)
    {
        // Without an assigned settings prefab the request is ignored.
        if (_systemSettingDialog == null) return;

        SystemSettingDialog systemDialog = Instantiate(_systemSettingDialog) as SystemSettingDialog;
        systemDialog.transform.parent = transform;
        systemDialog.transform.localScale = Vector3.one;
    }

    public void SetJoystickData(float x, float y)
    {
        m_joyStick.SetData(x, y);
    }

    public virtual void SetJoyStickEnabled(bool state)
    {
        m_joyStick.SetVisible(state);
    }

	public virtual void SetVisibleUI(bool val)
	{

	}

	public virtual bool IsPossibleButtonEvent
	{
		get { return true; }
	}

    protected virtual void OnIOSCheck()
    {
        
    }

    /// <summary>
    /// Clearing the reference lets ShowSystemDialog create a new dialog, and the pause event with
    /// false resumes play.
    /// </summary>
    private void OnDisposeSystemDialog()
    {
        m_systemDialog = null;
        if (OnPauseEvent != null)
        {
            OnPauseEvent(false);
        }
    }

	private void OnEndGame()
	{
		if (OnEndGameEvent != null)
		{
			OnEndGameEvent();
		}
	}

    private void OnGoToVillage()
    {
        if (OnGoToVillageEvent != null)
        {
            OnGoToVillageEvent();
        }
    }

    private void OnToggleBGM()
    {
        if (OnToggleBgmEvent != null)
        {
            OnToggleBgmEvent();
        }
    }
}
