/*
 * Inspector panel that holds a map ID and starting IDs for groups, conditions and events.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.Logic;

public class ExploreConditionTableGenScript : MonoBehaviour {

	//-----------------------------
	//Control Panel
	//-----------------------------
	public int	MapID;
	public int GroupStartID;
	public int ConditionStartID;
	public int EventStartID;
}
