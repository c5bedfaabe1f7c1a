/*
 * A follow-bone variant that identifies its bone by name and captures its own local pose in Awake
 * as the offset. A null name reports the placeholder name.
 */
using UnityEngine;

public class FollowBoneWithNameScript :  AbstractFollowBoneScript {
	public string m_followBoneName;
	
	public override string FollowBoneName{
		get{
			return m_followBoneName == null ? "_NoFollowBone_" : m_followBoneName;
		}
	}
	
	private void Awake(){
		m_snapLocalPosition = gameObject.transform.localPosition;
		m_snapLocalRotation = gameObject.transform.localRotation;
		m_snapLocalScale = gameObject.transform.localScale;
	}
	
	private void Start () {
	}
}
