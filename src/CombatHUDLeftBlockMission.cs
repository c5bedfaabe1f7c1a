/*
 * Builds and updates the mission checklist in the combat HUD's left block. A coroutine waits one
 * frame. GetMapmissoinType then picks a mission kind from the combat type and the stage's mode
 * scripts, and InitializeMapmissions fills the mapmissions list and sets the title. Each entry in
 * mapmissions is shown through the slot with the same index in _mapmissionComponents, so the
 * serialized array needs at least as many slots as there are missions. While the container is
 * active, Update polls every mission each frame, rewrites its label, and turns on the check mark
 * and completion effect once the mission succeeds. The mission classes read their progress from
 * the engine's combat recorder or from scene objects.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Common;

public class CombatHUDLeftBlockMission : CombatHUDLeftBlockBase
{
  public GameObject mapmissionContainer;
  public UILabel missionTitleLabel;
  public UISprite mapmissionBackground;

  /// <summary>
  /// One UI slot per possible mission row; the array length sets how many rows the background is
  /// sized for before InitializeMapmissions trims it.
  /// </summary>
  [SerializeField]
  private MapmissionComponent[] _mapmissionComponents;

  /// <summary>
  /// Height of one mission row; InitializeMapmissions removes this much from the background for
  /// each slot left without a mission.
  /// </summary>
  public int eachMapmissionHeight = 23;

  /// <summary>
  /// Stays null when no case sets it, and ShowMissionStatusLabel then shows nothing.
  /// </summary>
  public string mapmissionTitle { get; private set; }

  public List<AbstractMapmission> mapmissions = new List<AbstractMapmission>();

  /// <summary>
  /// Waits one frame before building, so the boss, statue and spawn-manager lookups in
  /// InitializeMapmissions run a frame after the caller starts this coroutine.
  /// </summary>
  public IEnumerator InitializeMapmissionsCo(Assets.Script.BattleLogicScript.KillInfoDisplay killInfoDisplay, Assets.Script.CombatTimer combatTimer, Assets.Script.ProtectModeScript protectMode, Assets.Script.RescueModeScript rescueMode)
  {
    yield return null;

    InitializeMapmissions(killInfoDisplay, combatTimer, protectMode, rescueMode);
  }

  private void InitializeMapmissions(Assets.Script.BattleLogicScript.KillInfoDisplay killInfoDisplay, Assets.Script.CombatTimer combatTimer, Assets.Script.ProtectModeScript protectMode, Assets.Script.RescueModeScript rescueMode)
  {
    // Nothing is built when the engine syncs to the village server, so the list stays empty and
    // the title stays null.
    if (Assets.Script.Engine.Engine.Instance.HasToSync == SyncTo.VillageServer)
      return;

    // Only one mission kind applies; each case adds rows in the order written, and that order is
    // also their slot order.
    var missionType = GetMapmissoinType(killInfoDisplay, combatTimer, protectMode, rescueMode);
    switch (missionType)
    {
      case MapmissionType.None: break;
      case MapmissionType.NormalStage: break;

      // Protect adds up to three rows: kill-all, the boss if one is found, then protecting the
      // core. The title is set only when the core exists.
      case MapmissionType.Protect:
        {
          mapmissions.Add(new MapmissionKillAll());

          var boss = Util.FindBossMonster();
          if (boss != null)
            mapmissions.Add(new MapmissionKillOne(boss));

          if (Assets.Script.Engine.Engine.Instance.Core != null)
          {
            var mission = new MapmissionProtectOne(Assets.Script.Engine.Engine.Instance.Core);
            mapmissions.Add(mission);
            mapmissionTitle = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionTitleProtect, mission.targetName);
          }
        }
        break;

      // Both a statue row and a boss row can be added; when both exist, the boss's name overwrites
      // the statue title.
      case MapmissionType.Destroy:
        {
          var creature = Util.FindStatue();
          if (creature != null)
          {
            var statueName = NameTable.Get(creature.NameID);
            mapmissionTitle = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionTitleDestroy, statueName);
            mapmissions.Add(new MapmissionDestroy(creature));
          }

          var monster = Util.FindBossMonster();
          if (monster != null)
          {
            var monsterName = NameTable.Get(monster.NameID);
            mapmissionTitle = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionTitleDestroy, monsterName);
            mapmissions.Add(new MapmissionDestroy(monster));
          }
        }
        break;

      // Escort and Rescue both track rescued hostages and optionally add the boss; they differ
      // only in their strings and mission class.
      case MapmissionType.Escort:
        {
          mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleEscort);
          mapmissions.Add(new MapmissionEscortAll());

          var boss = Util.FindBossMonster();
          if (boss != null)
            mapmissions.Add(new MapmissionKillOne(boss));
        }
        break;

      case MapmissionType.Rescue:
        {
          mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleEscape);
          mapmissions.Add(new MapmissionEscapeAll());

          var boss = Util.FindBossMonster();
          if (boss != null)
            mapmissions.Add(new MapmissionKillOne(boss));
        }
        break;

      case MapmissionType.Toads:
        {
          mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleToad);

          mapmissions.Add(new MapmissionKillToad());
        }
        break;

      case MapmissionType.InfinityTower:
        {
          mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleInfinityTowerWin);

          mapmissions.Add(new MapmissionOnFloor());
        }
        break;

      default:
        break;
    }

    // Shrinks the background by one row height per unused slot. Example: 3 slots and 2 missions
    // remove 1 × 23 = 23; 3 slots and no missions remove 69.
    if (mapmissionBackground != null)
      mapmissionBackground.height -= eachMapmissionHeight * (_mapmissionComponents.Length - mapmissions.Count);
  }

  /// <summary>
  /// Returns early when there is no title, so a stage with missions but no title, such as Protect
  /// without a core, never shows the container. Otherwise it toggles the container and reveals one
  /// label per mission, leaving unused slots as they are.
  /// </summary>
  public void ShowMissionStatusLabel(bool isShow)
  {
    if (mapmissionContainer == null || mapmissions == null || string.IsNullOrEmpty(mapmissionTitle))
      return;

    mapmissionContainer.SetActive(isShow);
    SetMissionTitleLabel(mapmissionTitle);

    for (var i = 0; i < mapmissions.Count; ++i)
    {
      _mapmissionComponents[i].label.gameObject.SetActive(true);
    }
  }

  public void SetMissionTitleLabel(string txt)
  {
    if (missionTitleLabel == null)
      return;

    missionTitleLabel.text = txt;
  }

  private void Update()
  {
    // Polling runs only while the container is shown. Missions read totals rather than deltas, so
    // hidden progress catches up on the next visible frame.
    if (mapmissionContainer != null && mapmissionContainer.activeSelf && mapmissions != null)
    {
      for (var i = 0; i < mapmissions.Count; ++i)
      {
        var mission = mapmissions[i];
        var component = _mapmissionComponents[i];
        if (mission == null)
          continue;

        mission.UpdateState();

        component.label.text = mission.GetStateText();

        // The check's own active state records that the effect already played, so the completion
        // effect starts only once per slot.
        if (component.check.activeSelf == false && mission.isSuccess)
        {
          component.check.SetActive(mission.isSuccess);
          component.completeEff.SetActive(true);
        }
      }
    }
  }

  /// <summary>
  /// Base class for one checklist row. Subclasses set goal, displayType and a two-entry
  /// displayFormats array (in progress, then done), and UpdateState advances current and state.
  /// </summary>
  public abstract class AbstractMapmission
  {
    protected int goal { get; set; }
    protected int current { get; set; }
    protected State state { get; set; }
    protected DisplayType displayType { get; set; }
    protected string[] displayFormats { get; set; }

    public string goalText { get; protected set; }
    public bool isSuccess { get { return state == State.Success; } }

    /// <summary>
    /// The numeric value of State indexes displayFormats: Doing is 0 and Success is 1.
    /// </summary>
    public enum State { Doing, Success, }
    /// <summary>
    /// Chooses the arguments GetStateText passes to the format; None is the default for classes
    /// that never set it.
    /// </summary>
    public enum DisplayType { None, Current, Remain, }

    public virtual string GetStateText()
    {
      if (displayFormats != null && displayFormats.Length > 0)
      {
        // Clamping keeps the index in range when only one format exists; a successful mission then
        // reuses format 0.
        var index = Mathf.Clamp((int)state, 0, displayFormats.Length - 1);
        // Example with goal 10 and current 3: Current passes 3 and 10, Remain passes 7 and 10, and
        // None passes nothing. Any other value falls through to Remain.
        switch (displayType)
        {
          case DisplayType.None: return string.Format(displayFormats[index]);
          case DisplayType.Current: return string.Format(displayFormats[index], current, goal);
          default:
          case DisplayType.Remain: return string.Format(displayFormats[index], goal - current, goal);
        }
      }

      // A row with no formats shows empty text.
      return string.Empty;
    }

    /// <summary>
    /// Debug summary of state, progress and the current label text.
    /// </summary>
    public override string ToString()
    {
      return string.Format("state:{0}, progress:{1}/{2}, text:{3}", state, current, goal, GetStateText());
    }

    public abstract void UpdateState();
  }

  /// <summary>
  /// Succeeds once its target reports IsDead; with a null target it stays in progress. Its formats
  /// take no arguments, so it shows fixed text, and the done entry is struck through using NGUI
  /// color and [s] tags.
  /// </summary>
  class MapmissionKillOne : AbstractMapmission
  {
    protected readonly CreatureScript target;
    public MapmissionKillOne(CreatureScript target)
    {
      this.target = target;
      goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionKillBoss);

      displayFormats = new string[] { goalText, "[ACAAA0][s]" + goalText };
    }

    public override void UpdateState()
    {
      // Success is final: once set, the target is no longer checked.
      if (state == State.Success)
        return;

      if (target != null && target.IsDead)
        state = State.Success;
    }
  }

  /// <summary>
  /// Reuses the kill check but replaces the texts. The base constructor runs first and stores
  /// target, which targetName needs here; the base's boss text is then overwritten.
  /// </summary>
  class MapmissionDestroy : MapmissionKillOne
  {
    public MapmissionDestroy(CreatureScript target)
      : base(target)
    {
      goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionDestroy, targetName);
      displayFormats = new string[] { goalText, "[ACAAA0][s]" + goalText };
    }
    public string targetName
    {
      get
      {
        if (target == null)
          return string.Empty;

        // Returns empty instead of null when the name table has no entry.
        return NameTable.Get(target.NameID) ?? string.Empty;
      }
    }
  }
  /// <summary>
  /// Tracks caught monsters against the recorder's total minus one. Example: 20 monsters give a
  /// goal of 19, so the row succeeds at 19 caught.
  /// </summary>
  class MapmissionKillAll : AbstractMapmission
  {
    public MapmissionKillAll()
    {
      displayType = DisplayType.Current;

      goal = Assets.Script.Engine.Engine.Instance.CombatRecorder.TotalMonsterCount - 1;

      var missionStatus = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionKillMonsters);
      displayFormats = new string[] { missionStatus, "[ACAAA0][s]" + missionStatus };

      goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionKillMonstersGoal, goal);
    }

    public override void UpdateState()
    {
      // Skips work while the count is unchanged. Because this check comes first, a goal of 0 or
      // less is not marked Success until the count first changes.
      if (state == State.Success || current == Assets.Script.Engine.Engine.Instance.CombatRecorder.CatchMonsterCount)
        return;

      current = Assets.Script.Engine.Engine.Instance.CombatRecorder.CatchMonsterCount;

      if (goal <= current)
        state = State.Success;
    }
  }

  /// <summary>
  /// Counts like kill-all, but against total hostages with no offset, using the recorder's rescued
  /// count; a goal of 0 is marked only after that count first changes.
  /// </summary>
  class MapmissionEscapeAll : AbstractMapmission
  {
    public MapmissionEscapeAll()
    {
      displayType = DisplayType.Current;

      goal = Assets.Script.Engine.Engine.Instance.CombatRecorder.TotalHostageCount;

      var missionStatus = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionEscape);
      displayFormats = new string[] { missionStatus, "[ACAAA0][s]" + missionStatus };

      goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionEscapeGoal, goal);
    }

    public override void UpdateState()
    {
      if (state == State.Success || current == Assets.Script.Engine.Engine.Instance.CombatRecorder.RescuedHostageCount)
        return;

      current = Assets.Script.Engine.Engine.Instance.CombatRecorder.RescuedHostageCount;

      if (goal <= current)
        state = State.Success;
    }
  }

  /// <summary>
  /// Same logic as MapmissionEscapeAll, with escort strings.
  /// </summary>
  class MapmissionEscortAll : AbstractMapmission
  {
    public MapmissionEscortAll()
    {
      displayType = DisplayType.Current;

      goal = Assets.Script.Engine.Engine.Instance.CombatRecorder.TotalHostageCount;

      var missionStatus = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionEscort);
      displayFormats = new string[] { missionStatus, "[ACAAA0][s]" + missionStatus };

      goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionEscortGoal, goal);
    }

    public override void UpdateState()
    {
      if (state == State.Success || current == Assets.Script.Engine.Engine.Instance.CombatRecorder.RescuedHostageCount)
        return;

      current = Assets.Script.Engine.Engine.Instance.CombatRecorder.RescuedHostageCount;

      if (goal <= current)
        state = State.Success;
    }
  }

  /// <summary>
  /// Fixed-text row naming the protected creature. UpdateState does nothing, so this row never
  /// reaches Success and never shows its check.
  /// </summary>
  class MapmissionProtectOne : AbstractMapmission
  {
    readonly CreatureScript target;
    public MapmissionProtectOne(CreatureScript target)
    {
      this.target = target;
      // targetName reads target, so target must be assigned on the line before.
      goalText = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionProtect, targetName);

      displayFormats = new string[] { goalText, "[ACAAA0][s]" + goalText };
    }

    public string targetName
    {
      get
      {
        if (target == null)
          return string.Empty;

        return NameTable.Get(target.NameID) ?? string.Empty;
      }
    }

    public override void UpdateState()
    {
    }
  }

  /// <summary>
  /// Tracks the spawn manager's current group index against its total group count.
  /// </summary>
  class MapmissionOnFloor : AbstractMapmission
  {
    readonly MonsterSpawnManagerScript target;
    public MapmissionOnFloor()
    {
      displayType = DisplayType.Current;

      target = GameObject.FindObjectOfType<MonsterSpawnManagerScript>();
      // Without a manager the row keeps goal 0 and no formats: UpdateState returns at once and the
      // text is empty.
      if (target == null)
      {
        Debug.LogWarning("failed to find typeof MonsterSpawnManagerScript.");
        return;
      }

      goal = target.TotalMonsterGroupCount;

      var missionStatus = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionInfinityTower);
      displayFormats = new string[] { missionStatus, "[ACAAA0][s]" + missionStatus };

      goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionInfinityTowerGoal, goal);
    }

    public override void UpdateState()
    {

      if (state == State.Success || target == null || current == target.CurrentGroupIndex)
        return;

      current = target.CurrentGroupIndex;

      // Uses <= because the group index is zero-based. Example: with a goal of 5, success
      // comes at index 5, after groups 0 to 4.
      if (goal <= current)
        state = State.Success;
    }

    /// <summary>
    /// Shows the zero-based index as one-based and ignores displayType. Example: index 2 of 5
    /// groups reads 3 and 5.
    /// </summary>
    public override string GetStateText()
    {
      if (displayFormats != null && displayFormats.Length > 0)
      {
        var index = Mathf.Clamp((int)state, 0, displayFormats.Length - 1);
        return string.Format(displayFormats[index], current + 1, goal);
      }

      return string.Empty;
    }
  }

  /// <summary>
  /// Mirrors the caught count into current for the label, against the full monster total.
  /// UpdateState never sets Success, so the row stays in progress and its check never shows.
  /// </summary>
  class MapmissionKillToad : AbstractMapmission
  {
    public MapmissionKillToad()
    {
      displayType = DisplayType.Current;

      goal = Assets.Script.Engine.Engine.Instance.CombatRecorder.TotalMonsterCount;

      var missionStatus = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionToad);
      displayFormats = new string[] { missionStatus, "[ACAAA0][s]" + missionStatus };

      goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionToadGoal);
    }

    public override void UpdateState()
    {
      if (state == State.Success || current == Assets.Script.Engine.Engine.Instance.CombatRecorder.CatchMonsterCount)
        return;

      current = Assets.Script.Engine.Engine.Instance.CombatRecorder.CatchMonsterCount;
    }
  }

  /// <summary>
  /// Serialized so slots can be filled in the Inspector; Update turns on check and completeEff when
  /// the row succeeds.
  /// </summary>
  [Serializable]
  struct MapmissionComponent
  {
    public UILabel label;
    public GameObject check;
    public GameObject completeEff;
  }

  /// <summary>
  /// None and NormalStage add no rows.
  /// </summary>
  enum MapmissionType
  {
    None,
    NormalStage,
    Protect,
    Destroy,
    Escort,
    Rescue,
    Toads,
    InfinityTower,
  }

  /// <summary>
  /// Decides in priority order and the first match wins. Example: a stage with both a protect
  /// script and a rescue script gets Protect.
  /// </summary>
  static MapmissionType GetMapmissoinType(Assets.Script.BattleLogicScript.KillInfoDisplay killInfoDisplay, Assets.Script.CombatTimer combatTimer, Assets.Script.ProtectModeScript protectMode, Assets.Script.RescueModeScript rescueMode)
  {
    var combatType = Assets.Script.Engine.Engine.Instance.CombatType;
    switch (combatType)
    {
      case CombatType.InfinityTower:
        return MapmissionType.InfinityTower;
    }

    // These combat types never show missions, whatever mode scripts the stage has.
    switch (Assets.Script.Engine.Engine.Instance.CombatType)
    {
      case CombatType.Coop:
      case CombatType.AsyncBattle:
      case CombatType.Tutorial:
      case CombatType.PvPLeague:
      case CombatType.FreeForAll:
      case CombatType.EliteRaid:
        return MapmissionType.None;
    }

    if (killInfoDisplay == Assets.Script.BattleLogicScript.KillInfoDisplay.KillToads)
      return MapmissionType.Toads;

    if (protectMode != null)
      return MapmissionType.Protect;

    // Rescue modes other than Escape and Escort fall through to the timer check.
    if (rescueMode != null)
    {
      switch (rescueMode.m_rescueMode)
      {
        case Assets.Script.RescueMode.Escape: return MapmissionType.Rescue;
        case Assets.Script.RescueMode.Escort: return MapmissionType.Escort;
      }
    }

    // Only a timer whose time-over result is Defeat maps to Destroy; other results fall through.
    if (combatTimer != null)
    {
      switch (combatTimer.m_gameResultWhenTimeOver)
      {
        case Assets.Script.CombatTimer.GameResult.Defeat:
          return MapmissionType.Destroy;
      }
    }

    if (Assets.Script.Engine.Engine.Instance.CombatType == CombatType.Normal)
    {
      return MapmissionType.NormalStage;
    }

    return MapmissionType.None;
  }
}
