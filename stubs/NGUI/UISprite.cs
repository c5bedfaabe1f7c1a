// Stands in for NGUI's UISprite: a widget naming a sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    /// <summary>
    /// Takes the size of the sprite in its atlas, when the atlas has it.
    /// </summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sprite = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sprite == null) return;
        width = sprite.width;
        height = sprite.height;
    }
}
