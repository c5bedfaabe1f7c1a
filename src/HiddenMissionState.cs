/*
 * Refreshes mission status from the game server and, if a hidden mission is available, shows it
 * with a reward button that requests the reward. The chain runs from status request to sync table
 * update, dialog, reward request and reward action. A failed request or a missing hidden mission
 * calls Done. A successful reward finishes only once MissionRewardAction's completion callback
 * runs.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class HiddenMissionState : InnerState
{
    private VillageHUDScene m_owner;
    private bool m_isDone;

    public HiddenMissionState()
    {
    }

    public void Start(VillageHUDScene owner)
    {
        m_owner = owner;

        var request = new MissionStatusUpdateRequestPacket();
        var boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(request);
        owner.StartCoroutine(boomerang.Go(owner, OnMissionStatusUpdateConfirmPacket, true, OnMissionStatusUpdateFail));
    }

    private void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
    {
        // The sync table is updated before the lookup because GetHiddenMissionSyncData reads from
        // it.
        MissionTable.AppendOrRefreshSyncData(packet.UpdatedMissions);
        ShowHiddenMissionAndTakeConfirm();
    }

    private void OnMissionStatusUpdateFail(PacketBoomerangResult result)
    {
        Done();
    }

    private void ShowHiddenMissionAndTakeConfirm()
    {
        var hiddenMission = MissionTable.GetHiddenMissionSyncData();
        if (hiddenMission == null)
        {
            Done();
            return;
        }

        var title = UIStringDatas.GetStringData(UIStringDatas.StringData.SpecialAssistance);
        var btn = UIStringDatas.GetStringData(UIStringDatas.StringData.RewarGetBtn);
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
            0,
            title,
            btn,
            hiddenMission.MissionName,
            () => OnConfirmHiddenMissionTake(hiddenMission),
            -1,
            string.Empty,
            false);
    }

    private void OnConfirmHiddenMissionTake(HiddenMissionInfo hiddenMissionInfo)
    {
        var request = new MissionRewardRequestPacket(hiddenMissionInfo.GenerateMissionInfoKey());
        var boomerang = new PacketBoomerangForGameServer<MissionRewardRequestPacket, MissionRewardConfirmPacket>(request);
        m_owner.StartCoroutine(boomerang.Go(m_owner, OnHiddenMissionRewardConfirm, true, OnHiddenMissionRewardFail));
    }

    private void OnHiddenMissionRewardConfirm(MissionRewardConfirmPacket packet)
    {
        MissionRewardAction rewardCheckAction = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
        // Done is deferred to the reward action's callback, so the state lasts until the reward
        // handling finishes rather than ending when the packet arrives.
        rewardCheckAction.OnConfirmPacket(packet,
                                          () =>
                                          {
                                              Done();
                                          });
    }

    private void Done()
    {
        m_isDone = true;
    }

    private void OnHiddenMissionRewardFail(PacketBoomerangResult result)
    {
        Done();
    }

    public void End(VillageHUDScene owner)
    {
    }

    public bool Update(VillageHUDScene owner)
    {
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        return new EarnedPotionState();
    }
}
