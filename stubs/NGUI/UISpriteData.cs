// Stands in for NGUI's UISpriteData: one sprite's name and size in its atlas.
using System;

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width = 0;
    public int height = 0;
}
