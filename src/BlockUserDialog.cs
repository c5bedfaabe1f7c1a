/*
 * Lists the locally stored blocked users and lets the player unblock them one by one. Start sets
 * the labels and builds one renderer per stored user whose name passes the validity check. Each
 * renderer calls back into OnClickReleaseUserButton, which asks the block action to unblock,
 * destroys that row and re-lays out the grid. Closing through OnButtonClick saves the block list
 * first.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class BlockUserDialog : DialogComponent
{
    public UILabel m_titleLabel;
    public UIButton m_closeButton;
    public UIPanel m_scrollPanel;
    public UIGrid m_scrollGrid;
    public UILabel m_emptyListMessageLabel;
    public BlockUserRenderer m_rendererPrefab;

    protected override void Start()
    {
        base.Start();

        m_emptyListMessageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserEmptyMsg);
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserWindowTitle);
        Initialize();
    }

    void Initialize()
    {
        BlockUsers.UserInfo[] userInfos = BlockUsers.GetBlockUsers();

        for( int i = 0; i < userInfos.Length; ++i )
        {
            CreateRenderer(userInfos[i].userId, userInfos[i].userName);
        }
    }

    public void Invalidate()
    {
        m_scrollGrid.repositionNow = true;
        m_scrollPanel.Refresh();
    }

    void CreateRenderer(long userId, string userName)
    {
        // Users whose stored name fails the check get no row, so they cannot be released from this
        // list.
        if( BlockUsers.IsValidName(userName) == false )
        {
            return;
        }

        BlockUserRenderer renderer = NGUITools.AddChild(m_scrollGrid.gameObject, m_rendererPrefab.gameObject).GetComponent<BlockUserRenderer>();
        renderer.SetData(userId, userName, OnClickReleaseUserButton);
    }

    void OnClickReleaseUserButton(BlockUserRenderer renderer)
    {
        UIPanel panel = GetComponent<UIPanel>();
        BlockUserAction action = Engine.Instance.ContentsLogicManager.Get<BlockUserAction>();
        // The second argument is this panel's depth plus 50, for example 10 becomes 60, or 0 when
        // this object has no UIPanel.
        action.UnBlockUser(renderer.UserID, panel != null ? panel.depth + 50 : 0);

        GameObject.Destroy(renderer.gameObject);

        // Forces the grid to reposition and the panel to refresh, so the remaining rows close the
        // gap left by the destroyed one.
        Invalidate();
    }

    public void OnButtonClick()
    {
        BlockUsers.SaveData();
        fadeOutEffect(0f);
    }
}
