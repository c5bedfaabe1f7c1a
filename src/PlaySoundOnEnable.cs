/*
 * On enable, plays audioID at this transform. It plays at once when delay is zero, otherwise after
 * delay seconds through a coroutine. An empty ID plays nothing.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlaySoundOnEnable : MonoBehaviour {
	public string audioID;
	public float delay = 0f;

	private void OnEnable() {
		if(!String.IsNullOrEmpty(audioID)){
			if(delay == 0f){
				AudioController.Play(audioID, transform);
			}
			else{
				StartCoroutine(WaitAndPlay());
			}
		}	
	}
	
	private IEnumerator WaitAndPlay(){
		yield return new WaitForSeconds(delay);
		AudioController.Play(audioID, transform);
	}
}
