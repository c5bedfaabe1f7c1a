/*
 * Lets the player pick a sub character to pair with the main one in the tower. SetData fills one
 * button per class index and locks empty and main-character slots. It shows the main character
 * card in slot 0 and the chosen sub character in slot 1, and describes the tag buff for the pair.
 * Clicking a button calls OnSelectClass, which refreshes the card, highlight and buff. The confirm
 * button sends the last chosen class ID to the callback before fading out.
 */
using Assets.Script.Engine.Option;
using System;
using System.Text;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;
using ServerLibrary.Packets;
using Engine = Assets.Script.Engine;
using Assets.Script.Common;
using ServerLibrary.Packets;

public class ProofTowerSubClassSelectDialog : DialogComponent
{

    [SerializeField] private UILabel m_mainTitleLabel;
    [SerializeField] private UIButton m_closeButton;
    [SerializeField] private UIButton m_helpButton;
    [SerializeField] private UIButton m_confirmButton;
    [SerializeField] private UILabel m_confirmButtonLabel;

    [Header("Selected Class Information")]
    [SerializeField] private UILabel m_buffTitleLabel;
    [SerializeField] private UILabel m_buffLabel;
    [SerializeField] private UILabel m_buffValueLabel;
    [SerializeField] private GameObject m_emptySubClassContainer;
    [SerializeField] private UILabel m_emptySubClassInfoLabel;
    [SerializeField] private ProofTowerSubClassSelectCharInfo[] m_charInfos;

    [Header("Sub Class Selection")]
    [SerializeField] private UILabel m_subTitleLabel;
    [SerializeField] private ProofTowerSubClassSelectButton[] m_selectButtons;

    private Action<int> m_onSelect;
    /// <summary>
    /// Holds -1 until SetData runs. It is compared with ClassID.Invalid to decide whether a sub
    /// character is shown.
    /// </summary>
    private int m_nSelectedClass = -1;
    /// <summary>
    /// Only picks which help page the help button opens.
    /// </summary>
    private CurrentType m_currentType;

    protected override void Awake()
    {
        m_mainTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SubCharacterSelect);
        m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerSubChar);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SubCharacterSelectFinished);
        m_emptySubClassInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SubCharacterSelectNone);
    }

    public void SetData(int nSubClassID, Action<int> onSelectCallback, CurrentType type)
    {
        m_nSelectedClass = nSubClassID;
        m_onSelect = onSelectCallback;
        m_currentType = type;

        for (int i = 0; i < m_selectButtons.Length; ++i)
        {
            // The button index is used as the class ID, so button order must match class ID order.
            m_selectButtons[i].ClassID = i;
            m_selectButtons[i].OnClicked = OnSelectClass;

            CreatureInfo playerInfo = Engine.Engine.Instance.GetPlayerInfo(i);
            ProofTowerSubClassSelectButton.ELockState lockState = ProofTowerSubClassSelectButton.ELockState.None;

            // A class with no player info is locked as empty. The main character's own class is
            // locked so it cannot also be the sub character.
            if (Engine.Engine.Instance.GetPlayerInfo(i) == null)
            {
                lockState = ProofTowerSubClassSelectButton.ELockState.Empty;
            }
            else if (i == Engine.Engine.Instance.PlayerInfo.ClassID)
            {
                lockState = ProofTowerSubClassSelectButton.ELockState.MainCharacter;
            }

            m_selectButtons[i].LockState = lockState;
        }

        // Card 0 always holds the main character.
        UpdateClassInformation(0, Engine.Engine.Instance.PlayerInfo.ClassID);

        // Example: if no sub class was passed in, the ID is invalid, so the empty placeholder
        // replaces card 1 until a button is clicked.
        if (m_nSelectedClass != ClassID.Invalid.RawValue)
        {
            UpdateClassInformation(1, m_nSelectedClass);
            m_emptySubClassContainer.SetActive(false);
        }
        else
        {
            m_emptySubClassContainer.SetActive(true);
            m_charInfos[1].gameObject.SetActive(false);
        }

        UpdateSelection();
        // The buff text is refreshed for the pair even when no sub class is set, and a missing
        // table entry falls back to the none text.
        UpdateBuffData(Engine.Engine.Instance.Player.ClassID, m_nSelectedClass);
    }

    public void OnButtonClick(GameObject button)
    {
        if (m_closeButton.gameObject == button)
        {
            fadeOutEffect();
        }
        else if (m_helpButton.gameObject == button)
        {
            if (m_currentType == CurrentType.Challenge)
            {
                Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_6);
            }
            else
            {
                Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_stage, SubHelpType.Help_stage_6);
            }
        }
        else if (m_confirmButton.gameObject == button)
        {
            if (m_onSelect != null)
            {
                // Sends the current choice, which is still the ID passed to SetData if nothing was
                // clicked.
                m_onSelect(m_nSelectedClass);
            }

            fadeOutEffect();
        }
    }

    public void OnSelectClass(int classID)
    {
        m_nSelectedClass = classID;
        m_emptySubClassContainer.SetActive(false);
        // Card 1 was hidden if SetData had no sub class, so it is shown again here.
        m_charInfos[1].gameObject.SetActive(true);
        UpdateClassInformation(1, classID);
        UpdateSelection();
        UpdateBuffData(Engine.Engine.Instance.Player.ClassID, m_nSelectedClass);
    }

    private void UpdateClassInformation(int index, int classID)
    {
        // With no info for the class ID, the card keeps whatever it showed before.
        CreatureInfo classInfo = Engine.Engine.Instance.GetPlayerInfo(classID);
        if (classInfo == null)
        {
            return;
        }

        m_charInfos[index].SetName(classInfo.CreatureName);
        m_charInfos[index].SetLevel(classInfo.Level);

        TitleInfo title = MissionTable.GetTitle(classInfo.EquippedTitle);

        if (title != null)
        {
            m_charInfos[index].SetClassTitle(title.Name);
        }
        else
        {
            // An equipped title not found in the mission table clears the title label.
            m_charInfos[index].SetClassTitle(string.Empty);
        }

        m_charInfos[index].SetClassID(classInfo.ClassID);
    }

    private void UpdateSelection()
    {
        for (int i = 0; i < m_selectButtons.Length; ++i)
        {
            m_selectButtons[i].IsSelect = (m_nSelectedClass == i);
        }
    }

    private void UpdateBuffData(int mainClassID, int subClassID)
    {
        // Looks up the buff for this main and sub pair. A missing tag entry or buff entry shows
        // the none text with an empty value.
        TagBuffTable.TagBuffData tagBuffData = Engine.Engine.Instance.DataManager.m_tagBuffTable.GetBuffData(mainClassID, subClassID);

        if (tagBuffData == null)
        {
            m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
            m_buffValueLabel.text = string.Empty;
            return;
        }

        BuffData buffData = Engine.Engine.Instance.DataManager.m_buffTable.GetBuffData(new BuffTypeID(tagBuffData.buffTypeId));

        if (buffData == null)
        {
            m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
            m_buffValueLabel.text = string.Empty;
            return;
        }

        m_buffLabel.text = NameTable.GetFullName(buffData.NameTableID);
        OptionValue[] options = UICreatureHelper.GetBuffOption(buffData, 0);

        // 옵션은 1개라도, 옵션의 개수가 아니라 튜플의 개수가 문제이다!
        StringBuilder strBuilder = new StringBuilder();

        for (int i = 0; i < options.Length; ++i)
        {
            OptionValue option = options[i];
            // Every entry except the last gets a trailing comma, so options A 5 and B 10 read "A
            // 5, B 10".
            string comma = (options.Length == 1 || i == options.Length - 1) ? "{0} {1}" : "{0} {1}, ";

            strBuilder.AppendFormat(comma, option.GetDesc(), option.GetValue());
        }

        m_buffValueLabel.text = strBuilder.ToString();
    }
}
