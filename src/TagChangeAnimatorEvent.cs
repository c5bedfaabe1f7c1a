/*
 * Disables the assigned Animator when the tag-change end event fires.
 */
using UnityEngine;

public class TagChangeAnimatorEvent : MonoBehaviour {

  public Animator m_tagChangeAnimator;

  public void OnTagChangeAnimatorEvent()
  {
  }
  public void OnTagChangeAnimatorEndEvent()
  {
    m_tagChangeAnimator.enabled = false;
  }
}
