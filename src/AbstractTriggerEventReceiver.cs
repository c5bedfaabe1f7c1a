/*
 * Base for Unity components that react to trigger events: on Awake it gives the object a dynamic
 * NetID when none was set, adds it to the engine's EventReceiverRepository, and only then calls
 * the subclass's AwakeImpl. Subclasses publish their event names and handle TriggerActivate with
 * an index into those names. The animation receiver plays the animation whose name sits at that
 * index, either at once or after a delay.
 */
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

public abstract class AbstractTriggerEventReceiver : NetIDScript, IEventReceiver
{
    public bool m_doOnce;  //단 한번만 발동가능.

    protected abstract void AwakeImpl();

    public abstract void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex);
    
    protected abstract string[] GetEventNames();

    void Awake()
    {
        if (NetID == NetID.Invalid)
        {
            m_netID = Assets.Script.Engine.Engine.Instance.GetDynamicNetID();
        }
        Assets.Script.Engine.Engine.Instance.EventReceiverRepository.Add(this);
        
        // Runs after registration, so the repository already holds this receiver while subclass
        // setup, such as the Animation lookup, is still pending.
        AwakeImpl();
    }
        
    public string[] EventNames
    {
        get { return GetEventNames(); }
    }
    public bool DoOnce
    {
        get { return m_doOnce; }
    }
    public bool Disabled { get; set; }
    public bool Activated
    {
        get { return gameObject.activeSelf; }
    }
    public string Name
    {
        get { return name; }
    }

    NetID IEventReceiver.NetID
    {
        get { return NetID; }
    }
}

public class AnimationPlayEventReceiver : AbstractTriggerEventReceiver
{
    // 애니메이션 이름들
    [HideInInspector]
    public string[] m_animationNames = new string[0];
    // 지연시간
    public float m_delay;
    
    // 애니메이션 컴포넌트
    Animation m_animationComponent;

    protected override void AwakeImpl()
    {
        m_animationComponent = gameObject.GetComponentInChildren<Animation>();
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (m_animationComponent == null)
            return;

        // Indexes past the end of the name list are ignored; for example, with two names,
        // eventIndex 2 does nothing.
        if (m_animationNames.Length <= eventIndex)
            return;

        if (m_delay == 0.0f)
        {
            m_animationComponent.Play(m_animationNames[eventIndex]);
            return;
        }

        StartCoroutine(WaitAndPlayAnimation(eventIndex));
    }

    System.Collections.IEnumerator WaitAndPlayAnimation(int eventIndex)
    {
        yield return new WaitForSeconds(m_delay);
        
        m_animationComponent.Play(m_animationNames[eventIndex]);
    }


    protected override string[] GetEventNames()
    {
        return m_animationNames;
    }
}
