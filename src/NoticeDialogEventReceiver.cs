/*
 * Shows a dialog-table message through one of several UI channels, chosen by m_noticeDialogType,
 * when "Create Notice" fires. "Kill Notice" closes Type1 notices, and "Next Dialog" steps to the
 * next dialog ID. The three events share m_index, so a level script advances with event 2 before
 * creating the following notice with event 0. For Type3 the storytelling dialog receives
 * m_eventReceiveSockets, which are also published through EventReceiverSocketArrays so tooling can
 * list and clean them.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;
using Engine = Assets.Script.Engine;

public class NoticeDialogEventReceiver : AbstractTriggerEventReceiver, IEventReceiverContainer
{
    /// <summary>
    /// Dialog-table IDs shown in order; m_index selects the current one.
    /// </summary>
    public int[] m_dialogTableID;

    /// <summary>
    /// Display duration handed to the Type1 notice and the Type3 dialog.
    /// </summary>
    public float m_time = 0.5f;
    public float m_type3Delay;

    /// <summary>
    /// Icon URL arrays chosen by player class ID: URL1 for class 0 through URL6 for class 5.
    /// </summary>
    public string[] m_imageNoticeIconURL1;
    public string[] m_imageNoticeIconURL2;
    public string[] m_imageNoticeIconURL3;
    public string[] m_imageNoticeIconURL4;
    public string[] m_imageNoticeIconURL5;
    public string[] m_imageNoticeIconURL6;

    /// <summary>
    /// Holds the last chosen icon array and persists between calls. A class ID outside 0 to 5
    /// therefore reuses the previous choice, or null if no choice has been made.
    /// </summary>
    private string[] m_slectImageNotceIconURL;

    public NoticeDialogType m_noticeDialogType;

    [When("m_noticeDialogType", (int)NoticeDialogType.Type3)]
    public float m_buttonActivateTime;

    [When("m_noticeDialogType", (int)NoticeDialogType.Type3)]
    public EventReceiveSocket[] m_eventReceiveSockets = new EventReceiveSocket[0];

    [When("m_noticeDialogType", (int)NoticeDialogType.Type3)]
    public int m_infoStrDialogTableID;

    [When("m_noticeDialogType", (int)NoticeDialogType.Type5)]
    public float m_interpolationTime;

    [When("m_noticeDialogType", (int)NoticeDialogType.TeamType)]
    public bool m_isMyTeam;

    /// <summary>
    /// Only event 2 changes it, and it is never reset. Once it reaches m_dialogTableID.Length,
    /// every later "Create Notice" returns without showing anything.
    /// </summary>
    private int m_index;

    public virtual System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
    {
        get
        {
            // A single labelled group; the label identifies the Type3 click sockets to tooling.
            yield return new System.Collections.Generic.KeyValuePair<string, EventReceiveSocket[]>("Type3 ClickEvent", m_eventReceiveSockets);
        }
    }

    public void EventReceiverSocketsCleaning()
    {
        // Replaces the array with the cleaner's result instead of editing it in place.
        m_eventReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_eventReceiveSockets);
    }

    protected override void AwakeImpl()
    {
    }

    public override void TriggerActivate(CreatureScript activator, GameObject trigger, int eventIndex)
    {
        // While the base receiver reports it is not activated, every event index is ignored.
        if (!Activated) return;

        UIContainer uiContainer = Engine.Engine.Instance.UIContainer;

        switch (eventIndex)
        {
            case 0:

                // For example, with three IDs and m_index at 3 after three "Next Dialog" events,
                // the method returns here.
                if (m_index >= m_dialogTableID.Length) return;

                string message = DialogTable.Get(m_dialogTableID[m_index]).Desc;

                switch (m_noticeDialogType)
                {
                    case NoticeDialogType.Type1:

                        switch (Engine.Engine.Instance.PCClassID)
                        {
                            case 0: m_slectImageNotceIconURL = m_imageNoticeIconURL1; break;
                            case 1: m_slectImageNotceIconURL = m_imageNoticeIconURL2; break;
                            case 2: m_slectImageNotceIconURL = m_imageNoticeIconURL3; break;
                            case 3: m_slectImageNotceIconURL = m_imageNoticeIconURL4; break;
                            case 4: m_slectImageNotceIconURL = m_imageNoticeIconURL5; break;
                            case 5: m_slectImageNotceIconURL = m_imageNoticeIconURL6; break;
                        }

                        // A null selection falls back to a plain timed text notice; otherwise an
                        // image notice with the same duration is shown.
                        if (m_slectImageNotceIconURL == null)
                            uiContainer.CreateNotice(true, message, null, string.Empty, NoticeWindow.CloseType.Timer, m_time);
                        else
                            uiContainer.CreateImageNotice(true, message, m_time, m_slectImageNotceIconURL, null, NoticeWindow.CloseType.Timer);

                        break;

                    case NoticeDialogType.Type2:
                        Engine.Engine.Instance.ChatManager.OnNoticeMessage(message);
                        break;

                    case NoticeDialogType.Type3:
                        // Type3 also looks up m_infoStrDialogTableID for a second string and
                        // passes the click sockets to the dialog.
                        uiContainer.CreateStorytellingDialog(
                            message,
                            m_time,
                            m_type3Delay,
                            m_buttonActivateTime,
                            DialogTable.Get(m_infoStrDialogTableID).Desc,
                            m_eventReceiveSockets);

                        break;

                    case NoticeDialogType.Type4:
                        // Type4 ignores m_time and always closes after 1.5 seconds.
                        uiContainer.CreateIngameNotice(
                            true,
                            message,
                            null,
                            string.Empty,
                            NoticeWindow.CloseType.Timer,
                            1.5f);

                        break;

                    case NoticeDialogType.Type5:
                        // Type5 uses m_interpolationTime instead of m_time.
                        uiContainer.CombatHUDScene.ShowGetGoldNoticeLabel(message, m_interpolationTime);
                        break;

                    case NoticeDialogType.TeamType:
                        // TeamType shows the same fixed 1.5 second notice only when an activator
                        // exists and its IsMyTeam equals m_isMyTeam. With m_isMyTeam false, for
                        // example, only activators not on my team see it.
                        if (!Util.IsNull(activator))
                        {
                            if (activator.IsMyTeam == m_isMyTeam)
                            {
                                uiContainer.CreateIngameNotice(
                                    true,
                                    message,
                                    null,
                                    string.Empty,
                                    NoticeWindow.CloseType.Timer,
                                    1.5f);
                            }
                        }

                        break;
                }

                break;

            case 1:

                // Only Type1 notices are closed by this event; the other types ignore it.
                if (m_noticeDialogType == NoticeDialogType.Type1)
                    Engine.Engine.Instance.UIContainer.KillNotice();

                break;

            case 2:
                m_index++;
                break;
        }
    }

    protected override string[] GetEventNames()
    {
        // The names are positional (0 create, 1 kill, 2 next) and must stay aligned with the
        // switch in TriggerActivate.
        return new string[] { "Create Notice", "Kill Notice", "Next Dialog" };
    }
}
