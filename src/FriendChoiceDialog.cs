/*
 * Lists the player's friends for a co-op battle. Start sets the labels and builds one
 * FriendChoiceRenderer per friend under the grid. Clicking battle start invokes OnStart, and any
 * click fades the dialog.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script;

public class FriendChoiceDialog : DialogComponent
{
    public UILabel m_titleLabel;

    public UILabel m_battleStartLabel;

    public FriendChoiceRenderer m_renderer;

    public UIPanel m_scrollViewPanel;

    public UIGrid m_grid;

    public UIButton m_closeButton;

    public UIButton m_battleStartButton;

    public Action OnStart;

    private List<FriendChoiceRenderer> m_rendererList = new List<FriendChoiceRenderer>();

    protected override void Start()
    {
        base.Start();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendChoice);
        m_battleStartLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BattleStart);
        SetData();
    }

    public void SetData()
    {
        // Each call appends renderers for the current friend list without clearing old ones; the
        // renderers are also kept in m_rendererList.
        var friends = Engine.Instance.FriendsManager.GetList(FriendListType.FriendList);
        for(int i = 0;i<friends.Length;i++)
        {
            var renderer = Instantiate(m_renderer);
            renderer.transform.parent = m_grid.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.SetData(friends[i]);
            m_rendererList.Add(renderer);
        }
    }

    public void OnClickEvent(GameObject target)
    {
        if (target == m_battleStartButton.gameObject)
        {
            if (OnStart != null)
                OnStart();

        }
        // Runs for every clicked target, including the close button, so any click ends the dialog.
        fadeOutEffect(0f);
    }
}
