// Stands in for NGUI's UIEventTrigger: runs its lists on the touch events its object receives.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only press, release and click run lists here; NGUI's UIEventTrigger also handles hover, select
/// and drag events.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        Run(pressed ? onPress : onRelease);
    }

    void OnClick()
    {
        Run(onClick);
    }

    void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }
}
