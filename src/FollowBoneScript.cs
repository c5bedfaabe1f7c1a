/*
 * A follow-bone variant that uses a directly assigned bone. Awake records the object's pose
 * relative to that bone. Linking is skipped when no bone is assigned.
 */
using UnityEngine;

public class FollowBoneScript :  AbstractFollowBoneScript {
	public Transform m_followBone;
	
	public override string FollowBoneName{
		get{
			return m_followBone == null ? "_NoFollowBone_" : m_followBone.name;
		}
	}
	
	public override void Link(Transform ownerTransform, Transform otherTransform){
		if(m_followBone == null){
		 	return;
		}
			
		base.Link(ownerTransform, otherTransform);
	}
	
	private void Awake(){
		if(m_followBone == null){
		 	return;
		}
		
		m_linkBone = m_followBone;
		
		// The world pose is converted into the bone's local space, so following the bone
		// reproduces the placement the object had at Awake.
		m_snapLocalPosition = m_followBone.InverseTransformPoint(gameObject.transform.position);
		m_snapLocalRotation = Quaternion.Inverse(m_followBone.rotation) *  gameObject.transform.rotation;
		m_snapLocalScale = gameObject.transform.localScale;
	}
	
	private void Start () {
	}
}
