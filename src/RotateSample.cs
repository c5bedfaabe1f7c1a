/*
 * On start, iTween rotates the object back and forth on x; 0.25 turns is 90 degrees.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {
	
	
	void Start () {
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
	
}
