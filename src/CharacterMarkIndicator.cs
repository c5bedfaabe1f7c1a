using UnityEngine;
using Assets.Script.Engine;

/// <summary>
/// Off-screen direction arrow whose art and size depend on the creature type.
/// </summary>
public class CharacterMarkIndicator : MonoBehaviour
{
    public UISprite m_arrowSprite;
    public UISprite m_markSprite;

    public void SetType(CreatureType creatureType)
    {
        if (creatureType == CreatureType.RaidBossMonster)
        {
            // Raid bosses get a 34x24 arrow plus a boss mark; every other type uses a 32x32 arrow
            // and no mark.
            m_arrowSprite.spriteName = "ingame_bossAllow";
            m_arrowSprite.width = 34;
            m_arrowSprite.height = 24;
            m_markSprite.spriteName = "ingame_BossMark";
        }
        else if (creatureType == CreatureType.GoldenToad)
        {
            m_arrowSprite.spriteName = "enemyArrow_GoldenToad";
            m_arrowSprite.width = 32;
            m_arrowSprite.height = 32;
            m_markSprite.spriteName = string.Empty;
        }
        else
        {
            m_arrowSprite.spriteName = "enemyArrow";
            m_arrowSprite.width = 32;
            m_arrowSprite.height = 32;
            m_markSprite.spriteName = string.Empty;
        }
    }

    public void RotationMark(float rotation)
    {
        m_markSprite.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
    }
}
