/*
 * Fills a result row with a title, an info line and an optional reward icon. SetData activates the
 * row and writes both labels, then the enum overload of SetIcon maps the icon type to a sprite
 * name and a fixed pixel size. The string overload applies that pair to the shared icon sprite.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script;

public class PvpResultInfo : MonoBehaviour
{
    /// <summary>
    /// Sprite names used by SetIcon(type), each paired with one of the size fields below.
    /// </summary>
    private const string ExplorationPoint_IconName = "Exploration_PointIcon";
    private const string Gold_Icon = "GoldIcon";
    private const string Akkad_Icon = "akkad_icon";
    private const string Gem_Icon = "GemIcon";
    
    public UILabel m_titleLabel;
    public UILabel m_resultInfoLabel;
    public UISprite m_iconSprite;
    
    /// <summary>
    /// Pixel sizes for each icon. The float components are cast to int when applied, so (36, 39)
    /// becomes width 36 and height 39.
    /// </summary>
    private Vector2 ExplorationPoint_Icon_Size = new Vector2(32f, 32f);
    private Vector2 Gold_Icon_Size = new Vector2(36f, 39f);
    private Vector2 Akkad_Icon_Size = new Vector2(48f, 48f);
    private Vector2 Gem_Icon_Size = new Vector2(40f, 40f);
    
    /// <summary>
    /// None is SetData's default and means the icon is left as it is.
    /// </summary>
    public enum PvpResultIconType
    {
        ExplorationPoint = 0,
        Gold,
        Akkad,
        Gem,
        None
    }
         
    public void SetData(string title, string resultInfo, PvpResultIconType type = PvpResultIconType.None) 
    { 
        gameObject.SetActive(true);

        m_titleLabel.text = title;
        m_resultInfoLabel.text = resultInfo;

        SetIcon(type);
    }

    private void SetIcon(PvpResultIconType type)
    {
        // Returning on None means m_iconSprite keeps whatever active state, name and size it
        // already had.
        if (type == PvpResultIconType.None)
        {
            return; 
        }
        
        switch (type)
        {
            case PvpResultIconType.ExplorationPoint:
                {
                    SetIcon(ExplorationPoint_IconName, ExplorationPoint_Icon_Size); 
                    break;
                }
            case PvpResultIconType.Gold:
                {
                    SetIcon(Gold_Icon, Gold_Icon_Size);
                    break;
                }
            case PvpResultIconType.Akkad:
                {
                    SetIcon(Akkad_Icon, Akkad_Icon_Size);
                    break;
                }
            case PvpResultIconType.Gem:
                {
                    SetIcon(Gem_Icon, Gem_Icon_Size);
                    break;
                }
        }
    }

    /// <summary>
    /// Activates the sprite's object first, then sets its name and truncated dimensions.
    /// </summary>
    private void SetIcon(string iconName, Vector2 size)
    {
        m_iconSprite.gameObject.SetActive(true);
        m_iconSprite.spriteName = iconName;
        m_iconSprite.width = (int)size.x;
        m_iconSprite.height = (int)size.y;
    }
}
