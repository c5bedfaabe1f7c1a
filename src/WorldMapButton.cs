/*
 * Shows the world map button's new badge on Start when elite stage 1 is unlocked but its badge
 * flag is unset, and also for normal stage 2 when the area-2 lock value is above zero.
 */
using UnityEngine;
using Assets.Script.Common;

public class WorldMapButton : MonoBehaviour {
	public UISprite ButtonSprite = null;
	public GameObject NewBadge = null;
	// Use this for initialization
	void Start () {
		bool newBadge = MapTable.CheckGameModeUnLock(WorldMapDisplayType.EliteStage1, 0) && !MapTable.CheckGameModeBadgeEnable(WorldMapDisplayType.EliteStage1);
		bool newBadge2 = MapTable.CheckGameModeUnLock(WorldMapDisplayType.NormalStage2, 0) && !MapTable.CheckGameModeBadgeEnable(WorldMapDisplayType.NormalStage2);
		// At zero or below, only the elite badge counts.
		bool isWorld2PlayerLock = LocalFormulaTable.Get( LocalFormulaDataTitle.NormalStageArea2Lock).Value > 0 ;
		if (isWorld2PlayerLock)
		{
			NewBadge.SetActive(newBadge || newBadge2);
			return ;
		}

		NewBadge.SetActive(newBadge) ;

	}


}
