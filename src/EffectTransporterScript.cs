/*
 * Places this effect object between two linked transforms on each LateUpdate, optionally carrying
 * their rotation and scale as well. Link resolves an optional named bone under each owner and
 * caches a starting pose for each side. The Get helpers refresh those caches each frame unless
 * that side is pinned, in which case the cached value is kept. m_flow chooses either one fixed
 * side or a timed lerp from one side to the other over m_flowTime. The rotation and scale modes
 * choose which side, owner, travel direction or lerp they take.
 */
using UnityEngine;

public class EffectTransporterScript : AbstractEffectLinkScript {
	public enum Flow {
		StopThis,
		StopOther,
		ThisToOther,
		OtherToThis,
	}
	
	public enum RotationFollow {
		None,
		This,
		Other,
		Interpolate,
		Direction,
		ThisOwner,
		OtherOwner,
	}
	
	public enum ScaleFollow {
		None,
		This,
		Other,
		Interpolate,
	}
	
	public Flow m_flow;
	public float m_flowTime;
	public RotationFollow m_rotationFollow = RotationFollow.None;
	public ScaleFollow m_scaleFollow;
	public bool m_pinThisTransform = false;
	public bool m_pinOtherTransform = false;
	public Vector3 m_thisOffset = Vector3.zero;
	public Vector3 m_otherOffset = Vector3.zero;
	public string m_thisBoneName;
	public string m_otherBoneName;
	public bool m_transformExceptForScale = false;
	
	/// <summary>
	/// The local pose set up in the scene, captured in Awake. It is reapplied relative to whichever
	/// transform is followed.
	/// </summary>
	private Vector3 m_snapLocalPosition;
	private Quaternion m_snapLocalRotation;
	private Vector3 m_snapLocalScale;
	
	/// <summary>
	/// The last computed world pose for each side. A pinned side keeps returning these values,
	/// frozen at the Link pose or at the last unpinned frame.
	/// </summary>
	private Vector3 m_thisPosition;
	private Quaternion m_thisRotation;
	private Vector3 m_thisScale;
	private Vector3 m_otherPosition;
	private Quaternion m_otherRotation;
	private Vector3 m_otherScale;
	
	/// <summary>
	/// The owners passed to Link, read only by the ThisOwner and OtherOwner rotation modes. The
	/// bone-resolved transforms below serve every other mode.
	/// </summary>
	private Transform m_thisTransformOwner;
	private Transform m_otherTransformOwner;
	private Transform m_thisTransform;
	private Transform m_otherTransform;
	
	/// <summary>
	/// Seconds since Link, clamped to m_flowTime in LateUpdate and read through Fraction.
	/// </summary>
	private float m_flowElapsedTime;
	
	private bool m_linked;
	
	private void Awake() {
		m_snapLocalPosition = gameObject.transform.localPosition;
		m_snapLocalRotation = gameObject.transform.localRotation;
		m_snapLocalScale = gameObject.transform.localScale;
	}
	
	private void LateUpdate() {
		if(!m_linked){
			return;
		}
		
		// Time advances only for the two lerping flows. E.g. with m_flowTime 0.5, after 0.2 s
		// Fraction is 0.4. With m_flowTime 0 the timer never advances, so the position stays at
		// the start side.
		if(NeedFlow() && m_flowElapsedTime < m_flowTime){
			m_flowElapsedTime = Mathf.Min(m_flowElapsedTime + Assets.Script.Engine.Engine.Instance.DeltaTime, m_flowTime);
		}
		
		gameObject.transform.position = GetCurrentPos();
		if(m_rotationFollow != RotationFollow.None){
			gameObject.transform.rotation = GetCurrentRot();
		}
		if(m_scaleFollow != ScaleFollow.None){
			gameObject.transform.localScale = GetCurrentScale();
		}
		
		// Divides by the parent's world scale so the object ends with unit world scale. This
		// overrides any scale set by the follow step above, and it requires a parent.
		if (m_transformExceptForScale) {
			gameObject.transform.localScale = new Vector3 (
				1.0f / gameObject.transform.parent.lossyScale.x,
				1.0f / gameObject.transform.parent.lossyScale.y,
				1.0f / gameObject.transform.parent.lossyScale.z
				);
		}
	}
	
	private bool NeedFlow(){
		return m_flow == Flow.ThisToOther || m_flow == Flow.OtherToThis;
	}
	
	public override void Link(Transform thisTransformOwner, Transform otherTransformOwner){
		m_linked = true;
		
		m_flowElapsedTime = 0f;
		
		m_thisTransformOwner = thisTransformOwner;
		m_otherTransformOwner = otherTransformOwner;
		
		// If the bone lookup returns null, the owner itself is followed.
		m_thisTransform = Util.FindTransform(thisTransformOwner, m_thisBoneName);
		if(m_thisTransform == null){
			m_thisTransform = thisTransformOwner;
		}
		// A null other owner makes the other side resolve under this owner. m_otherTransformOwner
		// stays null, so OtherOwner rotation then keeps its cached value.
		if(otherTransformOwner == null){
			otherTransformOwner = thisTransformOwner;
		}
		m_otherTransform = Util.FindTransform(otherTransformOwner, m_otherBoneName);
		if(m_otherTransform == null){
			m_otherTransform = otherTransformOwner;
		}
			
		// Pins are ignored here, so a pinned side freezes at the pose it had at link time.
		m_thisPosition = GetPos(false, m_thisTransform, m_thisOffset, m_thisPosition);
		m_thisRotation = GetRot(false, m_thisTransform, m_thisRotation);
		m_thisScale = GetScale(false, m_thisTransform, m_thisScale);
			
		m_otherPosition = GetPos(false, m_otherTransform, m_otherOffset, m_otherPosition);
		m_otherRotation = GetRot(false, m_otherTransform, m_otherRotation);
		m_otherScale = GetScale(false, m_otherTransform, m_otherScale);
	}
	
	public override void Unlink(){
		m_linked = false;
		
		m_flowElapsedTime = 0f;
	}
	
	/// <summary>
	/// Lerp weight from 0 to 1. It is 0 for the stop flows and before any time has passed.
	/// </summary>
	private float Fraction {
		get {
			if(!NeedFlow()){
				return 0f;
			}
			if(m_flowElapsedTime <= 0f){
				return 0f;
			}
			if(m_flowElapsedTime >= m_flowTime){
				return 1f;
			}
			return m_flowElapsedTime / m_flowTime;
		}
	}
	
	/// <summary>
	/// Returns the snapped local position plus the side offset, moved into t's world space. A
	/// pinned side or null t returns the cached value.
	/// </summary>
	private Vector3 GetPos(bool pinTranfrom, Transform t, Vector3 offset, Vector3 oldPos){
		if(pinTranfrom || t == null){
			return oldPos;
		}
		return t.TransformPoint(m_snapLocalPosition + offset);
	}
	
	private Quaternion GetRot(bool pinTranfrom, Transform t, Quaternion oldRot){
		if(pinTranfrom || t == null){
			return oldRot;
		}
		// Applies the captured local rotation on top of t's world rotation.
		return t.rotation * m_snapLocalRotation;
				
	}

	/// <summary>
	/// Faces from one position toward the other, then applies the captured local rotation.
	/// </summary>
	private Quaternion GetDirRot(Vector3 from, Vector3 to){
		Vector3 fwd = to - from;
		return Quaternion.LookRotation(fwd) * m_snapLocalRotation;
	}

	private Vector3 GetScale(bool pinTranfrom, Transform t, Vector3 oldScale){
		if(pinTranfrom || t == null){
			return oldScale;
		}
		// Multiplies component by component with t's local scale, not its world scale. E.g. snap
		// (2,2,2) and bone scale (1,0.5,1) give (2,1,2).
		return new Vector3 (m_snapLocalScale.x * t.localScale.x, m_snapLocalScale.y * t.localScale.y, m_snapLocalScale.z * t.localScale.z);
	}

	/// <summary>
	/// These wrappers write back into the caches, so each call on an unpinned side refreshes that
	/// side.
	/// </summary>
	private Vector3 GetThisPos(){
		m_thisPosition = GetPos(m_pinThisTransform, m_thisTransform, m_thisOffset, m_thisPosition);
		return m_thisPosition;
	}
	
	private Quaternion GetThisRot(){
		m_thisRotation = GetRot(m_pinThisTransform, m_thisTransform, m_thisRotation);
		return m_thisRotation;
	}

	/// <summary>
	/// The owner variants share the rotation caches with the bone variants.
	/// </summary>
	private Quaternion GetThisOwnerRot () {
		m_thisRotation = GetRot(m_pinThisTransform, m_thisTransformOwner, m_thisRotation);
		return m_thisRotation;
	}
	
	private Vector3 GetThisScale(){
		m_thisScale = GetScale(m_pinThisTransform, m_thisTransform, m_thisScale);
		return m_thisScale;
	}
	
	private Vector3 GetOtherPos(){
		m_otherPosition = GetPos(m_pinOtherTransform, m_otherTransform, m_otherOffset, m_otherPosition);
		return m_otherPosition;
	}
	
	private Quaternion GetOtherRot(){
		m_otherRotation = GetRot(m_pinOtherTransform, m_otherTransform, m_otherRotation);
		return m_otherRotation;
	}

	private Quaternion GetOtherOwnerRot () {
		m_otherRotation = GetRot(m_pinOtherTransform, m_otherTransformOwner, m_otherRotation);
		return m_otherRotation;
	}
	
	private Vector3 GetOtherScale(){
		m_otherScale = GetScale(m_pinOtherTransform, m_otherTransform, m_otherScale);
		return m_otherScale;
	}
	
	private Vector3 GetCurrentPos(){
		switch(m_flow){
		case Flow.StopThis:
			return GetThisPos();
		case Flow.StopOther:
			return GetOtherPos();
		case Flow.ThisToOther:
			return Vector3.Lerp(GetThisPos(), GetOtherPos(),  Fraction);
		case Flow.OtherToThis:
			return Vector3.Lerp(GetOtherPos(), GetThisPos(),  Fraction);
		}
		// Every Flow member is handled above, so this line runs only for a value outside the enum.
		throw new System.Exception();	// unexpected flow
	}
	
	private Quaternion GetCurrentRot(){
		switch(m_rotationFollow){
		case RotationFollow.This:
			return GetThisRot();
		case RotationFollow.Other:
			return GetOtherRot();
		case RotationFollow.ThisOwner:
			return GetThisOwnerRot();
		case RotationFollow.OtherOwner:
			return GetOtherOwnerRot();
		case RotationFollow.Direction:
			return GetDirectionRot();
		case RotationFollow.Interpolate:
			return GetInterpolateRot();
		}
		throw new System.Exception("unexpected GetCurrentRot");
	}

	/// <summary>
	/// The stop flows use the stopped side's own rotation. The flowing ones face from the start
	/// side toward the end side.
	/// </summary>
	private Quaternion GetDirectionRot(){
		switch(m_flow){
		case Flow.StopThis:
			return GetThisRot();
		case Flow.StopOther:
			return GetOtherRot();
		case Flow.ThisToOther:
			return GetDirRot(GetThisPos(), GetOtherPos());
		case Flow.OtherToThis:
			return GetDirRot(GetOtherPos(), GetThisPos());
		}
		throw new System.Exception("unexpected GetDirectionRotation");
	}
	
	private Quaternion GetInterpolateRot(){
		switch(m_flow){
		case Flow.StopThis:
			return GetThisRot();
		case Flow.StopOther:
			return GetOtherRot();
		case Flow.ThisToOther:
			return Quaternion.Lerp(GetThisRot(), GetOtherRot(), Fraction);
		case Flow.OtherToThis:
			return Quaternion.Lerp(GetOtherRot(), GetThisRot(), Fraction);
		}
		throw new System.Exception("unexpected GetInterpolateRot");
	}
	
	private Vector3 GetCurrentScale(){
		switch(m_scaleFollow){
		case ScaleFollow.This:
			return GetThisScale();
		case ScaleFollow.Other:
			return GetOtherScale();
		case ScaleFollow.Interpolate:
			return GetInterpolateScale();
		}
		throw new System.Exception("unexpected GetCurrentScale");
	}
	
	private Vector3 GetInterpolateScale(){
		switch(m_flow){
		case Flow.StopThis:
			return GetThisScale();
		case Flow.StopOther:
			return GetOtherScale();
		case Flow.ThisToOther:
			return Vector3.Lerp(GetThisScale(), GetOtherScale(), Fraction);
		case Flow.OtherToThis:
			return Vector3.Lerp(GetOtherScale(), GetThisScale(), Fraction);
		}
		throw new System.Exception("unexpected GetInterpolateScale");
	}
	
}
