/*
 * Immutable record of a saved position and Y rotation, with WasBackUp telling whether anything was
 * saved.
 */
using UnityEngine;

public struct VillagePlayerPositionBackUp
{
	public VillagePlayerPositionBackUp ( bool wasBackUp, Vector3 position, float rotationY )
	{
		WasBackUp = wasBackUp;
		Position = position;
		RotationY = rotationY;
	}

	public bool WasBackUp { get; private set; }
	public Vector3 Position { get; private set; }
	public float RotationY { get; private set; }
}
