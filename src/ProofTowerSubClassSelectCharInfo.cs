/*
 * Adds name, level and title labels to the tower character card. The sub-class dialog fills each
 * field through these setters and sets the class ID through the base class.
 */
using Assets.Script.Engine;
using UnityEngine;

public class ProofTowerSubClassSelectCharInfo : ProofTowerCharacterInfo
{

    [SerializeField] private LevelBackground m_level;
    [SerializeField] private UILabel m_nameLabel;
    [SerializeField] private UILabel m_classTitleLabel;

    public void SetName(string name)
    {
        m_nameLabel.text = name;
    }

    public void SetLevel(ServerLibrary.Packets.Level level)
    {
        m_level.SetData(level);
    }

    public void SetClassTitle(string title)
    {
        m_classTitleLabel.text = title;
    }
}
