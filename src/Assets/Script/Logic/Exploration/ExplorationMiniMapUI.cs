/*
 * Places player and event marks on a minimap dialog by turning world positions into fractions of a
 * rectangle. The constructor creates the dialog through the engine's UI container and stores the
 * rectangle's left-top corner and its extent in x and z. UpdatePlayerPosition and SetEvent convert
 * positions with CalcRatePosition before passing them on, while the remaining methods forward
 * directly to the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;

namespace Assets.Script.Logic.Exploration
{
	public class ExplorationMiniMapUI
	{
		readonly ExplorationMiniMapDialog m_miniMap;
		Vector3 m_leftTop;
		readonly float m_width;
		readonly float m_height;

		public ExplorationMiniMapUI(Vector3 leftTop, Vector3 rightBottom, string textureName)
		{
			m_miniMap = Assets.Script.Engine.Engine.Instance.UIContainer.CreateExplorationMiniMapDialog(textureName);
			m_leftTop = leftTop;
			// The extent is measured in x and z only, so the map is a top-down view and a
			// creature's height is ignored.
			m_width = rightBottom.x - leftTop.x;
			m_height = rightBottom.z - leftTop.z;
		}

		public void UpdatePlayerPosition(Dictionary<NetID, CreatureScript> players)
		{
			foreach (var p in players)
			{
				var creatureScript = p.Value;
				Vector2 ratePos = CalcRatePosition(creatureScript.Position);
				// A creature whose HP rate is below 0.1 is drawn with the dead mark.
				bool isDead = creatureScript.HpRate < 0.1f;
				m_miniMap.UpdatePlayerMark(p.Key, creatureScript.IsMySelf, ratePos.x, ratePos.y, creatureScript.RotationY, isDead, true);
			}
		}

		Vector2 CalcRatePosition(Vector3 position)
		{
			// With left-top x = 0 and width 200, a position at x = 50 gives 0.25; positions
			// outside the rectangle give values below 0 or above 1, which are not clamped.
			var x = (position.x - m_leftTop.x) / m_width;
			var y = (position.z - m_leftTop.z) / m_height;

			return new Vector2(x, y);
		}

		public void SetEvent(int conditionID, bool isGrandEvent, Vector3 position)
		{
			Vector2 ratePos = CalcRatePosition(position);
			m_miniMap.SetEvent(conditionID, isGrandEvent, ratePos.x, ratePos.y);
		}

		public void DisposeEvent(int conditionID)
		{
			m_miniMap.DisposeEvent(conditionID);
		}

		public void RemovePlayer(NetID netID)
		{
			m_miniMap.RemovePlayer(netID);
		}

		public void SetUIPanelAlpha(bool val)
		{
			// These two calls are skipped when the dialog is null.
			if (m_miniMap != null) m_miniMap.SetUIPanelAlpha(val);
		}

		public void SetTargetEventEffect(bool val, int conditionID)
		{
			if (m_miniMap != null) m_miniMap.SetTargetEventEffect(val, conditionID);
		}
	}
}
