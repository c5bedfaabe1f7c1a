using Assets.Script.Engine;
using UnityEngine;

/// <summary>
/// Runs a trap cycle: optional delay, then an active phase of m_activateCompleteTime seconds during
/// which one damage zone is spawned at m_impactTime. With repeat on, cycles continue until a
/// deactivate event arrives.
/// </summary>
public class TrapTriggerEventReceiver : AbstractTriggerEventReceiver
{
    private enum State
    {
        DeActivated,
        ActivateDelay,
        Activated
    }

    private const string ActivateEventName = "activate";
    private const string DeActivateEventName = "deactivate";

    /// <summary>
    /// Activate 직후 부터 데미지존을 생성하기까지 타임
    /// 당연히 데미지가 없다면 생성되지 않는다.
    /// </summary>
    [Tooltip("Activate이후 데미지존을 생성하는 시간")]
    public float m_impactTime = 0f;
    /// <summary>
    /// 한번 Activate이후 끌날때 까지 트랩이 꺼지는 것을 무시하고 이후에 다음싸이클을 시작한다.
    /// </summary>
    public bool m_repeat = false;
    /// <summary>
    /// Activate이후 발동하는 용도로 사용할 데미지 존 설정
    /// </summary>
    public DamageZone m_damageZone = null;
    /// <summary>
    /// 트랩 동작이 발동할때 발생되는 영상 효과 프리팹
    /// </summary>
    public GameObject m_activateEffectPrefab = null;
    /// <summary>
    /// 트랩 동작이 종료될때 발생되는 영상 효과 프리팹
    /// </summary>
    public GameObject m_deActivateEffectPrefab = null;
    /// <summary>
    /// 트랩 동작의 전체 주기
    /// </summary>
    [Tooltip("트랩동작의 전체 주기")]
    public float m_activateCompleteTime = 2f;
    /// <summary>
    /// 반복동작시 영상이 끌난 이후 다음 사이클을 시작할때까지 딜레이
    /// 0일 경우, 이 기능을 비활성화 시킨다,
    /// </summary>
    [Tooltip("Repeat시 발동이후 다음 발동까지의 대기시간")]
    public float m_delayTime = 1f;

    /// <summary>
    /// 현재 경과시간, 경과시간은 트랩의 상태에 따라 초기화 된다.
    /// </summary>
    private float m_elapsedTime = 0f;
    /// <summary>
    /// 디액티베이트 예약이 들어왔는가 체크용도
    /// 단지 한이터베이트 동작의 경우 지연을 할 수 있으나 반복모드가 켜져있을 경우에는 
    /// 하나의 동작이 끝나고 다음 동작에 들어가기 직전에 들어오기에 예약이 필요
    /// </summary>
    private bool m_deactivateReserve = false;
    /// <summary>
    /// 현재 트랩의 상태
    /// </summary>
    private State m_state = State.DeActivated;
    /// <summary>
    /// 트랩 오브젝트의 애니메이터
    /// </summary>
    private Animator m_animator = null;

    protected override string[] GetEventNames()
    {
        return new string[]
        {
            ActivateEventName,
            DeActivateEventName
        };
    }

    protected override void AwakeImpl()
    {
        m_animator = gameObject.GetComponentInChildren<Animator>();
    }
    /// <summary>
    /// 트리거의 상태는 트랩이 활성화 유지가 된 중간에만 갱신한다.
    /// 즉 Activate 가 true인 중간에만 갱신.
    /// </summary>
    public void Update()
    {
        if (m_state == State.DeActivated)
        {
            return;
        }

        // The previous time is kept so the impact check fires on the single frame that crosses
        // m_impactTime, however large deltaTime is.
        float prevElapsedTime = m_elapsedTime;
        m_elapsedTime += Time.deltaTime;

        switch (m_state)
        {
            case State.Activated:
                UpdateForActivate(prevElapsedTime);
                break;
            case State.ActivateDelay:
                UpdateForDelay();
                break;
        }
    }
    /// <summary>
    /// 발동중인 경우 상태 업데이트
    /// </summary>
    private void UpdateForActivate(float prevElapsedTime)
    {
        // End of cycle. A reserved deactivate is honoured here, so a repeating trap always
        // finishes its current cycle before stopping.
        if (m_activateCompleteTime <= m_elapsedTime)
        {
            if (m_repeat == false || m_deactivateReserve == true)
            {
                DeActivate();
            }
            else
            {
                // Repeat mode goes through the delay state even when m_delayTime is 0;
                // UpdateForDelay then reactivates on the next frame.
                m_state = State.ActivateDelay;
            }
            // Both the timer and the reservation reset for every cycle end, whether the trap stops
            // or repeats.
            m_elapsedTime = 0f;
            m_deactivateReserve = false;

            return;
        }
        if (ReachForImpactTime(prevElapsedTime) == true)
        {
            if (m_damageZone == null)
            {
                return;
            }

            DamageZone damageZone = Object.Instantiate(m_damageZone) as DamageZone;
            TransformLinker.LinkToParent(damageZone.gameObject, gameObject);
        }
    }

    /// <summary>
    /// 충격 발생 시간에 도달했는지 체크한다.
    /// </summary>
    private bool ReachForImpactTime(float prevElapsedTime)
    {
        // True only on the crossing frame. With m_impactTime 0.5, a frame going from 0.4 to 0.6
        // spawns once; the next frame starts at 0.6 and fails the first test.
        return prevElapsedTime <= m_impactTime && m_elapsedTime > m_impactTime;
    }

    /// <summary>
    /// 딜레이 상태 업데이트
    /// </summary>
    private void UpdateForDelay()
    {
        // Activate resets the elapsed time, so the delay is measured from the end of the previous
        // cycle or from the activate event.
        if (m_delayTime <= m_elapsedTime)
        {
            Activate();
        }
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == ActivateEventName)
        {
            // An activate event while already active is ignored. One arriving during the delay
            // restarts the delay from zero.
            if (m_state != State.Activated)
            {
                TryToActivate();
            }
        }
        else if (EventNames[eventIndex] == DeActivateEventName)
        {
            TryToDeActivate();
        }
    }
    /// <summary>
    /// 트랩을 동작시킨다.
    /// </summary>
    private void Activate()
    {
        // The clamp below rewrites the serialized field, so it stays clamped for later cycles too.
        // If the two times are equal, the cycle ends before the strict crossing test can pass, so
        // no zone spawns.
        m_state = State.Activated;
        m_elapsedTime = 0f;

        if (m_animator != null)
        {
            m_animator.Play(ActivateEventName);
        }

        // 임팩트 타임이 발동완료 타임보다 같거나 앞선 경우에만 데미지존이 생성된다.
        m_impactTime = Mathf.Min(m_impactTime, m_activateCompleteTime);

        if (m_activateEffectPrefab != null)
        {
            GameObject go = GameObjectPool.Instantiate(m_activateEffectPrefab, true);
            TransformLinker.LinkToParent(go, gameObject);
        }
    }
    /// <summary>
    /// 트랩을 비동작 상태로 만든다.
    /// </summary>
    private void DeActivate()
    {
        m_elapsedTime = 0f;
        m_state = State.DeActivated;

        if (m_deActivateEffectPrefab != null)
        {
            GameObject go = GameObjectPool.Instantiate(m_deActivateEffectPrefab, true);
            TransformLinker.LinkToParent(go, gameObject);
        }
    }
    /// <summary>
    /// 발동 시도 딜레이가 설정되어 있다면 딜레이를 타고, 업다면 바로 발동
    /// </summary>
    private void TryToActivate()
    {
        // An exact-zero delay activates on the same call; any other value waits in ActivateDelay
        // first.
        if (m_delayTime == 0.0f)
        {
            Activate();
        }
        else
        {
            m_state = State.ActivateDelay;
            m_elapsedTime = 0f;
        }
    }

    /// <summary>
    /// 종료 시도 동작 발동중이면 종료, 딜레이중이면 지연
    /// </summary>
    private void TryToDeActivate()
    {
        // 동작이 중지되가는 중이여도 딜레이를 끊어버리고 강제로 종료한다.
        if (m_state == State.ActivateDelay)
        {
            DeActivate();
        }
        // 반복동작 모드에서, 이미 발동중인 경우 다음 동작 시도 직전까지 발동된 동작들을 지연한다.
        else if(m_state == State.Activated)
        {
            // This only sets a flag; UpdateForActivate stops the trap when the current cycle ends,
            // so a non-repeating trap still runs its full cycle.
            m_deactivateReserve = true;
        }
    }
}
