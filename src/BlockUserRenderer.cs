/*
 * One row of the block list. It holds a user's ID and name, shows the name through a localized
 * template, and forwards its button click to the callback given in SetData. It passes itself so
 * the owner can read UserID and destroy the row.
 */
using UnityEngine;
using System;
using Assets.Script.Common;
using Assets.Script.Engine;

public class BlockUserRenderer : MonoBehaviour
{
    public UILabel m_nameLabel;
    public UILabel m_buttonLabel;
    public UIButton m_button;

    long m_userID;
    string m_userName;
    Action<BlockUserRenderer> OnClickReleaseUserButtonDelegate = null;

    public long UserID
    {
        get
        {
            return m_userID;
        }
    }

    public string UserName
    {
        get
        {
            return m_userName;
        }
    }

	void Start() 
    {
        m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BlockUserRelease);
    }

    public void SetData(long userId, string somename, Action<BlockUserRenderer> OnClickReleaseUserButton )
    {
        m_userID = userId;
        m_userName = somename;
        // The name is passed as an argument to the ChatManageBlockLabel string lookup rather than
        // shown as is.
        m_nameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatManageBlockLabel, somename);
        OnClickReleaseUserButtonDelegate = OnClickReleaseUserButton;
	}

    public void OnButtonClick()
    {
        // Until SetData has supplied a callback the delegate is null and clicks do nothing.
        if (OnClickReleaseUserButtonDelegate != null)
        {
            OnClickReleaseUserButtonDelegate( this );
        }
    }
}
