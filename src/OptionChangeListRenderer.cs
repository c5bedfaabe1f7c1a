/*
 * Draws one option row of the change dialog and reports whether it is the row to change. SetData
 * stores the row's state and callback, fills the labels and sets the lock mark and toggle, while
 * IsSelected combines the toggle value with the Selected state.
 */
using System;
using Assets.Script.Engine.Option;
using UnityEngine;

public class OptionChangeListRenderer : MonoBehaviour
{
    public UIToggle rendererToggle;
    public UILabel optionDescLabel;
    public UILabel optionValueLabel;

    public GameObject lockGameObject;
    public GameObject checkMarkGameObject;
    public GameObject effecPosition;
    public GameObject changeEffect;

    /// <summary>
    /// A Selected row counts as chosen even though its toggle is disabled, while an Open row counts
    /// only while its toggle is on.
    /// </summary>
    public bool IsSelected {
        get {return rendererToggle.value || m_currentState == state.Selected;}
    }

    private Action m_onValueChange;

    public enum state
    {
        Lock,
        Open,
        Selected
    }

    private state m_currentState;

    public void SetData(state rendererState, OptionValue optionValue, Action onValueChange)
    {
        m_currentState = rendererState;
        m_onValueChange = onValueChange;
        optionDescLabel.text  = optionValue.GetDesc();
        optionValueLabel.text = optionValue.GetValue();
        SetRendererToggleState();
    }

    private void SetRendererToggleState()
    {
        switch (m_currentState)
        {
            case state.Lock:
                lockGameObject.SetActive(true);
                checkMarkGameObject.SetActive(false);
                rendererToggle.enabled = false;
                break;
            case state.Open:
                lockGameObject.SetActive(false);
                checkMarkGameObject.SetActive(true);
                rendererToggle.enabled = true;
                // Open rows start unchecked each time data is set, so a reused row does not keep
                // an earlier pick.
                rendererToggle.value = false;
                break;
            case state.Selected:
                lockGameObject.SetActive(false);
                checkMarkGameObject.SetActive(true);
                rendererToggle.enabled = false;
                break;
        }
    }

    /// <summary>
    /// Runs the callback given to the latest SetData, and does nothing before SetData has been
    /// called.
    /// </summary>
    public void OnValueChange()
    {
        if (m_onValueChange != null)
        {
            m_onValueChange.Invoke();
        }
    }

    public void CreateChangeEffect()
    {
        if (changeEffect == null)
        {
            return;
        }

        // Adds a copy of the effect prefab under effecPosition, stretched to 1.5 times its width.
        // Its depth is set one above the highest widget depth there, so it draws on top.
        GameObject effectObj = NGUITools.AddChild(effecPosition, changeEffect);
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localScale = new Vector3(1.5f, 1f, 1f);
        UIParticleSystem experienceParticle =
            effectObj.GetComponent<UIParticleSystem>();
        experienceParticle.depth = NGUITools.CalculateNextDepth(effecPosition);
    }
}
