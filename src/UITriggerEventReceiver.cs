/*
 * When its "activate" event fires, shows a notice popup through the AttachComponent under the
 * engine's UI root. The popup uses the inspector-set event text, image string, close type and
 * close time.
 */
using UnityEngine;
using Assets.Script.Engine;

public class UITriggerEventReceiver : AbstractTriggerEventReceiver
{
    // 감비단이 새로 공개될 때 나오는 NOTICE처리를 이벤트에 박았던 코드
    private const string m_activateType = "activate";

    public NoticeWindow.CloseType closeType;
    /// <summary>
    /// closeTime is passed to CreateNotice whatever closeType is set to.
    /// </summary>
    [When("closeType", typeof(NoticeWindow.CloseType), false, new int[] { 0 })] 
    public float closeTime;
    public string imageStr = string.Empty;
    public string EventStr = "EventName";

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // Any event name other than "activate" returns before the notice is created.
        if (EventNames[eventIndex] != m_activateType)
        {
            return;
        }

        // 이벤트에 입력된 string으로 이벤트 팝업을 만듬.
        AttachComponent ac = Engine.Instance.UIRoot.GetComponentInChildren<AttachComponent>();
        // The AttachComponent lookup is not null-checked, so the UI root must contain one whenever
        // this event fires.
        ac.CreateNotice(false, EventStr, null, imageStr, closeType, closeTime, -1);
    }

    protected override string[] GetEventNames()
    {
        return new string[] { m_activateType };
    }
}
