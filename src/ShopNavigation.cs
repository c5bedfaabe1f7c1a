/*
 * A drop-down switches between the normal, guild and black-market shops. Init fills the three
 * buttons with icons and titles, disables the guild button for players who have not joined a
 * guild, and starts with the menu closed. A click on the current button toggles the menu. A click
 * on one of the other buttons closes it and reports the chosen type through OnSelectButton. Each
 * click plays the open or close animation, and clicks are ignored until it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

public class ShopNavigation : MonoBehaviour
{
    [SerializeField]
    [Header("현재 버튼")]
    UIButton m_currentButton;
    [SerializeField]
    UILabel m_currentButtonLabel;

    [SerializeField]
    [Header("버튼 목록")]
    UIButton[] m_buttons;
    [SerializeField]
    UILabel[] m_buttonLabels;

    // 활성화 필요한 오브젝트들
    [SerializeField]
    GameObject m_buttonContainer;
    [SerializeField]
    GameObject m_decoContainer;
    [SerializeField]
    Animator m_animator;
    [SerializeField]
    UITweener m_tweenAlpha;
    [SerializeField]
    GameObject m_modal;

    private ShopType m_currentType;
    public Action<ShopType> OnSelectButton { get; set; }

    /// <summary>
    /// m_buttons and m_buttonLabels are read in this order, so index 2 of each belongs to the black
    /// market. Init needs at least three entries in both arrays.
    /// </summary>
    ShopType[] m_types = new ShopType[] { ShopType.Normal, ShopType.Guild, ShopType.BlackMarket };

    private bool m_openMenu;
    /// <summary>
    /// True while OnAnimateMenu runs, and used to reject clicks during that time.
    /// </summary>
    private bool m_isAnimate;

    public void Init(ShopType shopType)
    {
        m_currentType = shopType;
        for (int i = 0; i < m_types.Length; ++i)
        {
            SetButtonImage(m_buttons[i], m_types[i]);
            SetButtonTitle(m_buttonLabels[i], m_types[i]);

            // Both the guild button's enabled state and the guild check in OnButtonClick depend on
            // HasJoinedGuild.
            if (m_types[i] == ShopType.Guild && Engine.Instance.GuildManager.HasJoinedGuild() == false)
            {
                m_buttons[i].isEnabled = false;
            }
            else
            {
                m_buttons[i].isEnabled = true;
            }
        }

        m_currentButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopMoveBtn);
        SetShopButtonListState(false);
        m_modal.SetActive(false);
    }

    public void OnButtonClick(GameObject button)
    {
        if (m_isAnimate)
            return;

        if (m_currentButton.gameObject == button)
        {
            m_openMenu = !m_openMenu;
        }
        else
        {
            m_openMenu = false;

            for (int i = 0; i < m_buttons.Length; ++i)
            {
                if (m_buttons[i].gameObject == button)
                {
                    // A blocked guild click selects nothing, but the menu still closes and plays
                    // its animation.
                    if (m_types[i] == ShopType.Guild && Engine.Instance.GuildManager.HasJoinedGuild() == false)
                        break;

                    m_currentType = m_types[i];

                    if (OnSelectButton != null)
                        OnSelectButton(m_types[i]);

                    break;
                }
            }
        }

        StartCoroutine("OnAnimateMenu");
    }

    IEnumerator OnAnimateMenu()
    {
        // The buttons and the modal stay visible while the animation plays, in either direction.
        m_isAnimate = true;
        SetShopButtonListState(true);

        m_modal.SetActive(true);

        if (m_openMenu)
        {
            m_animator.Play("ShopNaviAnimation");
            m_tweenAlpha.PlayForward();
        }
        else
        {
            m_animator.Play("ShopNaviAnimation_Back");
            m_tweenAlpha.PlayReverse();

        }
        // Waits for the length of the state currently playing on animator layer 0.
        yield return new WaitForSeconds(m_animator.GetCurrentAnimatorStateInfo(0).length);

        m_isAnimate = false;
        // Once the animation ends, the buttons and the modal are shown only if the menu is open.
        SetShopButtonListState(m_openMenu);
        m_modal.SetActive(m_openMenu);
    }

    void SetButtonImage(UIButton button, ShopType type)
    {
        string button_name = string.Empty;

        if (type == ShopType.Normal)
            button_name = "ShopIcon";

        else if (type == ShopType.Guild)
            button_name = "GuildShopIcon";

        else if (type == ShopType.BlackMarket)
            button_name = "townicon_ExplorationShop";

        button.normalSprite = button_name;
    }

    void SetButtonTitle(UILabel label, ShopType type)
    {
        string button_title = string.Empty;

        if (type == ShopType.Normal)
            button_title = UIStringDatas.GetStringData(UIStringDatas.StringData.Shop);
        else if (type == ShopType.Guild)
            button_title = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildShopTitleStr);
        else if (type == ShopType.BlackMarket)
            button_title = UIStringDatas.GetStringData(UIStringDatas.StringData.BlackMarketShopTitleStr);

        label.text = button_title;
    }

    private void SetShopButtonListState(bool state)
    {
        for (int i = 0; i < m_buttons.Length; ++i)
        {
            m_buttons[i].gameObject.SetActive(state);

            // When this table value is 0, the third button, the black market, is shown with its
            // component disabled and its Sprite_Black, TitleLabel and Sprite children hidden. This
            // is applied again on every call.
            if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Shop_ExplorationButton).Value == 0 && i == 2)
            {
                m_buttons[i].enabled = false;
                m_buttons[i].transform.FindChild("Sprite_Black").gameObject.SetActive(false);
                m_buttons[i].transform.FindChild("TitleLabel").gameObject.SetActive(false);
                m_buttons[i].transform.FindChild("Sprite").gameObject.SetActive(false);
            }
        }
    }
}
