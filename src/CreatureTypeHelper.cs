/*
 * Extension methods that sort CreatureType values into groups for combat rules: monster, enemy,
 * boss, massive, able to fall, and covered by a buff target mask. Each method is a fixed lookup on
 * the enum and its arguments, except CanFall, which also reads Engine.Instance.CombatType, so the
 * same type can give different answers in different combat modes.
 */
using UnityEngine;
using Assets.Script.Engine;

public static class CreatureTypeHelper
{
  /// <summary>
  /// Matches IsEnemyType except for GoldenToad, which counts as an enemy but not as a monster type.
  /// </summary>
  public static bool IsMonsterType(this CreatureType type)
  {
    switch (type)
    {
      case CreatureType.Monster:
      // 오브젝트 몬스터
      case CreatureType.SemiBossMonster:
      case CreatureType.BossMonster:
      case CreatureType.RaidBossMonster:
      case CreatureType.ChapterBossMonster:
      case CreatureType.Tank:
        return true;
    }
    return false;
  }

  /// <summary>
  /// 적을 구분하는 기준.
  /// PK모드(길드전, FFA)인 경우 적이 인식되는 조건이 다름.
  /// </summary>
  public static bool IsEnemyType(this CreatureType type)
  {
    switch (type)
    {
      case CreatureType.Monster:
      
      case CreatureType.SemiBossMonster:
      case CreatureType.BossMonster:
      case CreatureType.RaidBossMonster:
      case CreatureType.ChapterBossMonster:

      case CreatureType.GoldenToad:

      case CreatureType.Tank:
        return true;
    }
    return false;
  }

  /// <summary>
  /// 보스 몬스터의 여부
  /// </summary>
  public static bool IsBoss(this CreatureType type)
  {
    // SemiBossMonster is not a boss here, although IsMonsterType and IsEnemyType both include it.
    return
      type == CreatureType.BossMonster ||
      type == CreatureType.RaidBossMonster ||
      type == CreatureType.ChapterBossMonster;
  }

  public static bool CanFall(this CreatureType type)
  {
    // In FreeForAll and GuildBattle every type can fall. In any other mode only Monster and Friend
    // can, so a Player in a default mode returns false.
    switch (Engine.Instance.CombatType)
    {
      case CombatType.FreeForAll:
      case CombatType.GuildBattle:
        return true;

      default:
        return (type == CreatureType.Monster || type == CreatureType.Friend);
    }
  }

  /// <summary>
  /// 이 타입이 큰 크리쳐인지 여부.
  /// 이 크리쳐들은 Fly Back 계산에 포함되지 않고 무적지속시간과 넉백지속시간이 보스로 설정됨.
  /// </summary>
  public static bool IsMassive(this CreatureType type)
  {
    // Statue is massive but not a monster type, and BossMonster is a boss but not massive.
    return type == CreatureType.Statue || type == CreatureType.RaidBossMonster || type == CreatureType.ChapterBossMonster;
  }

  /// <summary>
  /// Each listed type tests its own flag, and any nonzero bitwise AND counts as a hit. Types with
  /// no case, such as Friend or GoldenToad, return true for every mask, even a zero one.
  /// </summary>
  public static bool IsTarget(this CreatureType type, BuffTargetMask mask)
  {
    switch (type)
    {
      case CreatureType.Player:
        return ((mask & BuffTargetMask.Player) > 0);

      case CreatureType.Monster:
        return ((mask & BuffTargetMask.Monster) > 0);

      case CreatureType.SemiBossMonster:
        return ((mask & BuffTargetMask.SemiBossMonster) > 0);

      case CreatureType.BossMonster:
        return ((mask & BuffTargetMask.BossMonster) > 0);

      case CreatureType.RaidBossMonster:
        return ((mask & BuffTargetMask.RaidBossMonster) > 0);
      case CreatureType.ChapterBossMonster:
        return ((mask & BuffTargetMask.ChapterBossMonster) > 0);
      case CreatureType.Tank:
        return ((mask & BuffTargetMask.Tank) > 0);

      // 객체는 애당초 아무런 이펙트와 버프효과가 없으며. 중첩될 수 없음. 우선적으로 적용되어야 함.
      case CreatureType.Statue:
        // Returns false even when the mask has every bit set, because Statue is matched before any
        // mask check.
        return false;

      default:
        return true;
    }
  }
}
