using UnityEngine;
using Assets.Script.Engine;

/// <summary>
/// Command skill manager of creatures that have no command skill: the button never opens and
/// nothing launches.
/// </summary>
public class NullCommandSkillManager : ICommandSkillManager {
  public bool ButtonEnabled { get { return false; } }
  public bool AlwaysNormalCommandSkillUsable { get; set; }
  public bool AlwaysGuardCommandSkillUsable { get; set; }

  public void SetEnable(int skillID, float buttonEnableTime) {
  }
  public void Update() {
  }
  public void SetDisable() {
  }
  public float SkillRange {
    get { return 0; }
  }
  public bool Launch() {
    return false;
  }
}
