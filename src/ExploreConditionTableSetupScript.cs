/*
 * Inspector panel with the same map and starting ID fields, and no behaviour.
 */
using UnityEngine;
using Assets.Script;

public class ExploreConditionTableSetupScript : MonoBehaviour {

	//-----------------------------
	//Control Panel
	//-----------------------------
	public int	MapID;
	public int GroupStartID;
	public int ConditionStartID;
	public int EventStartID;
}
