/*
 * Root of the game UI, which holds one scene object at a time. Awake and SceneChange register this
 * instance as Engine.Instance.UIContainer. SceneChange gets the scene's object from the subclass
 * through SceneObject, instantiates it as a child (the loading scene uses the returned object
 * directly), and caches the new scene's HUD components. MainUIVisibleState shows or hides the
 * current scene object along with creature marks, speech bubbles, dialogs and UI particles, and
 * restarts store-info updates on a village or guild HUD when showing.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script;

// GUI 공통 클래스
public abstract class UIContainer : AttachComponent
{
    public CreatureMarkContainer m_cretureMarkContainer;
    public SpeechBubbleContainers m_speechBubbleContainers;

    GameObject _GameSceneStatus;
    CombatHUDScene m_combatHudScene;
    HUDScene m_hudScene;

    public CombatHUDScene CombatHUDScene { get { return m_combatHudScene; } }

    /// <summary>
    /// Reads and writes the UISprite on this same GameObject, so one must be present.
    /// </summary>
    public float alpha
    {
        get
        {
            return GetComponent<UISprite>().alpha;
        }

        set
        {
            GetComponent<UISprite>().alpha = value;
        }
    }

    public HUDScene HudScene
    {
        get
        {
            // The HUD is found among the children on first use and then cached; SceneChange
            // replaces the cached value.
            if (m_hudScene == null)
                m_hudScene = gameObject.GetComponentInChildren<HUDScene>();

            return m_hudScene;
        }
    }

    // 각각의 하위 클래스에서 구현
    protected abstract GameObject SceneObject(SceneType _SceneType);

    void Awake()
    {
        if (Engine.Instance != null)
        {
            Engine.Instance.UIContainer = this;
        }
    }

    public void ClearScene()
    {
        if (_GameSceneStatus != null)
        {
            Destroy(_GameSceneStatus);
            _GameSceneStatus = null;
        }
    }

    public CreatureMarkContainer GetCretureMarkContainer()
    {
        return m_cretureMarkContainer;
    }

    public SpeechBubbleContainers GetSpeechBubbleContainers()
    {
        return m_speechBubbleContainers;
    }

    public enum SceneType
    {
        SceneLogo,
		SceneResourceLoading,
		SceneStart,
        SceneCreateCharacter,
		SceneLoading,
        SceneVillageHUD,
        SceneCombatHUD,
        ScenePVPResult,
        SceneCampFire,
        ScenePartyCamp,
        SceneGuildAgit,
    }

    public void SceneChange(SceneType _SceneType)
    {
        if (Engine.Instance != null && Engine.Instance.UIContainer == null)
        {
            Engine.Instance.UIContainer = this;
        }

        // Any other scene always clears the old object. For the loading scene, the current object
        // is kept when it already is the loading object.
        if (_SceneType != SceneType.SceneLoading || _GameSceneStatus != SceneObject(_SceneType))
            ClearScene();

		if (_SceneType != SceneType.SceneLoading) {
			GameObject SceneStatus = (GameObject)GameObject.Instantiate (SceneObject (_SceneType), Vector3.zero, Quaternion.identity);
			_GameSceneStatus = SceneStatus;
			_GameSceneStatus.transform.parent = transform;
		} else {
			// The loading scene object is used as returned, not cloned, so a later ClearScene
			// destroys that object itself.
			_GameSceneStatus = SceneObject (_SceneType);
		}

        // Scale and position are reset after parenting, so the scene object sits at this
        // container's origin.
        _GameSceneStatus.transform.localScale = new Vector3(1, 1, 1);
        _GameSceneStatus.transform.localPosition = Vector3.zero;

        CreateCache(_SceneType);
    }

    /// <summary>
    /// m_hudScene is the HUD of the new scene object (none for a scene without one); only the combat
    /// HUD keeps the combat scene reference.
    /// </summary>
    void CreateCache(SceneType _SceneType)
    {
        // The village and guild branches leave m_combatHudScene as it was; only the final branch
        // resets it to null.
        if (_SceneType == SceneType.SceneVillageHUD)
        {
            m_hudScene = _GameSceneStatus.GetComponentInChildren<HUDScene>();
        }
        else if (_SceneType == SceneType.SceneGuildAgit)
        {
            m_hudScene = _GameSceneStatus.GetComponentInChildren<HUDScene>();
        }
        else if (_SceneType == SceneType.SceneCombatHUD)
        {
            m_hudScene = _GameSceneStatus.GetComponentInChildren<HUDScene>();
            m_combatHudScene = _GameSceneStatus.GetComponentInChildren<CombatHUDScene>();
        }
        else
        {            
            m_hudScene = _GameSceneStatus.GetComponentInChildren<HUDScene>();
            m_combatHudScene = null;
        }
    }  

    public void MainUIVisibleState(bool state)
    {
        m_cretureMarkContainer.SetContainerVisibleMode(state, 0.2f);
        m_speechBubbleContainers.SetContainerVisibleMode(state, 0.2f);
        _GameSceneStatus.gameObject.SetActive(state);

        // Store-info updates are restarted only when showing; hiding does not stop them here.
        if (state && m_hudScene is VillageHUDScene)
        {
            m_hudScene.GetComponent<VillageHUDScene>().StartRepeatUpdateStoreInfos();
        }
        else if (state && m_hudScene is GuildAgitHUDScene)
        {
            m_hudScene.GetComponent<GuildAgitHUDScene>().StartRepeatUpdateStoreInfos();
        }

        //Dialog alpha state change
        DialogComponent[] dialogComponents = gameObject.GetComponentsInChildren<DialogComponent>();
        // Every dialog and UI particle system under this container follows the flag, including
        // ones outside the current scene object.
        for (int index = 0; index < dialogComponents.Length; index++)
        {
            dialogComponents[index].SetDialogAlphaChange(state);
        }

        //UIParticle state change
        UIParticleSystem[] uiParticles = gameObject.GetComponentsInChildren<UIParticleSystem>();
        for (int index = 0; index < uiParticles.Length; index++)
        {
            uiParticles[index].SetVisibleMode(state);
        }
    }
}
