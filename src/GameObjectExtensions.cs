/*
 * Extension methods that create a child under a GameObject: a new empty object carrying a
 * component, a copy of a given object, or a copy of something loaded from Resources. Every
 * creation path goes through AddChild. AddChild resets the child's local transform and copies the
 * parent's layer down the child's whole hierarchy. The creating methods return null on a null
 * original, an empty or null path, a failed load or a copy that is not a GameObject.
 */
using System;
using UnityEngine;

public static class GameObjectExtensions
{
	public static void AddChild(this GameObject self, GameObject child)
	{
		// Assigning parent keeps the world transform, so the local values are reset afterwards to
		// put the child at the parent's origin with identity rotation and unit scale.
		child.transform.parent        = self.transform;
		child.transform.localPosition = Vector3   .zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale    = Vector3   .one;

		child.SetLayer(self.layer);
	}

	public static void SetLayer(this GameObject self, int layer)
	{
		self.layer = layer;

		// Enumerating a Transform yields its direct children; the recursion reaches every
		// descendant.
		foreach (Transform transform in self.transform)
		{
			SetLayer(transform.gameObject, layer);
		}
	}

	public static void SetLayer(this GameObject self, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		SetLayer(self, layer);
	}

	public static TComponent CreateFromName<TComponent>(this GameObject self) where TComponent : Component
	{
		// The new object is named after the component type, e.g. a Rigidbody child is named
		// "Rigidbody".
		GameObject child = new GameObject(typeof(TComponent).Name);
		self.AddChild(child);
		
		TComponent component = child.AddComponent<TComponent>();
		
		return component;
	}
	
	public static GameObject CreateFromObject(this GameObject self, UnityEngine.Object original)
	{
		if (original == null)
		{
			return null;
		}
		
		// Instantiate returns Object; the cast gives null when the copy is not a GameObject.
		GameObject child = UnityEngine.Object.Instantiate(original) as GameObject;
		if (child == null)
		{
			return null;
		}

		// Instantiate appends "(Clone)" to the name; this restores the source name.
		child.name = original.name;
		self.AddChild(child);
		
		return child;
	}
	
	public static TComponent CreateFromObject<TComponent>(this GameObject self, UnityEngine.Object original) where TComponent : Component
	{
		GameObject child = self.CreateFromObject(original);
		if (child == null)
		{
			return null;
		}
		
		// Null if the copy has no such component; the child still stays attached.
		TComponent component = child.GetComponent<TComponent>();
		
		return component;
	}

	public static TComponent CreateFromObjectAddComponent<TComponent>(this GameObject self, UnityEngine.Object original) where TComponent : Component
	{
		GameObject child = self.CreateFromObject(original);
		if (child == null)
		{
			return null;
		}
		
		TComponent component = child.AddComponent<TComponent>();
		// The component type name replaces the source name set by CreateFromObject.
		child.name           = typeof(TComponent).Name;
		
		return component;
	}

	public static GameObject CreateFromResourcesPath(this GameObject self, string resourcesPath)
	{
		if (String.IsNullOrEmpty(resourcesPath))
		{
			return null;
		}
		
		UnityEngine.Object original = Resources.Load(resourcesPath);
		if (original == null)
		{
			return null;
		}

		return CreateFromObject(self, original);
	}

	/// <summary>
	/// Same load steps as the non-generic overload, then returns the copy's component.
	/// </summary>
	public static TComponent CreateFromResourcesPath<TComponent>(this GameObject self, string resourcesPath) where TComponent : Component
	{
		if (String.IsNullOrEmpty(resourcesPath))
		{
			return null;
		}
		
		UnityEngine.Object original = Resources.Load(resourcesPath);
		if (original == null)
		{
			return null;
		}
		
		TComponent component = self.CreateFromObject<TComponent>(original);
		
		return component;
	}
}
