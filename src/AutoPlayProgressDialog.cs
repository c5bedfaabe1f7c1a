/*
 * Overlay shown during linked auto play that lets the player abort it. SetProgressCount fills in
 * the title and battle count and syncs the lock toggle with the engine's AutoGameModeLock.
 * Clicking opens a notice dialog. While that notice is open, ShowEndDialog is true and the game is
 * paused unless the combat is network play. Confirming the notice sets auto play to None and
 * destroys the overlay. Disposing the notice clears the flag and unpauses. The ShowDialog,
 * OnDispose and AbortAutoPlay callbacks are set by the owner and skipped when null.
 */
using UnityEngine;

public class AutoPlayProgressDialog : MonoBehaviour
{
  public UIButton m_modalButton;
  public UILabel m_progressTitleLabel;
  public UILabel m_countlabel;
	
  public System.Action ShowDialog;
  public System.Action OnDispose;
  public System.Action AbortAutoPlay;
  
  public UIToggle m_autoPlayLockToggle;
  public GameObject m_lockGameObject;

  bool m_showEndDialog;

  public bool ShowEndDialog
  {
    get{return m_showEndDialog;}
  }
  
  public void SetProgressCount()
  {
    // Hidden during play. StateCheck shows it again when play stops.
    m_modalButton.gameObject.SetActive(false);

    // 타이틀 연동 자동 플레이중 교체
    m_progressTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LinkedAutoPlaying);
    m_countlabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StageBattleCounter, LocalDataContainer.m_battleCounter);

    // The lock icon and the toggle are both synced to the engine's lock flag.
    LockStateCheck(Assets.Script.Engine.Engine.Instance.AutoGameModeLock);
    m_autoPlayLockToggle.value = Assets.Script.Engine.Engine.Instance.AutoGameModeLock;
  }

  public void StateCheck(bool isPlaying)
  {
    m_modalButton.gameObject.SetActive(!isPlaying);
  }

  public void OnButtonClick()
  {
    m_showEndDialog = true;
    NormalDialog dialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0
      , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
      , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
      , UIStringDatas.GetStringData(UIStringDatas.StringData.AbortLinkedAutoPlay)
      , DestoryDialog);
    // Confirming the notice ends auto play and destroys this overlay.
    dialog.OnConfirm += SkipAutoPlay;

    if (ShowDialog != null)
    {
      ShowDialog();
    }

    dialog.OnDispose += DestoryEndDialog;

    // The game is paused while the notice is open, and DestoryEndDialog unpauses it.
    OnPauseGame(true);
  }

  void DestoryEndDialog()
  {
    m_showEndDialog = false;

    if (OnDispose != null)
    {
      OnDispose();
    }

    OnPauseGame(false);
  }

  void OnPauseGame(bool isPause)
  {
    // Network combat is never paused from here.
    if (CombatTypeHelper.IsNetworkPlay(Assets.Script.Engine.Engine.Instance.CombatType) == false)
      Assets.Script.Engine.Engine.Instance.IsPaused = isPause;
  }

  void SkipAutoPlay()
  {
    Assets.Script.Engine.Engine.Instance.AutoGameMode = AutoGameMode.None;
    DestoryDialog();
  }

  public void AutoPlayStateChange()
  {
    LockStateCheck(m_autoPlayLockToggle.value);

    // Writes the toggle's new value back to the engine after updating the lock icon.
    Assets.Script.Engine.Engine.Instance.AutoGameModeLock = m_autoPlayLockToggle.value;
  }

  private void LockStateCheck(bool toggleState)
  {
    m_lockGameObject.SetActive(toggleState);
  }
  public void DestoryDialog()
  {
    if (AbortAutoPlay != null)
    {
      AbortAutoPlay();
    }

    // AbortAutoPlay runs before the GameObject is destroyed.
    Destroy(gameObject);
  }
}
