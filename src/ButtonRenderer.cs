/*
 * Shows a title label and, on click, passes the index given in setData to the stored callback, so
 * one handler can serve many buttons.
 */
using UnityEngine;
using System;

public class ButtonRenderer : MonoBehaviour
{
    #region Control
    public UILabel _titleLabel;

    public Action<int> _buttonClickAction;

    private int _rendererIndex;
    #endregion

    public void setData(ButtonRendererData _data, Action<int> _event)
    {
        _rendererIndex = _data._buttonIndex;
        _titleLabel.text = _data._titleLabel;
        _buttonClickAction = _event;    
    }

    public void Dispose()
    {
        GameObject.Destroy(gameObject);
    }

    //Event
    void onButtonClick()
    {
        _buttonClickAction(_rendererIndex);
    }

}
