/*
 * Drives one mastery button, either as a slot (SetDataSlot) or as an effect choice
 * (SetDataEffect); both go through SetData, which stores the callback and the value to report.
 * Awake saves the colors of the sprites under m_selection. OnButtonClick passes them to the
 * callback with the stored value, and SetOverSpriteColors copies such a color set back while
 * keeping each sprite's alpha. PlayAnim stops the Animation component and then plays the named
 * clip, for the select and rune effects.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;

public class SkillMasteryDialogRenderer : MonoBehaviour
{
    const string MasterySelecAnimName = "MasterySelectAnimation";
    const string MasteryRuneAnimName = "MasteryRuneAnimation";

    public UITextureLoaderFromAssetBundle m_itemTexture;
    public UISprite m_selection;
    public UILabel m_nameLabel;

    [Header("Only Slot")]
    public UISprite m_LockSprite;
    public UILabel m_requireSPLabel;
    public UITexture m_attributeTexture;
    public GameObject m_slotDisableSprite;
    public GameObject m_selectOnGO;
    public Animation m_slotAnimation;

    public AnimationClip m_SelectClip;
    public AnimationClip m_RuneClip;

    public UIButtonIdentifier m_identifier;

    private UIToggle m_toggle;
    private UIButton m_button;

    private Action<int, Color[]> m_action;
    /// <summary>
    /// Slot index or mastery ID, depending on which setter was last called. It is returned to the
    /// callback as it is.
    /// </summary>
    private int m_selectValue;

    private UISprite[] m_overUISprites;
    /// <summary>
    /// Fixed at three entries and filled in the same order as m_overUISprites.
    /// </summary>
    private Color[] m_overSpriteColors = new Color[3];

    private void Awake()
    {
        this.m_button = this.gameObject.GetComponent<UIButton>();
        this.m_toggle = this.gameObject.GetComponent<UIToggle>();

        if (this.m_selection != null)
        {
            this.m_overUISprites = this.m_selection.GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < this.m_overUISprites.Length; i++)
            {
                this.m_overSpriteColors[i] = this.m_overUISprites[i].color;
            }
        }
    }

    /// <summary>
    /// The callback and value are stored before the UIButton check, so OnButtonClick works even
    /// when the rest is skipped. An empty strName keeps the label's current text.
    /// </summary>
    public void SetData(int value, SkillMasteryTable.SkillMasteryData skillMasteryData , string strName, Action<int, Color[]> action)
    {
        this.m_action = action;
        this.m_selectValue = value;

        if (this.m_button == null)
        {
            return;
        }

        if( strName != string.Empty)
        {
            this.m_nameLabel.text = strName;
        }

        // Null data hides the icon and returns early. The name label may still have been updated.
        if(skillMasteryData == null)
        {
            this.m_itemTexture.gameObject.SetActive(false);
            return;
        }
        this.m_itemTexture.gameObject.SetActive(true);
        this.m_itemTexture.SetTextureName(skillMasteryData.InPattern_Icon);
    }

    /// <summary>
    /// Disabled wins over locked. For example, isLock and isSlotDisable both true show only the
    /// disable sprite and turn the button off. The select animation plays only when mastery data is
    /// given and the slot is not locked.
    /// </summary>
    public void SetDataSlot(int slotIndex, int requireSP, SkillMasteryTable.SkillMasteryData skillMasteryData, bool isLock, bool isSlotDisable, string strName, Action<int, Color[]> action)
    {
        SetData(slotIndex ,skillMasteryData, strName, action);

        this.m_slotDisableSprite.gameObject.SetActive(isSlotDisable);
        this.m_button.isEnabled = !isSlotDisable;
        this.m_LockSprite.gameObject.SetActive(isLock && !isSlotDisable);
        this.m_attributeTexture.gameObject.SetActive(!isLock && !isSlotDisable);

        // 요구 SP 숫자 세팅
        this.m_requireSPLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryType), requireSP);
        this.m_selectOnGO.SetActive(false);

        if (skillMasteryData != null && !isLock)
        {
            PlayAnim(MasterySelecAnimName);
        }
    }

    public Color[] GetOverSpriteColors()
    {
        return this.m_overSpriteColors;
    }

    /// <summary>
    /// Only the RGB channels are copied, so each sprite keeps its own alpha. colors must not be
    /// longer than the sprite array.
    /// </summary>
    public void SetOverSpriteColors(Color[] colors)
    {
        for (int i = 0; i < colors.Length; i++)
        {
            this.m_overUISprites[i].color= new Color(colors[i].r, colors[i].g, colors[i].b, this.m_overUISprites[i].color.a);
        }
    }

    public void SetDataEffect(int masteryID, SkillMasteryTable.SkillMasteryData skillMasteryData, string strName, Action<int, Color[]> action)
    {
        SetData(masteryID, skillMasteryData, strName, action);
    }

    public void ToggleOptionCanBe(bool canBeNone)
    {
        this.m_toggle.optionCanBeNone = canBeNone;
    }

    /// <summary>
    /// Setting the toggle on also fires the callback as if the button had been clicked. Turning it
    /// off does not.
    /// </summary>
    public void ChangeToggleState(bool value)
    {
        this.m_toggle.value = value;

        if (value)
        {
            OnButtonClick();
        }
    }

    public void OnButtonClick()
    {
        if (this.m_action != null)
        {
            this.m_action(this.m_selectValue, this.m_overSpriteColors);
        }
    }

    public void Dispose()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void SetEffectIcon(string inPatternIconName)
    {
        this.m_itemTexture.SetTextureName(inPatternIconName);
        this.m_itemTexture.gameObject.SetActive(true);
        PlayAnim(MasteryRuneAnimName);
    }

    public void SetSelectEffect(bool isSelect)
    {
        this.m_selectOnGO.SetActive(isSelect);
    }

    public void PlayAnim(string animName)
    {
        // Stop with no arguments halts every clip on the component before the named one is played.
        m_slotAnimation.Stop();
        m_slotAnimation.Play(animName);
    }

}
