/*
 * Holds the raw party member array, the filtered list that is actually displayed, and the widgets
 * for a party member list.
 */
using UnityEngine;
using System.Collections.Generic;

using ServerLibrary.Packets;
using Assets.Script.Engine;
using ServerLibrary;

public class PartyMemberListDialog : MonoBehaviour
{
    private const int m_minCount = 4;

    CreatureInfo[] m_partyMemberList;
    List<CreatureInfo> m_usePartyMemberList = new List<CreatureInfo>();    //실제사용하는 파티 리스트
    public UIWrapContentEx m_partyMemberListUIWrap;    //파티리스트
    public UILabel m_partyName;
}
