/*
 * Shows one slot of the waiting room: a creature's name, attack, defence, royal rank icon, level
 * background and elemental info, or an empty, closed slot. Awake calls Release, so each slot
 * starts empty and closed until SetData fills it. SetData does not reopen the slot, so the caller
 * sets the close state separately.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class MultiPlayRenderer : MonoBehaviour
{
    [SerializeField]
    UILabel m_levelNameLabel;
    [SerializeField]
    UISprite m_royalRankSprite;
    [SerializeField]
    UILabel m_offenceLabel;
    [SerializeField]
    UILabel m_deffenceLabel;

    [SerializeField]
    GameObject m_dataBackground;
    [SerializeField]
    GameObject m_closeRoomState;
    [SerializeField]
    GameObject m_waitingProgressBar;
    [SerializeField]
    LevelBackground m_levelBackground;
    [SerializeField]
    UILabel m_waitingLabel;
    [SerializeField]
    UISprite m_elementalSprite;
    [SerializeField]
    UILabel m_elementalValueLabel;

    void Awake()
    {
        Release();
    }

    public void SetData(CreatureScript creatureScript)
    {
        m_levelNameLabel.text = creatureScript.Name;
        // "##,###" prints 12345 as "12,345" but prints zero as an empty string.
        m_offenceLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower) + " " + creatureScript.Stat.FinalOffenceValue.ToString("##,###");
        m_deffenceLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower) + " " + creatureScript.Stat.FinalDefenceValue.ToString("##,###");
        m_royalRankSprite.spriteName = MissionTable.GetRoyalRankInfo(creatureScript.RoyalRank).IconURL;
        m_levelBackground.SetData(creatureScript.Stat.Level);

        m_dataBackground.SetActive(true);
        m_levelBackground.gameObject.SetActive(true);

        // Creatures with no element get the icon for -1 and no value text; "##,##0" shows a zero
        // value as "0".
        if (creatureScript.ElementalType != ElementalType.None)
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)creatureScript.ElementalType);
            m_elementalValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPower) + " " + creatureScript.CurrentElementalValue.ToString("##,##0");
        }
        else
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
            m_elementalValueLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Also closes the slot and hides the progress bar, but leaves the waiting label unchanged.
    /// </summary>
    public void Release()
    {
        m_dataBackground.SetActive(false);
        m_levelBackground.gameObject.SetActive(false);
        m_levelNameLabel.text = string.Empty;
        m_offenceLabel.text = string.Empty;
        m_deffenceLabel.text = string.Empty;
        m_royalRankSprite.spriteName = string.Empty;
        m_elementalSprite.spriteName = string.Empty;
        m_elementalValueLabel.text = string.Empty;
        SetCloseRoomState(true);
        SetWaitingProgressBar(false);
    }

    public void SetWaitingLabel(string label)
    {
        m_waitingLabel.text = label;
    }

    public void SetWaitingProgressBar(bool isActive)
    {
        m_waitingProgressBar.SetActive(isActive);
    }

    public void SetCloseRoomState(bool isClose)
    {
        m_closeRoomState.SetActive(isClose);
    }
}
