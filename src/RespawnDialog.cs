/*
 * Shows the respawn gauge for the current combat type and passes its confirm or cancel choice on
 * to the stored callbacks. Each callback fires at most once through OnConfirm or OnCancel. The
 * dialog then closes with fadeOutEffect(0) from DialogComponent.
 */
using UnityEngine;
using System;

public class RespawnDialog : DialogComponent {
	[Serializable]
	public struct RespawnComponent {
		public CombatType[] combatTypes;
		public RespawnGaugeComponent component;
	}

	public RespawnDialog.RespawnComponent[] respawnComponents;

	System.Action OnConfirmRevival;
	System.Action OnCancelRevival;

	/// <summary>
	/// The callbacks are stored before the lookup. When no gauge matches the type, nothing is
	/// activated, but ForceDestroy can still reach the cancel callback.
	/// </summary>
	public void SetData(CombatType combatType, System.Action confirmRevival, System.Action cancelRevival, string attackerinfo){
		OnConfirmRevival = confirmRevival;
		OnCancelRevival = cancelRevival;
		RespawnGaugeComponent component = GetComponent (combatType);
		if (component == null)
			return;

		component.gameObject.SetActive (true);
		component.SetData (combatType, OnConfirm, OnCancel, attackerinfo);
	}

	/// <summary>
	/// Returns the gauge of the first entry whose combatTypes contains the type, or null when no
	/// entry does. An earlier entry wins when two entries list the same type.
	/// </summary>
	RespawnGaugeComponent GetComponent (CombatType combatType){
		for (int i=0; i<respawnComponents.Length; i++) {
			CombatType[] combatTypes = respawnComponents[i].combatTypes;
			for(int j=0; j<combatTypes.Length; j++){
				if(combatTypes[j] == combatType){
					return respawnComponents[i].component;
				}
			}
		}
		return null;
	}

	void OnConfirm(){
		if(OnConfirmRevival != null){
			OnConfirmRevival();
			// Cleared after the call, so a second press does not run the confirm callback again.
			OnConfirmRevival = null;
		}
		fadeOutEffect(0);
	}

	void OnCancel(){
		if(OnCancelRevival != null){
			OnCancelRevival();
			OnCancelRevival = null;
		}
		fadeOutEffect(0);
	}

	/// <summary>
	/// Calls the cancel callback without clearing it, unlike OnCancel, then closes the dialog.
	/// </summary>
	public void ForceDestroy()
	{
		if(OnCancelRevival != null){
			OnCancelRevival();
		}
		fadeOutEffect(0);
	}
}
