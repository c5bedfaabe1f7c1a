/*
 * Runs the boot screen: it switches between logo, agreement, loading, PC-login and platform-login
 * layouts by turning GameObjects on and off, relays button clicks to the public Action fields, and
 * spawns dialogs and an event pop-up as children of itself. Outside code picks a layout with
 * ChangeState, reports loading with ProgressUpdate, and subscribes to the click Actions. The
 * public handlers take the clicked GameObject or read widget values directly. Agreement toggles
 * are copied into m_agreeState, which is what the rest of the program can read without touching
 * the toggles.
 */
using System;
using UnityEngine;

public class BootingSceneUI : MonoBehaviour
{
    /// <summary>
    /// Each value selects one fixed set of visible objects in ChangeState; the numbers are only the
    /// enum's stored values.
    /// </summary>
    public enum State
    {
        Logo = 0,
        Agree = 1,
        ProgressBar = 2,
        LoginPc = 3,
        LoginGoogle = 4,
        LoginGamecenter = 5,
        Guest = 6,
        OnlyBackGround = 7,
        Empty = 8,
    }

    public LogoScene m_logoScene;
    public UIProgressBar m_progress;
    public Transform m_progressLight;
    public UISprite m_titleSprite;

    public NormalDialog m_dialogPrefeb;
    public EventPopUp m_eventPopUpPrefeb;

    public UILabel m_loadingStatusLabel;
    public UILabel m_progressPercentLabel;
    public UILabel m_versionLabel;
    public UIInput m_pcVersionLoginID;

    public UIButton m_facebookLoginButton;
    public UIButton m_googleLoginButton;
    public UIButton m_gamecenterLoginButton;
    public UIButton m_guestLoginButton;
    public UIButton m_agreementButton;
    public UIButton m_touchScreenButton;
    public UIButton m_pcVersionLoginButton;

    public UIToggle m_agreeToggle0;
    public UIToggle m_agreeToggle1;
    public UIToggle m_agreeToggle2;
    public UIToggle m_agreeToggle3;
    public UIToggle m_agreeToggle4;
    public UIToggle m_agreeToggle5;
    public UIToggle m_allAgreeToggle;
    
    public GameObject m_resourceLodinGameObject;
    public GameObject m_agreementGameObject;
    public GameObject m_BackgroundGameObject;
    public GameObject m_agreementModalGameObject;
    /// <summary>
    /// Four slots filled by OnToggleStateChange; hidden so the Inspector cannot size or seed it,
    /// keeping the length at 4 that the fixed indexes 0..3 rely on.
    /// </summary>
    [HideInInspector]
    public bool[] m_agreeState = new bool[4];

    /// <summary>
    /// Subscribers are called from OnButtonClick; each Action is checked for null, so an unset one
    /// makes its button do nothing.
    /// </summary>
    public Action OnGoogleButtonClickEvent;
    public Action OnGamecenterButtonClickEvent;
    public Action OnFaceBookButtonClickEvent;
    public Action OnGuestLoginButtonClickEvent;
    public Action OnAgreeButonClickEvent;
    public Action OnScreenTouchButtonClickEvent;
    /// <summary>
    /// Receives the text typed in m_pcVersionLoginID at the moment of the click.
    /// </summary>
    public Action<string> OnPcVersionLoginButtonClickEvent;
    public Action OnGuestVersionLoginButtonClickEvent;

    public UILabel m_pcAccauntLabel;
    public UILabel m_pcAccauntButtonLabel;
 
    /// <summary>
    /// Holds only the most recent pop-up; a second CreateEventPopUp call replaces the reference
    /// without touching the earlier instance.
    /// </summary>
    private EventPopUp m_eventPopUp;
    /// <summary>
    /// Multiplier for the progress light's local x; ProgressUpdate places the light at this value
    /// times the progress fraction.
    /// </summary>
    [SerializeField] int lightSettingPosition;

    /// <summary>
    /// Sets a known starting state no matter what the scene saved: all six agreement toggles off,
    /// PC login button disabled until OnInputChange sees enough text, and the version string shown.
    /// </summary>
    private void Start()
    {
        m_agreeToggle0.value = false ;
        m_agreeToggle1.value = false ;
        m_agreeToggle2.value = false ;
        m_agreeToggle3.value = false ;
        m_agreeToggle4.value = false ;
        m_agreeToggle5.value = false ;

        // Stays disabled until OnInputChange enables it, so an empty ID can't be submitted by a
        // click.
        m_pcVersionLoginButton.isEnabled= false;

        m_versionLabel.text = "Ver : " + ExecuteVersion.GetVersionString();
    }

    /// <summary>
    /// Written by ChangeState before the layout switch, so CurrentState reports the last requested
    /// layout.
    /// </summary>
    State m_state;
    public State CurrentState { get { return m_state; } }

    /// <summary>
    /// Every case sets each shared object explicitly rather than relying on the previous layout, so
    /// states can be entered in any order; a value not listed in the switch only updates m_state.
    /// </summary>
    public void ChangeState(State state)
    {
        m_state = state;
        switch (state)
        {
            case State.Logo:
                m_logoScene.gameObject.SetActive(true);
                m_agreementGameObject.gameObject.SetActive(false);
                m_resourceLodinGameObject.SetActive(false);
                m_BackgroundGameObject.SetActive(false);

                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_progressPercentLabel.gameObject.SetActive(false);
                m_pcVersionLoginID.gameObject.SetActive(false);
                m_pcVersionLoginButton.gameObject.SetActive(false);
                m_googleLoginButton.gameObject.SetActive(false);
                m_gamecenterLoginButton.gameObject.SetActive(false);
                m_facebookLoginButton.gameObject.SetActive(false);
                m_guestLoginButton.gameObject.SetActive(false);
                break;

            case State.Agree:
                m_logoScene.gameObject.SetActive(false);
                m_agreementGameObject.gameObject.SetActive(true);
                m_resourceLodinGameObject.SetActive(false);
                m_BackgroundGameObject.SetActive(true);

                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_progressPercentLabel.gameObject.SetActive(false);
                m_pcVersionLoginID.gameObject.SetActive(false);
                m_pcVersionLoginButton.gameObject.SetActive(false);
                m_googleLoginButton.gameObject.SetActive(false);
                m_gamecenterLoginButton.gameObject.SetActive(false);
                m_facebookLoginButton.gameObject.SetActive(false);
                m_guestLoginButton.gameObject.SetActive(false);
                break;
            case State.OnlyBackGround:
                m_logoScene.gameObject.SetActive(false);
                m_agreementGameObject.gameObject.SetActive(false);
                m_resourceLodinGameObject.SetActive(false);
                m_BackgroundGameObject.SetActive(true);

                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_progressPercentLabel.gameObject.SetActive(false);
                m_pcVersionLoginID.gameObject.SetActive(false);
                m_pcVersionLoginButton.gameObject.SetActive(false);
                m_googleLoginButton.gameObject.SetActive(false);
                m_gamecenterLoginButton.gameObject.SetActive(false);
                m_facebookLoginButton.gameObject.SetActive(false);
                m_guestLoginButton.gameObject.SetActive(false);
                break;
            case State.ProgressBar:
                m_logoScene.gameObject.SetActive(false);
                m_agreementGameObject.gameObject.SetActive(false);
                // The loading container is also kept on in the three login states below, because
                // the login buttons and PC input are shown alongside it.
                m_resourceLodinGameObject.SetActive(true);
                m_BackgroundGameObject.SetActive(true);

                m_progress.gameObject.SetActive(true);
                m_loadingStatusLabel.gameObject.SetActive(true);
                m_progressPercentLabel.gameObject.SetActive(true);
                m_pcVersionLoginID.gameObject.SetActive(false);
                m_pcVersionLoginButton.gameObject.SetActive(false);
                m_googleLoginButton.gameObject.SetActive(false);
                m_gamecenterLoginButton.gameObject.SetActive(false);
                m_facebookLoginButton.gameObject.SetActive(false);
                m_guestLoginButton.gameObject.SetActive(false);
                break;
            case State.LoginGoogle:
                m_logoScene.gameObject.SetActive(false);
                m_agreementGameObject.gameObject.SetActive(false);
                m_resourceLodinGameObject.SetActive(true);
                m_BackgroundGameObject.SetActive(true);

                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_progressPercentLabel.gameObject.SetActive(false);
                m_pcVersionLoginID.gameObject.SetActive(false);
                m_pcVersionLoginButton.gameObject.SetActive(false);
                // While the analytics singleton reports isDirty, the Google button is not switched
                // on here, so it keeps whatever active state it already had.
                if (!SingletonMonoBehaviour<Assets.Script.AnalyticsSingleton>.Instance.isDirty)
                {
                    m_googleLoginButton.gameObject.SetActive(true);
                }
                m_gamecenterLoginButton.gameObject.SetActive(false);
                m_facebookLoginButton.gameObject.SetActive(true);
                m_guestLoginButton.gameObject.SetActive(true);
                break;
            case State.LoginGamecenter:
                // Called before the Game Center layout is shown, so that work has already run when
                // the buttons appear.
                SingletonMonoBehaviour<Assets.Script.AnalyticsSingleton>.Instance.LogoutIosGamecenterCancel();
                m_logoScene.gameObject.SetActive(false);
                m_agreementGameObject.gameObject.SetActive(false);
                m_resourceLodinGameObject.SetActive(true);
                m_BackgroundGameObject.SetActive(true);

                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_progressPercentLabel.gameObject.SetActive(false);
                m_pcVersionLoginID.gameObject.SetActive(false);
                m_pcVersionLoginButton.gameObject.SetActive(false);
                m_googleLoginButton.gameObject.SetActive(false);
                m_gamecenterLoginButton.gameObject.SetActive(true);
                m_facebookLoginButton.gameObject.SetActive(true);
                m_guestLoginButton.gameObject.SetActive(true);
                break;
            case State.LoginPc:
                // Label texts come from SystemMessage lookups each time this state is entered, so
                // they follow whatever text that lookup returns at that moment.
                m_pcAccauntLabel.text = SystemMessage.Get(SystemMessage.Key.NoticeId);
                m_pcAccauntButtonLabel.text = SystemMessage.Get(SystemMessage.Key.TrunkServerButton);
                m_logoScene.gameObject.SetActive(false);
                m_agreementGameObject.gameObject.SetActive(false);
                m_resourceLodinGameObject.SetActive(true);
                m_BackgroundGameObject.SetActive(true);

                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_progressPercentLabel.gameObject.SetActive(false);
                m_pcVersionLoginID.gameObject.SetActive(true);
                m_pcVersionLoginButton.gameObject.SetActive(true);
                m_googleLoginButton.gameObject.SetActive(false);
                m_gamecenterLoginButton.gameObject.SetActive(false);
                m_facebookLoginButton.gameObject.SetActive(false);
                m_guestLoginButton.gameObject.SetActive(false);
                break;
            case State.Empty:
                m_logoScene.gameObject.SetActive(false);
                m_agreementGameObject.gameObject.SetActive(false);
                m_resourceLodinGameObject.SetActive(false);
                m_BackgroundGameObject.SetActive(true);

                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_progressPercentLabel.gameObject.SetActive(false);
                m_progress.gameObject.SetActive(false);
                m_loadingStatusLabel.gameObject.SetActive(false);
                m_googleLoginButton.gameObject.SetActive(false);
                m_gamecenterLoginButton.gameObject.SetActive(false);
                m_facebookLoginButton.gameObject.SetActive(false);
                m_guestLoginButton.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Expects value as a fraction of 1. Example: 0.456 gives (int)45.6 = 45, so the label reads
    /// "45%"; the cast truncates toward zero, so 0.999 still reads "99%".
    /// </summary>
    public void ProgressUpdate(string loadingTip, float value)
    {
        m_loadingStatusLabel.text = loadingTip;
        string progressPercent = (int)(value * 100) + "%";
        m_progressPercentLabel.text =  progressPercent;
        m_progress.value = value;

        // The light is shown only for 0.025 to 0.975 inclusive, so it is hidden at the empty and
        // full ends of the bar.
        m_progressLight.gameObject.SetActive(0.025f <= value && value <= 0.975f);
        // Only x moves; with lightSettingPosition 400 and value 0.5 the light sits at x = 200 in
        // its parent's space.
        m_progressLight.localPosition = new Vector3(lightSettingPosition * value, 0f, 0f);
    }

    /// <summary>
    /// The target argument is never read, which lets AllAgreeButtonClick call this with null to
    /// resync the array after setting toggles in code.
    /// </summary>
    public void OnToggleStateChange(GameObject target)
    {
        m_agreeState[0] = m_agreeToggle0.value;
        m_agreeState[1] = m_agreeToggle1.value;
        m_agreeState[2] = m_agreeToggle2.value;
        m_agreeState[3] = m_agreeToggle4.value;
    }

    /// <summary>
    /// Reads the all-agree toggle's new value. When on, it sets toggles 0, 1, 2 and 4; when off, it
    /// clears all six. It then refreshes m_agreeState so the array matches the toggles.
    /// </summary>
    public void AllAgreeButtonClick()
    {
        if(m_allAgreeToggle.value == true)
        {
            m_agreeToggle0.value = true;
            m_agreeToggle1.value = true;
            m_agreeToggle2.value = true;
            m_agreeToggle4.value = true;
        }

        else
        {
            m_agreeToggle0.value = false;
            m_agreeToggle1.value = false;
            m_agreeToggle2.value = false;
            m_agreeToggle3.value = false;
            m_agreeToggle4.value = false;
            m_agreeToggle5.value = false;
        }

        OnToggleStateChange(null);
    }

    /// <summary>
    /// Enables the PC login button only for IDs of two or more characters; one character or empty
    /// keeps it disabled.
    /// </summary>
    public void OnInputChange()
    {
        m_pcVersionLoginButton.isEnabled = m_pcVersionLoginID.value.Length > 1;
    }

    /// <summary>
    /// Matches the clicked object by reference against each button's GameObject; an object that
    /// matches none of them does nothing.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_googleLoginButton.gameObject)
        {
            if (OnGoogleButtonClickEvent != null)
                OnGoogleButtonClickEvent();
        }

        if (target == m_gamecenterLoginButton.gameObject)
        {
            if (OnGamecenterButtonClickEvent != null)
                OnGamecenterButtonClickEvent();
        }

        else if (target == m_facebookLoginButton.gameObject)
        {
            if (OnFaceBookButtonClickEvent != null)
                OnFaceBookButtonClickEvent();
        }

        else if (target == m_guestLoginButton.gameObject)
        {
            if (OnGuestLoginButtonClickEvent != null)
                OnGuestLoginButtonClickEvent();
        }

        else if (target == m_agreementButton.gameObject)
        {
            if (OnAgreeButonClickEvent != null)
            {
                OnAgreeButonClickEvent();
                // The agreement modal opens only when an agree handler is subscribed, and only
                // after that handler has returned.
                m_agreementModalGameObject.SetActive(true);
            }
        }

        else if (target == m_touchScreenButton.gameObject)
        {
            if (OnScreenTouchButtonClickEvent != null)
                OnScreenTouchButtonClickEvent();
        }

        else if (target == m_pcVersionLoginButton.gameObject)
        {
            if (OnPcVersionLoginButtonClickEvent != null)
                OnPcVersionLoginButtonClickEvent(m_pcVersionLoginID.value);
        }
    }

    /// <summary>
    /// Shortcut for a dialog with no cancel option; onConfirmAction is optional.
    /// </summary>
    public NormalDialog CreateDialog(int index, string _title, string _confirmButtonStr, string _infoStr, Action onConfirmAction = null)
    {
        return CreateDialog(index, _title, _confirmButtonStr, _infoStr, false, onConfirmAction, null);
    }
    /// <summary>
    /// Same as CreateDialog but passes canCancel true and an optional cancel callback.
    /// </summary>
    public NormalDialog CreateCancelableDialog(int index, string _title, string _confirmButtonStr, string _infoStr, Action onConfirmAction = null, Action onCancel = null)
    {
        return CreateDialog(index, _title, _confirmButtonStr, _infoStr, true, onConfirmAction, onCancel);
    }

    /// <summary>
    /// Creates a new dialog from the prefab on every call, and the caller keeps the returned
    /// instance. Setting transform.parent keeps the world transform, so localScale is reset to one
    /// to undo the scale change from reparenting. Confirm and cancel callbacks are added only when
    /// not null, since adding null to a delegate adds nothing.
    /// </summary>
    private NormalDialog CreateDialog(int index, string _title, string _confirmButtonStr, string _infoStr, bool canCancel, Action onConfirmAction, Action onCancel)
    {
        NormalDialog normalDialog = Instantiate(m_dialogPrefeb) as NormalDialog;
        normalDialog.transform.parent = transform;
        normalDialog.transform.localScale = Vector3.one;
        normalDialog.setData(index, _title, _confirmButtonStr, _infoStr, -1f, canCancel);

        if (onConfirmAction != null)
        {
            normalDialog.OnConfirm += onConfirmAction;
        }
        if(onCancel != null)
        {
            normalDialog.OnCancel += onCancel;
        }
        return normalDialog;
    }

    /// <summary>
    /// Creates a pop-up under this object at local origin and unit scale, then hands it the
    /// web-view and close callbacks; the close callback receives a bool from the pop-up.
    /// </summary>
    public void CreateEventPopUp(Action webViewEvent, Action<bool> closeButtonEvent)
    {
        m_eventPopUp = Instantiate(m_eventPopUpPrefeb) as EventPopUp;
        m_eventPopUp.transform.parent = transform;
        m_eventPopUp.transform.localScale = Vector3.one;
        m_eventPopUp.transform.localPosition = Vector3.zero;
        m_eventPopUp.SetData(webViewEvent, 96, closeButtonEvent);
    }
}
