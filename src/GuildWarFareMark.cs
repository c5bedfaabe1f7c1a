/*
 * Shows one guild-war map icon bound to a NetID. SetPlayerMark shows the player object and hides
 * every typed container. SetOtherMark hides the player and shows only the container whose markType
 * matches, coloured by team. Relic state, a buff icon and a gate damage effect are toggled
 * independently on top of that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;

public class GuildWarFareMark : MonoBehaviour
{
    public enum MarkType
    {
        Player,
        Tank,
        Relic,
        Gate,
        Buff,
    }

    [System.Serializable]
    public struct MarkInfo
    {
        public MarkType markType;
        public GameObject container;
        public GameObject redTeamIcon;
        public GameObject blueTeamIcon;
    }

    /// <summary>
    /// Seconds the gate damage effect stays visible after the latest hit.
    /// </summary>
    private const float EFFECT_ENABLE_TIME = 3f;

    [SerializeField]
    private GameObject m_player;

    [SerializeField]
    private GameObject m_playerIcon;

    [SerializeField]
    private GameObject m_buffIcon;

    [SerializeField]
    private MarkInfo[] m_markInfos;

    [SerializeField]
    private GameObject[] m_relicEnableMark;

    [SerializeField]
    private GameObject[] m_relicDisableMark;

    [SerializeField]
    private GameObject m_damageGateEffectContainer;

    private bool m_isMyTeam;

    private float m_effectTick;

    public NetID IdentityID { get; private set; }

    public void SetPlayerMark(NetID netID)
    {
        IdentityID = netID;

        m_player.SetActive(true);

        for(int i = 0; i < m_markInfos.Length; i++)
        {
            m_markInfos[i].container.SetActive(false);
        }
    }

    public void UpdatePlayerMarkRotation(Quaternion rotation)
    {
        m_playerIcon.transform.localRotation = rotation;
    }

    public void SetOtherMark(NetID netID, MarkType type, bool isMyTeam)
    {
        IdentityID = netID;
        m_isMyTeam = isMyTeam;
        m_player.SetActive(false);

        for(int i = 0; i < m_markInfos.Length; i++)
        {
            // The struct is copied, but its fields refer to the scene objects, so SetActive acts
            // on them directly.
            MarkInfo info = m_markInfos[i];

            if(info.markType == type)
            {
                info.container.SetActive(true);

                // The red icon is shown for the own team and the blue icon for the other team.
                info.redTeamIcon.SetActive(isMyTeam);
                info.blueTeamIcon.SetActive(!isMyTeam);
            }
            else
            {
                info.container.SetActive(false);
            }
        }
    }

    public void SetRelicEnable(bool isEnable)
    {
        for(int i = 0; i < m_relicEnableMark.Length; i++)
        {
            m_relicEnableMark[i].SetActive(isEnable);
        }

        for(int i = 0; i < m_relicDisableMark.Length; i++)
        {
            m_relicDisableMark[i].SetActive(!isEnable);
        }
    }

    public void SetBuffMark(bool isEnable)
    {
        m_buffIcon.SetActive(isEnable);
    }

    public void SetGateDamagedEffectEnable()
    {
        // Each hit resets the timer, so hits at 0 s and at 2 s keep the effect until about 5 s.
        // The coroutine is only started when the container is inactive, and it hides the container
        // when the timer runs out.
        m_effectTick = 0f;

        if (!m_damageGateEffectContainer.activeSelf)
        {
            m_damageGateEffectContainer.SetActive(true);
            StartCoroutine(OnNotifyGateDamagedEffect());
        }
    }

    private IEnumerator OnNotifyGateDamagedEffect()
    {        
        while (m_effectTick < EFFECT_ENABLE_TIME)
        {        
            m_effectTick += Time.deltaTime;
            yield return null;
        }
        
        m_damageGateEffectContainer.SetActive(false);
    }
}
