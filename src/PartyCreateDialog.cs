/*
 * Declares only serialized references for a dialog: a dropdown menu, a text input, exit, confirm
 * and info buttons, arrays of option toggles, check sprites and labels, and several title and
 * option labels. It adds no methods, so all behavior comes from DialogComponent.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class PartyCreateDialog : DialogComponent
{
	[SerializeField] DropDownMenu m_defaultNameMenu;

	[SerializeField] UIInput m_inputLabel;
	[SerializeField] UIButton m_ExitButton;
	[SerializeField] UIButton m_ConfirmButton;
    [SerializeField] UIButton m_InfoButton;

    [SerializeField] UIButton[] m_OptionToggles;
    [SerializeField] UISprite[] m_partyCheck;

    [SerializeField] UILabel[] m_partyLabelColors;
    [SerializeField] UILabel m_titleLabel;
    [SerializeField] UILabel m_subtitleLabel;
    [SerializeField] UILabel m_subtitle2Label;
    [SerializeField] UILabel m_SelectLabel;

    [SerializeField] UILabel m_optionLabel1;
    [SerializeField] UILabel m_optionLabel2;
    [SerializeField] UILabel m_optionLabel3;
}
