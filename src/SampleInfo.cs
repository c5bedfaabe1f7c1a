/*
 * Draws an iTween info panel with Unity's immediate-mode GUI on each OnGUI pass. A horizontal row
 * holds a label and a button that opens the library's web page.
 */
using UnityEngine;

public class SampleInfo : MonoBehaviour {
	
	void OnGUI () {
		GUILayout.Label ("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		// BeginHorizontal and EndHorizontal must pair in every pass for GUILayout to stay
		// balanced.
		GUILayout.BeginHorizontal ();
		GUILayout.Label ("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		if(GUILayout.Button("http://itween.pixelplacement.com")){
			Application.OpenURL("http://itween.pixelplacement.com");
		}
		GUILayout.EndHorizontal ();
	}
}
