/*
 * Shows the material slot either empty, with a placeholder sprite, or filled, with the material
 * icon and the minus sprite. It stores the material ID only while filled, and a minus click calls
 * the stored remove callback only then. DataClear turns a filled slot back to empty using the
 * stored ID.
 */
using UnityEngine;
using ServerLibrary.Packets;

public class NeedMaterialSlot : MonoBehaviour
{
    public UILabel m_needMaterialNameLabel;
    public UITextureLoaderFromAssetBundle m_iconTexture;
    public UITextureLoaderFromAssetBundle m_needMaterialSprite;
    public UISprite m_minusSprite;

    public System.Action RemoveMaterial;

    /// <summary>
    /// Invalid while the slot is empty. When filling with an ID missing from the table, the
    /// previous value is kept.
    /// </summary>
    private StackItemTableID m_selectedStackItemTableID;

    public void SetData(StackItemTableID id, bool isEmpty, System.Action removeMaterial)
    {
        // An id not in the table leaves the name label as it was.
        StackItemInfo stackItem = StackItemTable.GetInfo(id);
        if (stackItem != null)
        {
            m_needMaterialNameLabel.text = stackItem.Name;
        }

        if (isEmpty)
        {
            m_needMaterialSprite.gameObject.SetActive(true);
            m_iconTexture.gameObject.SetActive(false);

            if (stackItem != null)
            {
                m_needMaterialSprite.SetTextureName(stackItem.IconID);
            }

            m_selectedStackItemTableID = StackItemTableID.Invalid;

            m_minusSprite.gameObject.SetActive(false);
        }
        else
        {
            m_needMaterialSprite.gameObject.SetActive(false);
            m_iconTexture.gameObject.SetActive(true);

            if (stackItem != null)
            {
                m_iconTexture.SetTextureName(stackItem.IconID);
                m_selectedStackItemTableID = id;
            }

            m_minusSprite.gameObject.SetActive(true);
        }

        // Replaced on every call, including calls from DataClear.
        RemoveMaterial = removeMaterial;
    }

    public void DataClear()
    {
        // This uses the stored ID, so the empty slot then shows the name and icon of the material
        // just removed. On a slot that is already empty, it looks up Invalid.
        SetData(m_selectedStackItemTableID, true, RemoveMaterial);
    }

    public void OnButtonClick()
    {
        // An empty slot ignores clicks.
        if (m_selectedStackItemTableID == StackItemTableID.Invalid)
        {
            return;
        }

        if (RemoveMaterial != null)
        {
            RemoveMaterial();
        }
    }
}
