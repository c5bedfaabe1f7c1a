/*
 * On enable, plays music audioID through the engine when the engine exists. Otherwise it uses
 * AudioController, but only for a non-empty ID.
 */
using UnityEngine;
using System;

public class PlayMusicOnEnable : MonoBehaviour {
	
	public string audioID;

	private void OnEnable() {
		if(Assets.Script.Engine.Engine.Instance != null){
			Assets.Script.Engine.Engine.Instance.PlayMusic(audioID, 0);
		}else if(!String.IsNullOrEmpty(audioID)){
			AudioController.PlayMusic(audioID);
		}
	}
}
