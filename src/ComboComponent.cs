/*
 * Shows the combo counter with its kill breakdown and a countdown bar. SetData restarts an
 * Animator motion, fills the labels and starts the timer. Update then drains the bar each frame by
 * the engine's delta time and plays the removal motion when time runs out.
 */
using UnityEngine;
using Assets.Script.Engine;

public class ComboComponent : MonoBehaviour
{
  public Animator ComboAnimator;

  public UILabel ComboDataLabel;
  public UILabel ComboTitleLabel;

  public UILabel ComboExpendDataLabel;

  public UISlider ComboLimitTimeBar;

  public UILabel ComboResultLabel;

  public UnityEngine.Animation ComboResultAnimation;

  private bool m_activate = false;

  public bool comboComponentActivated { get { return m_activate; } }

  /// <summary>
  /// −1 means no countdown is running, and Update does nothing then.
  /// </summary>
  private float durationTime = -1;
  private float totalTime = 3.0f;

  public void SetData(int _value, bool _effectType, int killNumber, int executionNumber, int flurryKillNumber, float duration)
  {
    // Values below 1 leave the display untouched.
    if (_value < 1)
      return;

    ComboTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Combo);
    ComboDataLabel.text = _value.ToString();

    ComboDataLabel.alpha = 0.005f;
    ComboTitleLabel.alpha = 0.005f;
    ComboExpendDataLabel.alpha = 0.005f;
    ComboResultLabel.alpha = 0.005f;

    ComboAnimator.StopPlayback();

    if (_effectType == true)
    {
      ComboAnimator.Play("ImpactMotion", 0, 0.0f);
    }
    else
    {
      ComboAnimator.Play("NormalMotion", 0, 0.0f);
    }

    SetExtendedData(killNumber, executionNumber, flurryKillNumber);

    m_activate = true;

    // Both values take the duration, so the bar starts full.
    durationTime = totalTime = duration;
  }

  private void SetExtendedData(int killNumber, int executionNumber, int flurryKillNumber)
  {
    string killString = string.Empty;
    string executionString = string.Empty;
    string flurryKillString = string.Empty;

    // Zero counts add no line. Example: 3 kills and 2 flurry kills give the kill line, then the
    // flurry line.
    if (killNumber != 0)
      killString = killNumber + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Kill) + "\n";

    if (executionNumber != 0)
      executionString = executionNumber + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Smash) + " \n";

    if (flurryKillNumber != 0)
      flurryKillString = flurryKillNumber + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Execution);


    string addString = killString != string.Empty ? killString : string.Empty;
    addString += executionString != string.Empty ? executionString : string.Empty;
    addString += flurryKillString != string.Empty ? flurryKillString : string.Empty;

    ComboExpendDataLabel.text = addString;
  }

  public void Update()
  {
    if (durationTime == -1)
      return;

    durationTime -= Engine.Instance.DeltaTime;

    // Example: a duration of 3 with 1.5 elapsed gives 0.5.
    ComboLimitTimeBar.value = durationTime / totalTime;

    if (durationTime <= 0.0f)
    {
      RemoveComboComponent();
      durationTime = -1;
    }
  }

  private void RemoveComboComponent()
  {
    ComboAnimator.Play("RemoveMotion", 0, 0.0f);
  }
}
