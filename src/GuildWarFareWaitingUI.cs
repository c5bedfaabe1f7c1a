/*
 * Builds the guild-war waiting room: a show-window camera, the local player's model and other
 * members' models in fixed slots, chat tabs, and a multiplay dialog wired to ready and exit.
 * Joining members are created and registered with the chat creature handler, the party manager and
 * m_showWindowMembers. Leaves are ignored after Lock is called. Every change refreshes the dialog
 * and member positions, and Dispose reverses the setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class GuildWarFareWaitingUI : AbstractWaitingUI
{
    readonly MultiPlayDialog m_multiplayDialog;
    readonly CreatureScript m_myCreature;
    bool m_isLocked;
    /// <summary>
    /// The camera instance is shifted by this amount from its prefab position, 1000 units on each
    /// axis.
    /// </summary>
    readonly  Vector3 m_Offset = new Vector3(1000f, 1000f, 1000f);

    private void InitShowWindowCreatureSetting()
    {
        // Five slots: the local player uses slot 0, and each joining member takes
        // m_showWindowMembers.Count + 1.
        m_positions = new Vector3[] 
        {
                new Vector3( 0.1109375f, 0.22f, 19 ),
                new Vector3( 0.30625f  , 0.22f, 19) ,
                new Vector3( 0.5015625f, 0.22f, 19) ,
                new Vector3( 0.696875f , 0.22f, 19) ,
                new Vector3( 0.8921875f, 0.22f, 19) 
        };
        m_rotation = Quaternion.Euler(0, 160, 0);
        m_scale = new Vector3(0.9f, 0.9f, 0.9f);
    }

    private void InitShowWindowCamera(GameObject cameraPrefab, Material bgMaterial)
    {
        m_showWindowCameraInstance = GameObject.Instantiate(cameraPrefab) as GameObject;
        m_showWindowCameraInstance.transform.position += m_Offset;
        Camera camera = m_showWindowCameraInstance.GetComponent<Camera>();
        Util.SetShowWindowCameraClearFlag(camera);

        ShowWindowScript showWindow = m_showWindowCameraInstance.GetComponent<ShowWindowScript>();
        // The background material is applied only when the camera prefab carries a
        // ShowWindowScript.
        if (showWindow != null)
        {
            showWindow.SetBackgroundMaterial(bgMaterial);
        }
    }
    
    void InitChat()
    {
        // Dispose initializes chat with these same four tabs.
        ChatType[] types = new ChatType[] { ChatType.All, ChatType.Combat, ChatType.Whisper, ChatType.Guild };
        Engine.Instance.UIContainer.InitChat(types, 1);
    }

    /// <summary>
    /// Slots and scale are set before members are created because m_scale is applied to each model.
    /// The local player is registered under MyPlayerNetID but kept out of m_showWindowMembers,
    /// which holds only other members.
    /// </summary>
    public GuildWarFareWaitingUI(GameObject cameraPrefab , Material bgMaterial,Action onReady, Action onExit)
    {
        OnReadyCallBack = onReady;
        OnExitCallBack = onExit;

        Util.HideSceneLights();

        InitShowWindowCreatureSetting();
        InitShowWindowCamera(cameraPrefab, bgMaterial);
        CreatureScript playerGO = CreateMember(Engine.Instance.PlayerInfo, 0, true);
        playerGO.transform.localScale = m_scale;
        var creatureHandler = Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
        creatureHandler.Add(creatureHandler.MyPlayerNetID, playerGO);

        m_myCreature = playerGO;

        m_multiplayDialog = Engine.Instance.UIContainer.CreateGuildWarFareMultiPlayDialog(OnReady, OnExit);
        InitChat();
        // The party list is cleared so it ends up holding only members added through OnMemberJoin.
        Engine.Instance.PartyManager.ClearMemberList();
        Engine.Instance.UIContainer.ClearScene();

        DisableFog();
        UpdateMultiDialogData();
    }

    public void OnMemberJoin(CreatureInfo[] otherMembers)
    {
        for (int i = 0; i < otherMembers.Length; i++)
        {
            var otherMember = otherMembers[i];

            // The slot is read before the Add below, so it grows with each iteration: with no
            // others present, the first joiner takes slot 1 and the second slot 2.
            CreatureScript playerGO = CreateMember(otherMember, m_showWindowMembers.Count + 1, false);
            playerGO.transform.localScale = m_scale;
            var creatureHandler = Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
            creatureHandler.Add(otherMember.NetID, playerGO);
            Engine.Instance.PartyManager.AddMember(otherMember.NetID, otherMember.UserID);
            m_showWindowMembers.Add(otherMember.NetID, playerGO);
        }

        UpdateMultiDialogData();
    }

    public void OnMemberLeave(NetID netID)
    {
        // Once Lock has been called, leaving members stay in the room and in the dialog.
        if (!m_isLocked)
        {
            RemoveMember(netID);
            UpdateMultiDialogData();
        }
    }

    public void Lock()
    {
        m_isLocked = true;
    }

    /// <summary>
    /// Tears down in order: chat tabs, dialog, camera, lights and fog, then the local and other
    /// creatures, then the handler's registry, and finally an asset flush.
    /// </summary>
    public void Dispose()
    {
        ChatType[] types = new ChatType[] { ChatType.All, ChatType.Combat, ChatType.Whisper, ChatType.Guild };
        Engine.Instance.UIContainer.InitChat(types, 1);
        m_multiplayDialog.fadeOutEffect(0);
        GameObject.Destroy(m_showWindowCameraInstance);
        m_showWindowCameraInstance = null;

        Util.RestoreSceneLights();
        RestoreFog();
        m_myCreature.DestroyNow(true);
        DisposeOtherMembers();
        WaitingRoomCreatureHandler creatureHandler = Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
        creatureHandler.ClearAll();
        AssetBundleUtil.FlushAssetsHeap();
    }
  
    void UpdateMultiDialogData()
    {
        // Only other members go into this array; the local player is passed separately.
        List<CreatureScript> otherMembers = new List<CreatureScript>();

        foreach (KeyValuePair<NetID, CreatureScript> member in m_showWindowMembers)
        {
            otherMembers.Add(member.Value);
        }

        m_multiplayDialog.setData(
            m_myCreature, 
            otherMembers.ToArray(),
            string.Empty,
            UIStringDatas.GetStringData(UIStringDatas.StringData.AutoMatching),
            m_isReady == false);


        RefreshOtherMemberPosition();
    }

    public void RoomMakePublic()
    {
        if (m_multiplayDialog != null)
            m_multiplayDialog.NowReady();
    }

    public void CountDownStart()
    {
        if (m_multiplayDialog != null)
            m_multiplayDialog.CountDownStart();
    }

    public void MatchingWaitingDialogEnd()
    {
        if (m_multiplayDialog != null)
            m_multiplayDialog.MatchingWaitingDialogEnd();
    }

    public void MultiPlayDialogMatchingFail()
    {
        if (m_multiplayDialog != null)
            m_multiplayDialog.MultiBattleMatchingFail();
    }

    public void MultiPlayDialogGuildMakePublicRoom()
    {
        if (m_multiplayDialog != null)
            m_multiplayDialog.GuildBattleNowReady();
    }
}
