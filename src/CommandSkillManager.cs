/*
 * Tracks whether the command skill button is usable and which skill it launches. SetEnable opens
 * it for a time that Update counts down with the engine's delta time, unless an Always flag keeps
 * it open with the normal or guard command skill. Launch fires the current skill only while the
 * button is enabled.
 */
using UnityEngine;
using Assets.Script.Engine;

public class CommandSkillManager : ICommandSkillManager {
  readonly Assets.Script.Engine.CreatureScript m_creature;
  int m_skillID;
  float m_remainButtonEnableTime;

  public CommandSkillManager(Assets.Script.Engine.CreatureScript creature) {
    m_creature = creature;
  }

  public bool ButtonEnabled { get; private set; }
  public bool AlwaysNormalCommandSkillUsable { get; set; }
  public bool AlwaysGuardCommandSkillUsable { get; set; }

  public void SetEnable(int skillID, float buttonEnableTime) {
    ButtonEnabled = true;
    m_skillID = skillID;
    m_remainButtonEnableTime = buttonEnableTime;
  }
  public void Update() {
    // The normal flag is checked first, so it wins when both are set; neither flag path counts
    // down time.
    if(AlwaysNormalCommandSkillUsable) {
      ButtonEnabled = true;
      m_skillID = m_creature.SkillScriptInstance.m_normalCommandSkill.CommandSkillID;
    } else if(AlwaysGuardCommandSkillUsable) {
      ButtonEnabled = true;
      m_skillID = m_creature.SkillScriptInstance.m_guardCommandSkill.CommandSkillID;
    } else {
      m_remainButtonEnableTime -= Assets.Script.Engine.Engine.Instance.DeltaTime;
      // Strictly below zero: 1.5 seconds at 0.5 per update reaches 0 after three updates and
      // disables on the fourth.
      if(m_remainButtonEnableTime < 0) {
        SetDisable();
      }
    }
  }

  public void SetDisable() {
    ButtonEnabled = false;
    m_skillID = -1;
  }
  public float SkillRange {
    get {
      // -1 is the no-skill value set by SetDisable, and it gives a range of 0.
      if(m_skillID == -1) return 0;
      return m_creature.GetSkill(m_skillID).Range;
    }
  }
  public bool Launch() {
    if(!ButtonEnabled) return false;
    return m_creature.Skill(m_skillID, CombatButtonType.Command, -1, null, false, 0, -1);
  }
}
