using System.Collections.Generic;
using Assets.Script.Engine.Option;

/// <summary>
/// 캐릭터 정보를 UI에 보일 때 쓰는 도우미.
/// </summary>
public static class UICreatureHelper
{
    /// <summary>
    /// 버프가 그 레벨에서 유지하는 옵션들을 걸릴 때의 값으로 준다. 레벨은 BuffData.GetLevelData처럼
    /// 1부터이고 범위 밖은 가장 가까운 레벨로 잡는다.
    /// </summary>
    public static OptionValue[] GetBuffOption(BuffData buffData, int level)
    {
        List<OptionValue> options = new List<OptionValue>();
        if (buffData == null || buffData.Levels == null || buffData.Levels.Length == 0)
        {
            return options.ToArray();
        }

        BuffLevelData levelData = buffData.GetLevelData(level);
        if (levelData.MaintainActions == null)
        {
            return options.ToArray();
        }

        for (int i = 0; i < levelData.MaintainActions.Length; i++)
        {
            BuffMaintainAction action = levelData.MaintainActions[i];
            options.Add(new OptionValue(action.Type, GetMaintainValue(action)));
        }

        return options.ToArray();
    }

    /// <summary>
    /// Buff가 거는 값과 같다: 나쁜 효과는 부호를 뒤집어 능력치를 낮추고, 쿨타임, 연속 사용 수, None은
    /// 부호를 그대로 둔다.
    /// </summary>
    private static double GetMaintainValue(BuffMaintainAction action)
    {
        if (action.IsBad == false)
        {
            return action.Value;
        }

        switch (action.Type)
        {
            case OptionType.ChangeSkill1CoolTime:
            case OptionType.ChangeSkill2CoolTime:
            case OptionType.ChangeCommandSkillCoolTime:
            case OptionType.ChangeSkill1MaxStreakCount:
            case OptionType.ChangeSkill2MaxStreakCount:
            case OptionType.ChangeCommandSkillMaxStreakCount:
            case OptionType.None:
                return action.Value;

            default:
                return -action.Value;
        }
    }
}
