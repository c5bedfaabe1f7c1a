/*
 * A channel picker for entering the guild agit. Awake registers OnSuccessAgitInfoPacket with the
 * agit server connector, sets the title and shows the player's own guild emblem on every icon.
 * When room info arrives, SetData labels each channel and locks any channel that is full by
 * disabling its collider. A channel button stores the 1-based channel number in GuildManager and
 * connects with the 0-based index. A successful connection loads the agit level.
 */
using UnityEngine;
using System;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

public class GuildAgitChannelDialog : DialogComponent
{
    private Action OnConfirm;

    [SerializeField]
    private UILabel         m_titleLabel;

    [SerializeField]
    private UIButton        m_exitButton;       // 공용 _ 닫기버튼

    [SerializeField]
    private UIButton[]      m_channelButton;            // 채널 1 ~ 3

    [SerializeField]
    private GameObject[]    m_ChannelButtonLock;        // 채널 1 ~ 3

    [SerializeField]
    private UILabel[]       m_titleChannelLael;

    [SerializeField]
    private UILabel[]       m_channelLael;              // 채널 1 ~ 3
    [SerializeField]
    private UILabel[]       m_channelCountLael;         // 참여인원(4/50)

    [SerializeField]
    private UITextureLoaderFromAssetBundle[]       m_guildIconTexture;

    /// <summary>
    /// 0-based, as passed to Connect; GuildManager receives the value plus one.
    /// </summary>
    long m_selectChannlIndex = -1;

    protected override void Awake()
    {
        // The callback registered here is how room info reaches SetData.
        Engine.Instance.GuildAgitServerConnector.Prepare(OnSuccessAgitInfoPacket);

        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitEnter);

        // Every emblem texture gets the same main mark of the player's own guild.
        for (int i = 0; i < m_guildIconTexture.Length; ++i)
        {
            UITextureLoaderFromAssetBundle tex = m_guildIconTexture[i];
            GuildInfo info = Engine.Instance.GuildManager.myGuildInfo;
            tex.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(info.GuildEmblem.MainIndex).IconName);
        }
    }

    public void OpenDialog()
    {   
    }

    private void OnSuccessAgitInfoPacket(AgitInfoConfirmPacket packet)
    {
        SetData(packet.RoomInfos);
    }

    public void SetData(AgitRoomInfo[] roominfo)
    {   
        // Each UI array is indexed by room position and needs at least roominfo.Length entries.
        // The titles are 1-based, so room 0 is labelled channel 1.
        for (int i = 0; i < roominfo.Length; i++)
        {
            m_channelLael[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitChannelMember);
            m_titleChannelLael[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitChannel, i + 1);
            m_channelCountLael[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitChannelMemberCount, roominfo[i].UserCount, roominfo[i].MaxCount);

            // Example: with 50 users and a maximum of 50 the channel is locked, its collider is
            // disabled and its count turns red.
            if (roominfo[i].UserCount >= roominfo[i].MaxCount)
            {
                m_ChannelButtonLock[i].gameObject.SetActive(true);

                //잠긴 패널을 누르더라도 진입을 못 하도록 코드 추가
                m_channelButton[i].gameObject.GetComponent<BoxCollider>().enabled = false;

                //인원 수 만원인 경우 글자 색 빨간색으로
                m_channelCountLael[i].color = new Color(255, 0, 0);
            }
            else
            {
                // A refresh can reopen a channel that was full, so the lock is hidden and the
                // collider enabled again.
                m_ChannelButtonLock[i].gameObject.SetActive(false);
                //버튼 인식 부활!
                m_channelButton[i].gameObject.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect(0f);
    }

    /// <summary>
    /// ::::: 채널 선택 :::::
    /// </summary>
    public void OnChannelButton1()
    {
        // 채널 0 고정
        m_selectChannlIndex = 0;

        Engine.Instance.GuildManager.SetGuildAgitChannel(m_selectChannlIndex + 1);
        // No failure callback is passed, so a failed connection leaves this dialog as it is.
        Engine.Instance.GuildAgitServerConnector.Connect(m_selectChannlIndex, OnGuildAgitConnectSuccess, null);
    }

    public void OnChannelButton2()
    {
        // 채널 1 고정
        m_selectChannlIndex = 1;

        Engine.Instance.GuildManager.SetGuildAgitChannel(m_selectChannlIndex + 1);
        Engine.Instance.GuildAgitServerConnector.Connect(m_selectChannlIndex, OnGuildAgitConnectSuccess, null);
    }

    private void OnGuildAgitConnectSuccess(AuthorizeVillageConfirmPacket confirm)
    {
        // Runs only after the agit server has confirmed authorization for the chosen channel.
        Engine.Instance.LoadGuildAgitLevel();
    }
}
