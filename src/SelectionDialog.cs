/*
 * Builds a menu of community actions from an E_COMMUNITYMENU array and closes after any click.
 * SetDataInternal uses defaultButton for the first entry and clones it for each later one. It
 * disables clones whose value is covered by the block mask, then lays out the container.
 * OnButtonClick maps the clicked object back to its index and fires the per-button Action or the
 * shared Action<int> with the menu value. Each SetData overload sets only one of the two handlers.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;

public class SelectionDialog : global::DialogComponent
{
    public UILabel titleLabel;
    public UIButton closeButton;
    public UIWidget buttonsContainer;

    public UIButton defaultButton;

    private UIButton[] buttons;
    private Action[] onClickIndependentlyDelegate = null;
    private Action<int> onClickCommonDelegate = null;
    private E_COMMUNITYMENU[] m_ButtonArgumentList;

    /// <summary>
    /// Shared-handler form: the callback receives the clicked entry's menu value cast to int.
    /// </summary>
    public void SetData(string title, E_COMMUNITYMENU[] argument, int blockArgument, Action<int> onClickCommon_)
    {
        titleLabel.text = title ?? string.Empty;
        SetDataInternal(argument, blockArgument, onClickCommon_);
    }

    /// <summary>
    /// Per-button form: onClickIndependently_ is indexed by button position, so it needs at least
    /// as many entries as argument. Single entries may be null.
    /// </summary>
    public void SetData(string title, E_COMMUNITYMENU[] argument, int blockArgument, Action[] onClickIndependently_)
    {
        titleLabel.text = title ?? string.Empty;
        SetDataInternal(argument, blockArgument, null, onClickIndependently_);
    }

    private void SetDataInternal(E_COMMUNITYMENU[] argument, int blockArgument, Action<int> onClickCommon = null, Action[] onClickIndependently = null)
    {
        // argument must hold at least one entry, or the write to buttons[0] throws.
        this.buttons = new UIButton[argument.Length];

        buttons[0] = defaultButton;
        defaultButton.GetComponentInChildren<UILabel>().text = GetMenuString(argument[0]);

        m_ButtonArgumentList = argument;

        for (int i = 1; i < argument.Length; ++i)
        {
            var button = NGUITools.AddChild(buttonsContainer.gameObject, defaultButton.gameObject).GetComponent<UIButton>();
            buttonsContainer.GetComponent<UIGrid>().AddChild(button.transform);
            button.GetComponentInChildren<UILabel>().text = GetMenuString(argument[i]);

            // A clone is disabled when every bit of its value is set in blockArgument. For
            // example, value 4 with mask 6 gives 4 and is disabled, while mask 2 gives 0 and stays
            // enabled. The default button at index 0 is never checked.
            if ((argument[i] & (E_COMMUNITYMENU)blockArgument) == argument[i])
            {
                button.isEnabled = false;
            }

            buttons[i] = button;
        }

        this.Reposition();

        this.onClickCommonDelegate = onClickCommon;
        this.onClickIndependentlyDelegate = onClickIndependently;
    }

    public string GetMenuString(E_COMMUNITYMENU eMenu)
    {
        // Values without a case get an empty label.
        string strValue = string.Empty;

        if (eMenu == E_COMMUNITYMENU.VisitCampFire)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.VisitCampFire);
        }
        else if (eMenu == E_COMMUNITYMENU.ShowInformation)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.ShowInformation);
        }
        else if (eMenu == E_COMMUNITYMENU.InviteFriend)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.RequestFriend);
        }
        else if (eMenu == E_COMMUNITYMENU.WaitAnswerFriend)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.AlreadyInviteFriend);
        }
        else if (eMenu == E_COMMUNITYMENU.FriendlyMatch)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendlyMatching);
        }
        else if (eMenu == E_COMMUNITYMENU.SendWhisper)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.SendWhisper);
        }
        else if (eMenu == E_COMMUNITYMENU.BlockUser)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserBlock);
        }
        else if (eMenu == E_COMMUNITYMENU.UnBlockUser)
        {
            strValue = UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserDoRelease);
        }

        return strValue;
    }

    public void OnButtonClick(GameObject target)
    {
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (buttons[i].gameObject == target)
            {
                if (onClickIndependentlyDelegate != null && onClickIndependentlyDelegate[i] != null)
                    onClickIndependentlyDelegate[i]();
                if (onClickCommonDelegate != null)
                    onClickCommonDelegate(((int)m_ButtonArgumentList[i]));
            }
        }

        // The dialog fades out on every click, even when no button matches target.
        fadeOutEffect(0.0f);
    }

    /// <summary>
    /// ContextMenu lets this layout step be run from the component's context menu in the Unity
    /// editor's inspector.
    /// </summary>
    [ContextMenu("Execute")]
    void Reposition()
    {
        if (null == buttonsContainer)
            return;

        buttonsContainer.GetComponent<UIGrid>().Reposition();

        var bounds = NGUIMath.CalculateRelativeWidgetBounds(buttonsContainer.transform);
        // The container is resized to the bounds of its laid-out children, truncated to whole
        // units.
        buttonsContainer.SetDimensions((int)bounds.size.x, (int)bounds.size.y);
    }
}
