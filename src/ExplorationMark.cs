/*
 * Shows one map marker that can stand for a player or for an event. SetPayerMark picks the own or
 * other player object, and SetEventMark picks the normal or grand event set; each activates its
 * choice and stores it. The remaining methods rotate, tween, highlight or re-layer only that
 * stored choice, so the matching select call has to run first.
 */
using UnityEngine;

public class ExplorationMark : MonoBehaviour
{
	public GameObject myPlayerMark;
	public GameObject otherPlayerMark;
	public GameObject helpMarkObject;
	public EventMark normalEventMark;
	public EventMark grandEventMark;
	
	/// <summary>
	/// Groups the objects of one event marker so the normal and grand variants can be swapped as a
	/// unit. A copy of the struct still refers to the same GameObjects.
	/// </summary>
	[System.Serializable]
	public struct EventMark
	{
		public GameObject Mark;
		public GameObject Arrow;
		public GameObject normalEffect;
		public GameObject targetEffect;
		public TweenScale uiScaleTween;
	}
	
	GameObject m_targetPlayerMark;
	EventMark m_targetEventMark;
	
	public void SetPayerMark(bool isMySelf)
	{
		m_targetPlayerMark = isMySelf ? myPlayerMark : otherPlayerMark;
		m_targetPlayerMark.SetActive(true);
	}
	
	public void SetEventMark(bool isGrandEvent)
	{
		m_targetEventMark = isGrandEvent ? grandEventMark : normalEventMark;
		m_targetEventMark.Mark.SetActive(true);
	}
	
	public void UpdatePlayerMarkRotation(Quaternion rotation)
	{
		m_targetPlayerMark.transform.localRotation = rotation;
	}
	
	public void EnableHelpMark(bool value)
	{
		helpMarkObject.SetActive(value);
	}
	
	public void RotateArrow(Quaternion rotation, bool activate)
	{
		m_targetEventMark.Arrow.SetActive(activate);
		m_targetEventMark.Arrow.transform.localRotation = rotation;
	}
	
	public void SetEventMarkTween(bool val)
	{
		UITweener tween = m_targetEventMark.Mark.GetComponent<UITweener>();
		
		if(tween != null)
			tween.enabled = val;
	}
	
	public void SetTargetEventEffect(bool val)
	{
		m_targetEventMark.normalEffect.SetActive(!val);
		m_targetEventMark.targetEffect.SetActive(val);
		m_targetEventMark.uiScaleTween.enabled = val;
		if(!val)
			m_targetEventMark.Mark.transform.localScale = Vector3.one;
	}
	
	public void SetEventUISpriteDepth(int value)
	{
		UISprite[] sprite = m_targetEventMark.Mark.GetComponentsInChildren<UISprite>();
		
		foreach(UISprite spt in sprite)
		{
			spt.depth += value;
		}
	}
}
