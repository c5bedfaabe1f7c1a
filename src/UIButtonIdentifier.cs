/*
 * Tags UI controls with integer identifiers so input can be limited to chosen controls and others
 * can be hidden. Each UIButtonIdentifier registers itself with the static manager on Start and
 * unregisters on OnDestroy, with -1 meaning untracked. SetActivate stores the allowed identifiers
 * and, for every registered control, can back up and override its enabled state and attaches an
 * OnEvent delegate that reports the identifier to Engine.Instance.TutorialChecker. ResetActivate
 * restores those backups and detaches the delegates. SetHide and ResetHide deactivate and
 * reactivate controls by identifier, and Add applies the current rules to controls that register
 * later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Script.Engine;
public static class UIButtonIdentifierManager
{
    /// <summary>
    /// Registered controls, grouped by identifier. An identifier's entry is removed when its last
    /// control unregisters.
    /// </summary>
    static readonly Dictionary<int, List<UIButtonIdentifier>> m_buttons =
        new Dictionary<int, List<UIButtonIdentifier>>();

    /// <summary>
    /// The set answers enable checks, while m_activateIdentifiersArray keeps the caller's order for
    /// TryGetFirstButtonPos.
    /// </summary>
    static HashSet<int> m_activateIdentifiers;
    static HashSet<int> m_hideIdentifiers;
    static int[] m_activateIdentifiersArray;
    /// <summary>
    /// When true, Apply also backs up and overrides each control's enabled state; when false it
    /// only attaches the event delegate.
    /// </summary>
    static bool m_activateButtonOnly;

    public static bool Exists
    {
        get
        {
            // True only while a non-empty allowed set is in force and that set does not contain
            // -1.
            return m_activateIdentifiers != null && m_activateIdentifiers.Count > 0 && !m_activateIdentifiers.Contains(-1);
        }
    }

    public static bool Add(UIButtonIdentifier button)
    {
        // -1 marks an untracked control, and registering the same instance twice is rejected.
        if (button.m_identifier == -1) return false;

        List<UIButtonIdentifier> buttons;
        if (!m_buttons.TryGetValue(button.m_identifier, out buttons))
        {
            buttons = new List<UIButtonIdentifier>();
            m_buttons.Add(button.m_identifier, buttons);
        }

        if (buttons.Contains(button)) return false;

        buttons.Add(button);

        // Rules already in force are applied at once, so a control created after SetActivate or
        // SetHide behaves like the controls registered before it.
        if (m_activateIdentifiers != null)
            Apply(button);

        if (m_hideIdentifiers != null)
            ApplyHide(button);

        return true;
    }

    private static void Apply(UIButtonIdentifier button)
    {
        // The backup is taken before the state is overwritten. BackupEnable keeps only the first
        // backup, so repeated Apply calls keep the original state.
        if (m_activateButtonOnly)
            button.BackupEnable();

        var enable = IsEnableButton(button.m_identifier);
        if (m_activateButtonOnly)
            button.OwnerIsEnable = enable;

        // Only allowed controls get the OnEvent delegate.
        if (enable)
            button.AddButtonEvent();
    }

    private static bool IsEnableButton(int identifier)
    {
        // Negative identifiers, and an absent or empty allowed set, allow everything. For example,
        // with the set {3, 7}, identifier 7 is allowed and 5 is not.
        if (identifier < 0)
            return true;

        if (m_activateIdentifiers == null || m_activateIdentifiers.Count == 0)
            return true;

        return m_activateIdentifiers.Contains(identifier);
    }

    public static bool Remove(UIButtonIdentifier button)
    {
        if (button.m_identifier == -1) return false;

        List<UIButtonIdentifier> buttons;
        if (!m_buttons.TryGetValue(button.m_identifier, out buttons)) return false;

        // RemoveButtonEvent runs only for a control that was actually registered.
        if (!buttons.Remove(button)) return false;

        if (buttons.Count == 0)
            m_buttons.Remove(button.m_identifier);
        button.RemoveButtonEvent();

        return true;
    }

    public static void ClearAll()
    {
        // Only the manager's own data is cleared. Control states and attached delegates are left
        // as they are.
        m_buttons.Clear();

        m_activateIdentifiersArray = null;
        m_activateIdentifiers = null;
        m_hideIdentifiers = null;
    }

    /// <summary>
    /// World position of the first registered button of the first gated identifier, in the order
    /// SetActivate was given; false when gating is off or none of those buttons is registered.
    /// </summary>
    public static bool TryGetFirstButtonPos(out Vector2 position)
    {
        position = Vector2.zero;
        if (m_activateIdentifiersArray == null)
        {
            return false;
        }

        foreach (int identifier in m_activateIdentifiersArray)
        {
            List<UIButtonIdentifier> buttons;
            if (!m_buttons.TryGetValue(identifier, out buttons) || buttons.Count == 0)
            {
                continue;
            }

            position = buttons[0].transform.position;
            return true;
        }

        return false;
    }

    public static void SetActivate(int[] activateIdentifiersArray, HashSet<int> activateIdentifiers, bool activateButtonOnly)
    {
        // The array and set are stored by reference, so later changes the caller makes to them
        // change the rules.
        m_activateIdentifiersArray = activateIdentifiersArray;
        m_activateIdentifiers = activateIdentifiers;
        m_activateButtonOnly = activateButtonOnly;

        foreach (var buttons in m_buttons.Values)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                Apply(buttons[i]);
            }
        }
    }

    public static void ResetActivate()
    {
        foreach (var buttons in m_buttons.Values)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                // States are restored only if the last SetActivate asked for overrides.
                if (m_activateButtonOnly)
                    buttons[i].RestoreEnable();

                buttons[i].RemoveButtonEvent();
            }
        }

        // m_activateIdentifiersArray is left as is, so TryGetFirstButtonPos still uses the last
        // given order.
        m_activateIdentifiers = null;
    }

    public static void SetHide(HashSet<int> hideButtonIdentifiers)
    {
        m_hideIdentifiers = hideButtonIdentifiers;

        foreach (var buttons in m_buttons.Values)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                ApplyHide(buttons[i]);
            }
        }
    }

    private static void ApplyHide(UIButtonIdentifier button)
    {
        // Controls not in the set are set active, so calling SetHide with a new set also reveals
        // controls hidden by the previous set.
        var hide = m_hideIdentifiers != null && m_hideIdentifiers.Contains(button.m_identifier);
        button.gameObject.SetActive(!hide);
    }

    public static void ResetHide()
    {
        foreach (var buttons in m_buttons.Values)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                // Null entries, such as destroyed controls, are skipped.
                if (buttons[i] != null)
                    buttons[i].gameObject.SetActive(true);
            }
        }

        m_hideIdentifiers = null;
    }
}

public class UIButtonIdentifier : MonoBehaviour
{
    public int m_identifier;
    UIButton m_button;
    UIToggle m_toggle;
    UIScrollView m_scrollview;
    UIEventTrigger m_eventTrigger;
    /// <summary>
    /// Enabled state saved before an override. Null means no backup is held.
    /// </summary>
    bool? m_backupEnable;
    EventDelegate m_delgate;
    /// <summary>
    /// Collider center read once in Start and used by ColliderCenter as an offset.
    /// </summary>
    Vector2 m_colliderCenter;

    /// <summary>
    /// Components are looked up before registering, because Add may immediately call Apply, which
    /// uses them.
    /// </summary>
    void Start()
    {
        m_button = GetComponent<UIButton>();
        m_toggle = GetComponent<UIToggle>();
        m_scrollview = GetComponent<UIScrollView>();
        m_eventTrigger = GetComponent<UIEventTrigger>();

        if (m_identifier != -1)
            UIButtonIdentifierManager.Add(this);

        InitColliderCenter();
    }

    /// <summary>
    /// Takes the center of the first box, sphere or capsule collider found on the button. Without a
    /// button the offset is zero, and with a button but none of these colliders it keeps its
    /// default of zero.
    /// </summary>
    private void InitColliderCenter()
    {
        if (m_button == null)
        {
            m_colliderCenter = Vector2.zero;
            return;
        }

        BoxCollider box = null;
        SphereCollider sphere = null;
        CapsuleCollider circle = null;
        box = m_button.GetComponent<BoxCollider>();

        if(box == null)
            sphere = m_button.GetComponent<SphereCollider>();

        if (sphere == null)
            circle = m_button.GetComponent<CapsuleCollider>();


        if (box != null)
        {
            m_colliderCenter = (Vector2)box.center;
        }
        else if (sphere != null)
        {
            m_colliderCenter = (Vector2)sphere.center;
        }
        else if (circle != null)
        {
            m_colliderCenter = (Vector2)circle.center;
        }
    }

    void OnDestroy()
    {
        if (m_identifier != -1)
            UIButtonIdentifierManager.Remove(this);
    }

    public void OnEvent()
    {
        if(m_identifier == -1)
            return;

        Engine.Instance.TutorialChecker.OnEvent(m_identifier);
    }

    /// <summary>
    /// A control counts only if it has a button, toggle or scroll view; an event trigger alone does
    /// not count.
    /// </summary>
    bool OwnerExist
    {
        get
        {
            return m_button != null || m_toggle != null || m_scrollview != null;
        }
    }

    /// <summary>
    /// This is the list that receives the OnEvent delegate. An event trigger's press list takes
    /// priority over a button's click list and a toggle's change list; a scroll view has none.
    /// </summary>
    private List<EventDelegate> OwnerEvents
    {
        get
        {
            if(m_eventTrigger != null)
            {
                return m_eventTrigger.onPress;
            }
            else if (m_button != null)
            {
                return m_button.onClick;
            }
            else if (m_toggle != null)
            {
                return m_toggle.onChange;
            }

            return null;
        }
    }

    public bool OwnerIsEnable
    {
        get
        {
            if (!OwnerExist)
                return false;

            // Checks in the order button, toggle, scroll view. For a button, the getter reads
            // isEnabled, while the setter also sets the component's enabled flag.
            if (m_button != null)
            {
                return m_button.isEnabled;
            }
            else if (m_toggle != null)
            {
                return m_toggle.enabled;
            }
            else
            {
                return m_scrollview.enabled;
            }
        }
        set
        {
            if (!OwnerExist)
                return;

            if (m_button != null)
            {
                m_button.isEnabled = value;
                m_button.enabled = value;
            }
            else if (m_toggle != null)
            {
                m_toggle.enabled = value;
            }
            else if (m_scrollview != null)
            {
                m_scrollview.enabled = value;
            }
        }
    }

    public Vector2 ColliderCenter
    {
        get
        {            
            // Divides the world position by the root's scale, then adds the collider offset. For
            // example, position (2, 1) under a root scaled 0.5 gives (4, 2) before the offset is
            // added.
            Vector3 rootLocalScale = transform.root.transform.localScale;
            Vector2 revisionValue = (Vector2)transform.position;
            revisionValue.x /= rootLocalScale.x; 
            revisionValue.y /= rootLocalScale.y;

            revisionValue.x += m_colliderCenter.x;
            revisionValue.y += m_colliderCenter.y;

            return revisionValue;
        }

    }

    public void BackupEnable()
    {
        // Only the first backup is kept until RestoreEnable clears it.
        if (m_backupEnable != null)
            return;

        m_backupEnable = OwnerIsEnable;
    }

    /// <summary>
    /// Updates the saved state only while a backup is held, so a later RestoreEnable applies the
    /// new value.
    /// </summary>
    public void BackupStateChange(bool state)
    {
        if(m_backupEnable != null)
        {
            m_backupEnable = state;
        }
    }

    public bool StateIsBackup()
    {
        return m_backupEnable != null;
    }

    public void RestoreEnable()
    {
        if (m_backupEnable == null)
            return;

        OwnerIsEnable = m_backupEnable.Value;
        m_backupEnable = null;

        // After the restore, the button component's enabled flag is forced on even when the saved
        // state was false; only isEnabled keeps the saved value.
        if (m_button != null)
            m_button.enabled = true;
    }

    public void AddButtonEvent()
    {
        // At most one delegate is attached, and m_delgate records the delegate that
        // RemoveButtonEvent must detach.
        if (m_delgate != null)
            return;

        m_delgate = new EventDelegate(OnEvent);
        if (OwnerExist && OwnerEvents != null)
            OwnerEvents.Add(m_delgate);
    }

    public void RemoveButtonEvent()
    {
        if (m_delgate == null)
            return;

        if (OwnerExist && OwnerEvents != null)
            OwnerEvents.Remove(m_delgate);

        // m_delgate is cleared even when there is no owner list to remove it from.
        m_delgate = null;
    }

    /// <summary>
    /// Only the field changes; any existing registration in the manager stays under the old
    /// identifier.
    /// </summary>
    public void SetIdentifier(int identifier)
    {
        m_identifier = identifier;
    }
	    
}
