/*
 * Gives index-based setters over the widget arrays assigned in the prefab. Each setter does
 * nothing when its array is null, the index is out of range or the slot is empty, so a wrong index
 * raises no error. The one-argument SetText and SetSpriteName forward to index 0.
 */
using UnityEngine;

/// <summary>
/// 버튼 하나와 그 안의 라벨, 스프라이트, 텍스처, 켜고 끄는 개체들을 묶어 번호로 바꾸게 하는 위젯 묶음.
/// 번호는 프리팹에 넣은 배열의 순서 (0이 주 라벨/스프라이트).
/// </summary>
public class UIContainerProxy : MonoBehaviour
{
    public UIButton button;
    public UIToggle toggle;
    public UILabel[] labels;
    public UISprite[] sprites;
    public GameObject[] elements;
    public UITextureLoaderFromAssetBundle textureLoader;

    public void SetText(string text)
    {
        SetText(0, text);
    }

    public void SetText(int index, string text)
    {
        if (labels == null || index < 0 || index >= labels.Length || labels[index] == null)
        {
            return;
        }
        labels[index].text = text;
    }

    public void SetSpriteName(string spriteName)
    {
        SetSpriteName(0, spriteName);
    }

    public void SetSpriteName(int index, string spriteName)
    {
        if (sprites == null || index < 0 || index >= sprites.Length || sprites[index] == null)
        {
            return;
        }
        sprites[index].spriteName = spriteName;
    }

    /// <summary>
    /// Loading the texture is left to textureLoader; without one, the name is ignored.
    /// </summary>
    public void SetTextureName(string textureName)
    {
        if (textureLoader == null)
        {
            return;
        }
        textureLoader.SetTextureName(textureName);
    }

    /// <summary>
    /// Example: with three elements, indexes 0 to 2 toggle their GameObject, and index 3 or -1 is
    /// ignored.
    /// </summary>
    public void SetActive(int index, bool active)
    {
        if (elements == null || index < 0 || index >= elements.Length || elements[index] == null)
        {
            return;
        }
        elements[index].SetActive(active);
    }
}
