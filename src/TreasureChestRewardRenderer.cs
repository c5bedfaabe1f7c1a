/*
 * Stores a tab's index and, when the tab is clicked, passes it to the selection callback given
 * through SetData.
 */
using System;
using UnityEngine;

public class TreasureChestRewardRenderer : MonoBehaviour
{
    int itemIndex;

    public UISprite slectSprite;
    public Action<int> OnButtonSelected;
    
    public void SetData(int index, Action<int> select)
    {
        itemIndex = index;
        OnButtonSelected = select;
    }

    public void OnButtonClick(GameObject target)
    {
        OnButtonSelected(itemIndex);
    }

    public void SetSpriteState()
    {
    }
}
