// The wiring the village needs of the prefabs (see Wiring.cs).
namespace GameHost
{
    public static partial class Wiring
    {
        // The channel dialog's confirm and cancel go to OnClickEvent (not OnButtonClick, so the general rule misses them).
        static readonly bool s_channelMove = For("ChannelMoveDialog", dialog =>
        {
            Click(dialog, "m_confirmButton", "OnClickEvent");
            Click(dialog, "m_cancelButton", "OnClickEvent");
        });
    }
}
