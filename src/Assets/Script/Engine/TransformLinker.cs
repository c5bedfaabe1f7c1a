/*
 * Reparents a transform but restores its local position, rotation and scale, so it keeps its
 * offset relative to the new parent instead of its world placement.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
	public static class TransformLinker
	{
		public static void LinkToParent(GameObject child, GameObject parent)
		{
			LinkToParent(child.transform, parent.transform);
		}

		public static void LinkToParent(Transform childTransform, Transform parentTransform)
		{
			Vector3 childLocalPosition = childTransform.localPosition;
			Quaternion childLocalRotation = childTransform.localRotation;
			Vector3 childLocalScale = childTransform.localScale;

			childTransform.parent = parentTransform;

			childTransform.localPosition = childLocalPosition;
			childTransform.localRotation = childLocalRotation;
			childTransform.localScale = childLocalScale;
		}
	}
}
