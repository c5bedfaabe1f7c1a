/*
 * Holds inspector-set data for one exploration condition: up to five condition slots with IDs and
 * values, plus links to follow-up conditions, a group, event managers and a dialog ID. Unset slots
 * default to -1.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.Logic;
using Assets.Script.Logic.Exploration;

namespace Assets.Script
{
	public class ExploreConditionScript : MonoBehaviour
	{
		public	int ID;
		public int G_Rate; //G나오는 확률...
		public ExploreConditionTable.ExploreEventType Event_Type;
		public int RequestID;
		public string Zone_ID;
		
		public string Condition_1 = "-1";
		public int C1_ID = -1;
		public int C1_Value = -1;
		
		public string Condition_2 = "-1";
		public int C2_ID = -1;
		public int C2_Value = -1;
		
		public string Condition_3 = "-1";
		public int C3_ID = -1;
		public int C3_Value = -1;
		
		public string Condition_4 = "-1";
		public int C4_ID = -1;
		public int C4_Value = -1;
		
		public string Condition_5 = "-1";
		public int C5_ID = -1;
		public int C5_Value = -1;
		
		public int Total_Value;
		
		
		public ExploreConditionScript C1_Condition;
		public ExploreConditionScript S_NextID;
		public ExploreConditionScript F_NextID;
		public ExploreGroupScript	Next_G_ID;

		public ExplorationEventManagerScript	S_EventID;

		public ExplorationEventManagerScript	E_EventID;

		public ExplorationEventManagerScript	F_EventID;

		public int DialogID;

		public string	PC_Zone;
		
		public ExploreConditionDeckScript Reference_Deck;

		/// <summary>
		/// Copies the linked C1_Condition's ID into C1_Value. It returns true only when a link
		/// exists and the two values differed, so the caller knows something changed; with no link,
		/// or with equal values, it returns false.
		/// </summary>
		public bool RefreshC1_Value ()
		{
			if (C1_Condition != null && C1_Value != C1_Condition.ID)
			{
				C1_Value = C1_Condition.ID;
				return true;
			}

			return false;
		}
	}
}
