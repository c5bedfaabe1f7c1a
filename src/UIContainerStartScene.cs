/*
 * Maps the four start-up scene types, from logo through character creation, to inspector-assigned
 * GameObjects by overriding SceneObject; other types throw.
 */
using System;
using UnityEngine;
public class UIContainerStartScene : UIContainer
{
    public GameObject _LogoScene;
    public GameObject _ResourceLoadingScene;
    public GameObject _StartScene;
    public GameObject _CreateCharacterScene;

    //SceneTyp에 해당하는 GameObject을 가져온다.
    protected override GameObject SceneObject(SceneType _SceneType)
    {
        switch (_SceneType)
        {
            case SceneType.SceneLogo:
			    return _LogoScene;
            case SceneType.SceneResourceLoading:
			    return _ResourceLoadingScene;
            case SceneType.SceneStart:
			    return _StartScene;
            case SceneType.SceneCreateCharacter:
			    return _CreateCharacterScene;
            default:
                // A game-scene type such as SceneCombatHUD reaches this default and throws, since
                // this container maps only start-up scenes.
                throw new Exception("Scene Type is not defined : " + _SceneType);
        }
    }
}
