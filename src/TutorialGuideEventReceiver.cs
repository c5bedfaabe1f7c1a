/*
 * Starts event playback on the engine's tutorial guide manager when the "tutorial_guide" event
 * fires. The receiver keeps no state of its own.
 */
using UnityEngine;
using Assets.Script.Engine;

// 발동하면 등록된 튜토리얼 가이드 시나리오를 플레이한다.

public class TutorialGuideEventReceiver : AbstractTriggerEventReceiver
{
    private const string TutorialGuideEventName = "tutorial_guide";

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // Any other event name is ignored, so nothing plays for it.
        if (EventNames[eventIndex] == TutorialGuideEventName)
        {
            Engine.Instance.TutorialGuideManager.PlayForEvent();
        }
    }


    protected override string[] GetEventNames()
    {
        return new string[]
        {
            TutorialGuideEventName
        };
    }
}
