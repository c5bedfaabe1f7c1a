/*
 * Drives the start screen. Start fills the touch and create-knightage labels from system messages,
 * and SetVersionLabel shows the data and executable versions. A press on the touch-screen button
 * hides that button and raises OnTouchScreen. CreateKnightageCreateDialog replaces any existing
 * creation dialog with a fresh instance and forwards its confirm event to
 * OnPushCreateKnightageConfirmButton.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.Engine;

public class StartScene : MonoBehaviour
{
    public UILabel clientVersionLabel;
    public UIButton m_touchScreen;

    public KnightageCreateDialog m_knightageCreateDialogPrefab;

    public UILabel m_touchScreenLabel;
    public UILabel m_createKnightageLabel;

    public System.Action OnTouchScreen;
    public System.Action<string> OnPushCreateKnightageConfirmButton;
    
    private KnightageCreateDialog m_knightageCreateDialog;
        
    private void Start()
    {
        m_touchScreenLabel.text = SystemMessage.Get(SystemMessage.Key.TouchScreen);
        m_createKnightageLabel.text = SystemMessage.Get(SystemMessage.Key.CreateKnigtage);
    }

    public void SetVersionLabel(int dataVersion)
    {
        // The executable version is a fixed number in the code, not one read at run time. The
        // label always has two lines: DataVersion followed by the given number, then ExecuteVer.
        string executeVer = 18061500.ToString();
        clientVersionLabel.text = "DataVersion : " + dataVersion + "\n" +
                                  "ExecuteVer : " + executeVer;
    }

    public void ShowTouch()
    {
        m_touchScreen.gameObject.SetActive(true);
    }

    private void UnshowTouch()
    {
        m_touchScreen.gameObject.SetActive(false);
    }

    public void CreateKnightageCreateDialog()
    {
        // Only one creation dialog is kept: an earlier instance is destroyed before a new one is
        // made.
        if (m_knightageCreateDialog != null)
        {
            Destroy(m_knightageCreateDialog.gameObject);
            m_knightageCreateDialog = null;
        }

        m_knightageCreateDialog = Instantiate(m_knightageCreateDialogPrefab) as KnightageCreateDialog;
        m_knightageCreateDialog.transform.parent = transform;
        m_knightageCreateDialog.transform.localScale = Vector3.one;
        m_knightageCreateDialog.transform.localPosition = Vector3.zero;


        // The handler's current value is captured here, so assigning
        // OnPushCreateKnightageConfirmButton later does not reach this dialog.
        m_knightageCreateDialog.OnPushConfirm += OnPushCreateKnightageConfirmButton;
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_touchScreen.gameObject)
        {           
            UnshowTouch();

            // OnTouchScreen must be set before the touch button can be pressed, or this call
            // throws.
            OnTouchScreen();
        }
    }    
}
