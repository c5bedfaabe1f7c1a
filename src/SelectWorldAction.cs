/*
 * Asks the server for ticket and gem-use counts before opening a stage's room dialog, and opens
 * the dialog however the request ends. A successful reply fills in the counts. An unsuccessful
 * reply or a failed request leaves all three counts at -1.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class SelectWorldAction : IContentsLogic
{
    /// <summary>
    /// Passed to the room dialog unchanged; it stays null unless set before OnSelect.
    /// </summary>
    public Action<Action> OnShowInventoryDialog { get; set; }

    private MonoBehaviour m_mono;

    public SelectWorldAction()
    {
    }

    public override void Initialize()
    {
        m_mono = StaticMonoBehaviour.Instance;
    }

    public override void Release()
    {
    }

    public void OnSelect(MapID mapId)
    {
        ExtinctStageCheckRequestPacket reqSP = new ExtinctStageCheckRequestPacket();
        PacketBoomerangForGameServer<ExtinctStageCheckRequestPacket, ExtinctStageCheckConfirmPacket> boomerangPacket =
            new PacketBoomerangForGameServer<ExtinctStageCheckRequestPacket, ExtinctStageCheckConfirmPacket>(reqSP,
                                                                                     "ConnectionFail",
                                                                                     "NoResponse",
                                                                                     "Fail");

        // Both callbacks capture mapId, so the dialog opens for the selected map on either the
        // reply path or the failure path.
        m_mono.StartCoroutine(boomerangPacket.Go(m_mono, 
            packet => OnExtinctStageCheckEnd(packet, mapId), true,
            fp => OnExtinctStageCheckFail(fp, mapId)));
    }

    private void OnExtinctStageCheckEnd(ExtinctStageCheckConfirmPacket packet, MapID mapId)
    {
        CreateRoomDialog(mapId, packet.IsSuccess ? packet : null);
    }

    private void OnExtinctStageCheckFail(PacketBoomerangResult result, MapID mapID)
    {
        CreateRoomDialog(mapID);
    }

    private void CreateRoomDialog(MapID mapID, ExtinctStageCheckConfirmPacket packet = null)
    {
        // A null packet gives -1 for all three counts; this happens after a failed request or an
        // unsuccessful reply.
        var ticketRemainCount = packet != null ? packet.RemainTicketCount : -1;
        var maxTicketCount = packet != null ? packet.MaxTicketCount : -1;
        var accumulatedGemUseCount = packet != null ? packet.AccumulatedGemUseCount : -1;
        
        Engine.Instance.UIContainer.CreateRoomDialog(false, mapID, null, OnShowInventoryDialog, null, ticketRemainCount, maxTicketCount, accumulatedGemUseCount);
    }
}
