/*
 * Starts the village tutorial if it can play and stays until the tutorial manager reports it is no
 * longer started. End clears the scene's tutorial flag, and GetNextState starts the village
 * follow-ups and returns null.
 */
using Assets.Script.Engine;

public class TutorialState : InnerState
{
    VillageHUDScene owner;
    private bool m_isDone;
    private TutorialGuideManager tutorialManager;

    public TutorialState()
    {
    }

    public void Start(VillageHUDScene owner)
    {
        this.owner = owner;
        tutorialManager = Assets.Script.Engine.Engine.Instance.TutorialGuideManager;
        if (tutorialManager.CanPlayNext(TutorialGuideInfo.GuideForType.Village))
        {
            owner.IsPlayingTutorial = true;
            tutorialManager.PlayVillageStart();
        }
        else
        {
            m_isDone = true;
        }
    }

    public void End(VillageHUDScene owner)
    {
        owner.IsPlayingTutorial = false;
    }

    public bool Update(VillageHUDScene owner)
    {
        // TutorialStarted is polled on every Update, so the state ends whenever the manager stops
        // reporting the tutorial as started.
        if(tutorialManager != null && !tutorialManager.TutorialStarted)
        {
            m_isDone = true;
        }

        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        owner.ShowResearchPopup();
        owner.StartRepeatUpdateStoreInfos();
        return null;
    }
}
