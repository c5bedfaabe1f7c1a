/*
 * Maps six in-game scene types to GameObjects set in the Unity inspector by overriding SceneObject
 * from UIContainer; any other scene type throws.
 */
using System;
using UnityEngine;
public class UIContainerGameScene : UIContainer
{
    [Space()]
    public GameObject _VillageHUDScene;
    public GameObject _CampFireHUDScene;
    public GameObject _CombatHUDScene;
    public GameObject _PVPResultScene;
    public GameObject _PartyCampHUDScene;
    public GameObject _GuildAgitScene;

    //SceneTyp에 해당하는 GameObject을 가져온다.
    protected override GameObject SceneObject(SceneType _SceneType)
    {
        // Each case returns its field as assigned, with no null check, so an unset inspector slot
        // comes back as null instead of failing here.
        switch (_SceneType)
        {

            case SceneType.SceneVillageHUD:
                return _VillageHUDScene;
            case SceneType.SceneCampFire:
                return _CampFireHUDScene;
            case SceneType.SceneCombatHUD:
                return _CombatHUDScene;
            case SceneType.ScenePVPResult:
                return _PVPResultScene;
            case SceneType.ScenePartyCamp:
                return _PartyCampHUDScene;
            case SceneType.SceneGuildAgit:
                return _GuildAgitScene;
            default:
                // Types handled by other containers, such as SceneLoading, land here; the message
                // carries the enum name.
                throw new Exception("Scene Type is not defined : " + _SceneType);
        }
    }
}
