/*
 * Declares a callback taking a village-entry confirm packet, a village id and a notice flag.
 */
using ServerLibrary.Packets;

namespace Assets.Script.Common
{
    public interface IVillageServerObserver
    {
        /// <summary>
        /// 사용하지 않음 deprecated
        /// </summary>
        void OnEnterVillageConfirm(AuthorizeVillageConfirmPacket confirm, int villageId, bool showNotice);

    }
}
