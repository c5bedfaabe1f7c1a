/*
 * Resolves only SceneLoading to its inspector-assigned GameObject by overriding SceneObject; every
 * other scene type throws an exception naming the type.
 */
using System;
using UnityEngine;
public class UIContainerLoadingScene : UIContainer
{
    public GameObject _LoadingScene;

    //SceneTyp에 해당하는 GameObject을 가져온다.
    protected override GameObject SceneObject(SceneType _SceneType)
    {
        switch (_SceneType)
        {
            case SceneType.SceneLoading:
                return _LoadingScene;
            default:
                throw new Exception("Scene Type is not defined : " + _SceneType);
        }
    }
}
