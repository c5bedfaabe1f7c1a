/*
 * Shows one tutorial step when its "tutorial" event fires. It registers the step's button
 * identifiers with the tutorial checker, which calls OnButtonEvent. It marks those buttons active
 * and opens a dialog built from the inspector fields and DialogTable text. The step finishes
 * through OnButtonEvent or through the dialog's OnNextFlow/OnJumpMap callbacks. Finishing resets
 * button activation and ends the tutorial event. It then either activates the next sockets or
 * loads the combat level for JumpMapID. The next sockets are also exposed under the name
 * TutorialEvent and can be pruned with EventReceiverSocketsCleaner.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script;


public class TutorialEventReceiver : AbstractTriggerEventReceiver, IEventReceiverContainer
{
    private const string ActivateEventName = "tutorial";
    public TutorialGuideInfo.GuideType GuideStepType;
    public string NpcSprite;
    public int TitleText;
    public int DialogText;
    public bool MaskEnable;
    public Vector2 MaskCenter;
    public Vector2 MaskSize;
    public TutorialGuideInfo.AnchorType Anchor;
    public TutorialGuideInfo.MaskShapeType MaskShape;
    public TutorialGuideInfo.MaskBorderType MaskBorder;
    public TutorialGuideInfo.BubbleDirectionType BubbleDirection;
    public int RemainTime;
    public bool UseOnlyRemainTime;
    public bool Pause;
    public bool LockHalt;
    public bool SkipButtonEnabled;
    public int PointerAngle;
    public int[] ActivateButtonIdentifiers;
    public int JumpMapID = -1;  // 튜토리얼 도중에 다른맵으로 스팟이동을 하기 위한 변수
    public bool ShowPointer = true;


    public bool ActivateButtonOnly = true;    // 액티베이드된 버튼만 터치를 받을지 여부
    public EventReceiveSocket[] m_nextSocket = new EventReceiveSocket[0];

    // 각 버튼에 대한 식별자
    private readonly HashSet<int> m_activateButtonIdentifiers = new HashSet<int>();
    /// <summary>
    /// These hold the activator and trigger from the most recent activation, and OnNextFlow hands
    /// them on to each next socket.
    /// </summary>
    private CreatureScript m_activator;
    private GameObject m_trigger;

    protected override void AwakeImpl()
    {
        // The inspector array is copied into the set once, in Awake. Duplicate identifiers
        // collapse into one entry, and later edits to the array do not reach the set.
        if (ActivateButtonIdentifiers != null)
        {
            for (int i = 0; i < ActivateButtonIdentifiers.Length; ++i)
            {
                int identifier = ActivateButtonIdentifiers[i];
                m_activateButtonIdentifiers.Add(identifier);
            }
        }
    }


    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        if (EventNames[eventIndex] == ActivateEventName)
        {
            // 튜토리얼 체커에 튜토리얼이 시작됐음을 알림
            Engine.Instance.TutorialChecker.StartTutorialEvent(m_activateButtonIdentifiers, OnButtonEvent);

            // These are stored because the step finishes later, from a callback that has no access
            // to the activation arguments.
            m_activator = activator;
            m_trigger = trigger;

            // Both the raw array and the deduplicated set are passed. ResetActivate in End undoes
            // this activation.
            UIButtonIdentifierManager.SetActivate(ActivateButtonIdentifiers, m_activateButtonIdentifiers, ActivateButtonOnly);
            // Title and body text are looked up in DialogTable by their int IDs. OnNextFlow and
            // OnJumpMap go to the dialog as callbacks, so the dialog can finish the step either
            // way.
            Engine.Instance.UIContainer.CreateTutorialDialog(GuideStepType, NpcSprite, DialogTable.Get(TitleText).Desc, DialogTable.Get(DialogText).Desc,
                                                             MaskEnable, MaskCenter, MaskSize, Anchor, MaskShape, MaskBorder, BubbleDirection, RemainTime, UseOnlyRemainTime,
                                                             Pause, SkipButtonEnabled, ShowPointer, PointerAngle, LockHalt,
                                                             OnNextFlow, OnJumpMap, null);
        }
    }

    /// <summary>
    /// Both completion paths share this method. It runs before the next sockets are activated, so
    /// whatever they start afterwards is not reset by it.
    /// </summary>
    private void End()
    {
        UIButtonIdentifierManager.ResetActivate();

        // 가이드가 종료될 때 튜토리얼 체커에 튜토리얼 종료를 알림.
        Engine.Instance.TutorialChecker.EndTutorialEvent();
    }

    public void OnButtonEvent()
    {
        // This is the checker's callback. A valid JumpMapID takes the jump path; otherwise the
        // flow continues to the next sockets.
        MapID mapID = new MapID(this.JumpMapID);

        // A valid jump map loads that level instead; OnNextFlow and the next sockets are skipped.
        if (mapID != MapID.Invalid)
        {
            OnJumpMap();
            return;
        }

        OnNextFlow();
    }

    private bool OnNextFlow()
    {
        // End is also called by OnJumpMap; a button event runs only one of the two.
        End();
        // The pause is cleared and the dialog is destroyed before the next sockets run.
        Engine.Instance.IsPaused = false;
        Engine.Instance.UIContainer.DestroyTutorialDialog();

        // Each next socket is activated with the stored activator and trigger, which chains this
        // step to the following ones.
        for (int i = 0; i < m_nextSocket.Length; ++i)
        {
            m_nextSocket[i].Activate(m_activator, m_trigger);
        }

        return true;
    }

    // 튜토리얼 중에 강제로 스팟전투화면으로 귀가시키는 기능, 스팟이동시 해당 전투맵을 강제로 브릿지 하기때문에 이동되는 스팟의 전투맵 번호를 넣어주세요.
    private bool OnJumpMap()
    {
        End();

        // End has already run at this point. With an invalid map, false is returned without
        // unpausing and without loading a level.
        MapID mapID = new MapID(this.JumpMapID);
        if (mapID == MapID.Invalid)
        {
            return false;
        }

        Engine.Instance.IsPaused = false;
        Engine.Instance.LoadCombatLevel(mapID, CombatTicketType.None, true);

        return true;
    }



    protected override string[] GetEventNames()
    {
        return new string[]
        {
            ActivateEventName
        };
    }

    /// <summary>
    /// This yields exactly one pair, which names the next-socket array TutorialEvent.
    /// </summary>
    public IEnumerable<KeyValuePair<string /*event name*/, EventReceiveSocket[]>> EventReceiverSocketArrays
    {
        get
        {
            yield return new KeyValuePair<string, EventReceiveSocket[]>("TutorialEvent", m_nextSocket);
        }
    }

    public void EventReceiverSocketsCleaning()
    {
        // A null array stays null; otherwise the array is replaced by the cleaner's result.
        if (m_nextSocket == null)
        {
            return;
        }

        m_nextSocket = EventReceiverSocketsCleaner.Cleaning(m_nextSocket);
    }
}
