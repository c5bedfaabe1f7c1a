/*
 * Owns the guild war minimap dialog, which the constructor creates once, and turns world positions
 * into map rates. Each Update call converts a creature's X and Z against the map rectangle. It
 * then passes the mark type, rotation and side flags to the dialog, keyed by NetID. Removal and
 * effect calls pass the NetID straight through. Every call does nothing when the dialog could not
 * be created.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// The guild war minimap: places the marks of players, gates, tanks, relics and the buff object on
/// the minimap dialog, with world X/Z inside the map rectangle turned into 0..1 map coordinates.
/// </summary>
public class GuildWarFareMiniMapUI
{
	readonly GuildWarFareMiniMapDialog m_miniMap;
	readonly Vector3 m_leftTop;
	readonly float m_width;
	readonly float m_height;

	public GuildWarFareMiniMapUI(Vector3 leftTop, Vector3 rightBottom, string mapTextureName)
	{
		m_miniMap = Engine.Instance.UIContainer.CreateGuildWarFareMiniMapDialog(mapTextureName);
		m_leftTop = leftTop;
		// Width and height are signed. A rightBottom with smaller z than leftTop gives a negative
		// height, which makes the y rate grow as z falls.
		m_width = rightBottom.x - leftTop.x;
		m_height = rightBottom.z - leftTop.z;
	}

	Vector2 CalcRatePosition(Vector3 position)
	{
		// The rate is offset divided by extent: with leftTop.x 0 and width 200, x 50 maps to 0.25.
		// Positions outside the rectangle give values below 0 or above 1. A zero extent yields 0
		// instead of dividing by zero.
		float x = m_width != 0f ? (position.x - m_leftTop.x) / m_width : 0f;
		float y = m_height != 0f ? (position.z - m_leftTop.z) / m_height : 0f;
		return new Vector2(x, y);
	}

	void UpdateMark(NetID netID, CreatureScript creature, GuildWarFareMark.MarkType type)
	{
		// Creatures that Util.IsNull reports are skipped, and their existing mark is left
		// unchanged.
		if (m_miniMap == null || Util.IsNull(creature))
			return;

		Vector2 ratePos = CalcRatePosition(creature.Position);
		m_miniMap.UpdatePlayerMark(netID, type, ratePos.x, ratePos.y, creature.RotationY, creature.IsMySelf, creature.IsMyTeam);
	}

	public void UpdatePlayers(NetID netID, CreatureScript player)
	{
		UpdateMark(netID, player, GuildWarFareMark.MarkType.Player);
	}

	public void UpdateGates(NetID netID, CreatureScript gate)
	{
		UpdateMark(netID, gate, GuildWarFareMark.MarkType.Gate);
	}

	public void UpdateTanks(NetID netID, CreatureScript tank)
	{
		UpdateMark(netID, tank, GuildWarFareMark.MarkType.Tank);
	}

	public void UpdateRelic(NetID netID, CreatureScript relic)
	{
		UpdateMark(netID, relic, GuildWarFareMark.MarkType.Relic);
	}

	public void UpdateBuffObject(NetID netID, Vector3 position, bool isEnable)
	{
		if (m_miniMap == null)
			return;

		m_miniMap.UpdateBuffMark(netID, CalcRatePosition(position), isEnable);
	}

	public void RemoveMark(NetID netID)
	{
		if (m_miniMap != null)
			m_miniMap.RemoveMark(netID);
	}

	public void OnEnableGateDamagedEffect(NetID netID)
	{
		if (m_miniMap != null)
			m_miniMap.OnGateDamagedEffectEnable(netID);
	}

	public void OnDisableRelic(NetID netID)
	{
		// Passes false to OnRelicEnable, turning the relic mark off.
		if (m_miniMap != null)
			m_miniMap.OnRelicEnable(netID, false);
	}
}
