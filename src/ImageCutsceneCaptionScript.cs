/*
 * Shows dialog-table captions in order, one per ShowCaption call, from an id list chosen by player
 * class, with a cursor that advances each time. HideCaption and OnDestroy close the caption
 * dialog.
 */
using Assets.Script.Engine;
using UnityEngine;

public class ImageCutsceneCaptionScript : MonoBehaviour
{
    public int[] m_dialogTableIdsPc1 = null;
    public int[] m_dialogTableIdsPc2 = null;
    public int[] m_dialogTableIdsPc3 = null;
    public int[] m_dialogTableIdsPc4 = null;
    public int[] m_dialogTableIdsPc5 = null;
    public int[] m_dialogTableIdsPc6 = null;

    private int m_dialogCursor = 0;

    /// <summary>
    /// Class IDs 0 to 5 map to the lists Pc1 to Pc6; any other ID gives null, and ShowCaption then
    /// only warns.
    /// </summary>
    private int[] DialogTableIds
    {
        get
        {
            int playerClassID = Engine.Instance.PCClassID;
            switch (playerClassID)
            {
                case 0: return m_dialogTableIdsPc1;
                case 1: return m_dialogTableIdsPc2;
                case 2: return m_dialogTableIdsPc3;
                case 3: return m_dialogTableIdsPc4;
                case 4: return m_dialogTableIdsPc5;
                case 5: return m_dialogTableIdsPc6;
            }
            return null;
        }
    }

    public void ShowCaption()
    {
        var dialogTalbeIds = DialogTableIds;

        // A missing list or a used-up cursor logs a warning and shows nothing.
        if (dialogTalbeIds == null || m_dialogCursor >= dialogTalbeIds.Length)
        {
            Debug.LogWarning("Caption is end");
            return;
        }

        int tableId = dialogTalbeIds[m_dialogCursor];
        ++m_dialogCursor;

        DialogTable.DialogInfo info = DialogTable.Get(tableId);
        string message = info.Desc;

        // Passing true shows the caption with the message; passing false with empty text closes
        // it.
        Engine.Instance.UIContainer.CreateCaptionDialog(true, message);
    }

    public void HideCaption()
    {
        Engine.Instance.UIContainer.CreateCaptionDialog(false, string.Empty);
    }

    void OnDestroy()
    {
        // Closes the caption when this object goes away so it does not stay on screen.
        Engine.Instance.UIContainer.CreateCaptionDialog(false, string.Empty);
    }
}
