/*
 * Manages a waiting-room show window in which member creatures stand at slots taken from viewport
 * points in m_positions, projected through the show-window camera. Subclasses call OnReady and
 * OnExit to fire the public callbacks. Displayed members live in a map keyed by NetID. Removing
 * one destroys its creature, drops it from the party and repacks the rest into slots from 1
 * onward. m_positions and m_showWindowCameraInstance must be set before GetPosition or
 * CreateMember runs, and DisableFog must precede RestoreFog, because only DisableFog takes the
 * backup.
 */
using System.Collections.Generic;
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class AbstractWaitingUI
{
    /// <summary>
    /// Fired by OnReady after m_isReady is set; a null callback is skipped.
    /// </summary>
    public System.Action OnReadyCallBack { get; set; }
    public System.Action OnExitCallBack { get; set; }

    protected bool m_isReady;
    /// <summary>
    /// Written only by DisableFog; until then it is false, so RestoreFog alone would switch fog
    /// off.
    /// </summary>
    protected bool m_fogBackup;
    /// <summary>
    /// Viewport points, one per slot; slot 0 is the local player and other members use slots from
    /// 1.
    /// </summary>
    protected Vector3[] m_positions;

    /// <summary>
    /// Dictionary enumeration order decides which slot each member gets whenever positions are
    /// repacked.
    /// </summary>
    protected readonly Dictionary<NetID, CreatureScript> m_showWindowMembers = new Dictionary<NetID, CreatureScript>();
    protected GameObject m_showWindowCameraInstance;
    /// <summary>
    /// Rotation handed to every created member; new Quaternion() has all four components zero
    /// unless a subclass replaces it.
    /// </summary>
    protected Quaternion m_rotation = new Quaternion();
    protected Vector3 m_scale = Vector3.zero;

    #region RenderSettings
    protected void DisableFog()
    {
        m_fogBackup = RenderSettings.fog;
        RenderSettings.fog = false;
    }

    protected void RestoreFog()
    {
        RenderSettings.fog = m_fogBackup;
    }
    #endregion

    #region Input event
    protected virtual void OnReady()
    {
        m_isReady = true;

        if (OnReadyCallBack != null)
        {
            OnReadyCallBack();
        }
    }

    protected virtual void OnExit()
    {
        if (OnExitCallBack != null)
        {
            OnExitCallBack();
        }
    }

    public virtual void MultiBattleNoOpponent()
    {

    }

    #endregion

    protected CreatureScript CreateMember(CreatureInfo memberInfo, int positionIndex, bool isMySelf = false)
    {
        // If positionIndex is past the end of m_positions, GetPosition returns Vector3.zero and
        // the creature is created there.
        var member = Assets.Script.Engine.Engine.CreateShowWindowCreature(memberInfo, GetPosition(positionIndex), m_rotation, isMySelf, true);
        member.GrabWeapon(false);
        member.Stand();
        member.SetPetHideMode(true);

        return member;
    }

    protected virtual void RemoveMember(NetID netID)
    {
        // Unknown NetIDs are ignored. The member's name is read for the notice before the creature
        // is destroyed and removed, so this order must hold.
        if (m_showWindowMembers.ContainsKey(netID))
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.PartyMemberChangeAI,
                                                                                      m_showWindowMembers[netID].Name), null, "", NoticeWindow.CloseType.Timer, 1.5f);
            Assets.Script.Engine.Engine.Instance.PartyManager.RemoveMember(netID);

            m_showWindowMembers[netID].DestroyNow(true);
            m_showWindowMembers.Remove(netID);

            // Example: with A, B and C in slots 1, 2 and 3, removing B leaves A at slot 1 and
            // moves C from 3 to 2.
            int order = 1;
            foreach (var pair in m_showWindowMembers)
            {
                // The remaining members are repacked from order 1 in dictionary enumeration order.
                pair.Value.Position = GetPosition(order);
                ++order;
            }

            Assets.Script.Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler.Clear(netID);
        }
    }

    protected void DisposeOtherMembers()
    {
        foreach (var pair in m_showWindowMembers)
        {
            Assets.Script.Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler.Clear(pair.Value.NetID);
            pair.Value.DestroyNow(true);
        }

        m_showWindowMembers.Clear();
    }

    /// <summary>
    /// With one member there, it moves to slot 1.
    /// </summary>
    protected void RefreshOtherMemberPosition()
    {
        if (m_showWindowMembers.Count > 0)
        {
            var e = m_showWindowMembers.GetEnumerator();
            int positionOrder = 0;

            while (e.MoveNext())
            {
                // A member whose slot lies beyond m_positions gets Vector3.zero and keeps its
                // current position instead.
                Vector3 worldPosition = GetPosition(positionOrder + 1);
                if (worldPosition != Vector3.zero)
                {
                    e.Current.Value.Position = worldPosition;
                }

                ++positionOrder;
            }
        }
    }

    /// <summary>
    /// order 값은 0, 1, 2으로 들어온다.
    /// 즉, 편의상 내 자신은 0으로 들어오기 때문에 항상 * + 1을 해서 인덱스를 찾도록 한다.
    /// </summary>
    protected Vector3 GetPosition(int order)
    {
        // An order at or past the array length yields Vector3.zero, which
        // RefreshOtherMemberPosition reads as no slot.
        if (m_positions.Length > order)
        {
            Vector3 viewportPosition = m_positions[order];
            // The viewport point's z is the distance in front of the camera, so it sets how deep
            // the creature stands.
            return m_showWindowCameraInstance.GetComponent<Camera>().ViewportToWorldPoint(viewportPosition);
        }
        else
        {
            return Vector3.zero;
        }
    }

    public void OnReceiveActiviconPacket(MultiBattleActiviconPacket packet)
    {
        // Packets for NetIDs not shown in this window are dropped.
        if (m_showWindowMembers.ContainsKey(packet.NetID))
        {
            m_showWindowMembers[packet.NetID].Activicon(packet.State);
        }
    }
}
