/*
 * Lists the completed quest-book entries for the current map's category. Awake looks up the map
 * and destroys the dialog if no map is found. Otherwise it stores the map's category and sends a
 * mission status request. The reply is merged into MissionTable before the renderers are filled. A
 * renderer's click comes back through OpenQuestDialog, which either shows an already-received
 * notice or passes the request to MissionRewardAction.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;

public class QuestBarDialog : MonoBehaviour
{
    public QuestBarRenderer[] questRenderers;
    /// <summary>
    /// When false, OpenQuestDialog ignores every click, so the bars are display-only.
    /// </summary>
    public bool isEnableRewardButtons; 

    /// <summary>
    /// Category of the current map, set in Awake and used by SetQuestDatas to filter entries.
    /// </summary>
    private int m_mapCategory;
    
    private void Awake() 
    {
        var mapInfo = MapTable.Get(Engine.Instance.MapID);
        if(mapInfo == null)
        {
            // The return stops a status request from being sent by a dialog that is being
            // destroyed.
            Destroy(this.gameObject);
            return;
        }
        m_mapCategory = mapInfo.Category;
        RequestMissionStatusUpdatePacket();
    }
    
    void RequestMissionStatusUpdatePacket()
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();

        // The boomerang pairs the request and confirm packet types. Its coroutine runs on this
        // component and hands the reply to ReceiveMissionStatusUpdateConfirmPacket.
        var boomrang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
        StartCoroutine(boomrang.Go(this, ReceiveMissionStatusUpdateConfirmPacket, true, null, false));
    }

    void ReceiveMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
    {
        var syncData = packet.UpdatedMissions;
        // The sync must be merged before SetQuestDatas reads the table, or the list would show
        // stale states.
        MissionTable.AppendOrRefreshSyncData(syncData);
        SetQuestDatas();
    }
    
    void SetQuestDatas()
    {
        var datas = MissionTable.GetMissionQuestBookInfos(m_mapCategory);

        var maxIndex = datas.Length - 1;
        var index = 0;
        // Walks from the last entry down and skips any entry that isn't Complete, so renderers
        // fill in reverse order. For example, with three entries where entries 0 and 2 are
        // Complete, renderer 0 shows entry 2 and renderer 1 shows entry 0.
        for (int i = maxIndex; i >= 0; --i)
        {
            if(datas[i].QuestState != (int)QuestStates.Complete) continue;
            questRenderers[index].SetData(datas[i], OpenQuestDialog); 
            questRenderers[index].gameObject.SetActive(true);
            ++index;
        }
    }
    

    public void OpenQuestDialog(int selectedID, Action rewardSuccessAction)
    {
        if(!isEnableRewardButtons) return;

        var data = MissionTable.GetMissionQuestBookInfo(selectedID);
        // The Reward state means the reward was already claimed, so a notice is shown and no
        // server request is made.
        if (data.QuestState == (int)QuestStates.Reward)
        {
            //보상체크
            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.QuestAlreadyReceiveReward), null, -1.0f, string.Empty, true, false, false); 

            return;
        }
        
        var missionRewardAction = Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
        // Passes the renderer's rewardSuccessAction on to the reward request.
        missionRewardAction.OnRequestToServer(MissionType.MISSION_TYPE_QUEST_BOOK, selectedID, rewardSuccessAction, false);
    }
    
}
