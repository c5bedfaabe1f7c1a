/*
 * Contract for placing blood decals at a position with a radius, and deleting them.
 */
using UnityEngine;

namespace Assets.Script.Engine
{
	public interface IBloodDecalMaker
	{
		DecalMeshScript AddBloodDecal(Vector3 position, Quaternion rotation, float radius);
		void Delete ();
	}
}
