/*
 * Shows an item's icon and name from an ItemData value, and destroys its own GameObject on
 * Dispose.
 */
using ServerLibrary.Packets;
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
    public UILabel _itemNameLabel;

    public UISprite _itemIcon;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void setData(ItemData _value)
    {
        _itemIcon.spriteName = _value.ItemURL;
        _itemNameLabel.text = _value.ItemName;
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Immutable pair of sprite name and display name for setData; ItemURL is used directly as the
    /// sprite name.
    /// </summary>
    public class ItemData
    {
        public readonly string ItemName;

        public readonly string ItemURL;

        public ItemData(string itemURL, string itemName)
        {
            ItemURL = itemURL;
            ItemName = itemName;
        }
    }
}
