/*
 * Scales the effect to match the linked creature: the local scale captured in Awake is multiplied
 * by the creature's Volume over m_baseRadius. Link stays unlinked unless the owner has a
 * CreatureScript. After linking, LateUpdate refreshes the scale unless m_pinScale keeps the scale
 * set at link time.
 */
using UnityEngine;
using Assets.Script.Engine;

public class ScaleWithRadiusScript : AbstractEffectLinkScript {
	public float m_baseRadius = 1.0f;
	public bool m_pinScale = false;

	private bool m_linked;
	
	private CreatureScript m_creature;
	private Vector3 m_snapLocalScale;

	
	private void Awake() {
		m_snapLocalScale = gameObject.transform.localScale;
	}
	
	public override void Link(Transform thisTransformOwner, Transform otherTransformOwner){
		m_linked = false;
		
		CreatureScript creature = thisTransformOwner.gameObject.GetComponent<CreatureScript>();
		if(creature == null){
			return;
		}

		m_creature = creature;
			
		UpdateScale();
		
		m_linked = true;
	}

	void UpdateScale(){
		// A base radius of zero or less leaves the scale unchanged rather than dividing by it.
		if(m_baseRadius <= 0.0f){
			return;
		}
		
		// E.g. snap scale 1, base radius 2 and Volume 3 give a local scale of 1.5.
		float scaleFactor = m_creature.Volume / m_baseRadius;
		gameObject.transform.localScale = m_snapLocalScale * scaleFactor;
	}

	private void LateUpdate() {
		if(!m_linked){
			return;
		}
		
		if(m_pinScale){
			return;
		}
		
		UpdateScale();
	}
	
	public override void Unlink(){
		m_linked = false;
		m_creature = null;
	}
}
