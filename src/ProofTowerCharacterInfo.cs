/*
 * Fills a character stat panel. SetClassID titles it as the main or a sub character by comparing
 * the class with the player's own, then builds a temporary creature from that class's player info
 * to read its total attack, defence and max HP. It also sets the portrait and destroys the
 * creature. Awake sets the fixed stat captions.
 */
using System;
using Assets.Script.Engine;
using UnityEngine;

public class ProofTowerCharacterInfo : MonoBehaviour {

    [SerializeField]
    UITextureLoaderFromAssetBundle m_protraitImage;
    [SerializeField]
    UILabel m_titleLabel;

    // Ⴈ蚱ὄ㗡
    [SerializeField]
    UILabel m_attackTitleLabel;
    [SerializeField]
    UILabel m_attackValueLabel;

    // 撰歚ὄ㗡
    [SerializeField]
    UILabel m_defenseTitleLabel;
    [SerializeField]
    UILabel m_defenseValueLabel;

    // 㜁〪歚ὄ㗡
    [SerializeField]
    UILabel m_healthTitleLabel;
    [SerializeField]
    UILabel m_healthValueLabel;

    public void SetClassID(Int32 classID)
    {
        if (Engine.Instance.PlayerInfo.ClassID == classID)
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerMainChar);
        }
        else
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerSubChar);
        }

        var info = Engine.Instance.GetPlayerInfo(classID);
        // With no player info for the class, only the title changes; the values and portrait keep
        // what they showed before.
        if (info != null)
        {
            var mockPlayer = Engine.Instance.InstantiateMockCreature(info);

            m_attackValueLabel.text = mockPlayer.Stat.TotalOffence.Int.ToString();
            m_defenseValueLabel.text = mockPlayer.Stat.TotalDefence.Int.ToString();
            m_healthValueLabel.text = mockPlayer.Stat.TotalMaxHp.Int.ToString();
            m_protraitImage.SetTextureName(UIDefines.ClassIDToTextureName(classID));
            // The creature exists only to compute totals, so it is destroyed once they are read.
            Destroy(mockPlayer.gameObject);
        }
    }

    void Awake()
    {
        m_attackTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower);
        m_defenseTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower);
        m_healthTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.HealthPower);
    }
}
