/*
 * Shows a pop-up list of actions on another player. setData builds one button row per requested
 * menu entry, disables blocked ones, sizes the background and places the list near a screen point.
 * Clicking a row passes the creature, its class ID, the target user and the entry's value to
 * rendererClickEvent, then disposes the dialog. A click on the modal background only disposes it.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class CommunityMenuDialog : ModalComponent
{
	/// <summary>
	/// Vertical pitch of one row in UI units; rows run downward from y 0.
	/// </summary>
	private const int m_rendererHeight = 64;

	/// <summary>
	/// Fixed half-width that Reposition uses for horizontal placement.
	/// </summary>
	private int m_halfRenderersWidth = 100;

	public CommunityButtonRenderer m_menuButtonRenderer;

	public GameObject m_rendererContainer;

	public UISprite m_backGroundSprite;

	public Action<CreatureInfo, ClassID, UserID, int> rendererClickEvent;

	private int m_halfRenderersHeight;

	private CreatureInfo m_creatureInfo;

	private UserID m_targetUserID;

	private int m_classID;

	private UIContainer m_uiContainer;

	public void setData(CreatureInfo creatureInfo, UserID userID, int xPosition, int yPosition, E_COMMUNITYMENU[] arguments, int blockArgument, Action<CreatureInfo, ClassID, UserID, int> eventReceiver)
	{
		AudioController.Play("UI_Open_Button");
		m_uiContainer = Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
		m_targetUserID = userID;
		m_creatureInfo = creatureInfo;
		m_classID = creatureInfo.ClassID;
		for (int i = 0; i < arguments.Length; i++)
		{
			// Row i sits at y = -64 * i; for example, row 2 sits at -128.
			int rowY = -64 * i;
			Vector3 localPosition = new Vector3(0f, rowY);
			CommunityButtonRenderer communityButtonRenderer = UnityEngine.Object.Instantiate(m_menuButtonRenderer);
			communityButtonRenderer.name = "CommunityMenuButtonRenderer" + i.ToString("000");
			communityButtonRenderer.transform.parent = m_rendererContainer.transform;
			communityButtonRenderer.transform.localScale = Vector3.one;
			communityButtonRenderer.transform.localPosition = localPosition;
			// A row is disabled when every bit of its entry is also set in blockArgument. For
			// example, entry 4 with block 6 gives 4 & 6 = 4, so it is disabled, while entry 1
			// gives 0 and stays enabled. An entry whose value is 0 always matches.
			if (((int)arguments[i] & blockArgument) == (int)arguments[i])
			{
				communityButtonRenderer.EnabledButton(false);
			}
			string menuString = GetMenuString(arguments[i]);
			// The entry's int value, not the row number, is what buttonEvent receives back.
			communityButtonRenderer.setRendererData((int)arguments[i], menuString, buttonEvent);
			// Inside a guild agit, camp visits and friendly matches are disabled; the row callback
			// is assigned in every scene, once per row.
			if (Engine.Instance.SceneLogicType == SceneLogicType.GuildAgit)
			{
				if (arguments[i] == E_COMMUNITYMENU.VisitCampFire || arguments[i] == E_COMMUNITYMENU.FriendlyMatch)
				{
					communityButtonRenderer.EnabledButton(false);
				}
			}
			rendererClickEvent = eventReceiver;
		}
		// Mathf.RoundToInt rounds halves to even. With 5 entries, 2.5 rounds to 2, giving 64 * 3 =
		// 192; with 3 entries, 1.5 rounds to 2, giving 192 as well.
		m_halfRenderersHeight = m_rendererHeight * (Mathf.RoundToInt((float)arguments.Length * 0.5f) + 1);
		// 64 per row plus 15; for example, 5 rows give 335.
		m_backGroundSprite.height = m_rendererHeight * arguments.Length + 15;
		Reposition(xPosition, yPosition);
	}

	/// <summary>
	/// Maps each entry to its localized label; any other entry yields an empty string, and its row
	/// is still created.
	/// </summary>
	public string GetMenuString(E_COMMUNITYMENU eMenu)
	{
		if (eMenu == E_COMMUNITYMENU.VisitCampFire)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.VisitCampFire);
		}
		if (eMenu == E_COMMUNITYMENU.ShowInformation)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.ShowInformation);
		}
		if (eMenu == E_COMMUNITYMENU.InviteFriend)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.RequestFriend);
		}
		if (eMenu == E_COMMUNITYMENU.WaitAnswerFriend)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.AlreadyInviteFriend);
		}
		if (eMenu == E_COMMUNITYMENU.FriendlyMatch)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.FriendlyMatching);
		}
		if (eMenu == E_COMMUNITYMENU.SendWhisper)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.SendWhisper);
		}
		if (eMenu == E_COMMUNITYMENU.BlockUser)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserBlock);
		}
		if (eMenu == E_COMMUNITYMENU.UnBlockUser)
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserDoRelease);
		}
		return string.Empty;
	}

	/// <summary>
	/// Converts the screen point to UI coordinates and takes half the root's manual width and
	/// active height as the edges around a centred origin. If the list would cross the right edge
	/// it moves left. For example, with half-width 640 and x 500, 500 + 250 = 750 exceeds 640, so x
	/// becomes 500 - 150 = 350; otherwise it becomes x + 200. Vertically, the list rises when its
	/// bottom would fall below the screen, and the top is capped at half-height minus 47.
	/// </summary>
	private void Reposition(int xPosition, int yPosition)
	{
		Vector3 menuPosition = Vector3.zero;
		Vector3 screenToUIPosition = Engine.Instance.GetScreenToUIPosition(xPosition, yPosition);
		Debug.Log(screenToUIPosition + "," + xPosition + "," + yPosition);
		float halfWidth = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth;
		float halfHeight = Engine.Instance.UIRoot.GetComponent<UIRoot>().activeHeight;
		halfWidth *= 0.5f;
		halfHeight *= 0.5f;
		float listWidth = (float)m_halfRenderersWidth * 2.5f;
		float listHeight = (float)(m_halfRenderersHeight + 64) + 32f;
		if (screenToUIPosition.x + listWidth > halfWidth)
		{
			menuPosition.x = screenToUIPosition.x - (float)m_halfRenderersWidth * 1.5f;
		}
		else
		{
			menuPosition.x = screenToUIPosition.x + (float)m_halfRenderersWidth * 2f;
		}
		if (screenToUIPosition.y - listHeight < 0f - halfHeight)
		{
			menuPosition.y = screenToUIPosition.y + (float)m_halfRenderersHeight * 1.5f;
		}
		else
		{
			menuPosition.y = screenToUIPosition.y + 32f;
		}
		float topLimit = halfHeight - 47f;
		if (menuPosition.y > topLimit)
		{
			menuPosition.y = topLimit;
		}
		m_rendererContainer.transform.localPosition = menuPosition;
	}

	private void buttonEvent(int menuType)
	{
		// A new ClassID is built from the stored int class ID, and the dialog is disposed right
		// after the callback returns.
		rendererClickEvent(m_creatureInfo, new ClassID(m_classID), m_targetUserID, menuType);
		Dispose();
	}

	public void OnModalButtonClick()
	{
		Dispose();
	}

	protected override void DisposeImplement()
	{
		// Destroys the dialog's whole GameObject, including every instantiated row.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
