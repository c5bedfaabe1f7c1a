using UnityEngine;

/// <summary>
/// Component with no behaviour; it only exists to be attached to an object.
/// </summary>
public class ShowNoticeWindow : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	}
}
