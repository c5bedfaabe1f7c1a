/*
 * Turns the first touch, or the left mouse button when there is no touch, into down, pressed and
 * up events, and ray-casts from the main camera to find the collider under that point. Each
 * Get...Collider method reads the current event itself and only picks on its own event. The click
 * check keeps the collider from the down event in m_downCollider until the matching up event.
 */
using Assets.Script;
using Assets.Script.Common;
using UnityEngine;

/// <summary>
/// Picks the collider under the player's touch (or mouse press) with a ray from the main camera,
/// among the named layers. A click is a touch that goes up on the collider it went down on.
/// </summary>
public class ColliderPicker : IColliderPicker
{
	private Collider m_downCollider;

	public TouchEvent GetTouchEvent()
	{
		if (Input.touchCount > 0)
		{
			switch (Input.GetTouch(0).phase)
			{
				case TouchPhase.Began: return TouchEvent.Down;
				case TouchPhase.Moved:
				case TouchPhase.Stationary: return TouchEvent.Pressed;
				case TouchPhase.Ended: return TouchEvent.Up;
				default: return TouchEvent.None;
			}
		}

		// The mouse only ever reports Down here, and any touch takes precedence over the mouse.
		if (Input.GetMouseButtonDown(0))
			return TouchEvent.Down;

		return TouchEvent.None;
	}

	public Vector3 GetScreenPos()
	{
		if (Input.touchCount > 0)
		{
			Vector2 position = Input.GetTouch(0).position;
			return new Vector3(position.x, position.y, 0f);
		}
		return Input.mousePosition;
	}

	public Ray GetRay()
	{
		Camera camera = Camera.main;
		if (camera == null)
			return new Ray(Vector3.zero, Vector3.forward);
		return camera.ScreenPointToRay(GetScreenPos());
	}

	private Collider Pick(string[] maskLayers)
	{
		if (Camera.main == null)
			return null;

		// A null or empty layer list means the default raycast layers.
		int layerMask = (maskLayers == null || maskLayers.Length == 0) ? Physics.DefaultRaycastLayers : LayerMask.GetMask(maskLayers);
		// The nearest collider the ray goes through.
		Ray ray = GetRay();
		Collider nearest = null;
		float nearestSqrDistance = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(ray, Mathf.Infinity, layerMask))
		{
			if (hit.collider == null)
				continue;
			// Distance is measured from the ray origin to the nearest point of the collider's
			// bounds, so an origin inside those bounds gives 0 and that collider wins.
			float sqrDistance = (hit.collider.bounds.ClosestPoint(ray.origin) - ray.origin).sqrMagnitude;
			if (sqrDistance < nearestSqrDistance)
			{
				nearest = hit.collider;
				nearestSqrDistance = sqrDistance;
			}
		}
		return nearest;
	}

	public Collider GetDownTouchCollider(params string[] maskLayers)
	{
		return GetTouchEvent() == TouchEvent.Down ? Pick(maskLayers) : null;
	}

	public Collider GetPressedTouchCollider(params string[] maskLayers)
	{
		return GetTouchEvent() == TouchEvent.Pressed ? Pick(maskLayers) : null;
	}

	public Collider GetUpTouchCollider(params string[] maskLayers)
	{
		return GetTouchEvent() == TouchEvent.Up ? Pick(maskLayers) : null;
	}

	public Collider GetClickTouchCollider(params string[] maskLayers)
	{
		switch (GetTouchEvent())
		{
			case TouchEvent.Down:
				m_downCollider = Pick(maskLayers);
				return null;
			case TouchEvent.Up:
			{
				Collider down = m_downCollider;
				m_downCollider = null;
				Collider up = Pick(maskLayers);
				// A click needs a non-null collider at both ends and the same one at each: a press
				// on a button that is released over empty space gives null.
				return (up != null && up == down) ? up : null;
			}
			default:
				return null;
		}
	}
}
